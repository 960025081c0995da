/*
 * Lets the user acknowledge a given cause: the constructor fills the cause list from the shared
 * data context and preselects the passed cause. OK stores an acknowledgement date and the chosen
 * cause, which the caller reads through AcknowledgeDate and Cause once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Net.DalbeTor.SOLLETIX.Datapage.DPUserControls;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for AcknowledgeDialog.xaml
    /// </summary>
    public partial class AcknowledgeDialog : Window
    {
        private DateTime _acknowledgeDate = DateTime.Now;
        private Cause _cause;

        public AcknowledgeDialog(Cause cause)
        {
            InitializeComponent();
            _cause = cause;
            List<Cause> causeList = DataPageDataContext.Current.Causes.ToList<Cause>();
            // A blank Cause at index 0 acts as a no-cause entry, because OK turns a selection with
            // empty Text into a null Cause.
            causeList.Insert(0, new Cause());
            cbSelectCause.ItemsSource = causeList;
            cbSelectCause.SelectedItem = _cause;
        }

        private void OnOK_Click(object sender, RoutedEventArgs e)
        {
            Cause selCause;
            if (rbOther.IsChecked == true)
            {
                _acknowledgeDate = DateTimePickerObj.SelectedDateTime;
            }
            else if (rbLast.IsChecked == true)
            {
                // Max over the nullable dates gives null for an empty transaction list, so the
                // date falls back to now.
                _acknowledgeDate = DataPageDataContext.Current.SelectedPart.TransactionList.Max(p => p.Transaction_Date)??DateTime.Now;
            }
            else
            {
                _acknowledgeDate = DateTime.Now;
            }
            
            selCause = cbSelectCause.SelectedItem as Cause;
            if (selCause != null)
            {
                _cause = string.IsNullOrEmpty(selCause.Text) ? null : selCause;
            }
            DialogResult = true;
        }

        private void OnCancel_Click(object sender, RoutedEventArgs e)
        {
            // DateTime.MaxValue marks a cancelled dialog in AcknowledgeDate.
            _acknowledgeDate = DateTime.MaxValue;
            DialogResult = false;
        }

        public DateTime AcknowledgeDate
        {
            get { return _acknowledgeDate; }
        }

        public Cause Cause
        {
            get { return _cause; }
        }
    }
}
