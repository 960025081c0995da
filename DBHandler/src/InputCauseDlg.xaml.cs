/*
 * A WPF dialog that lets the user pick a cause from the database's causes, or choose an extra
 * "Other" entry and type a free-text cause. On OK, the chosen or newly built Cause is stored in
 * SelectCause and the dialog closes with true. Cancel closes it with false. Each selection change
 * raises PropertyChanged for IsOtherCause so bound controls can update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.ComponentModel;


namespace DBHandler
{
    /// <summary>
    /// Interaction logic for InputCauseDlg.xaml
    /// </summary>
    public partial class InputCauseDlg : Window, INotifyPropertyChanged
    {
		public event PropertyChangedEventHandler PropertyChanged;

        protected void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        string _strOther = "Other";
        public InputCauseDlg()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it fills cbSelectCause, which
            // InitializeComponent creates.
            InitItemSource();
        }

        private void InitItemSource()
        {
            List<Cause> causes = DB.Causes.ToList();
            if (causes == null) { 
                causes = new List<Cause>();
            }
            // This sentinel entry is recognised only by its Text. Any database cause whose Text
            // equals _strOther also takes the free-text path.
            Cause cauOther = new Cause();
            cauOther.Text = _strOther;
            causes.Add(cauOther);
            cbSelectCause.ItemsSource = causes;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbSelectCause.SelectedItem != null)
                {
                    Cause cau=cbSelectCause.SelectedItem as Cause;
                    if (cau.Text != _strOther)
                    {
                        _selectCause = cau;                        
                    }
                    else
                    {
                        // This builds a new Cause from the typed text. It is not added to the
                        // database here.
                        _selectCause = new Cause();
                        _selectCause.Text = tbOtherCause.Text; 
                    }
                }
                else
                {
                    // Throwing skips the DialogResult assignment, so with no selection the dialog
                    // stays open.
                    throw new Exception("Please input a cause.");
                }
                this.DialogResult = true;
            }
            catch(Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            // This runs after both the success path and the failure path.
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #region Public Property
        public String Promopt
        {
            get { return this.txtPromopt == null ? null : this.txtPromopt.Text; }
            set { if (this.txtPromopt != null) { this.txtPromopt.Text = value; } }
        }

        public bool IsOtherCause
        {
            get {
                if (this.cbSelectCause != null && this.cbSelectCause.SelectedItem != null)
                { 
                    Cause cau=cbSelectCause.SelectedItem as Cause;
                    if (cau != null && cau.Text==_strOther)
                        return true; 
                }

                return false;                
            }
        }
        private Cause _selectCause;
        /// <summary>
        /// It stays null unless OK was clicked with an item selected.
        /// </summary>
        public Cause SelectCause { get { return this._selectCause; } }
        private DataPageDataContext DB
        {
            get { return DataPageDataContext.Current; }
        }
        #endregion

        private void cbSelectCause_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // IsOtherCause is computed from the current selection, so listeners must be told to
            // re-read it on each change.
            SendPropertyChanged("IsOtherCause");
        }



    }
}
