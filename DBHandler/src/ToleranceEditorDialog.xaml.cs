/*
 * A WPF window that edits named tolerance sets (Variable_Nominal rows) for a list of variables,
 * stepping through the variables one at a time. Setting CurrentVariable reloads the tolerance
 * combo box and sets CurrentVariableNominal. That setter makes the nominal with the same name the
 * default on every variable of the part, creating it where it is missing, and submits. Add, Rename
 * and Delete work by set name across all variables of the current variable's part and submit
 * through the shared DataPageDataContext.Current. Save can copy the current set's bounds to the
 * other listed variables. Closing the window reloads entity values from the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for ToleranceEditorDialog.xaml
    /// </summary>
    public partial class ToleranceEditorDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// The dialog's own copy of the caller's list. Positions in it drive Previous/Next,
        /// CurrentVariableIndex and the enabled flags.
        /// </summary>
        private List<Variable> _variables = new List<Variable>();
        private Variable _currentVariable;
        /// <summary>
        /// The tolerance set being edited. Its Name identifies the same set on every variable of
        /// the part.
        /// </summary>
        private Variable_Nominal _currentVariableNominal;
        /// <summary>
        /// Read only by btnSave_Click. A bound is copied to the other variables only when
        /// _isApplyToAll and the matching per-bound flag are both true.
        /// </summary>
        private bool _isUpperToleranceToAll;
        private bool _isLowerToleranceToAll;
        private bool _isApplyToAll;

        public ToleranceEditorDialog(List<Variable> variables)
        {
            // For a null or empty list, _currentVariable stays null, and Add, Rename, Delete and
            // RefreshDefaultVariableNominal return early.
            if (variables != null && variables.Count > 0)
            {
                _variables.AddRange(variables);
                // Fields are assigned directly because the setters touch cbTolerance, which does
                // not exist before InitializeComponent. As a result, nothing is refreshed or
                // submitted at construction.
                _currentVariable = _variables.FirstOrDefault();
                _currentVariableNominal = _currentVariable.DefaultVariableNominal;
            }
            InitializeComponent();
            if (_currentVariable != null)
                this.cbTolerance.ItemsSource = _currentVariable.Variable_Nominals;
            this.Closed += (sender, e) =>
                {
                    // OverwriteCurrentValues replaces in-memory values with stored ones, so edits
                    // that were never submitted, such as tolerances changed without Save, are
                    // dropped on close.
                    DataPageDataContext.Current.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues);
                };
        }

        #region Event Handlers

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (_currentVariable == null) return;
            var dialog = new InputDialog();
            dialog.Title = DPApplication.GetAppResource("strCreateVariableTolerance");
            dialog.Prompt = DPApplication.GetAppResource("strVariableToleranceName");
            dialog.CheckInputWithSameNameEvent += VNName_Validating;
            if (DPApplication.ShowDialog(dialog) == true)
            {
                // Set Default variable nominal to false for each variable
                Variable_Nominal vn = null;
                // Covers every variable of the part, not only those passed in. Each variable's old
                // default is cleared, and a new set with the entered name becomes its default,
                // seeded from the variable's original nominal and tolerances.
                foreach (var v in _currentVariable.Part_Dim_Feat.Part.Variables)
                {
                    vn = v.DefaultVariableNominal;
                    if (vn != null)
                    {
                        vn.IsDefault = false;
                    }

                    // Create Variable Nominal
                    vn = new Variable_Nominal();
                    vn.Name = dialog.Text;
                    vn.IsDefault = true;
                    vn.Variable = v;
                    vn.Nominal = v.OriginalVariableNominal.Nominal;
                    vn.Upper_Tolerance = v.OriginalUpperTolerance;
                    vn.Lower_Tolerance = v.OriginalLowerTolerance;
                    DataPageDataContext.Current.Variable_Nominals.InsertOnSubmit(vn);
                }
                // One submit for all inserts, logged with the new name.
                DataPageDataContext.Current.SubmitChangesAndAddLog(string.Format("New Variable Nominal:{0}", dialog.Text));
                DataPageDataContext.Current.SelectedPart.RefreshVariableNominalList();
                // Refresh Tolerance value list.
                cbTolerance.ItemsSource = null;
                cbTolerance.ItemsSource = _currentVariable.Variable_Nominals.ToList();
                // Takes the last entry of the reloaded list. Going through the property also runs
                // RefreshDefaultVariableNominal, which submits again.
                this.CurrentVariableNominal = _currentVariable.Variable_Nominals.LastOrDefault();
            }
        }

        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            if (_currentVariable == null) return;
            var dialog = new InputDialog();
            dialog.Title = DPApplication.GetAppResource("strRenameVariableToleranceName");
            dialog.Prompt = DPApplication.GetAppResource("strVariableToleranceName");
            dialog.CheckInputWithSameNameEvent += VNName_Validating;
            if (DPApplication.ShowDialog(dialog) == true)
            {
                // The old name is captured before renaming so the log can show both names.
                string previousVNText = _currentVariableNominal.Name;
                // Renames each variable's current default. This matches the chosen set because
                // RefreshDefaultVariableNominal makes the set with that name the default on every
                // variable of the part.
                foreach (var variable_ in _currentVariable.Part_Dim_Feat.Part.Variables)
                {
                    if (variable_.DefaultVariableNominal != null) variable_.DefaultVariableNominal.Name = dialog.Text;
                }

                DataPageDataContext.Current.SubmitChangesAndAddLog(string.Format("Variable Nominal is renamed from {0} to {1}.", previousVNText, dialog.Text));
                DataPageDataContext.Current.SelectedPart.RefreshVariableNominalList();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (_currentVariable == null) return;
            string message = DPApplication.GetAppResource("strVariableToleranceDeleteWarning");
            string caption = DPApplication.GetAppResource("strWarning");
            var result = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.Yes)
            {
                IEnumerable<Variable_Nominal> vns = null;
                Variable_Nominal defaultVN = null;
                foreach (var v in _currentVariable.Part_Dim_Feat.Part.Variables)
                {
                    // Removes every nominal whose name equals the current set's name, on each
                    // variable of the part.
                    vns = v.Variable_Nominals.Where(p => p.Name == _currentVariableNominal.Name);
                    if (vns != null && vns.Count() > 0)
                    {
                        DataPageDataContext.Current.Variable_Nominals.DeleteAllOnSubmit(vns);
                    }

                    defaultVN = _currentVariable.OriginalVariableNominal;
                    if (defaultVN != null)
                    {
                        defaultVN.IsDefault = true;
                    }
                }
                DataPageDataContext.Current.SubmitChanges();
                DataPageDataContext.Current.SelectedPart.RefreshVariableNominalList();

                cbTolerance.ItemsSource = null;
                cbTolerance.ItemsSource = _currentVariable.Variable_Nominals.ToList();
                // Re-selects the current variable's default through the property, which again
                // marks that name as default part-wide and submits.
                this.CurrentVariableNominal = _currentVariable.DefaultVariableNominal;
            }
        }

        private void btnPrevious_Clicked(object sender, RoutedEventArgs e)
        {
            // No bounds check here. IsPreviousEnabled and IsNextEnabled report whether a neighbour
            // exists at index −1 or +1.
            this.CurrentVariable = _variables[_variables.IndexOf(_currentVariable) - 1];
        }

        private void btnNext_Clicked(object sender, RoutedEventArgs e)
        {
            this.CurrentVariable = _variables[_variables.IndexOf(_currentVariable) + 1];
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save tolerance values
                if (_isApplyToAll)
                {
                    // The current variable is skipped by reference because its nominal already
                    // holds the values being copied.
                    foreach (var v in this.Variables)
                    {
                        if (!(ReferenceEquals(v, _currentVariable)))
                        {
                            if (_isUpperToleranceToAll)
                                v.DefaultVariableNominal.Upper_Tolerance = _currentVariableNominal.Upper_Tolerance;

                            if (_isLowerToleranceToAll)
                                v.DefaultVariableNominal.Lower_Tolerance = _currentVariableNominal.Lower_Tolerance;
                        }
                    }
                }
                // Runs whether or not apply-to-all is set, so edits to the current set are saved
                // too.
                DataPageDataContext.Current.SubmitChanges();

            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            finally
            {
                // Called in finally, so it runs on success as well as after a failure.
                ExceptionHandler.ShowErrorMessageBox();
            }

        }

        /// <summary>
        /// Returns true and leaves e untouched only for a usable name. For example, "  " fails as
        /// empty, "TEMP" fails as reserved (case-insensitive), and a name already on the current
        /// variable fails as a duplicate.
        /// </summary>
        private bool VNName_Validating(object sender, InputBoxValidatingArgs e)
        {
            if (e.Text.Trim().Length == 0)
            {
                e.Message = DPApplication.GetAppResource("strCannotbeEmpty");
            }
            else if (string.Equals(e.Text, "Temp", StringComparison.InvariantCultureIgnoreCase))
            {
                e.Message = string.Format(DPApplication.GetAppResource("strReserveNameWarning"), e.Text);
            }
            else if (_currentVariable.Variable_Nominals.Where(p => p.Name == e.Text).Count() > 0)
            {
                e.Message = string.Format(DPApplication.GetAppResource("strAlreadyExistedWarning"), e.Text);
            }
            else
            {
                return true;
            }
            // Every rejected branch ends here, with a message set, Cancel raised and false
            // returned.
            e.Cancel = true;
            return false;
        }

        #endregion Event Handlers

        #region Internal Method

        /// <summary>
        /// Makes the set named vnName the single default on each variable of the part. Variables
        /// lacking that set get a new one built from their original nominal and tolerances.
        /// </summary>
        private void RefreshDefaultVariableNominal(string vnName)
        {
            if (_currentVariable == null) return;
            Variable_Nominal defaultVariableNominal;
            foreach (var v in _currentVariable.Part_Dim_Feat.Part.Variables)
            {
                defaultVariableNominal = v.DefaultVariableNominal;
                if (defaultVariableNominal != null) defaultVariableNominal.IsDefault = false;

                // If variable doesn't have default variable nominal, try to create it.
                var specificVN = v.Variable_Nominals.Where(p => p.Name == vnName);
                defaultVariableNominal = specificVN.FirstOrDefault();
                if (defaultVariableNominal == null)
                {
                    // Unlike btnAdd, this nominal is not passed to InsertOnSubmit. It is linked to
                    // the data context only by assigning Variable.
                    defaultVariableNominal = new Variable_Nominal();
                    defaultVariableNominal.Name = vnName;
                    defaultVariableNominal.Variable = v;
                    defaultVariableNominal.Nominal = v.OriginalVariableNominal.Nominal;
                    defaultVariableNominal.Upper_Tolerance = v.OriginalUpperTolerance;
                    defaultVariableNominal.Lower_Tolerance = v.OriginalLowerTolerance;
                }
                defaultVariableNominal.IsDefault = true;
            }
            // Every assignment to CurrentVariableNominal reaches this submit, so selecting a set
            // writes to the database.
            DataPageDataContext.Current.SubmitChanges();
        }

        #endregion Internal Method

        #region implement INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler;
            // The handler is copied under the lock and invoked outside it, so a concurrent
            // unsubscribe cannot null it between the check and the call.
            lock (this)
            {
                handler = this.PropertyChanged;
            }
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion implement INotifyPropertyChanged

        #region Public properties

        public List<Variable> Variables
        {
            get { return _variables; }
        }

        public Variable CurrentVariable
        {
            get { return _currentVariable; }
            set
            {
                _currentVariable = value;
                cbTolerance.ItemsSource = null;
                cbTolerance.ItemsSource = _currentVariable.Variable_Nominals.ToList();
                // Selecting the variable's default runs the part-wide refresh and submit before
                // the notifications below go out.
                this.CurrentVariableNominal = _currentVariable.DefaultVariableNominal;
                SendPropertyChanged("CurrentVariable");
                // These three values are derived from _currentVariable's position, so they are
                // re-announced whenever it changes.
                SendPropertyChanged("CurrentVariableIndex");
                SendPropertyChanged("IsPreviousEnabled");
                SendPropertyChanged("IsNextEnabled");
            }
        }

        public Variable_Nominal CurrentVariableNominal
        {
            get { return _currentVariableNominal; }
            set
            {
                _currentVariableNominal = value;
                RefreshDefaultVariableNominal(_currentVariableNominal.Name);
                SendPropertyChanged("CurrentVariableNominal");
                SendPropertyChanged("IsDeleteEnabled");
            }
        }

        public int CurrentVariableIndex
        {
            // One-based for display: the first variable gives 1. A variable not in the list gives
            // 0.
            get { return _variables.IndexOf(_currentVariable) + 1; }
        }

        public bool IsDeleteEnabled
        {
            // False when the current set's name is null or empty.
            get { return !string.IsNullOrEmpty(_currentVariableNominal.Name); }
        }

        public bool IsUpperToleranceToAll
        {
            get { return _isUpperToleranceToAll; }
            set
            {
                // Notifies only on an actual change. IsLowerToleranceToAll and IsApplyToAll follow
                // the same pattern.
                if (_isUpperToleranceToAll != value)
                {
                    _isUpperToleranceToAll = value;
                    SendPropertyChanged("IsUpperToleranceToAll");
                }
            }
        }

        public bool IsLowerToleranceToAll
        {
            get { return _isLowerToleranceToAll; }
            set
            {
                if (_isLowerToleranceToAll != value)
                {
                    _isLowerToleranceToAll = value;
                    SendPropertyChanged("IsLowerToleranceToAll");
                }
            }
        }

        public bool IsApplyToAll
        {
            get { return _isApplyToAll; }
            set
            {
                if (_isApplyToAll != value)
                {
                    _isApplyToAll = value;
                    SendPropertyChanged("IsApplyToAll");
                }
            }
        }

        public bool IsPreviousEnabled
        {
            // With 3 variables, index 1 gives Previous false and Next true, and index 3 gives Next
            // false.
            get { return this.CurrentVariableIndex > 1; }
        }

        public bool IsNextEnabled
        {
            get { return this.CurrentVariableIndex < _variables.Count; }
        }

        #endregion Public properties
    }
}
