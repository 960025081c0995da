using System.ComponentModel;
using System.Collections.Generic;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
namespace DBHandler
{
    /// <summary>
    /// Encapsulation of a Data Grid row object, bound to a DataGridRow, created by DPMeasureDataGridHelper object.
    /// </summary>
    public class DataGridRowObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Row data shared by the cells of one grid row. The owner's DataEditType decides which of
        /// its cells are read-only.
        /// </summary>
        DPMeasureDataGridHelper _owner;
        string _title;
        Variable _variable;
        Transaction _transaction;

        public event PropertyChangedEventHandler PropertyChanged;
        public void SendPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = null;
            // The delegate is copied under the lock and raised outside it, so listeners never run
            // while the lock is held.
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
        /// Filled by the DataGridCellObject constructor. Adding a cell here by hand as well lists
        /// it twice.
        /// </summary>
        List<DataGridCellObject> _cells = new List<DataGridCellObject>();

        /// <summary>
        /// Initialize a new DataGridRow instance
        /// </summary>
        /// <param name="owner">The owner helper object</param>
        public DataGridRowObject(DPMeasureDataGridHelper owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Initialize a new DataGridRow instance with bound variable
        /// </summary>
        /// <param name="owner">The owner helper object</param>
        /// <param name="vb">The bound variable object</param>
        public DataGridRowObject(DPMeasureDataGridHelper owner, Variable vb)
        {
            _owner = owner;
            _variable = vb;
        }

        /// <summary>
        /// Initialize a new DataGridRow instance with bound transaction
        /// </summary>
        /// <param name="owner">The owner helper object</param>
        /// <param name="ts">The bound transaction object</param>
        public DataGridRowObject(DPMeasureDataGridHelper owner, Transaction ts)
        {
            _owner = owner;
            _transaction = ts;
        }

        /// <summary>
        /// The owner helper
        /// </summary>
        public DPMeasureDataGridHelper Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// The row title
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    SendPropertyChanged("Title");
                }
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
        /// The cells in this row
        /// </summary>
        public List<DataGridCellObject> Cells
        {
            get { return _cells; }
        }
    }
}
