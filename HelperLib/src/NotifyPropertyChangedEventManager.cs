/*
 * Connects the weak event base to INotifyPropertyChanged. When the base starts or stops listening
 * to a source, DeliverEvent is added to or removed from its PropertyChanged event.
 */
using System.ComponentModel;
using System.Windows;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public sealed class NotifyPropertyChangedEventManager : WeakEventManagerBase<NotifyPropertyChangedEventManager>
    {
        #region WeakEventManagerBase<NotifyPropertyChangedEventManager> Members
        protected sealed override void StartListeningTo(object source)
        {
            // A source that does not implement the interface gets no subscription and raises no
            // error.
            if (source is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)source).PropertyChanged += DeliverEvent;
            }
        }

        protected sealed override void StopListeningTo(object source)
        {
            if (source is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)source).PropertyChanged -= DeliverEvent;
            }
        }
        #endregion
    }
}
