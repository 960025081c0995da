using System;
using System.Linq;
using System.Windows.Media;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.ComponentModel;
using System.Windows;
using System.Reflection;
namespace DBHandler
{
    #region Data Cell Objects
    /// <summary>
    /// Data Grid Cell Object, Represent a Cell of DataGrid used by DPMeasureDataGridHelper.
    /// Generally, one cell need to max 3 Object: DataGridRowObject,DataGridColumnObject, DataGridCellObject.
    /// Cell Object name like Transaction->Row->Name,
    /// </summary>
    public abstract class DataGridCellObject : INotifyPropertyChanged
    {
        #region Properties

        DataGridRowObject _row;
        DataGridColumnObject _column;
        /// <summary>
        /// The readonly property to specify the cell is a readonly cell
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // A cell is read-only when the owner's DataEditType has no bit in common with this
                // cell's CellType. A cell with no owner is always editable.
                return Owner == null
                    ? false
                    : (Owner.DataEditType & this.CellType) == 0;
            }
        }

        /// <summary>
        /// Data Editting type to control the cell is readonly or not when input specific Mericury data
        /// </summary>
        public abstract DataCellTypes CellType
        {
            get;
        }

        /// <summary>
        /// Get the Helper Owner
        /// </summary>
        public DPMeasureDataGridHelper Owner
        {
            get { return Row == null ? null : Row.Owner; }
        }

        /// <summary>
        /// Row Object Reference
        /// </summary>
        public DataGridRowObject Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Column Object Reference
        /// </summary>
        public DataGridColumnObject Column
        {
            get { return _column; }
        }

        Transaction _transaction;
        /// <summary>
        /// Transaction Object Reference, it may be empty
        /// </summary>
        public Transaction Transaction
        {
            get { return _transaction; }
        }

        Variable _variable;
        /// <summary>
        /// Variable Object Reference, it may be empty
        /// </summary>
        public Variable Variable
        {
            get { return _variable; }
        }

        /// <summary>
        /// The cell text or related value 
        /// </summary>
        public abstract string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Transaction or variable data of current cell
        /// </summary>
        protected Transaction_Data _transactionData;
        /// <summary>
        /// Transaction or variable data of current cell
        /// </summary>
        public Transaction_Data TransactionData
        {
            get { return _transactionData; }
        }

        /// <summary>
        /// The fore color getter of the cell
        /// </summary>
        public virtual Brush Foreground
        {
            get
            {
                return Brushes.Black;
            }
        }

        /// <summary>
        /// Font Wegith to control the cell's font weight
        /// </summary>
        public virtual FontWeight FontWeight
        {
            get
            {
                return FontWeights.Normal;
            }
        }

        /// <summary>
        /// Text Decoration to control the cell's Text Decoration
        /// </summary>
        public virtual TextDecorationCollection TextDecorations
        {
            get
            {
                // DefaultTextDecorations is null, so a cell without a transaction has no
                // decoration. Keep this rule in step with DataGridColumnObject.TextDecorations so
                // cells and headers strike through together.
                if (_transaction == null)
                {
                    return DataGridColumnObject.DefaultTextDecorations;
                }

                if (_transaction.StateEx == TransactionStates.Abandoned)
                {
                    return DataGridColumnObject.AbandonTextDecorations;
                }
                return DataGridColumnObject.DefaultTextDecorations;
            }
        }

        /// <summary>
        /// Text display alignment
        /// </summary>
        public virtual TextAlignment TextAlignment
        {
            get
            {
                return TextAlignment.Left;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize a DataGridCellObject with a row,a column and associated Transaction/Variable.
        /// The Variable and Transaction is the current Variable and Transaction value.
        /// </summary>
        /// <param name="row">The associated row object</param>
        /// <param name="col">The associated column object</param>
        public DataGridCellObject(DataGridRowObject row, DataGridColumnObject col)
        {
            // Building a cell adds it to both the row's and the column's Cells lists. Row and col
            // must not be null, or these lines throw. Constructing the same cell again adds
            // duplicate entries.
            _row = row;
            _column = col;
            Row.Cells.Add(this);
            Column.Cells.Add(this);

            // The row's variable wins over the column's, but the column's transaction wins over
            // the row's. A grid with variables on one axis and transactions on the other therefore
            // gives each cell one of each.
            _variable = Row.Variable != null ? Row.Variable : Column.Variable;
            _transaction = Column.Transaction != null ? Column.Transaction : Row.Transaction;

            // Transaction data is looked up only when both are known. Otherwise it stays null
            // until DoDataReceived creates it.
            if (_transaction != null && _variable != null)
            {
                _transactionData = _transaction.GetTransactionData(_variable);
            }
        }

        /// <summary>
        /// Response for input from DPCommunicationExtensions, when DPCommNotifier.Notify()
        /// </summary>
        /// <param name="readBuf">Gauge/Keyboard data</param>
        /// <param name="gaugeID">The gauge ID from gauge data or keyboard</param>
        /// <returns>Result for successful update the value</returns>
        public virtual bool DoDataReceived(string readBuf, string gaugeID)
        {
            return false;
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// PropertyChanged event for visual control data-binding implementation
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// bound control need to set SendPropertyChanged when the supplied object changes
        /// </summary>
        /// <param name="propertyName">property name</param>
        public void SendPropertyChanged(string propertyName)
        {
            // The handler is copied under the lock and invoked outside it. Listeners then run
            // without holding the lock, and an unsubscribe between the check and the call cannot
            // null the delegate being invoked.
            PropertyChangedEventHandler handler = null;
            lock (this)
            {
                handler = PropertyChanged;
            }
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
    #endregion

    #region Transaction Manager Cells

    /// <summary>
    /// Transaction Manager Cells
    /// </summary>
    public class TransactionCell : DataGridCellObject
    {
        /// <summary>
        /// Initialize a DataGridCellObject with a row,a column and associated Transaction/Variable.
        /// The Row,column and Variable/Transaction could be null except the Transaction cell.
        /// The Variable and Transaction is the current Variable and Transaction value.
        /// </summary>
        /// <param name="row">The associated row object</param>
        /// <param name="col">The associated column object</param>
        public TransactionCell(DataGridRowObject row, DataGridColumnObject col)
            :
            base(row, col)
        {
        }

        /// <summary>
        /// Part associated with current cell
        /// </summary>
        public Part Part
        {
            get { return Transaction == null ? null : Transaction.Part; }
        }

        /// <summary>
        /// lot associated with current cell
        /// </summary>
        public Transaction_Lot Lot
        {
            get { return Transaction == null ? null : Transaction.Transaction_Lot; }
        }

        /// <summary>
        /// If we should allow users to change this cell when input from gauge and keyboard
        /// </summary>
        public override DataCellTypes CellType
        {
            get { return DataCellTypes.Transaction; }
        }

        /// <summary>
        /// The text data of current cell
        /// </summary>
        public override string Text
        {
            get
            {
                if (TransactionData != null)
                {
                    return TransactionData.Display_Data_Value;
                }
                return null;
            }
            set { }
        }

        /// <summary>
        /// Default fore color of the cell
        /// </summary>
        public static readonly Brush DefaultForground = Brushes.Black;

        /// <summary>
        /// Fore color when the data is out of tolerance
        /// </summary>
        public static readonly Brush OutOfToleranceForground = Brushes.Red;

        /// <summary>
        /// Choose the fore color of the cell
        /// </summary>
        public override Brush Foreground
        {
            get
            {
                // With no variable, transaction or data there is nothing to judge, so the cell
                // stays black.
                if (Variable == null || Transaction == null || TransactionData == null)
                {
                    return DefaultForground;
                }

                // The 1d argument must match the one in IsOutOfTolPercent and DoDataReceived.
                // Otherwise the red colouring and the remeasure prompt disagree about which values
                // are in tolerance.
                if (Variable.IsOutOfTolPercent(TransactionData.Data_Value, 1d))
                {
                    return OutOfToleranceForground;
                }
                return DefaultForground;
            }
        }

        /// <summary>
        /// Nornal Font Weight for the text
        /// </summary>
        public override FontWeight FontWeight
        {
            get
            {
                return FontWeights.Normal;
            }
        }

        /// <summary>
        /// Right text alignment
        /// </summary>
        public override TextAlignment TextAlignment
        {
            get
            {
                return TextAlignment.Right;
            }
        }

        /// <summary>
        /// Save the input data into the Transaction_Datas
        /// </summary>
        /// <param name="dataValue"></param>
        protected void SaveValue(double? dataValue, string gaugeID)
        {
            // With no data row the input is dropped silently; DoDataReceived creates the row
            // before calling this.
            if (TransactionData == null)
            {
                return;
            }

            // An empty gauge ID falls back to the variable's own GaugeID, so Variable must not be
            // null here.
            if (!string.IsNullOrEmpty(gaugeID))
            {
                TransactionData.GaugeID = gaugeID;
            }
            else
            {
                TransactionData.GaugeID = Variable.GaugeID;
            }
            TransactionData.Data_Value = dataValue;
            TransactionData.GaugeOperatorName = User.CurrentUser.FullName;

            // Text and Foreground are raised together because a new value can change the
            // out-of-tolerance colour. The row is told about Cells so bindings that read the whole
            // row refresh too.
            SendPropertyChanged("Text");
            SendPropertyChanged("Foreground");

            if (Row != null)
            {
                Row.SendPropertyChanged("Cells");
            }
        }

        /// <summary>
        /// Check if the value is valid. Throw exception for the initial check.
        /// </summary>
        /// <param name="readBuf">Input text</param>
        /// <param name="dataValue">Converted value for the input text</param>
        /// <returns>Return the result of the check</returns>
        public bool IsValueValid(string readBuf, out double? dataValue)
        {
            // Empty input is valid and means "clear the value". It is accepted even when there is
            // no data row yet.
            if (string.IsNullOrEmpty(readBuf))
            {
                dataValue = null;
                return true;
            }

            // dataValue is 0 on every failure path, so callers must rely on the return value, not
            // on dataValue.
            dataValue = 0;
            if (TransactionData == null || TransactionData.Variable == null)
            {
                return false;
            }
            VariableValueTypes valueType = TransactionData.Variable.ValueTypeEx;

            // Pass/fail readings are stored as numbers, with P or Pass giving 0 and F or Fail
            // giving 1. Matching ignores case in the current culture, so "pass" gives 0 and "f"
            // gives 1.
            if (valueType == VariableValueTypes.PassOrFail)
            {
                if (string.Equals(readBuf, "P", StringComparison.CurrentCultureIgnoreCase)
                    || string.Equals(readBuf, "Pass", StringComparison.CurrentCultureIgnoreCase))
                {
                    dataValue = 0;
                    return true;
                }
                else if (string.Equals(readBuf, "F", StringComparison.CurrentCultureIgnoreCase)
                   || string.Equals(readBuf, "Fail", StringComparison.CurrentCultureIgnoreCase))
                {
                    dataValue = 1;
                    return true;
                }
                // Any other text for a pass/fail variable is rejected with the strInputPF message.
                ExceptionHandler.ThrowException(DPApplication.GetAppResource("strInputPF"), true);
                return false;
            }
            double value = 0;
            // TryParse without a culture uses the current culture and allows thousands separators.
            // Under en-US, "1,000" parses as 1000 and "1.5" as 1.5.
            if (Double.TryParse(readBuf, out value))
            {
                dataValue = value;
                return true;
            }
            ExceptionHandler.ThrowException(DPApplication.GetAppResource("strInputNum"), true);
            return false;
        }

        /// <summary>
        /// Check if the values is out of tolernace
        /// </summary>
        /// <param name="dataValue">Value for the check</param>
        /// <returns>Return the result of the check</returns>
        public bool IsOutOfTolPercent(double? dataValue)
        {
            // TransactionData must not be null; it is dereferenced without a check.
            return TransactionData.Variable.IsOutOfTolPercent(dataValue, 1d);
        }

        /// <summary>
        /// Response for input from DPCommunicationExtensions, when DPCommNotifier.Notify()
        /// </summary>
        /// <param name="readBuf">Gauge/Keyboard data</param>
        /// <param name="gaugeID">The gauge ID from gauge data or keyboard</param>
        /// <returns>Result for successful update the value</returns>
        public override bool DoDataReceived(string readBuf, string gaugeID)
        {
            var dataPage = DataPageDataContext.Current;

            // A missing Variable always ends in the exception below. A missing data row is created
            // only when both transaction and variable are known.
            if (TransactionData == null || Variable == null)
            {
                if (Transaction != null && Variable != null)
                {
                    _transactionData = new Transaction_Data()
                    {
                        Variable = Variable,
                        Transaction = Transaction
                    };
                    // The new row is only queued. It reaches the database with the next
                    // SubmitChanges of this context.
                    dataPage.Transaction_Datas.InsertOnSubmit(_transactionData);
                }
                else
                {
                    throw new Exception("Wrong parameter");
                }
            }

            double? dataValue = null;

            // Invalid input returns false before any field is changed.
            if (!IsValueValid(readBuf, out dataValue)) return false;

            // A reason is asked for only when a good value already exists. Empty or
            // out-of-tolerance readings are overwritten without a prompt.
            if (TransactionData != null && TransactionData.Data_Value != null &&
                !Variable.IsOutOfTolPercent(TransactionData.Data_Value.Value, 1d))
            {
                // Re-entering the same value keeps the record unchanged and shows no dialog. Empty
                // input over an existing value is not equal, so it still prompts.
                if (TransactionData.Data_Value == dataValue) return true;
                var ws = new InputCauseDlg();

                // A null dialog result counts as cancel, and the old value is kept.
                if (!(DPApplication.ShowDialog(ws) ?? false))
                {
                    return false;
                }

                // The log records the old display text and the raw input, not the parsed number.
                dataPage.AddLog(string.Format("Remeasue {0}.{1}; Old measure data is {2},new measure data is {3},",
                                              Part.Part_Name, Variable.Dimension_Variable_Name_Full,
                                              TransactionData.Display_Data_Value, readBuf));

                // The cause is set before SaveValue so that both go into the same SubmitChanges.
                TransactionData.Cause1 = ws.SelectCause;
            }
            SaveValue(dataValue, gaugeID);
            dataPage.SubmitChanges();
            return true;
        }
    }
    #endregion

    #region Dimension Parameter Cells

    /// <summary>
    /// Represent a text cell with a constant value text
    /// </summary>
    public class ConstTextCell : DataGridCellObject
    {
        string _text;
        public ConstTextCell(string text, DataGridRowObject row, DataGridColumnObject col)
            :
            base(row, col)
        {
            _text = text;
        }

        /// <summary>
        /// Bold font weight
        /// </summary>
        public override FontWeight FontWeight
        {
            get
            {
                return FontWeights.Bold;
            }
        }

        /// <summary>
        /// Cell type
        /// </summary>
        public override DataCellTypes CellType
        {
            // Name is the flag that decides whether these label cells are editable.
            get { return DataCellTypes.Name; }
        }

        /// <summary>
        /// Constant text
        /// </summary>
        public override string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Change notification is raised only when the text really changes.
                if (_text != value)
                {
                    _text = value;
                    SendPropertyChanged("Text");
                }
            }
        }
    }

    /// <summary>
    /// Represent a string result cell based on a propery of Variables object
    /// </summary>
    public class VariablePropertyCell : DataGridCellObject
    {
        string _propertyName;
        public VariablePropertyCell(DataGridRowObject row, DataGridColumnObject col, string propertyName)
            :
            base(row, col)
        {
            _propertyName = propertyName;
        }

        /// <summary>
        /// Default black color
        /// </summary>
        public override Brush Foreground
        {
            get { return Brushes.Black; }
        }

        /// <summary>
        /// Cell type
        /// </summary>
        public override DataCellTypes CellType
        {
            // ControlLimit is the flag that decides whether these property cells are editable.
            get { return DataCellTypes.ControlLimit; }
        }

        /// <summary>
        /// Value converted from the property of Variable
        /// </summary>
        public override string Text
        {
            get
            {
                if (Variable == null ||
                    string.IsNullOrEmpty(PropertyName))
                {
                    return null;
                }

                // The property is found by name on the variable's runtime type. An unknown name
                // shows an empty cell instead of failing.
                Type type = Variable.GetType();
                PropertyInfo pi = type.GetProperty(PropertyName);
                if (pi == null)
                {
                    return null;
                }
                var val = pi.GetValue(Variable, null);
                if (val == null)
                {
                    return null;
                }
                return val.ToString();
            }
            set { }
        }

        /// <summary>
        /// Save the property into the Variable
        /// </summary>
        /// <param name="readBuf">The input value</param>
        /// <param name="gaugeID">The gauge ID from gauge data or keyboard</param>
        /// <returns>If success update the data</returns>
        public override bool DoDataReceived(string readBuf, string gaugeID)
        {
            double value;
            // Parsing runs before the parameter checks, so bad input reports strInputNum even when
            // the property name is wrong.
            if (!Double.TryParse(readBuf, out value))
            {
                ExceptionHandler.ThrowException(DPApplication.GetAppResource("strInputNum"), true);
                return false;
            }

            if (Variable == null ||
                    string.IsNullOrEmpty(PropertyName))
            {
                // A missing variable or property name is an error here, unlike the getter, which
                // shows an empty cell.
                throw new Exception("Wrong parameter");
            }
            Type type = Variable.GetType();
            PropertyInfo pi = type.GetProperty(PropertyName);
            if (pi == null)
            {
                throw new Exception("Wrong parameter");
            }
            // The boxed double must fit the property type. double and double? accept it; other
            // types make SetValue throw.
            pi.SetValue(Variable, value, null);
            DataPageDataContext.Current.SubmitChanges();
            return true;
        }

        /// <summary>
        /// Property name of Variable 
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }
    }

    /// <summary>
    /// Variable Neminal Cell
    /// </summary>
    public class VariableNominalCell : DataGridCellObject
    {
        #region Constructor
        public VariableNominalCell(DataGridRowObject row, DataGridColumnObject col)
            :
            base(row, col)
        {
        }
        #endregion

        #region Override Members
        /// <summary>
        /// Forceground of blue color for nominal value
        /// </summary>
        public override Brush Foreground
        {
            get { return Brushes.Blue; }
        }

        /// <summary>
        /// Right text align
        /// </summary>
        public override TextAlignment TextAlignment
        {
            get
            {
                return TextAlignment.Right;
            }
        }

        /// <summary>
        /// Enum cell type
        /// </summary>
        public override DataCellTypes CellType
        {
            get
            {
                return DataCellTypes.Nominal;
            }
        }

        /// <summary>
        /// Display Nominal value
        /// </summary>
        public override string Text
        {
            get
            {
                if (Variable == null)
                {
                    return null;
                }
                return Variable.Display_Nominal;
            }
            set
            {
            }
        }

        /// <summary>
        /// Set the nominal value
        /// </summary>
        /// <param name="readBuf">Input string value</param>
        /// <param name="gaugeID">The gauge ID from gauge data or keyboard</param>
        /// <returns>Save to the Variable the data to record</returns>
        public override bool DoDataReceived(string readBuf, string gaugeID)
        {
            double value;
            // Empty input fails to parse, so a nominal cannot be cleared from the grid, unlike a
            // reading.
            if (!Double.TryParse(readBuf, out value))
            {
                ExceptionHandler.ThrowException(DPApplication.GetAppResource("strInputNum"), true);
                return false;
            }
            // Every cell on the same row and column repaints its colour, because the tolerance
            // check of each reading depends on the nominal.
            Variable.Nominal = value;
            Column.Cells.ForEach(p => p.SendPropertyChanged("Foreground"));
            Row.Cells.ForEach(p => p.SendPropertyChanged("Foreground"));
            // The grid is refreshed before the save, so a failing SubmitChanges leaves the screen
            // showing the new value.
            DataPageDataContext.Current.SubmitChanges();
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Variable Lower Tolerance Cell
    /// </summary>
    public class VariableLowerToleranceCell : DataGridCellObject
    {
        #region Constructor
        public VariableLowerToleranceCell(DataGridRowObject row, DataGridColumnObject col)
            :
            base(row, col)
        {
        }
        #endregion

        #region Override Members
        /// <summary>
        /// Forceground of blue color for lower tolerance value
        /// </summary>
        public override Brush Foreground
        {
            get { return Brushes.Blue; }
        }

        /// <summary>
        /// Right text align
        /// </summary>
        public override TextAlignment TextAlignment
        {
            get
            {
                return TextAlignment.Right;
            }
        }

        /// <summary>
        /// Enum cell type
        /// </summary>
        public override DataCellTypes CellType
        {
            get
            {
                // Lower and upper tolerance share the Tolerance flag, so one edit setting unlocks
                // both.
                return DataCellTypes.Tolerance;
            }
        }

        /// <summary>
        /// Display Lower Tolerance value
        /// </summary>
        public override string Text
        {
            get
            {
                if (Variable == null)
                {
                    return null;
                }
                return Variable.Display_LowerTolerance;
            }
            set
            {
            }
        }

        /// <summary>
        /// Set the Lower Tolerance value
        /// </summary>
        /// <param name="readBuf">Input string value</param>
        /// <param name="gaugeID">The gauge ID from gauge data or keyboard</param>
        /// <returns>Save to the Variable the data to record</returns>
        public override bool DoDataReceived(string readBuf, string gaugeID)
        {
            double value;
            if (!Double.TryParse(readBuf, out value))
            {
                ExceptionHandler.ThrowException(DPApplication.GetAppResource("strInputNum"), true);
                return false;
            }
            // Changing a limit can move readings in or out of tolerance, so row and column cells
            // recolour.
            Variable.LowerTolerance = value;
            Column.Cells.ForEach(p => p.SendPropertyChanged("Foreground"));
            Row.Cells.ForEach(p => p.SendPropertyChanged("Foreground"));
            DataPageDataContext.Current.SubmitChanges();
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Variable Upper Tolerance Cell
    /// </summary>
    public class VariableUpperToleranceCell : DataGridCellObject
    {
        #region Constructor
        public VariableUpperToleranceCell(DataGridRowObject row, DataGridColumnObject col)
            :
            base(row, col)
        {
        }
        #endregion

        #region Override Members
        /// <summary>
        /// Forceground of blue color for upper tolerance value
        /// </summary>
        public override Brush Foreground
        {
            get { return Brushes.Blue; }
        }

        /// <summary>
        /// Right text align
        /// </summary>
        public override TextAlignment TextAlignment
        {
            get
            {
                return TextAlignment.Right;
            }
        }

        /// <summary>
        /// Enum cell type
        /// </summary>
        public override DataCellTypes CellType
        {
            get
            {
                return DataCellTypes.Tolerance;
            }
        }

        /// <summary>
        /// Display Upper Tolerance value
        /// </summary>
        public override string Text
        {
            get
            {
                if (Variable == null)
                {
                    return null;
                }
                return Variable.Display_UpperTolerance;
            }
            set
            {
            }
        }

        /// <summary>
        /// Set the Upper Tolerance value
        /// </summary>
        /// <param name="readBuf">Input string value</param>
        /// <param name="gaugeID">The gauge ID from gauge data or keyboard</param>
        /// <returns>Save to the Variable the data to record</returns>
        public override bool DoDataReceived(string readBuf, string gaugeID)
        {
            double value;
            if (!Double.TryParse(readBuf, out value))
            {
                ExceptionHandler.ThrowException(DPApplication.GetAppResource("strInputNum"), true);
                return false;
            }
            // Same refresh as the lower limit; an upper limit below the lower limit is not checked
            // here.
            Variable.UpperTolerance = value;
            Column.Cells.ForEach(p => p.SendPropertyChanged("Foreground"));
            Row.Cells.ForEach(p => p.SendPropertyChanged("Foreground"));
            DataPageDataContext.Current.SubmitChanges();
            return true;
        }
        #endregion
    }
    #endregion
}
