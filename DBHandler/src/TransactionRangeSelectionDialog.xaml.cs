/*
 * A window that builds a list of transactions in one of two ways: it returns the list the caller
 * passed in, or it runs the chosen query against the currently selected part, optionally keeping
 * only one calendar month. The constructor fills the query combo box. The query button opens an
 * editor and reloads the combo box. Each selection change stores the chosen query. OK builds the
 * list and closes the window with a true result, after which the caller reads Transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using DBHandler;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for TransactionRangeSelectionDialog.xaml
    /// </summary>
    public partial class TransactionRangeSelectionDialog : Window, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		private void SendPropertyChanged(String propertyName)
		{
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}
        #endregion
        #region Fields
        /// <summary>
        /// Set only from the combo box selection, so it can be the placeholder with SID -1 or null;
        /// it is passed unchanged to GetAllTransactions.
        /// </summary>
        private Query _query = null;
        private List<Transaction> _transactions = null;
        /// <summary>
        /// Returned as the same reference, not a copy, when manual selection is chosen.
        /// </summary>
        private List<Transaction> _currentSelectedTransactions = null;
        #endregion
        #region Constructor
        public TransactionRangeSelectionDialog(bool isManualSelected, List<Transaction> currentSelectedTransactions)
        {
            InitializeComponent();
            
            this.rbManualSelected.IsChecked = isManualSelected;
            this.rbAutoSelect.IsChecked = !isManualSelected;
            // The month filter defaults to the month before today.
            this.DatePickerObj.SelectedDate = DateTime.Today.AddMonths(-1);

            _currentSelectedTransactions = currentSelectedTransactions;

            // Must follow InitializeComponent, because it sets cmbQuerys.ItemsSource and may
            // select a default item.
            this.InitializeQueryComboBox();
        }
        #endregion
        #region Event Handler
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            QueryDlg dlg = new QueryDlg();
            dlg.CurrentItem = this.cmbQuerys.SelectedItem as Query;

            if (DPApplication.ShowDialog(dlg) == true && dlg.MyQuery != null)
            {
                this.InitializeQueryComboBox();

                // Clearing first means the assignment below changes the selection even when the
                // edited query equals the current item, so SelectionChanged fires and _query is
                // refreshed.
                if (object.Equals(dlg.MyQuery, this.cmbQuerys.SelectedItem))
                    this.cmbQuerys.SelectedItem = null;

                this.cmbQuerys.SelectedItem = dlg.MyQuery;
            }
        }

        private void InitializeQueryComboBox()
        {
            List<Query> queries = DataPageDataContext.Current.Queries_Observable.ToList();
            Query emptyQuery = new Query();
            emptyQuery.SID = -1;
            queries.Insert(0, emptyQuery); //The empty query entry must be inserted before the ItemsSource is set

            this.cmbQuerys.ItemsSource = queries;

            //Select "apply filters" query as default (query with sid -2)
            var applyFilter = queries.Where<Query>(q => q.SID == -2);
            // If no query has SID -2, nothing is preselected and _query stays null until the user
            // picks an item.
            if (applyFilter.Count<Query>() > 0)
                this.cmbQuerys.SelectedItem = applyFilter.ToList<Query>()[0];
        }

        private void cmbQuerys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _query = this.cmbQuerys.SelectedItem as Query;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.rbManualSelected.IsChecked == true)
            {
                _transactions = _currentSelectedTransactions;
            }
            else
            {
                if (DataPageDataContext.Current.SelectedPart != null)
                {
                    _transactions = DataPageDataContext.Current.GetAllTransactions(DataPageDataContext.Current.SelectedPart.SID, _query).ToList<Transaction>();
                }
                else
                {
                    // With no selected part, automatic selection yields an empty list.
                    _transactions = new List<Transaction>();
                }

                if (this.cbOnlyOneMonth.IsChecked == true)
                {
                    // Keeps only transactions in the picker's year and month; undated transactions
                    // are dropped, and a cleared picker removes everything.
                    _transactions = _transactions.Where<Transaction>
                        (p => p.Transaction_Date != null && DatePickerObj.SelectedDate != null
                            && p.Transaction_Date.Value.Year == DatePickerObj.SelectedDate.Value.Year
                            && p.Transaction_Date.Value.Month == DatePickerObj.SelectedDate.Value.Month).ToList<Transaction>();
                }
            }
            // Setting DialogResult closes the window.
            this.DialogResult = true;
        }
        #endregion

        #region Properties
        public List<Transaction> Transactions
        {
            get
            {
                // Null until OK has been clicked.
                return _transactions;
            }
        }
        #endregion
    }
}
