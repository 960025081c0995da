/*
 * Connects the weak event base to Window.StateChanged, adding or removing DeliverEvent as the base
 * starts or stops listening.
 */
using System.Windows;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public sealed class WindowStateChangeEventManager : WeakEventManagerBase<WindowStateChangeEventManager>
    {
        #region WeakEventManagerBase<WindowStateChangeEventManager> Members
        protected sealed override void StartListeningTo(object source)
        {
            // A source that is not a Window is ignored.
            if (source is Window)
            {
                ((Window)source).StateChanged += DeliverEvent;
            }
        }

        protected sealed override void StopListeningTo(object source)
        {
            if (source is Window)
            {
                ((Window)source).StateChanged -= DeliverEvent;
            }
        }
        #endregion
    }
}
