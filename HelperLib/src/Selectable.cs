/*
 * Gives list items a selection flag that WPF bindings can watch. ISelectable lets code read or set
 * the flag without knowing T.
 */
using System.ComponentModel;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// Wraps an object with a selection flag for check lists. A new item comes up selected.
    /// </summary>
    public class Selectable<T> : ISelectable, INotifyPropertyChanged
    {
        private bool _isSelected = true;

        public T RefObject { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The event fires only on a real change, so setting the same value twice raises
                // nothing.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // The handler is copied to a local so that a handler removed between the null
                    // check and the call cannot leave a null delegate.
                    PropertyChangedEventHandler handler = PropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("IsSelected"));
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
