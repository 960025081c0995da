/*
 * Maps spreadsheet cell positions and literal values to import settings and raises the
 * notifications needed for data binding and for undo. ExcelCellData holds a Line/Column pair and
 * reads its Value through the owning ImportDataFromExcelFile. Before a Line or Column change it
 * raises ObjectPropertychange with the old coordinates. ExcelCellMixData holds a typed text that
 * is either a cell reference such as "=B7", parsed into Line/Column, or a literal string that may
 * name one of the owner's system constants. ExcelTraceMap adds a trace name, and ExcelVariableMap
 * groups six mixed cells with a list of sample cells that is resized to the owner's SampleCount.
 * Each RestoryValue method reapplies the snapshot carried by an ExcelCellDataBaseEvent. The small
 * EventArgs classes carry those snapshots.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// A snapshot of a variable map's six texts and its cell position, read field by field by
    /// ExcelVariableMap.RestoryValue.
    /// </summary>
    public class VariableEventArgs : EventArgs
    {
        private string m_featurename;
        private string m_dimentionname;
        private string m_upper;
        private string m_lower;
        private string m_axis;
        private string m_nominal;
        private CellDataEventArgs m_celldata;
        public VariableEventArgs(string featurename, string dimentionname, string upper, string lower, string axis, string nominal, CellDataEventArgs celldata)
        {
            m_featurename = featurename;
            m_dimentionname = dimentionname;
            m_axis = axis;
            m_lower = lower;
            m_upper = upper;
            m_nominal = nominal;
            m_celldata = celldata;
        }
        public string Featurename
        {
            get { return m_featurename; }
            set { m_featurename = value; }
        }
        public string Dimentionname
        {
            get { return m_dimentionname; }
            set { m_dimentionname = value; }
        }
        public string Upper
        {
            get { return m_upper; }
            set { m_upper = value; }
        }
        public string Lower
        {
            get { return m_lower; }
            set { m_lower = value; }
        }
        public string Axis
        {
            get { return m_axis; }
            set { m_axis = value; }
        }
        public string Nominal
        {
            get { return m_nominal; }
            set { m_nominal = value; }
        }
        public CellDataEventArgs Celldata
        {
            get { return m_celldata; }
            set { m_celldata = value; }
        }
    }
    public class PartEventArgs : EventArgs
    {
        private int m_SID;
        private string m_PartName;
        public PartEventArgs(int sid, string partName)
        {
            m_SID = sid;
            m_PartName = partName;
        }
        public int SID
        {
            get { return m_SID; }
            set { m_SID = value; }
        }
        public string PartName
        {
            get { return m_PartName; }
            set { m_PartName = value; }
        }
    }
    public class CellDataEventArgs : EventArgs
    {
        private int m_line;
        private int m_column;
        public CellDataEventArgs(int line, int column)
        {
            m_line = line;
            m_column = column;
        }
        public int Line
        {
            get { return m_line; }
            set { m_line = value; }
        }
        public int Column
        {
            get { return m_column; }
            set { m_column = value; }
        }
    }
    /// <summary>
    /// An undo record: CelldataEvent holds the coordinates before the change, and VaribleEvent
    /// holds the old value. That value is a string for the mixed-cell and trace-name setters, and
    /// null for Line and Column changes.
    /// </summary>
    public class ExcelCellDataBaseEvent : EventArgs
    {
        private CellDataEventArgs m_celldataEvent;
        private object m_varibleEvent;
        public ExcelCellDataBaseEvent(CellDataEventArgs celldataEvent,object varibleEvent)
        {
            m_celldataEvent = celldataEvent;
            m_varibleEvent = varibleEvent;
        }
        public CellDataEventArgs CelldataEvent
        {
            get { return m_celldataEvent; }
            set { m_celldataEvent = value; }
        }
        public object VaribleEvent
        {
            get { return m_varibleEvent; }
            set { m_varibleEvent = value; }
        }
    }
    public class ExcelCellData 
        : INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised before a tracked value changes, so handlers receive the previous state.
        /// </summary>
        public delegate void ObjectPropertyChangeEvent(object sender,ExcelCellDataBaseEvent e);
        public event ObjectPropertyChangeEvent ObjectPropertychange;
        #endregion
        #region Events Nofity
        protected virtual void ObjPropertyChangeEven(ExcelCellDataBaseEvent e)
        {
            if (ObjectPropertychange != null)
                ObjectPropertychange(this, e);
        }
        #endregion
        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Properties
        private ImportDataFromExcelFile _owner;
        /// <summary>
        /// Coordinates start at 1, which IsAvailable accepts when the owner has more than one row
        /// and column.
        /// </summary>
        private int _line = 1;
        private int _column = 1;
        private int _index;

        public ExcelCellData(ImportDataFromExcelFile owner)
        {
            _owner = owner;
            if (_owner != null)
            {
                // Owner notifications are forwarded so that Value is re-read after the owner's
                // data changes.
                _owner.PropertyChanged += new PropertyChangedEventHandler(Owner_PropertyChanged);
            }
        }

        public ImportDataFromExcelFile Owner
        {
            get
            {
                return _owner;
            }
        } // Owner

        protected virtual void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // "LineObjects" is the only owner property that invalidates Value here; subclasses can
            // react to others.
            if (e.PropertyName == "LineObjects")
            {
                SendPropertyChanged("Value");
            }
        }

        public int Line
        {
            get
            {
                return _line;
            }
            set
            {
                if (_line != value)
                {
                    // The event is raised before the assignment, so it carries the old coordinates
                    // that RestoryValue can put back.
                    ObjPropertyChangeEven(new ExcelCellDataBaseEvent(new CellDataEventArgs(_line, _column),null));
                    _line = value;
                    SendPropertyChanged("Line");
                    SendPropertyChanged("Value");
                }
            }
        } // Line

        public int Column
        {
            get
            {
                return _column;
            }
            set
            {
                if (_column != value)
                {
                    ObjPropertyChangeEven(new ExcelCellDataBaseEvent(new CellDataEventArgs(_line, _column),null));
                    _column = value;
                    SendPropertyChanged("Column");
                    SendPropertyChanged("ColumnName");
                    SendPropertyChanged("Value");
                }
            }
        } // Column

        public string ColumnName
        {
            get
            {
                // Column is stored as a number, and the letter form is converted through
                // DPApplication in both directions; setting ColumnName goes through the Column
                // setter, so its events fire as well.
                return DPApplication.ConvertIntToColumnName(Column);
            }
            set
            {
                Column = DPApplication.ConvertColumnNameToInt(value);
            }
        } // ColumnName

        public virtual string Value
        {
            get
            {
                // Without an owner there is nothing to read, so the value is null.
                return Owner == null ? null : Owner.GetCell(Line, Column);
            }
        } // Value

        public virtual bool IsAvailable
        {
            get
            {
                // Both indices must lie in the half-open ranges [0, MaxRows) and [0, MaxColumns)
                // of the owner.
                return Owner != null && Line >= 0 && Line < Owner.MaxRows && Column >= 0 && Column < Owner.MaxColumns;
            }
        } // IsAvailable

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                // Unlike the other setters, Index raises its notification even when the value is
                // unchanged.
                _index = value;
                SendPropertyChanged("Index");
            }
        } // Index

        public virtual void LoadProperties(XElement ele)
        {
            // The current Line and Column are passed as the third argument, the value offered when
            // the attribute is read. Each assignment goes through its setter, so a changed value
            // raises the undo event.
            Line = XMLFile.ReadAttributeValueAsInt(ele, "Line", Line);
            Column = XMLFile.ReadAttributeValueAsInt(ele, "Column", Column);
        }

        public virtual void SaveProperties(XElement ele)
        {
            XMLFile.WriteAttributeValue(ele, "Line", Line);
            XMLFile.WriteAttributeValue(ele, "Column", Column);
        }

        #endregion
    } // ExcelCellData

    /// <summary>
    /// The cell position is derived from Original rather than stored: Save and Load handle only
    /// Original and do not call the base, and Line and Column are set by Paste.
    /// </summary>
    public class ExcelCellMixData
        : ExcelCellData
    {
        public enum MixDataType
        {
            String = 0,
            Cell = 1
        } // enum MixDataType

        #region Properties
        private string _original;

        /// <summary>
        /// Starts as Cell, so DataType stays Cell until Paste first runs.
        /// </summary>
        private MixDataType _dataType = MixDataType.Cell;
        public MixDataType DataType
        {
            get
            {
                return _dataType;
            }
        } // DataType

        public ExcelCellMixData(ImportDataFromExcelFile owner) : base(owner)
        {
        }

        public string Original
        {
            get
            {
                return _original;
            }
            set
            {
                if (_original != value)
                {
                    // The old text goes into the event before the assignment. Paste runs before
                    // the notifications so that Value and DataType already reflect the new text,
                    // and any Line or Column change made by Paste raises its own event with the
                    // old coordinates.
                    ObjPropertyChangeEven(new ExcelCellDataBaseEvent(new CellDataEventArgs(Line, Column),_original));
                    _original = value;
                    Paste();
                    SendPropertyChanged("Original");
                    SendPropertyChanged("Value");
                    SendPropertyChanged("DataType");
                }
            }
        } // Original

        /// <summary>
        /// Classifies Original. Without an owner, for null text, or for text that is not the form
        /// "=", letters (1 to 3), digits (1 to 5), the type is String. Otherwise the letters become
        /// Column and the digits become Line. For "=B7", Line becomes 6 and Column becomes
        /// DPApplication.ConvertColumnNameToInt("B"). Leading blanks and blanks around "=" are
        /// accepted.
        /// </summary>
        private void Paste()
        {
            if (Owner == null)
            {
                _dataType = MixDataType.String;
                return;
            }

            Regex regex = new Regex(@"^\s*=\s*[A-Za-z]{1,3}[0-9]{1,5}$");
            if (Original == null || !regex.IsMatch(Original))
            {
                _dataType = MixDataType.String;
                return;
            }

            // After the anchored check, the first letter run is the column name and the first
            // digit run is the row number, because "=" and blanks contain neither.
            Regex regexColumnName = new Regex(@"[A-Za-z]{1,3}");
            Match columnNameMatch = regexColumnName.Match(Original);
            if (!columnNameMatch.Success || columnNameMatch.Groups.Count != 1)
            {
                _dataType = MixDataType.String;
                return;
            }

            Regex regexRowNumber = new Regex(@"[0-9]{1,5}");
            Match rowNumberMatch = regexRowNumber.Match(Original);
            if (!rowNumberMatch.Success || rowNumberMatch.Groups.Count != 1)
            {
                _dataType = MixDataType.String;
                return;
            }

            int column = DPApplication.ConvertColumnNameToInt(columnNameMatch.Groups[0].Value);
            int row = int.Parse(rowNumberMatch.Groups[0].Value);

            Line = row - 1;
            Column = column;

            _dataType = MixDataType.Cell;
        }

        public override string Value
        {
            get
            {
                if (DataType == MixDataType.String)
                {
                    // A literal that matches a system constant name, ignoring case, yields the
                    // constant's value; any other literal is returned as typed. SingleOrDefault
                    // throws if more than one constant matches.
                    CFColumnSystemConst sysVar = Owner == null ? null : Owner.SystemConsts.SingleOrDefault(p => string.Equals(p.Name, Original, StringComparison.CurrentCultureIgnoreCase));
                    if (sysVar == null)
                    {
                        return Original;
                    }
                    else
                    {
                        return sysVar.Value;
                    }
                }
                else
                {
                    return base.Value;
                }
            }
        } // Value

        public override void LoadProperties(XElement ele)
        {
            Original = XMLFile.ReadAttributeValue(ele, "Original", Original);
        }

        public override void SaveProperties(XElement ele)
        {
            XMLFile.WriteAttributeValue(ele, "Original", Original);
        }

        protected override void ObjPropertyChangeEven(ExcelCellDataBaseEvent e)
        {
            base.ObjPropertyChangeEven(e);
        }
        /// <summary>
        /// Assigns the field directly, so no new undo event is raised for the text. Paste may still
        /// change Line and Column through their setters, and those setters do raise events.
        /// </summary>
        public void RestoryValue(ExcelCellDataBaseEvent e)
        {
            _original = (string)e.VaribleEvent;

            Paste();
            SendPropertyChanged("Original");
            SendPropertyChanged("Value");
            SendPropertyChanged("DataType");
        }
        #endregion
    } // ExcelCellMixData

    public class ExcelTraceMap
        : ExcelCellData
        , IImportDataClass
    {
        private string _traceName;

        public ExcelTraceMap(ImportDataFromExcelFile owner)
            : base(owner)
        {

        }
        public string TraceName
        {
            get
            {
                return _traceName;
            }
            set
            {
                // string.Equals treats two nulls as equal, so assigning null to an unset name
                // raises nothing.
                if (!string.Equals(_traceName, value))
                {
                    ObjPropertyChangeEven(new ExcelCellDataBaseEvent(new CellDataEventArgs(Line, Column),_traceName));
                    _traceName = value;
                    SendPropertyChanged("TraceName");
                }
            }
        } // TraceName

        public override void LoadProperties(System.Xml.Linq.XElement ele)
        {
            // The name is loaded before the position, and each setter raises its own undo event
            // when the value changes.
            TraceName = XMLFile.ReadAttributeValue(ele, "TraceName", TraceName);

            base.LoadProperties(ele);
        }

        public override void SaveProperties(System.Xml.Linq.XElement ele)
        {
            XMLFile.WriteAttributeValue(ele, "TraceName", TraceName);

            base.SaveProperties(ele);
        }

        protected override void ObjPropertyChangeEven(ExcelCellDataBaseEvent e)
        {
            base.ObjPropertyChangeEven(e);
        }
        public void RestoryValue(ExcelCellDataBaseEvent e)
        {
            // The name bypasses the setter and raises no undo event; Column and Line go through their
            // setters and do raise events.
            _traceName = (string)e.VaribleEvent;
            SendPropertyChanged("TraceName");
            Column = e.CelldataEvent.Column;
            Line = e.CelldataEvent.Line;
        }
    }

    public class ExcelVariableMap
        : ExcelCellData
        , IImportDataClass
    {
        #region Properties
        private ExcelCellMixData _featureName;
        public ExcelCellMixData FeatureName
        {
            get
            {
                return _featureName;
            }
        } // FeatureName

        private ExcelCellMixData _dimensionName;
        public ExcelCellMixData DimensionName
        {
            get
            {
                return _dimensionName;
            }
        } // DimensionName

        private ExcelCellMixData _axis;
        public ExcelCellMixData Axis
        {
            get
            {
                return _axis;
            }
        } // Axis

        private ExcelCellMixData _nominal;
        public ExcelCellMixData Nominal
        {
            get
            {
                return _nominal;
            }
        } // Nominal

        private ExcelCellMixData _upper;
        public ExcelCellMixData Upper
        {
            get
            {
                return _upper;
            }
        } // Upper

        private ExcelCellMixData _lower;
        public ExcelCellMixData Lower
        {
            get
            {
                return _lower;
            }
        } // Lower

        private ObservableCollection<ExcelCellMixData> _samples = new ObservableCollection<ExcelCellMixData>();
        public ObservableCollection<ExcelCellMixData> Samples
        {
            get
            {
                return _samples;
            }
        } // Samples
        #endregion
        #region Methods

        public ExcelVariableMap(ImportDataFromExcelFile owner)
            : base(owner)
        {
            _featureName = new ExcelCellMixData(Owner) { Original = null };
            _dimensionName = new ExcelCellMixData(Owner) { Original = null };
            _axis = new ExcelCellMixData(Owner) { Original = "M" };
            _nominal = new ExcelCellMixData(Owner) { Original = "0.0" };
            _upper = new ExcelCellMixData(Owner) { Original = "0.0" };
            _lower = new ExcelCellMixData(Owner) { Original = "0.0" };

            NormalizeSamples();
        }

        protected override void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the owner's SampleCount changes, the sample list is resized before the base
            // forwards other notifications.
            if (e.PropertyName == "SampleCount")
            {
                NormalizeSamples();
            }

            base.Owner_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Grows or shrinks Samples to Owner.SampleCount, adding and removing only at the end so
        /// existing samples keep their text. variableID is this map's position in
        /// Owner.VariableMaps, or the list's count if the map is not there. Samples are laid out
        /// six per block, two rows apart and in every other column.
        /// </summary>
        private void NormalizeSamples()
        {
            if (Owner == null)
            {
                return;
            }

            int variableID;
            for (variableID = 0; variableID < Owner.VariableMaps.Count; variableID++)
            {
                if (ReferenceEquals(this, Owner.VariableMaps[variableID]))
                {
                    break;
                }
            } // variableID

            while (Samples.Count() < Owner.SampleCount)
            {
                int sampleCount = Samples.Count();
                int sampleLine = 5 + 6 * variableID + 2 * (sampleCount / 6);
                int sampleColumn = 9 + 2 * (sampleCount % 6);

                Samples.Add(new ExcelCellMixData(Owner) { Index = sampleCount + 1, Original = string.Format("={0}{1}", DPApplication.ConvertIntToColumnName(sampleColumn), sampleLine + 1) });
            }

            while (Samples.Count() > Owner.SampleCount)
            {
                Samples.RemoveAt(Samples.Count() - 1);
            }
        }

        public override void SaveProperties(System.Xml.Linq.XElement ele)
        {
            // Only each sub-cell's Original is written; the samples are not saved and are rebuilt
            // from SampleCount by NormalizeSamples.
            XMLFile.WriteAttributeValue(ele, "FeatureName", FeatureName.Original);
            XMLFile.WriteAttributeValue(ele, "DimensionName", DimensionName.Original);
            XMLFile.WriteAttributeValue(ele, "Axis", Axis.Original);
            XMLFile.WriteAttributeValue(ele, "Nominal", Nominal.Original);
            XMLFile.WriteAttributeValue(ele, "Upper", Upper.Original);
            XMLFile.WriteAttributeValue(ele, "Lower", Lower.Original);

            base.SaveProperties(ele);
        }

        public override void LoadProperties(System.Xml.Linq.XElement ele)
        {
            // Each assignment goes through the sub-cell's Original setter, so its Line and Column
            // are re-derived by Paste.
            FeatureName.Original = XMLFile.ReadAttributeValue(ele, "FeatureName", FeatureName.Original);
            DimensionName.Original = XMLFile.ReadAttributeValue(ele, "DimensionName", DimensionName.Original);
            Axis.Original = XMLFile.ReadAttributeValue(ele, "Axis", Axis.Original);
            Nominal.Original = XMLFile.ReadAttributeValue(ele, "Nominal", Nominal.Original);
            Upper.Original = XMLFile.ReadAttributeValue(ele, "Upper", Upper.Original);
            Lower.Original = XMLFile.ReadAttributeValue(ele, "Lower", Lower.Original);

            base.LoadProperties(ele);
        }

        protected override void ObjPropertyChangeEven(ExcelCellDataBaseEvent e)
        {
            base.ObjPropertyChangeEven(e);
        }

        /// <summary>
        /// e.VaribleEvent must be a VariableEventArgs, or the cast throws InvalidCastException.
        /// Each sub-cell assignment raises that sub-cell's own undo event. The Column and Line
        /// setters raise this map's event when the values differ.
        /// </summary>
        public void RestoryValue(ExcelCellDataBaseEvent e)
        {
            FeatureName.Original = ((VariableEventArgs)e.VaribleEvent).Featurename;
            DimensionName.Original = ((VariableEventArgs)e.VaribleEvent).Dimentionname;
            Axis.Original = ((VariableEventArgs)e.VaribleEvent).Axis;
            Upper.Original = ((VariableEventArgs)e.VaribleEvent).Upper;
            Lower.Original = ((VariableEventArgs)e.VaribleEvent).Lower;
            Nominal.Original = ((VariableEventArgs)e.VaribleEvent).Nominal;
            Column = e.CelldataEvent.Column;
            Line = e.CelldataEvent.Line;
        }
        #endregion
    } // ExcelVariableMap
}
