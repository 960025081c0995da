using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// This is a DataGrid Helper Class.
    /// </summary>
    public class DPMeasureDataGridHelper : INotifyPropertyChanged
    {
        // public properties
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Re-entrancy guard: true only while RefreshCurrentDataGridCell runs, so nested calls
        /// return false at once, and CellEditingBox_PreviewLostKeyboardFocus ignores the focus
        /// changes caused by that refresh itself.
        /// </summary>
        private bool _isRefreshingCurrentDataGridCell = false;
        public bool IsRefreshingCurrentDataGridCell { get { return _isRefreshingCurrentDataGridCell; } }

        /// <summary>
        /// Copies the delegate under a lock so the null check and the call use the same snapshot
        /// even if handlers are added or removed on another thread; handlers run on the caller's
        /// thread.
        /// </summary>
        protected void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = null;
            lock (this)
            {
                handler = PropertyChanged;
            }
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private System.Windows.Controls.DataGrid _targetDataGrid;
        /// <summary>
        /// The grid whose current cell, key presses and columns this helper manages; LayoutUpdated
        /// is attached separately, in RecreateDataGridColumns.
        /// </summary>
        public DataGrid TargetDataGrid
        {
            get { return _targetDataGrid; }
            set
            {
                    // Assigning the same grid again does nothing, so its handlers are never
                    // attached twice.
                    if (!object.ReferenceEquals(_targetDataGrid, value))
                    {
                        // Handlers are removed from the outgoing grid before the field changes, so
                        // a replaced grid no longer moves this helper's current cell.
                        if (_targetDataGrid != null)
                        {
                            _targetDataGrid.CurrentCellChanged -= TargetDataGrid_CurrentCellChanged;
                            _targetDataGrid.PreviewKeyDown -= TargetDataGrid_PreviewKeyDown;
                        }

                        _targetDataGrid = value;

                        if (_targetDataGrid != null)
                        {
                            _targetDataGrid.CurrentCellChanged += TargetDataGrid_CurrentCellChanged;
                            _targetDataGrid.PreviewKeyDown += TargetDataGrid_PreviewKeyDown;
                        }
                    }
            }
        }

        private DataGridStyles _dataGridStyle = DataGridStyles.VariableTransaction;
        /// <summary>
        /// VariableTransaction puts one variable per row and one transaction per column; any other
        /// value transposes the layout. Changing it rebuilds every row, column and grid column
        /// before listeners are told.
        /// </summary>
        public DataGridStyles DataGridStyle
        {
            get { return _dataGridStyle; }
            set
            {
                    if (_dataGridStyle != value)
                    {
                        _dataGridStyle = value;

                        // update all template fields
                        RefreshDataGridObjects();

                        // Send notifications
                        SendPropertyChanged("DataGridStyle");
                    }
            }
        }

        /// <summary>
        /// Chooses the transaction caption: SampleIndex gives "Sample" followed by LotIndex,
        /// otherwise a display name of the transaction is used.
        /// </summary>
        private TransactionCaptionStyles _transactionCaptionStyle = TransactionCaptionStyles.SampleIndex;
        public TransactionCaptionStyles TransactionCaptionStyle
        {
            get { return _transactionCaptionStyle; }
            set
            {
                    if (_transactionCaptionStyle != value)
                    {
                        _transactionCaptionStyle = value;

                        // update all template fields
                        RefreshDataGridObjects();

                        // Send notifications
                        SendPropertyChanged("TransactionCaptionStyle");
                    }
            }
        }

        /// <summary>
        /// FEATURENAME and MERGE show Feature_Variable_Name; DIMENSIONNAME and every other value
        /// show Dimension_Variable_Name, in both layouts.
        /// </summary>
        private DatasourceTypes _dimensionNameStyle = DatasourceTypes.DIMENSIONNAME;
        public DatasourceTypes DimensionNameStyle
        {
            get { return _dimensionNameStyle; }
            set
            {
                    if (_dimensionNameStyle != value)
                    {
                        _dimensionNameStyle = value;

                        // update all template fields
                        RefreshDataGridObjects();

                        // Send notifications
                        SendPropertyChanged("DimensionNameStyle");
                    }
            }
        }


        /// <summary>
        /// Flag set choosing which blocks are built: nominal, the two tolerance lines, the twelve
        /// control-limit lines and the transactions. The default leaves control limits out.
        /// </summary>
        private DataCellTypes _dataShowType = DataCellTypes.Nominal | DataCellTypes.Tolerance | DataCellTypes.Transaction;
        public DataCellTypes DataShowType
        {
            get { return _dataShowType; }
            set
            {
                    if (_dataShowType != value)
                    {
                        _dataShowType = value;
                        RefreshDataGridObjects();
                        SendPropertyChanged("DataShowType");
                    }
            }
        }

        /// <summary>
        /// Changing it rebuilds the grid exactly like the display settings above it.
        /// </summary>
        private DataCellTypes _dataEditType = DataCellTypes.Transaction;
        public DataCellTypes DataEditType
        {
            get { return _dataEditType; }
            set
            {
                    if (_dataEditType != value)
                    {
                        _dataEditType = value;
                        RefreshDataGridObjects();
                        SendPropertyChanged("DataEditType");
                    }
            }
        }

        /// <summary>
        /// Each IsShow property tests one flag of DataShowType and writes through the DataShowType
        /// setter, so every change rebuilds the grid.
        /// </summary>
        public bool IsShowNominal
        {
            get { return (DataShowType & DataCellTypes.Nominal) == DataCellTypes.Nominal; }
            // The XOR only runs when the flag is known to be set, so it always clears it; for
            // example Nominal|Tolerance|Transaction set to false gives Tolerance|Transaction.
            // Setting the current value does nothing.
            set { if (IsShowNominal != value)if (value) DataShowType |= DataCellTypes.Nominal; else DataShowType ^= DataCellTypes.Nominal; }
        }

        public bool IsShowTolerance
        {
            get { return (DataShowType & DataCellTypes.Tolerance) == DataCellTypes.Tolerance; }
            set { if (IsShowTolerance != value)if (value) DataShowType |= DataCellTypes.Tolerance; else DataShowType ^= DataCellTypes.Tolerance; }
        }

        /// <summary>
        /// Control limits add twelve columns in the row layout and twelve rows in the transposed
        /// one.
        /// </summary>
        public bool IsShowControlLimits
        {
            get { return (DataShowType & DataCellTypes.ControlLimit) == DataCellTypes.ControlLimit; }
            set
            {
                if (IsShowControlLimits != value)
                    if (value)
                        DataShowType |= DataCellTypes.ControlLimit;
                    else
                        DataShowType ^= DataCellTypes.ControlLimit;
            }
        }

        public bool IsShowTransactions
        {
            get { return (DataShowType & DataCellTypes.Transaction) == DataCellTypes.Transaction; }
            set { if (IsShowTransactions != value)if (value) DataShowType |= DataCellTypes.Transaction; else DataShowType ^= DataCellTypes.Transaction; }
        }

        /// <summary>
        /// Number of leading columns kept fixed while scrolling; the refresh methods compute it and
        /// RecreateDataGridColumns copies it to the grid. With the default flags in the row layout
        /// it is 4 (Name, Nominal, Upper Tol, Lower Tol); control-limit columns do not add to it,
        /// and the transposed layout gives 1.
        /// </summary>
        private int _frozenColumnCount = 0;
        public int FrozenColumnCount { get { return _frozenColumnCount; } set { if (_frozenColumnCount != value) { _frozenColumnCount = value; SendPropertyChanged("FrozenColumnCount"); } } }

        /// <summary>
        /// Row items of the grid. Each row's Cells list must hold its cells in the same order as
        /// DataGridColumnObjects, because column bindings and column Tags address a cell by its
        /// column index.
        /// </summary>
        public ObservableCollection<DataGridRowObject> DataGridRowObjects { get { return _dataGridRowObjects; } }
        private ObservableCollection<DataGridRowObject> _dataGridRowObjects = new ObservableCollection<DataGridRowObject>();

        public ObservableCollection<DataGridColumnObject> DataGridColumnObjects { get { return _dataGridColumnObjects; } }
        private ObservableCollection<DataGridColumnObject> _dataGridColumnObjects = new ObservableCollection<DataGridColumnObject>();

        /// <summary>
        /// RefreshDataGridObjects with lists assigns a new collection here, so anyone holding the
        /// earlier collection keeps the old items and no PropertyChanged is raised for it.
        /// </summary>
        private ObservableCollection<Variable> _dimensions = new ObservableCollection<Variable>();
        public ObservableCollection<Variable> Dimensions { get { return _dimensions; } }

        private ObservableCollection<Transaction> _transactions = new ObservableCollection<Transaction>();
        public ObservableCollection<Transaction> Transactions { get { return _transactions; } }

        /// <summary>
        /// Reads the variable from the row in the row layout and from the column in the transposed
        /// layout; null when that side has no current object.
        /// </summary>
        public Variable CurrentDimension
        {
            get
            {
                if (DataGridStyle == DataGridStyles.VariableTransaction)
                {
                    if (CurrentRowObject == null)
                        return null;
                    else
                        return CurrentRowObject.Variable;
                }
                else
                {
                    if (CurrentColumnObject == null)
                        return null;
                    else
                        return CurrentColumnObject.Variable;
                }
            }
            set
            {
                    // The setter only moves the axis that carries variables; a variable with no
                    // matching row or column clears the current row or column.
                    if (!object.ReferenceEquals(CurrentDimension, value))
                    {
                        if (DataGridStyle == DataGridStyles.VariableTransaction)
                            CurrentRowObject = (value == null) ? null : DataGridRowObjects.FirstOrDefault(p => p.Variable == value);
                        else
                            CurrentColumnObject = (value == null) ? null : DataGridColumnObjects.FirstOrDefault(p => p.Variable == value);
                    }
            }
        }

        /// <summary>
        /// Mirror of CurrentDimension: the transaction comes from the column in the row layout and
        /// from the row in the transposed layout.
        /// </summary>
        public Transaction CurrentTransaction
        {
            get
            {
                if (DataGridStyle == DataGridStyles.VariableTransaction)
                {
                    if (CurrentColumnObject == null)
                        return null;
                    else
                        return CurrentColumnObject.Transaction;
                }
                else
                {
                    if (CurrentRowObject == null)
                        return null;
                    else
                        return CurrentRowObject.Transaction;
                }
            }
        }

        /// <summary>
        /// Writes the backing fields directly, skipping the property setters, so all notifications
        /// below are raised once, after both axes are set. A variable or sample without a matching
        /// row or column leaves that axis null, and SelectionChanged is not called here.
        /// </summary>
        public void SetCurrentDimensionSample(Variable dimension, Transaction sample)
        {
            // Returns early when both already match, so no notifications and no grid refresh are
            // queued.
            if (CurrentDimension == dimension && CurrentTransaction == sample)
                return;

            // set current row/column
            if (DataGridStyle == DataGridStyles.VariableTransaction)
            {
                _currentRowObject = DataGridRowObjects.FirstOrDefault(p => p.Variable == dimension);
                _currentColumnObject = DataGridColumnObjects.FirstOrDefault(p => p.Transaction == sample);
            }
            else
            {
                _currentRowObject = DataGridRowObjects.FirstOrDefault(p => p.Transaction == sample);
                _currentColumnObject = DataGridColumnObjects.FirstOrDefault(p => p.Variable == dimension);
            }

            // Send notifications
            SendPropertyChanged("CurrentDimension");
            // The CurrentTransactionData notification is what makes the constructor's handler
            // queue RefreshCurrentDataGridCell, which moves the grid's own current cell to the new
            // position.
            SendPropertyChanged("IsCurrentDimensionNotNull");
            SendPropertyChanged("CurrentTransaction");
            SendPropertyChanged("CurrentSampleIndex");
            SendPropertyChanged("CurrentTransactionData");
            SendPropertyChanged("CurrentOperatorName");
            SendPropertyChanged("CurrentRowObject");
            SendPropertyChanged("CurrentColumnObject");
        }

        /// <summary>
        /// Takes the row and column straight from the cell object; null clears both. The comparison
        /// is against CurrentCell, which is looked up from the current row and column.
        /// </summary>
        public void SetCurrentCell(DataGridCellObject cell)
        {
            if (object.ReferenceEquals(CurrentCell, cell))
                return;

            _currentRowObject = (cell == null) ? null : cell.Row;
            _currentColumnObject = (cell == null) ? null : cell.Column;

            // Send notifications
            SendPropertyChanged("CurrentDimension");
            SendPropertyChanged("IsCurrentDimensionNotNull");
            SendPropertyChanged("CurrentTransaction");
            SendPropertyChanged("CurrentSampleIndex");
            SendPropertyChanged("CurrentTransactionData");
            SendPropertyChanged("CurrentOperatorName");
            SendPropertyChanged("CurrentRowObject");
            SendPropertyChanged("CurrentColumnObject");
            // Subclass hook, called after all notifications so overrides see the new current
            // values.
            SelectionChanged();
        }

        /// <summary>
        /// Null unless both a current variable and a current transaction exist; otherwise the
        /// transaction looks up its data for that variable.
        /// </summary>
        public Transaction_Data CurrentTransactionData
        {
            get
            {
                if (CurrentDimension == null || CurrentTransaction == null)
                    return null;

                return CurrentTransaction.GetTransactionData(CurrentDimension);
            }
        }

        /// <summary>
        /// Current row object. Its setter raises the dimension or transaction notifications
        /// depending on which axis rows carry in the current layout.
        /// </summary>
        private DataGridRowObject _currentRowObject = null;
        public DataGridRowObject CurrentRowObject
        {
            get { return _currentRowObject; }
            set
            {
                    // Reference comparison: assigning the same row again raises nothing and queues
                    // no grid refresh.
                    if (!object.ReferenceEquals(_currentRowObject, value))
                    {
                        _currentRowObject = value;

                        // Send notifications
                        if (DataGridStyle == DataGridStyles.VariableTransaction)
                        {
                            SendPropertyChanged("CurrentDimension");
                            SendPropertyChanged("IsCurrentDimensionNotNull");
                        }
                        else
                        {
                            SendPropertyChanged("CurrentTransaction");
                            SendPropertyChanged("CurrentSampleIndex");
                        }
                        // Raised in both layouts because the row always takes part in choosing the
                        // data item and operator name.
                        SendPropertyChanged("CurrentTransactionData");
                        SendPropertyChanged("CurrentOperatorName");
                        SendPropertyChanged("IsEnableOperatorDoMeasurement");
                        SendPropertyChanged("CurrentRowObject");
                    }
            }
        }

        /// <summary>
        /// Current column object; the setter mirrors CurrentRowObject with the two axes swapped.
        /// </summary>
        private DataGridColumnObject _currentColumnObject = null;
        public DataGridColumnObject CurrentColumnObject
        {
            get { return _currentColumnObject; }
            set
            {
                    if (!object.ReferenceEquals(_currentColumnObject, value))
                    {
                        _currentColumnObject = value;

                        // Send notifications
                        if (DataGridStyle == DataGridStyles.VariableTransaction)
                        {
                            SendPropertyChanged("CurrentTransaction");
                            SendPropertyChanged("CurrentSampleIndex");
                        }
                        else
                        {
                            SendPropertyChanged("CurrentDimension");
                            SendPropertyChanged("IsCurrentDimensionNotNull");
                        }
                        SendPropertyChanged("CurrentTransactionData");
                        SendPropertyChanged("CurrentOperatorName");
                        SendPropertyChanged("IsEnableOperatorDoMeasurement");
                        SendPropertyChanged("CurrentColumnObject");
                    }
            }
        }

        /// <summary>
        /// The row and column are read once into locals; the result is the row's cell whose Column
        /// is the current column, or null when either is missing or no cell matches.
        /// </summary>
        public DataGridCellObject CurrentCell
        {
            get
            {
                DataGridRowObject rowObject = CurrentRowObject;
                DataGridColumnObject columnObject = CurrentColumnObject;
                if (rowObject == null || columnObject == null)
                    return null;
                else
                    return rowObject.Cells.FirstOrDefault(p => p.Column == columnObject);
            }
        }

        /// <summary>
        /// One-based position of the current transaction; IndexOf gives -1 when there is none or it
        /// is not in the list, so that case yields 0. The third transaction gives 3.
        /// </summary>
        public int CurrentSampleIndex { get { return Transactions.IndexOf(CurrentTransaction) + 1; } }

        public bool IsCurrentDimensionNotNull { get { return CurrentDimension != null; } }

        /// <summary>
        /// Prefers the operator name stored on the current data item; otherwise falls back to the
        /// logged-in user's full name, then to an empty string.
        /// </summary>
        public string CurrentOperatorName
        {
            get
            {
                Transaction_Data td = CurrentTransactionData;
                if (td != null && !string.IsNullOrEmpty(td.GaugeOperatorName))
                    return td.GaugeOperatorName;

                if (User.CurrentUser != null)
                    return User.CurrentUser.FullName;

                return string.Empty;
            }
        }

        /// <summary>
        /// Dispatcher used to queue and run grid updates; it has to be assigned before any
        /// current-cell change or grid CurrentCellChanged event, since it is called without a null
        /// check.
        /// </summary>
        private Dispatcher _dispatcher = null;
        public Dispatcher Dispatcher { get { return _dispatcher; } set { _dispatcher = value; } }

        /// <summary>
        /// The helper listens to its own notifications so that model changes reach the grid through
        /// the Dispatcher.
        /// </summary>
        public DPMeasureDataGridHelper()
        {
            // Setup a property changed event handler
            this.PropertyChanged += DPMeasureDataGridHelper_PropertyChanged;
        }

        private void DPMeasureDataGridHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentTransactionData":
                    // BeginInvoke defers the refresh until the current notification chain and
                    // binding updates have finished, and lets several changes in a row each queue
                    // their own refresh.
                    Dispatcher.BeginInvoke(new Action(() => { RefreshCurrentDataGridCell(); }));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the grid's columns from DataGridColumnObjects, one template column per object
        /// at the same index; does nothing without a target grid.
        /// </summary>
        public void RecreateDataGridColumns()
        {
            if (TargetDataGrid == null)
                return;

            // Clearing first keeps grid column i and DataGridColumnObjects[i] aligned, which
            // RefreshCurrentDataGridCell relies on when it maps the current column object to a
            // grid column.
            TargetDataGrid.Columns.Clear();

            TargetDataGrid.EnableColumnVirtualization = true;
            TargetDataGrid.EnableRowVirtualization = true;

            for (int i = 0; i < DataGridColumnObjects.Count; i++)
            {
                DataGridColumnObject columnObject = DataGridColumnObjects[i];
                TargetDataGrid.Columns.Add(CreateDataGridTemplateColumn(columnObject, i));
            }

            // Applied after the columns exist; the value was computed by the layout refresh that
            // ran just before.
            TargetDataGrid.FrozenColumnCount = FrozenColumnCount;

            // Right after a rebuild the cells may not be realized yet, so the layout handler keeps
            // trying to select the model's current cell and removes itself after the first
            // success.
            TargetDataGrid.LayoutUpdated += TargetDataGrid_LayoutUpdated;
        }

        /// <summary>
        /// Builds one column whose header binds to the column object and whose display and editing
        /// templates bind to Cells[index] of the row item; index is both the binding path index and
        /// the column Tag.
        /// </summary>
        private DataGridTemplateColumn CreateDataGridTemplateColumn(DataGridColumnObject columnObject, int index)
        {
            // Header Template
            FrameworkElementFactory headerTextBlock = new FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            headerTextBlock.SetValue(System.Windows.Controls.TextBlock.FontWeightProperty, FontWeights.Bold);
            headerTextBlock.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new Binding("Caption") { Source = columnObject });
            headerTextBlock.SetBinding(System.Windows.Controls.TextBlock.ToolTipProperty, new Binding("ToolTip") { Source = columnObject });
            headerTextBlock.SetBinding(System.Windows.Controls.TextBlock.TextDecorationsProperty, new Binding("TextDecorations") { Source = columnObject });

            // Common bindings
            Binding cellTextBinding = new Binding(string.Format("Cells[{0}].Text", index)) { Mode = User.CurrentUserHasLevel2 ? BindingMode.TwoWay : BindingMode.OneWay };
            cellTextBinding.ValidationRules.Add(new ExceptionValidationRule());
            // Colour, weight, decorations and alignment are read-only from the cell object, and
            // the same binding objects serve both the display and editing templates.
            Binding cellForegroundBinding = new Binding(string.Format("Cells[{0}].Foreground", index)) { Mode = BindingMode.OneWay };
            Binding cellFontWeightBinding = new Binding(string.Format("Cells[{0}].FontWeight", index)) { Mode = BindingMode.OneWay };
            Binding cellTextDecorationsBinding = new Binding(string.Format("Cells[{0}].TextDecorations", index)) { Mode = BindingMode.OneWay };
            Binding cellTextAlignmentBinding = new Binding(string.Format("Cells[{0}].TextAlignment", index)) { Mode = BindingMode.OneWay };

            // Cell Template
            FrameworkElementFactory cellTextBlock = new FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            cellTextBlock.SetBinding(System.Windows.Controls.TextBlock.TextProperty, cellTextBinding);
            cellTextBlock.SetBinding(System.Windows.Controls.TextBlock.ForegroundProperty, cellForegroundBinding);
            cellTextBlock.SetBinding(System.Windows.Controls.TextBlock.FontWeightProperty, cellFontWeightBinding);
            cellTextBlock.SetBinding(System.Windows.Controls.TextBlock.TextDecorationsProperty, cellTextDecorationsBinding);
            cellTextBlock.SetBinding(System.Windows.Controls.TextBlock.TextAlignmentProperty, cellTextAlignmentBinding);

            // Editing Cell Template
            FrameworkElementFactory cellEditingTextBox = new FrameworkElementFactory(typeof(System.Windows.Controls.TextBox), "cellEditingTextBox");
            // The editing TextBox gets its own key and focus handlers, which validate typed values
            // and move to the next cell.
            cellEditingTextBox.AddHandler(System.Windows.Controls.TextBox.KeyDownEvent, new System.Windows.Input.KeyEventHandler(CellEditingBox_KeyDown));
            cellEditingTextBox.AddHandler(System.Windows.Controls.TextBox.PreviewLostKeyboardFocusEvent, new System.Windows.Input.KeyboardFocusChangedEventHandler(CellEditingBox_PreviewLostKeyboardFocus));
            cellEditingTextBox.SetBinding(System.Windows.Controls.TextBox.TextProperty, cellTextBinding);
            cellEditingTextBox.SetBinding(System.Windows.Controls.TextBox.ForegroundProperty, cellForegroundBinding);
            cellEditingTextBox.SetBinding(System.Windows.Controls.TextBox.FontWeightProperty, cellFontWeightBinding);
            cellEditingTextBox.SetBinding(System.Windows.Controls.TextBox.TextDecorationsProperty, cellTextDecorationsBinding);
            cellEditingTextBox.SetBinding(System.Windows.Controls.TextBox.TextAlignmentProperty, cellTextAlignmentBinding);

            // Zero border, margin and padding keep the editing box in the same place and size as
            // the display text.
            cellEditingTextBox.SetValue(System.Windows.Controls.TextBox.BorderThicknessProperty, new Thickness(0));
            cellEditingTextBox.SetValue(System.Windows.Controls.TextBox.MarginProperty, new Thickness(0));
            cellEditingTextBox.SetValue(System.Windows.Controls.TextBox.PaddingProperty, new Thickness(0));

            // Binding FocusedElement to the TextBox itself gives it keyboard focus as soon as the
            // editing template is created, so typing starts without an extra click.
            cellEditingTextBox.SetBinding(System.Windows.Input.FocusManager.FocusedElementProperty, new Binding() { RelativeSource = new RelativeSource(RelativeSourceMode.Self) });

            DataGridTemplateColumn templateColumn = new DataGridTemplateColumn();
            // The column index is stored in Tag so GetDataGridCellObject can go from a grid column
            // back to the row's cell object.
            templateColumn.SetValue(FrameworkElement.TagProperty, index);
            templateColumn.HeaderTemplate = new DataTemplate() { VisualTree = headerTextBlock };
            templateColumn.CellTemplate = new DataTemplate() { VisualTree = cellTextBlock };
            templateColumn.CellEditingTemplate = new DataTemplate() { VisualTree = cellEditingTextBox };
            return templateColumn;
        }

        /// <summary>
        /// Loads a new variable list and transaction list and rebuilds once. The name style is
        /// written to the field, not the property, so neither a second rebuild nor a
        /// DimensionNameStyle notification follows. The lists are copied into fresh collections.
        /// </summary>
        public virtual void RefreshDataGridObjects(DatasourceTypes dtType, List<Variable> vbs, List<Transaction> trs)
        {
            _dimensionNameStyle = dtType;
            _dimensions = new ObservableCollection<Variable>(vbs);
            _transactions = new ObservableCollection<Transaction>(trs);
            RefreshDataGridObjects();
        }

        /// <summary>
        /// Row and column objects are rebuilt even without a target grid; only the grid columns are
        /// skipped in that case.
        /// </summary>
        public virtual void RefreshDataGridObjects()
        {
            if (DataGridStyle == DataGridStyles.VariableTransaction)
                RefreshDataGridObjects_VariableTransactionStyle();
            else
                RefreshDataGridObjects_TransactionVariableStyle();

            RecreateDataGridColumns();
        }

        /// <summary>
        /// Factory for the editable measurement cells; both layouts call it for every variable and
        /// transaction pair, so a subclass can supply its own TransactionCell type.
        /// </summary>
        public virtual TransactionCell CreateTransactionCell(DataGridRowObject row, DataGridColumnObject col)
        {
            return new TransactionCell(row, col);
        }

        /// <summary>
        /// Row layout: one row per variable, then columns in this order: Name, optional Nominal,
        /// Upper Tol and Lower Tol, optional twelve control limits, then one column per
        /// transaction. With 3 variables, 2 transactions and the default flags this gives 3 rows, 6
        /// columns and 4 frozen columns.
        /// </summary>
        private void RefreshDataGridObjects_VariableTransactionStyle()
        {
            // Both lists are emptied first, so old rows and columns vanish before any new ones are
            // added.
            DataGridRowObjects.Clear();
            DataGridColumnObjects.Clear();

            foreach (Variable v in Dimensions)
            {
                // Count is read before Add, so titles run 1, 2, 3 and so on.
                DataGridRowObjects.Add(new DataGridRowObject(this, v) { Title = (DataGridRowObjects.Count + 1).ToString() });
            }

            // Counts the fixed leading columns; only Name, Nominal and the two tolerance columns
            // add to it.
            int _frozenColCnt = 0;
            // Variable Name
            DataGridColumnObject col_Name = new DataGridColumnObject(this, "Name");
            DataGridColumnObjects.Add(col_Name);
            _frozenColCnt++;
            foreach (DataGridRowObject r in DataGridRowObjects)
            {
                // A null entry in Dimensions gives an empty name instead of an exception.
                string _nm = "";
                if (r.Variable != null)
                {
                    switch (DimensionNameStyle)
                    {
                        case DatasourceTypes.FEATURENAME:
                        case DatasourceTypes.MERGE:
                            _nm = r.Variable.Feature_Variable_Name;
                            break;
                        case DatasourceTypes.DIMENSIONNAME:
                        default:
                            _nm = r.Variable.Dimension_Variable_Name;
                            break;
                    }
                }
                // Each column is built for every row in row order, so every row's Cells list ends
                // up in column order, which the Cells[index] bindings require.
                new ConstTextCell(_nm, r, col_Name);
            }

            // Nominal Value
            if ((DataShowType & DataCellTypes.Nominal) == DataCellTypes.Nominal)
            {
                DataGridColumnObject col_Nominal = new DataGridColumnObject(this, "Nominal");
                DataGridColumnObjects.Add(col_Nominal);
                _frozenColCnt++;
                foreach (DataGridRowObject r in DataGridRowObjects)
                {
                    new VariableNominalCell(r, col_Nominal);
                }
            }

            // Upper Tolerance
            if ((DataShowType & DataCellTypes.Tolerance) == DataCellTypes.Tolerance)
            {
                DataGridColumnObject col_UpperTolerance = new DataGridColumnObject(this, "Upper Tol");
                DataGridColumnObjects.Add(col_UpperTolerance);
                _frozenColCnt++;
                foreach (DataGridRowObject r in DataGridRowObjects)
                {
                    new VariableUpperToleranceCell(r, col_UpperTolerance);
                }
            }

            // Lower Tolerance
            if ((DataShowType & DataCellTypes.Tolerance) == DataCellTypes.Tolerance)
            {
                DataGridColumnObject col_LowerTolerance = new DataGridColumnObject(this, "Lower Tol");
                DataGridColumnObjects.Add(col_LowerTolerance);
                _frozenColCnt++;
                foreach (DataGridRowObject r in DataGridRowObjects)
                {
                    new VariableLowerToleranceCell(r, col_LowerTolerance);
                }
            }

            // Control Limits : IXLCL, IXCL, IXUCL, IRLCL, IRCL, IRUCL
            if ((DataShowType & DataCellTypes.ControlLimit) == DataCellTypes.ControlLimit)
            {
                // The same twelve property names are used, in the same order, by the transposed
                // layout for its row captions and cells.
                CreateVariablePropertyColum("IXLCL");
                CreateVariablePropertyColum("IXCL");
                CreateVariablePropertyColum("IXUCL");
                CreateVariablePropertyColum("IRLCL");
                CreateVariablePropertyColum("IRCL");
                CreateVariablePropertyColum("IRUCL");
                CreateVariablePropertyColum("SXLCL");
                CreateVariablePropertyColum("SXCL");
                CreateVariablePropertyColum("SXUCL");
                CreateVariablePropertyColum("SRLCL");
                CreateVariablePropertyColum("SRCL");
                CreateVariablePropertyColum("SRUCL");
            }

            // Transactions
            if ((DataShowType & DataCellTypes.Transaction) == DataCellTypes.Transaction)
            {
                foreach (Transaction t in Transactions)
                {
                    // With SampleIndex a transaction whose LotIndex is 5 is captioned "Sample5";
                    // otherwise DisplayName2 is used here, while the transposed layout uses
                    // DisplayName.
                    DataGridColumnObject col_Transaction = new DataGridColumnObject(this, TransactionCaptionStyle == TransactionCaptionStyles.SampleIndex ? string.Format("Sample{0}", t.LotIndex) : t.DisplayName2, t);
                    DataGridColumnObjects.Add(col_Transaction);
                    foreach (DataGridRowObject r in DataGridRowObjects)
                    {
                        CreateTransactionCell(r, col_Transaction);
                    }
                }
            }

            // Goes through the property, so FrozenColumnCount is only raised when the count
            // changes.
            FrozenColumnCount = _frozenColCnt;
        }

        /// <summary>
        /// Adds one column whose header is the property name and gives every row a cell that shows
        /// that named property of the row's variable.
        /// </summary>
        private void CreateVariablePropertyColum(string propertyName)
        {
            DataGridColumnObject col_Property = new DataGridColumnObject(this, propertyName);
            DataGridColumnObjects.Add(col_Property);
            foreach (DataGridRowObject r in DataGridRowObjects)
            {
                new VariablePropertyCell(r, col_Property, propertyName);
            }
        }

        /// <summary>
        /// Transposed layout: fixed rows for nominal, the two tolerances and twelve control limits
        /// come first, then one row per transaction; columns are Name plus one per variable. With
        /// the default flags and 4 transactions, rows 0 to 2 hold Nominal, Upper Tol and Lower Tol
        /// and rows 3 to 6 the transactions.
        /// </summary>
        private void RefreshDataGridObjects_TransactionVariableStyle()
        {
            DataGridColumnObjects.Clear();
            DataGridRowObjects.Clear();

            // Rows : Nominal, UpperTolerance, LowerTolerance, Control limits, Transactions
            if ((DataShowType & DataCellTypes.Nominal) == DataCellTypes.Nominal)
            {
                // Fixed rows carry neither variable nor transaction; their values come from the
                // cells created below.
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
            }

            if ((DataShowType & DataCellTypes.Tolerance) == DataCellTypes.Tolerance)
            {
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
            }

            if ((DataShowType & DataCellTypes.ControlLimit) == DataCellTypes.ControlLimit)
            {
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
                DataGridRowObjects.Add(new DataGridRowObject(this) { Title = (DataGridRowObjects.Count + 1).ToString() });
            }

            if ((DataShowType & DataCellTypes.Transaction) == DataCellTypes.Transaction)
            {
                foreach (Transaction t in Transactions)
                {
                    DataGridRowObjects.Add(new DataGridRowObject(this, t) { Title = (DataGridRowObjects.Count + 1).ToString() });
                }
            }

            // The Name column and each variable column walk the rows with a running index, so the
            // flag checks below must appear in the same order as the row creation above, or values
            // would land in the wrong rows.
            int _frozenColCnt = 0;
            // Dimension Name
            DataGridColumnObject col_Name = new DataGridColumnObject(this, "Name");
            DataGridColumnObjects.Add(col_Name);
            _frozenColCnt++;
            // After the fixed captions _ri equals the number of fixed rows; with the default flags
            // it is 3.
            int _ri = 0;
            if ((DataShowType & DataCellTypes.Nominal) == DataCellTypes.Nominal)
            {
                new ConstTextCell("Nominal", DataGridRowObjects[_ri++], col_Name);
            }
            if ((DataShowType & DataCellTypes.Tolerance) == DataCellTypes.Tolerance)
            {
                new ConstTextCell("Upper Tol", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("Lower Tol", DataGridRowObjects[_ri++], col_Name);
            }
            if ((DataShowType & DataCellTypes.ControlLimit) == DataCellTypes.ControlLimit)
            {
                new ConstTextCell("IXLCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("IXCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("IXUCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("IRLCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("IRCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("IRUCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("SXLCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("SXCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("SXUCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("SRLCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("SRCL", DataGridRowObjects[_ri++], col_Name);
                new ConstTextCell("SRUCL", DataGridRowObjects[_ri++], col_Name);
            }
            // Transaction Names
            if ((DataShowType & DataCellTypes.Transaction) == DataCellTypes.Transaction)
            {
                for (int i = 0; i < Transactions.Count; i++)
                {
                    Transaction t = Transactions[i];
                    // _ri is not moved inside this loop; transaction i sits at row _ri + i, so the
                    // fourth transaction with default flags is row 6.
                    new ConstTextCell(TransactionCaptionStyle == TransactionCaptionStyles.SampleIndex ? string.Format("Sample{0}", t.LotIndex) : t.DisplayName, DataGridRowObjects[_ri + i], col_Name);
                }
            }

            foreach (Variable v in Dimensions)
            {
                // Headers follow the same name-style rule as the Name column of the row layout,
                // and the variable is attached so CurrentDimension can find the column.
                DataGridColumnObject col_Variable = new DataGridColumnObject(this, DimensionNameStyle == DatasourceTypes.FEATURENAME || DimensionNameStyle == DatasourceTypes.MERGE ? v.Feature_Variable_Name : v.Dimension_Variable_Name, v);
                DataGridColumnObjects.Add(col_Variable);
                // Restarts at row 0 for every variable, so each variable column fills the same
                // fixed rows in the same order.
                int _cri = 0;

                // Nominal Value
                if ((DataShowType & DataCellTypes.Nominal) == DataCellTypes.Nominal)
                {
                    new VariableNominalCell(DataGridRowObjects[_cri++], col_Variable);
                }

                // Upper Tolerance
                if ((DataShowType & DataCellTypes.Tolerance) == DataCellTypes.Tolerance)
                {
                    new VariableUpperToleranceCell(DataGridRowObjects[_cri++], col_Variable);
                }

                // Lower Tolerance
                if ((DataShowType & DataCellTypes.Tolerance) == DataCellTypes.Tolerance)
                {
                    new VariableLowerToleranceCell(DataGridRowObjects[_cri++], col_Variable);
                }

                // Control limits
                if ((DataShowType & DataCellTypes.ControlLimit) == DataCellTypes.ControlLimit)
                {
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "IXLCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "IXCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "IXUCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "IRLCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "IRCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "IRUCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "SXLCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "SXCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "SXUCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "SRLCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "SRCL");
                    new VariablePropertyCell(DataGridRowObjects[_cri++], col_Variable, "SRUCL");
                }

                // Transactions
                if ((DataShowType & DataCellTypes.Transaction) == DataCellTypes.Transaction)
                {
                    for (int i = 0; i < Transactions.Count; i++)
                    {
                        // _cri now counts the fixed rows, so transaction i again lands at row _cri
                        // + i, matching the captions written in the Name column.
                        CreateTransactionCell(DataGridRowObjects[_cri + i], col_Variable);
                    }
                }
            }
            // Only the Name column is counted as frozen here.
            FrozenColumnCount = _frozenColCnt;
        }

        #region Miscellaneoous
        /// <summary>
        /// Moves the grid's current cell and selection to the model's current row and column.
        /// Returns true only when the target cell exists and has been selected; false tells the
        /// LayoutUpdated handler to try again on the next layout pass.
        /// </summary>
        public bool RefreshCurrentDataGridCell()
        {
            // Blocks nested calls made while a refresh is already running, for example from
            // handlers reacting to the grid's current cell changing.
            if (_isRefreshingCurrentDataGridCell)
            {
                return false;
            }

            try
            {
                _isRefreshingCurrentDataGridCell = true;

                object item = CurrentRowObject;
                DataGridColumn column = null;

                // The column object's position in DataGridColumnObjects is also its grid column
                // index; an index past the grid's columns, as when the columns have not been
                // rebuilt yet, is treated as no column.
                int colIndex = CurrentColumnObject != null ? DataGridColumnObjects.IndexOf(CurrentColumnObject) : -1;
                if(colIndex>=0 && colIndex<TargetDataGrid.Columns.Count)
                {
                    column = TargetDataGrid.Columns[colIndex];
                }

                // The previously current cell is captured before moving so it can be deselected
                // afterwards.
                DataGridCell currentDataCell = TargetDataGrid.GetCurrentDataGridCell();
                // With no current row or column the old cell is only deselected and the call
                // reports failure.
                if (item == null || column == null)
                {
                    if (currentDataCell != null)
                        currentDataCell.IsSelected = false;
                    return false;
                }

                // If the grid reports this change back through CurrentCellChanged, the guard flag
                // keeps any nested refresh from running.
                TargetDataGrid.CurrentCell = new DataGridCellInfo(item, column);

                DataGridCell newDataCell = TargetDataGrid.GetCurrentDataGridCell();
                // The cell may not be realized yet, for example just after the columns are
                // rebuilt; returning false leaves the layout retry in place.
                if (newDataCell == null)
                    return false;

                if (currentDataCell != null && !object.ReferenceEquals(currentDataCell, newDataCell))
                {
                    currentDataCell.IsSelected = false;
                }

                newDataCell.IsSelected = true;

                // Editing starts automatically only on measurement cells whose variable takes its
                // values from the keyboard; focusing the cell first lets the editing TextBox
                // receive the keystrokes.
                if(this.CurrentCell!=null 
                    && this.CurrentCell is TransactionCell && 
                    this.CurrentDimension.ValueSourceTypeEx == ValueSourceTypes.Keyboard
                    )
                {
                    newDataCell.Focus();
                    TargetDataGrid.BeginEdit();
                }

                // Scroll the item and column into view
                TargetDataGrid.ScrollIntoView(item, column);

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are handed to ExceptionHandler and reported as failure, and the
                // finally block always clears the guard so later refreshes are not blocked.
                ExceptionHandler.ThrowException(ex);
                return false;
            }
            finally
            {
                _isRefreshingCurrentDataGridCell = false;
            }
        }

        /// <summary>
        /// Goes from a grid row item and column to the cell object, using the column's Tag index
        /// set in CreateDataGridTemplateColumn. Returns null for items that are not row objects,
        /// columns without an int Tag, or an index outside the row's cells.
        /// </summary>
        private DataGridCellObject GetDataGridCellObject(object item, DataGridColumn column)
        {
            if (item == null || column == null)
                return null;

            DataGridRowObject rowObject = item as DataGridRowObject;
            object tag = column.GetValue(FrameworkElement.TagProperty);
            if (rowObject == null || tag == null)
                return null;
            if (!(tag is int))
                return null;
            int colIndex = (int)tag;
            if (colIndex < 0 || colIndex >= rowObject.Cells.Count)
                return null;

            return rowObject.Cells[colIndex];
        }

        /// <summary>
        /// In template columns the cell's content is a ContentPresenter whose Content is the row
        /// item; cells with any other content give null.
        /// </summary>
        public DataGridCellObject GetDataGridCellObject(System.Windows.Controls.DataGridCell dgCell)
        {
            if (dgCell == null)
                return null;

            if (!(dgCell.Content is ContentPresenter))
                return null;

            return GetDataGridCellObject((dgCell.Content as ContentPresenter).Content, dgCell.Column);
        }

        public DataGridCellObject GetDataGridCellObject(DataGridCellInfo dgCellInfo)
        {
            return GetDataGridCellObject(dgCellInfo.Item, dgCellInfo.Column);
        }

        /// <summary>
        /// Maps the grid's current item and column to the model's cell object; null without a grid
        /// or when nothing is current.
        /// </summary>
        public DataGridCellObject GetCurrentDataGridCellObject()
        {
            if (TargetDataGrid == null)
                return null;

            return GetDataGridCellObject(TargetDataGrid.CurrentItem, TargetDataGrid.CurrentColumn);
        }

        /// <summary>
        /// Collects the distinct transactions behind the grid's selected cells, in order of first
        /// appearance; cells without a transaction are skipped. A target grid must be set.
        /// </summary>
        public List<Transaction> GetSelectedTransactions()
        {
            List<Transaction> selectedTransactions = new List<Transaction>();
            foreach (DataGridCellInfo cell in TargetDataGrid.SelectedCells)
            {
                DataGridCellObject dataGridCellObject = GetDataGridCellObject(cell);
                if (dataGridCellObject != null)
                {
                    if (dataGridCellObject.Transaction != null && !selectedTransactions.Contains(dataGridCellObject.Transaction))
                        selectedTransactions.Add(dataGridCellObject.Transaction);
                }
            }

            return selectedTransactions;
        }

        /// <summary>
        /// Same as GetSelectedTransactions, but for the variables behind the selected cells.
        /// </summary>
        public List<Variable> GetSelectedDimensions()
        {
            List<Variable> selectedDimensions = new List<Variable>();
            foreach (DataGridCellInfo cell in TargetDataGrid.SelectedCells)
            {
                DataGridCellObject dataGridCellObject = GetDataGridCellObject(cell);
                if (dataGridCellObject != null)
                {
                    if (dataGridCellObject.Variable != null && !selectedDimensions.Contains(dataGridCellObject.Variable))
                        selectedDimensions.Add(dataGridCellObject.Variable);
                }
            }

            return selectedDimensions;
        }
        #endregion

        #region Execution Flow
        /// <summary>
        /// Retries on every layout pass until RefreshCurrentDataGridCell succeeds once, then
        /// detaches itself. ShowErrorMessageBox is called on every pass, whether or not an
        /// exception was caught.
        /// </summary>
        private void TargetDataGrid_LayoutUpdated(object sender, EventArgs e)
        {
            try
            {
                if (RefreshCurrentDataGridCell())
                    TargetDataGrid.LayoutUpdated -= TargetDataGrid_LayoutUpdated;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            finally
            {
                ExceptionHandler.ShowErrorMessageBox();
            }
        }

        /// <summary>
        /// Reacts to the user moving the grid's current cell. A move onto an editable cell becomes
        /// the model's current cell; a move onto a read-only cell is undone by pushing the model's
        /// current cell back into the grid.
        /// </summary>
        private void TargetDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (TargetDataGrid == null || TargetDataGrid.CurrentColumn == null)
                return;

            try
            {
                DataGridCellObject currentDataCellObject = GetCurrentDataGridCellObject();

                if (currentDataCellObject == null)
                    return;

                if (!currentDataCellObject.IsReadOnly)
                {
                    // Invoke runs synchronously, so the model is updated before this handler
                    // returns.
                    Dispatcher.Invoke(new Action(() => { SetCurrentCell(currentDataCellObject); }));
                }
                else
                {
                    // The refresh is queued twice, at Normal and then at the lower Render
                    // priority, so a second attempt follows if the first finds the cell not yet
                    // realized.
                    Dispatcher.BeginInvoke(new Action(() => { RefreshCurrentDataGridCell(); }), DispatcherPriority.Normal);
                    Dispatcher.BeginInvoke(new Action(() => { RefreshCurrentDataGridCell(); }), DispatcherPriority.Render);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            finally
            {
                ExceptionHandler.ShowErrorMessageBox();
            }
        }

        /// <summary>
        /// When the cell is not being edited, Return and Tab move to the next measurement cell
        /// instead of the grid's own navigation. The key is marked handled even on cells that are
        /// not TransactionCell, so nothing moves there.
        /// </summary>
        private void TargetDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Moves to next cell on a valid data 
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                DataGridCell dataGridCell = TargetDataGrid.GetCurrentDataGridCell();
                // While editing, the key is left to the editing TextBox's KeyDown handler, which
                // validates the typed text first.
                if (dataGridCell == null || dataGridCell.IsEditing)
                    return;

                DataGridCellObject dataGridCellObject = GetCurrentDataGridCellObject();
                if (dataGridCellObject == null)
                    return;

                if (dataGridCellObject is TransactionCell)
                {
                    GoNext(dataGridCellObject as TransactionCell);
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// On Return or Tab inside the editing box, an unchanged value (compared ignoring case in
        /// the current culture) or a value accepted by DoDataReceived moves to the next measurement
        /// cell. A rejected value keeps the cell where it is, and the key is handled either way.
        /// </summary>
        private void CellEditingBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Check same as tempalte on return or tab
                if (e.Key == Key.Return || e.Key == Key.Tab)
                {
                    TextBox cellEditingBox = sender as TextBox;
                    if (cellEditingBox == null)
                        return;

                    DataGridCellObject dataGridCellObject = GetCurrentDataGridCellObject();
                    if (dataGridCellObject == null)
                        return;

                    if (string.Equals(dataGridCellObject.Text, cellEditingBox.Text, StringComparison.CurrentCultureIgnoreCase) || dataGridCellObject.DoDataReceived(cellEditingBox.Text, null))
                    {
                        if (dataGridCellObject is TransactionCell)
                        {
                            GoNext(dataGridCellObject as TransactionCell);
                        }
                    }
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            // Called for every key reaching the editing box, not only after an exception.
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// When focus leaves an editing box for another grid cell with changed text, the text is
        /// offered to the cell object; if DoDataReceived refuses it the focus change is cancelled
        /// and the box is focused again.
        /// </summary>
        private void CellEditingBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus changes caused by RefreshCurrentDataGridCell itself are ignored.
            if (IsRefreshingCurrentDataGridCell)
                return;
            try
            {
                TextBox cellEditingBox = sender as TextBox;
                if (cellEditingBox == null)
                    return;

                DataGridCellObject currentCellObject = GetCurrentDataGridCellObject();
                DataGridCellObject newFocusCellObject = GetDataGridCellObject(e.NewFocus as DataGridCell);

                // Nothing to check when focus goes somewhere other than a grid cell object or the
                // text is unchanged, compared ignoring case.
                if (currentCellObject == null || newFocusCellObject == null || string.Equals(currentCellObject.Text, cellEditingBox.Text, StringComparison.CurrentCultureIgnoreCase))
                    return;

                if (!currentCellObject.DoDataReceived(cellEditingBox.Text, null))
                {
                    // Show error message box and keep focus on cell editing box when data was not received sucessfully
                    ExceptionHandler.ShowErrorMessageBox();
                    // Both are queued at Render priority so they run after the current focus
                    // change has been dealt with; the refresh reselects the current cell before
                    // the box takes focus again.
                    Dispatcher.BeginInvoke(new Action(() => { RefreshCurrentDataGridCell(); }), DispatcherPriority.Render);
                    Dispatcher.BeginInvoke(new Action(() => { cellEditingBox.Focus(); }), DispatcherPriority.Render);
                    // Handling PreviewLostKeyboardFocus cancels the focus move, so the invalid
                    // value stays in front of the user.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// The first variable after item in Dimensions with a different group ID decides the next
        /// group; every variable of that group anywhere in Dimensions is returned. With group IDs
        /// 1, 1, 2, 2, 3 and item at index 1, the result is the two variables of group 2. An empty
        /// list means no later group.
        /// </summary>
        protected List<Variable> GetAllVariablesInNextGroup(Variable item)
        {
            if (Dimensions != null)
            {
                // An item not in the list gives -1, so the scan then starts at the first variable.
                int i = Dimensions.IndexOf(item);
                for (int j = i + 1; j < Dimensions.Count; j++)
                {
                    Variable iVariable = Dimensions[j];
                    if (iVariable.GaugeMeasurementGroupID != item.GaugeMeasurementGroupID)
                        return Dimensions.Where(p => p.GaugeMeasurementGroupID == iVariable.GaugeMeasurementGroupID).ToList();
                }
            }
            return new List<Variable>();
        }

        /// <summary>
        /// Finds the first transaction after ts that is not abandoned and has at least one variable
        /// in vs's group not skipped for it; null when none follows.
        /// </summary>
        protected Transaction GetNextAvailableTransaction(Variable vs, Transaction ts)
        {
            for (int i = Transactions.IndexOf(ts) + 1; i < Transactions.Count; i++)
            {
                Transaction itr = Transactions[i];
                if (itr.StateEx != TransactionStates.Abandoned && GetFirstVariableOfGroup(vs, itr) != null)
                    return itr;
            }
            return null;
        }

        /// <summary>
        /// Scans transactions from the first one and returns the first that is not abandoned and
        /// for which some variable of the next group is not skipped; null when there is no next
        /// group or no such transaction.
        /// </summary>
        protected Transaction GetFirstAvailableTransactionOfNextGroup(Variable vs)
        {
            List<Variable> nextGroupVs = GetAllVariablesInNextGroup(vs);
            for (int itxIdx = 0; itxIdx < Transactions.Count; itxIdx++)
            {
                Transaction itx = Transactions[itxIdx];
                if (itx.StateEx != TransactionStates.Abandoned)
                    foreach (Variable nextGroupV in nextGroupVs)
                    {
                        // Need skip measure X item when current sample lot index can not be divisable by (operator skip measure X+1). 
                        if (!NeedSkipMeasure(nextGroupV, itx))
                        {
                            return itx;
                        }
                    }
            }
            return null;
        }

        /// <summary>
        /// Returns the first variable, in Dimensions order, of vs's group that is not skipped for
        /// ts, or null.
        /// </summary>
        protected Variable GetFirstVariableOfGroup(Variable vs, Transaction ts)
        {
            if (Dimensions != null)
            {
                foreach (Variable v in Dimensions)
                {
                    if (v.GaugeMeasurementGroupID == vs.GaugeMeasurementGroupID)
                        if (!NeedSkipMeasure(v, ts))
                        {
                            return v;
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores groups: the first variable of all Dimensions that is not skipped for ts.
        /// </summary>
        protected Variable GetFirstVariableOfGroup(Transaction ts)
        {

            if (Dimensions != null)
            {
                foreach (Variable v in Dimensions)
                {
                    if (!NeedSkipMeasure(v, ts))
                    {
                        return v;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks forward from vs and stops at the first variable of another group, so group members
        /// are expected to sit next to each other in Dimensions. Returns the first later one not
        /// skipped for ts, or null.
        /// </summary>
        protected Variable GetNextVariableOfGroup(Variable vs, Transaction ts)
        {
            if (Dimensions != null)
            {
                int index = Dimensions.IndexOf(vs);
                for (int i = index + 1; i < Dimensions.Count; i++)
                {
                    Variable v = Dimensions[i];
                    if (v.GaugeMeasurementGroupID != vs.GaugeMeasurementGroupID)
                        break;
                    if (!NeedSkipMeasure(v, ts))
                    {
                        return v;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A SkipMeasure of n measures a variable only on every (n+1)th lot index. With n = 2 the
        /// divisor is 3, so LotIndex 3 and 6 are measured and 4 and 5 are skipped. No SkipMeasure,
        /// zero, or a transaction without a lot never skips.
        /// </summary>
        protected bool NeedSkipMeasure(Variable item, Transaction ts)
        {
            int skipM = item.SkipMeasure.HasValue ? item.SkipMeasure.GetValueOrDefault() : 0;

            if (skipM == 0)
                return false;

            Transaction_Lot lot = ts.Transaction_Lot;
            if (lot == null)
                return false;

            // A null LotIndex gives a null remainder, which makes the test false, so such a
            // transaction is skipped whenever SkipMeasure is set.
            int? mod = ts.LotIndex % (skipM + 1);
            if (mod == 0 && mod.HasValue)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns the first variable after item whose group differs and that is not skipped for
        /// ts; it can belong to any later group, not only the one right after item's group.
        /// </summary>
        protected Variable GetFirstVariableOfNextGroup(Variable item, Transaction ts)
        {

            if (Dimensions != null)
            {
                int currentIndex = Dimensions.IndexOf(item);
                for (int i = currentIndex + 1; i < Dimensions.Count; i++)
                {
                    Variable v = Dimensions[i];
                    if (v.GaugeMeasurementGroupID != item.GaugeMeasurementGroupID)
                        if (!NeedSkipMeasure(v, ts))
                        {
                            return v;
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches transactions in order, and variables within each, for the first pair that is
        /// not abandoned, not skipped, and has no data item, no value, or a value that
        /// IsOutOfTolPercent reports with 1; a value inside that range counts as done.
        /// </summary>
        protected bool GetFirstMeasureUnfinishedCell(IEnumerable<Transaction> transactions, IEnumerable<Variable> variables, out Variable variable, out Transaction transaction)
        {
            foreach (Transaction ts in transactions)
            {
                if (ts.StateEx != TransactionStates.Abandoned)
                    foreach (Variable v in variables)
                    {
                        if (!NeedSkipMeasure(v, ts))
                        {
                            Transaction_Data td = ts.GetTransactionData(v);
                            if (td != null)
                            {
                                if (td.Data_Value.HasValue && !v.IsOutOfTolPercent(td.Data_Value, 1d))// not out spec then just skip it
                                    continue;
                            }
                            variable = v;
                            transaction = ts;
                            return true;
                        }
                    }
            }

            // Both outputs are cleared when nothing is found, so callers can test them without
            // checking the result.
            variable = null;
            transaction = null;
            return false;
        }

        protected List<Transaction> GetLatestSamplesWithGivenLotNO(Transaction_Lot lot, IEnumerable<Variable> variables)
        {
            try
            {
                //–	Filter the unfinished samples 
                //1)	Find the latest session id: “latestSessionID” 
                //2)	Pick out all the samples whose sessionID == latestSessionID - 1 
                //3)	Check that all the samples are 
                //      “Finished” != TransactionFinished 
                //          - 1.	AND has finished corresponding measurements 
                //              o	Not exceed the Manually measurement check limit 
                //      OR 
                //      “Unfinished”  == TransactionFinished 
                //      If not, then 
                //          add these samples (“Not-Finished”) into a variable / list. 
                //          update “latestSessionID” = “latestSessionID” – 1. 
                //      If yes, then filter out these samples (“Finished”).
                int? latestSessionID = lot.Transactions.Max(p => p.SessionID);
                // Stepping rule: while the session just below latestSessionID still holds an
                // unfinished cell, move down one session; stop at the first lower session that is
                // complete or has no samples. With sessions 1 to 3, if session 2 is unfinished and
                // session 1 complete, session 2 is returned.
                List<Transaction> latestSamples = null;
                Variable newUnfinishedVariable = null;
                Transaction newUnfinishedTransaction = null;
                while (latestSessionID.HasValue)
                {
                    // A session number with no samples gives an empty list, which has no
                    // unfinished cell, so the loop always ends once it goes below the lowest
                    // session.
                    latestSamples = lot.Transactions.Where(p => p.SessionID == latestSessionID - 1).ToList();
                    newUnfinishedVariable = null;
                    newUnfinishedTransaction = null;
                    if (GetFirstMeasureUnfinishedCell(latestSamples, variables, out newUnfinishedVariable, out newUnfinishedTransaction))
                    {
                        latestSessionID = latestSessionID - 1;
                        continue;
                    }
                    // If no transaction has a SessionID, Max gives null, the loop never runs, and
                    // the filter below matches the transactions whose SessionID is null.
                    break;
                }

                //–	Arrange finished samples in ascending order
                //      1.	Select the samples that SessionID == “latestSessionID”
                //      2.	Rearrange the samples order by transaction_date in ascending order
                return lot.Transactions.Where(p => p.SessionID == latestSessionID).OrderBy(p => p.Transaction_Date).ToList();

            }
            catch (Exception ex)
            {
                // Errors such as a null lot are reported through ExceptionHandler and give an
                // empty list.
                ExceptionHandler.ThrowException(ex);
                return new List<Transaction>();
            }
        }

        // Method for merge (lot data)
        protected List<Transaction> GetCurrentMeasurementSamplesEx(Transaction_Lot lot, IEnumerable<Variable> variables, out Variable variable, out Transaction transaction)
        {
            variable = null;
            transaction = null;
            //–	Get lot’s data
            //      1.	Filter the latest unfinished samples or finished samples
            //      2.	Arrange the samples in ascending order
            List<Transaction> latestSamples = GetLatestSamplesWithGivenLotNO(lot, variables);

            //•	Get the first unfinished measurement sequence for this sample
            //      1.	Filter out all the variables with the related GaugeMeasureGroupOrder
            IOrderedEnumerable<IGrouping<int?, Variable>> groupVS = variables.GroupBy(p => p.GaugeMeasurementGroupID).OrderBy(p => p.Key);
            // Travel through every group to find the first unfinished variable
            foreach (IGrouping<int?, Variable> vsg in groupVS)
            {
                if (GetFirstMeasureUnfinishedCell(latestSamples, vsg, out variable, out transaction))
                {
                    return latestSamples;
                }
            }


            // find nothing.
            variable = null;
            transaction = null;
            return latestSamples;
        }
        
        /// <summary>
        /// Picks the next cell after a measurement cell in three steps: the next unskipped variable
        /// of the same group on the same sample; then the first unskipped variable of the group on
        /// the next usable sample; then the first usable sample of the next group and its first
        /// variable there. With groups A (v1, v2) and B (v3) and samples t1, t2: v1 on t1 goes to
        /// v2 on t1, v2 on t1 to v1 on t2, and v2 on t2 to v3 on t1.
        /// </summary>
        public virtual void GoNext(TransactionCell cell)
        {
            if (cell == null || cell.Variable == null || cell.Transaction == null)
                return;

            Variable nextMeasureVariable = null;
            Transaction nextMeasureTransaction = null;

            // Try go to the next variable in the same group
            if (cell.Transaction.StateEx != TransactionStates.Abandoned)
            {
                nextMeasureVariable = GetNextVariableOfGroup(cell.Variable, cell.Transaction);
                if (nextMeasureVariable != null)
                {
                    nextMeasureTransaction = cell.Transaction;
                }

            }

            if (nextMeasureVariable == null || nextMeasureTransaction == null)
            // Try go to the next sample round
            {
                nextMeasureTransaction = GetNextAvailableTransaction(cell.Variable, cell.Transaction);
                if (nextMeasureTransaction != null)
                {
                    nextMeasureVariable = GetFirstVariableOfGroup(cell.Variable, nextMeasureTransaction);
                }
                else
                {
                    // Try go to next gauge measurement group
                    // look through the first available transaction of group 
                    // and return the first variable.
                    // it needs to get latest lot based on our standard.
                    // if no any availble variables, it will return null.
                    // current spec: the next sample in each group is filled.  
                    // So if they came to sample 5, where group 1 is complete and group 2 is a new lot.  
                    // Take them to the next sample of a new lot in group 2.
                    // but group3 is weird, all samples are abandoned, ignore it.
                    nextMeasureTransaction = GetFirstAvailableTransactionOfNextGroup(cell.Variable);
                    if (nextMeasureTransaction != null)
                    {
                        nextMeasureVariable = GetFirstVariableOfNextGroup(cell.Variable, nextMeasureTransaction);
                    }
                }
            }

            // When no step finds a cell, the SessionFinished hook runs; SelectionChanged runs in
            // both cases.
            if (nextMeasureVariable != null && nextMeasureTransaction != null)
                SetCurrentDimensionSample(nextMeasureVariable, nextMeasureTransaction);
            else
                SessionFinished();

            SelectionChanged();
        }

        /// <summary>
        /// Empty hooks for subclasses: SessionFinished runs when GoNext finds no next cell, and
        /// SelectionChanged runs after SetCurrentCell and after every GoNext.
        /// </summary>
        protected virtual void SessionFinished() { }
        protected virtual void SelectionChanged() { }
        #endregion
    }
}
