/*
 * Edits the column operations of an ImportDataFromColumnFile, with the operator type and the
 * current operator kept in step with each other. Picking an existing operator sets its type, and
 * picking a type while adding builds a new operator of that kind bound to
 * ImportDataFromColumnFileImp. The buttons drive a small adding mode: Add enters it with a fresh
 * operator, Add OK appends that operator to ColumnOPs and leaves the mode, and Add Cancel just
 * leaves it. Each setter raises PropertyChanged for itself and for the computed properties that
 * depend on it. ImportDataFromColumnFileImp must be set before adding or deleting.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.DPUserControls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

using System.ComponentModel;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for ColumnOperationDlg.xaml
    /// </summary>
    public partial class ColumnOperationDlg : Window, INotifyPropertyChanged
    {
        AdditionOps _currentOperatorType = AdditionOps.None;

        public CFColumnInfo _currentOperator;

        ImportDataFromColumnFile _importDataFromColumnFileImp;

        bool _isAdding;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Constructor
        public ColumnOperationDlg()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        public List<AdditionOps> OperatorTypes
        {
            // Builds a new list on each read and leaves out None, so None cannot be picked from
            // it.
            get { return new List<AdditionOps> { AdditionOps.Const, AdditionOps.Merge, AdditionOps.SplitBySeparator, AdditionOps.SplitByCharCount }; }
        }

        public AdditionOps CurrentOperatorType
        {
            get { return _currentOperatorType; }
            set
            {
                // The inequality check makes a repeated set a no-op, which also ends the round
                // trip when the CurrentOperator setter writes the type back.
                if (_currentOperatorType != value)
                {
                    _currentOperatorType = value;
                    SendPropertyChanged("CurrentOperatorType");
                    // The Is* properties are computed from the type and have no setters, so their
                    // change events are raised here.
                    SendPropertyChanged("CurrentOperatorTypeIsConst");
                    SendPropertyChanged("CurrentOperatorTypeIsMerge");
                    SendPropertyChanged("CurrentOperatorTypeIsSplit");
                    SendPropertyChanged("CurrentOperatorTypeIsSplitBySeparator");
                    SendPropertyChanged("CurrentOperatorTypeIsSplitByCharCount");

                    // Only in adding mode does a type change create an operator; outside it the
                    // type just follows the operator chosen elsewhere. A None type creates
                    // nothing.
                    if (IsAdding)
                    {
                        if (CurrentOperatorType == AdditionOps.Const)
                        {
                            CurrentOperator = new CFColumnConst(ImportDataFromColumnFileImp);
                        }
                        else if (CurrentOperatorType == AdditionOps.Merge)
                        {
                            CurrentOperator = new CFColumnMerge(ImportDataFromColumnFileImp);
                        }
                        else if (CurrentOperatorType == AdditionOps.SplitBySeparator)
                        {
                            CurrentOperator = new CFColumnSplitBySeparator(ImportDataFromColumnFileImp);
                        }
                        else if (CurrentOperatorType == AdditionOps.SplitByCharCount)
                        {
                            CurrentOperator = new CFColumnSplitByCharCount(ImportDataFromColumnFileImp);
                        }
                    }
                }
            }
        }

        public bool CurrentOperatorTypeIsConst
        {
            get { return CurrentOperatorType == AdditionOps.Const; }
        }

        public bool CurrentOperatorTypeIsMerge
        {
            get { return CurrentOperatorType == AdditionOps.Merge; }
        }

        public bool CurrentOperatorTypeIsSplit
        {
            get { return this.CurrentOperatorTypeIsSplitBySeparator||this.CurrentOperatorTypeIsSplitByCharCount; }
        }

        public bool CurrentOperatorTypeIsSplitBySeparator
        {
            get { return CurrentOperatorType == AdditionOps.SplitBySeparator; }
        }

        public bool CurrentOperatorTypeIsSplitByCharCount
        {
            get { return CurrentOperatorType == AdditionOps.SplitByCharCount; }
        }

        public CFColumnInfo CurrentOperator
        {
            set
            {
                _currentOperator = value;
                SendPropertyChanged("CurrentOperator");
                SendPropertyChanged("CurrentOperatorConst");
                SendPropertyChanged("CurrentOperatorMerge");
                SendPropertyChanged("CurrentOperatorSplit");
                SendPropertyChanged("CurrentOperatorSplitBySeparator");
                SendPropertyChanged("CurrentOperatorSplitByCharCount");
                // A null operator resets the type to None; otherwise the type is taken from the
                // operator, and if its AdditionOp equals the stored type the nested set changes
                // nothing.
                if (_currentOperator != null)
                {
                    CurrentOperatorType = _currentOperator.AdditionOp;
                }
                else
                {
                    CurrentOperatorType = AdditionOps.None;
                }
            }
            get { return _currentOperator; }
        }

        public CFColumnConst CurrentOperatorConst
        {
           // Each typed view uses an as-cast, so it is null unless the current operator is of that
           // kind.
           get { return _currentOperator as CFColumnConst; }
        }

        public CFColumnMerge CurrentOperatorMerge
        {
            get { return _currentOperator as CFColumnMerge; }
        }

        public CFColumnSplit CurrentOperatorSplit
        {
            get { return _currentOperator as CFColumnSplit; }
        }

        public CFColumnSplitBySeparator CurrentOperatorSplitBySeparator
        {
            get { return _currentOperator as CFColumnSplitBySeparator; }
        }

        public CFColumnSplitByCharCount CurrentOperatorSplitByCharCount
        {
            get { return _currentOperator as CFColumnSplitByCharCount; }
        }

        public ImportDataFromColumnFile ImportDataFromColumnFileImp
        {
            get { return _importDataFromColumnFileImp; }
            set 
            { 
                _importDataFromColumnFileImp = value;
                SendPropertyChanged("ImportDataFromColumnFileImp");
            }
        }

        public bool IsAdding
        {
            get { return _isAdding;}
            set
            {
                _isAdding = value;
                SendPropertyChanged("IsAdding");
            }
        }
        #endregion

        #region Event handler
        private void btnDelete_Click(Object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                // Delete is ignored in adding mode, where the current operator is a freshly built
                // one that has not been added.
                if (IsAdding)
                {
                    return;
                }
                CFColumnInfo cfInfo = CurrentOperator;
                if (cfInfo != null)
                {
                    ImportDataFromColumnFileImp.RemoveColumnOP(cfInfo);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            // Called after the try block whether or not an exception was caught.
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // IsAdding is set first so that restoring the type at the end creates a new operator.
            // Clearing the operator drops the type to None, and the extra None set is then a
            // no-op. Restoring the saved type differs from None and so builds a fresh operator.
            // For example, with Merge selected: operator null, type None, type Merge, new
            // CFColumnMerge. If the saved type was None, no operator is made.
            IsAdding = true;
            AdditionOps curOpType = CurrentOperatorType;
            this.CurrentOperator = null;
            this.CurrentOperatorType = AdditionOps.None;
            this.CurrentOperatorType = curOpType;
        }

        private void btnAddOk_Click(Object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                // The Contains check keeps the same operator from being added twice.
                if (IsAdding && CurrentOperator != null
                    && !ImportDataFromColumnFileImp.ColumnOPs.Contains(CurrentOperator))
                {
                    ImportDataFromColumnFileImp.AddColumnOP(CurrentOperator);
                }
                // Adding mode ends even when nothing was added, such as with a null operator.
                IsAdding = false;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();           
        }

        private void btnAddCancel_Click(object sender, RoutedEventArgs e)
        {
            // The unsaved operator stays as CurrentOperator; only the mode flag is cleared.
            IsAdding = false;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing reports success, since the add and delete handlers already applied their
            // changes to ImportDataFromColumnFileImp.
            DialogResult = true;
        }
        #endregion
    }
}
