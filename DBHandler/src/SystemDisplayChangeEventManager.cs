/*
 * Weak event manager that forwards PropertyChanged from a SystemGeneralParameters source to
 * listeners through DeliverEvent; a source of another type makes the casts throw
 * InvalidCastException.
 */
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace DBHandler
{
    public sealed class SystemDisplayChangeEventManager : WeakEventManagerBase<SystemDisplayChangeEventManager>
    {
        #region WeakEventManagerBase

        protected sealed override void StartListeningTo(object source)
        {
            ((SystemGeneralParameters)source).PropertyChanged += DeliverEvent;
        }

        protected sealed override void StopListeningTo(object source)
        {
            ((SystemGeneralParameters)source).PropertyChanged -= DeliverEvent;
        }
        #endregion
    }
}
