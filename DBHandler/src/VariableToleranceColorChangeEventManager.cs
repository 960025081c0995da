/*
 * When listening starts for a source, casts it to ToleranceColorZones and routes its
 * PropertyChanged events to the base class's DeliverEvent; the handler is removed when listening
 * stops. A source of any other type makes the cast throw.
 */
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public sealed class VariableToleranceColorChangeEventManager : WeakEventManagerBase<VariableToleranceColorChangeEventManager>
    {
        #region Implementation
        /// <summary>
        /// Start listening.
        /// </summary>
        protected sealed override void StartListeningTo(object source)
        {
            ((ToleranceColorZones)source).PropertyChanged += DeliverEvent;
        }



        /// <summary>
        /// Stop listening.
        /// </summary>
        protected sealed override void StopListeningTo(object source)
        {
            ((ToleranceColorZones)source).PropertyChanged -= DeliverEvent;
        }

        #endregion
    }
}
