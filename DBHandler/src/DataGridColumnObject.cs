using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace DBHandler
{
    /// <summary>
    /// Encapsulation of a Data Grid Column object, bound to a DataGridColumn.
    /// </summary>
    public class DataGridColumnObject : INotifyPropertyChanged
    {
        DPMeasureDataGridHelper _owner;
        string _caption;
        Variable _variable;
        Transaction _transaction;

        /// <summary>
        /// Null means no decoration; text bindings read it as plain text.
        /// </summary>
        public static readonly TextDecorationCollection DefaultTextDecorations = null;
        /// <summary>
        /// Abandoned transactions are struck through in the header and in every cell of the column.
        /// </summary>
        public static readonly TextDecorationCollection AbandonTextDecorations = System.Windows.TextDecorations.Strikethrough;
        public event PropertyChangedEventHandler PropertyChanged;
        public void SendPropertyChanged(string propertyName)
        {
            // The delegate is copied under the lock and invoked outside it, as in the row and cell
            // objects.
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

        /// <summary>
        /// -1 means no position has been assigned yet; nothing in this class sets it.
        /// </summary>
        int _index = -1;
        List<DataGridCellObject> _cells = new List<DataGridCellObject>();

        /// <summary>
        /// Initialize a DataGridColumn which is just a common caption column.
        /// </summary>
        /// <param name="owner">The owner helper object</param>
        /// <param name="caption">Caption of the column</param>
        public DataGridColumnObject(DPMeasureDataGridHelper owner, string caption)
        {
            _owner = owner;
            _caption = caption;
        }

        /// <summary>
        /// Initialize a DataGridColumn which is just a common caption column with bound variable
        /// </summary>
        /// <param name="owner">The owner helper object</param>
        /// <param name="caption">Caption of the column</param>
        /// <param name="vb">The bound variable object</param>
        public DataGridColumnObject(DPMeasureDataGridHelper owner, string caption, Variable vb)
        {
            _owner = owner;
            _caption = caption;
            _variable = vb;
        }

        /// <summary>
        /// Initialize a DataGridColumn which is just a common caption column with bound transaction
        /// </summary>
        /// <param name="owner">The owner helper object</param>
        /// <param name="caption">Caption of the column</param>
        /// <param name="ts">The bound transaction object</param>
        public DataGridColumnObject(DPMeasureDataGridHelper owner, string caption, Transaction ts)
        {
            _owner = owner;
            _caption = caption;
            _transaction = ts;
        }

        /// <summary>
        /// The owner helper object
        /// </summary>
        public DPMeasureDataGridHelper Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// The index of the column
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// The caption of the column
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                if (_caption != value)
                {
                    _caption = value;
                    SendPropertyChanged("Caption");
                }
            }
        }

        /// <summary>
        /// The ToolTip text of the column
        /// </summary>
        public string ToolTip
        {
            get
            {
                // Columns without a transaction show no tooltip. Otherwise the tooltip is the enum
                // name of the transaction state, not a translated text.
                if (Transaction == null)
                {
                    return null;
                }
                return Transaction.StateEx.ToString();
            }
        }

        /// <summary>
        /// The bound variable object
        /// </summary>
        public Variable Variable
        {
            get { return _variable; }
        }

        /// <summary>
        /// The bound transaction object
        /// </summary>
        public Transaction Transaction
        {
            get { return _transaction; }
        }

        /// <summary>
        /// The cells belong to this column
        /// </summary>
        public List<DataGridCellObject> Cells
        {
            // Filled by the DataGridCellObject constructor. Cell editors walk this list to repaint
            // the whole column after a nominal or tolerance change.
            get
            {
                return _cells;
            }
        }

        /// <summary>
        /// Control the text decoration of the column when transaction is not valid
        /// </summary>
        public TextDecorationCollection TextDecorations
        {
            get
            {
                // Same rule as DataGridCellObject.TextDecorations; change both together.
                if (_transaction == null)
                {
                    return DefaultTextDecorations;
                }

                if (_transaction.StateEx == TransactionStates.Abandoned)
                {
                    return AbandonTextDecorations;
                }
                return DefaultTextDecorations;
            }
        }
    }
}
