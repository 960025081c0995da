/*
 * Dialog for picking a part and a variable set, both exposed as properties that raise
 * PropertyChanged, and closing with true only once a variable set is chosen. Double-clicking the
 * list goes through the OK button. The data context is the shared DataPageDataContext.Current.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DBHandler
{
    public partial class VariableSetSelectionDlg : Window, INotifyPropertyChanged
    {
        private Part _selectedPart;
        private VariableSet _selectedVariableSet;

        public event PropertyChangedEventHandler PropertyChanged;

        private void SendPropertyChanged(string propertyName)
        {
            // PropertyChanged is null while nothing has subscribed, so no event is raised then.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public VariableSetSelectionDlg()
        {
            InitializeComponent();
        }

        private void lstVariableSet_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Raising Click on the OK button runs any handler attached to it, so a double-click
            // gets the same selection check as pressing OK.
            btnOk.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // With no variable set selected the click does nothing and the dialog stays open.
            if (SelectedVariableSet != null)
            {
                DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        

        #region Public properties
        public DataPageDataContext DB
        {
            get { return DataPageDataContext.Current; }
        }

        public Part SelectedPart
        {
            set
            {
                // Only a different reference raises the notification; setting the same part again
                // sends nothing.
                if (_selectedPart != value)
                {
                    _selectedPart = value;
                    SendPropertyChanged(@"SelectedPart");
                }
            }
            get { return _selectedPart; }
        }

        public VariableSet SelectedVariableSet
        {
            set
            {
                if (_selectedVariableSet != value)
                {
                    _selectedVariableSet = value;
                    SendPropertyChanged(@"SelectedVariableSet");
                }
            }
            get { return _selectedVariableSet; }
        }

        #endregion

    }
}
