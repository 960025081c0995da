using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Net.DalbeTor.SOLLETIX.Datapage.DPUserControls
{
    /// <summary>
    /// Hosts a ListBox, reached through the ListBox property; the list's SelectionChanged event
    /// is raised on this control too.
    /// </summary>
    public class ListBoxWithIndicator : ContentControl
    {
        public static readonly RoutedEvent SelectionChangedEvent = Selector.SelectionChangedEvent.AddOwner(typeof(ListBoxWithIndicator));

        private readonly ListBox _listBox = new ListBox();

        public ListBoxWithIndicator()
        {
            this.Content = _listBox;
        }

        public ListBox ListBox
        {
            get { return _listBox; }
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }
    }
}
