using System;
using System.Windows.Controls;

namespace Net.DalbeTor.SOLLETIX.Datapage.DPUserControls
{
    /// <summary>
    /// Picks a date and a time of day: a DatePicker for the date beside a text box for the time
    /// (e.g. 13:45:00). Starts at the current time.
    /// </summary>
    public class DateTimePicker : UserControl
    {
        private readonly DatePicker _datePicker = new DatePicker();
        private readonly TextBox _timeBox = new TextBox();
        private TimeSpan _time;

        public DateTimePicker()
        {
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            _timeBox.MinWidth = 70;
            _timeBox.Margin = new System.Windows.Thickness(4, 0, 0, 0);
            panel.Children.Add(_datePicker);
            panel.Children.Add(_timeBox);
            this.Content = panel;
            this.SelectedDateTime = DateTime.Now;
        }

        /// <summary>
        /// The chosen date plus the typed time; a time that does not parse keeps the last valid one.
        /// </summary>
        public DateTime SelectedDateTime
        {
            get
            {
                TimeSpan time;
                if (TimeSpan.TryParse(_timeBox.Text, out time) && time >= TimeSpan.Zero && time.Days == 0)
                {
                    _time = time;
                }
                return (_datePicker.SelectedDate ?? DateTime.Today).Date + _time;
            }
            set
            {
                _datePicker.SelectedDate = value.Date;
                _time = value.TimeOfDay;
                _timeBox.Text = value.ToString("HH:mm:ss");
            }
        }
    }
}
