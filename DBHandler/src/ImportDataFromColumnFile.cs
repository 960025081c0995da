/*
 * Imports measurement rows from a delimited column file into the database: each text line becomes
 * a LineObjectColumnFile, and the file's columns are mapped to fixed field names such as PART,
 * AXIS and MEASURED, or to free names. Origin columns, one per raw file column, are rebuilt
 * whenever Header changes, and the computed columns in ColumnOPs are appended after them; Columns
 * concatenates both, and each position in that list is the Datas[i] index the wizard grids bind
 * to. When HeadRowCount is above zero, the header-area maps can supply the part name and date/time
 * for every row. Settings round-trip through LoadProperties and SaveProperties. ValidateData and
 * InitializeData drive wizard steps 3 to 6, and Import writes the rows inside a transaction while
 * all tables are locked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Data;
using System.Data.Common;
using System.Xml.Linq;
using System.Collections;
using System.ComponentModel;

namespace DBHandler
{
    public class ImportDataFromColumnFile : ImportDataBasic
    {
        /// <summary>
        /// Number of leading lines that LineObjectsRemoveHeaderAndColumnName skips; a value above
        /// zero also enables the PartNameMap, DateMap, TimeMap and DateTimeMap fallbacks in
        /// GetPartName, GetDateTime and ValidateData.
        /// </summary>
        private int _headRowCount;
        private CFHeaderData _partNameMap;
        private CFHeaderData _dateTimeMap;
        private CFHeaderData _dateMap;
        private CFHeaderData _timeMap;
        private bool _isDateTimeSeparated = true;
        private bool _firstIsHeader = true;
        /// <summary>
        /// Order matters: without a header, InitializeOriginColumns assigns the first Count-2 = 9
        /// names (PART to DATETIME) to columns by position, and alias lists are matched to this
        /// array by index.
        /// </summary>
        public static string[] DefaultFixedColumns = new string[] {"PART", "FEATURENAME", 
        "DIMENSIONNAME", "AXIS", "NOMINAL", "UPPER", "LOWER", "MEASURED", "DATETIME", "DATE", "TIME" };

        /// <summary>
        /// Returns null here, so alias matching is off; an override supplies names whose index i
        /// maps to DefaultFixedColumns[i]. The header text is upper-cased and List.IndexOf compares
        /// exactly, so the aliases must be upper-case to match.
        /// </summary>
        public virtual List<string> DefaultFixedColumnAlias { get { return null; } }

        /// <summary>
        /// Computed columns; in Columns they always follow the origin columns, so their binding
        /// indices start at OriginColumns.Count.
        /// </summary>
        public ObservableCollection<CFColumnInfo> _columnOPs = new ObservableCollection<CFColumnInfo>();
        /// <summary>
        /// One entry per raw file column; InitializeOriginColumns rebuilds it and LoadProperties
        /// replaces it wholesale when saved Columns exist.
        /// </summary>
        public List<CFColumnInfo> _originColumns = new List<CFColumnInfo>();

        private LineObject _header;

        /// <summary>
        /// Values that Import resets with ResetValue before each run.
        /// </summary>
        private CFColumnSystemConst[] _systemConsts = new CFColumnSystemConst[] {
            new CFColumnSystemConst(){ Name="%CurrentDateTime%", Title="%CurrentDateTime%" }
        };

        /// <summary>
        /// Every map is created here, so GetPartName, GetDateTime, LoadProperties and
        /// SaveProperties can use them without null checks.
        /// </summary>
        public ImportDataFromColumnFile()
            : base(3)
        {
            PartNameMap = new CFHeaderData() { Owner = this, Row = 0, Column = 0 };
            DateTimeMap = new CFHeaderData() { Owner = this, Row = 0, Column = 0 };
            DateMap = new CFHeaderData() { Owner = this, Row = 0, Column = 0 };
            TimeMap = new CFHeaderData() { Owner = this, Row = 0, Column = 0 };
        }

        /// <summary>
        /// Each lookup rebuilds Columns and takes the first column with that mapped name; at step
        /// 5, ValidateData rejects duplicates for every fixed name except MEASURED.
        /// </summary>
        public CFColumnInfo PartColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "PART"); } }
        public CFColumnInfo FeatureNameColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "FEATURENAME"); } }
        public CFColumnInfo DimensionNameColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "DIMENSIONNAME"); } }
        public CFColumnInfo AXISColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "AXIS"); } }
        public CFColumnInfo NOMINALColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "NOMINAL"); } }
        public CFColumnInfo UPPERColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "UPPER"); } }
        public CFColumnInfo LOWERColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "LOWER"); } }
        /// <summary>
        /// MEASURED may be mapped to several columns, so all matches are returned in Columns order.
        /// </summary>
        public IList<CFColumnInfo> MEASUREDColumnList { get { return Columns.Where(p => p.MappedFieldName == "MEASURED").ToList(); } }
        public CFColumnInfo DATEColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "DATE"); } }
        public CFColumnInfo TIMEColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "TIME"); } }
        public CFColumnInfo DATETIMEColumn { get { return Columns.FirstOrDefault(p => p.MappedFieldName == "DATETIME"); } }

        public int HeadRowCount
        {
            get { return _headRowCount; }
            set
            {
                if (_headRowCount != value)
                {
                    _headRowCount = value;
                    SendPropertyChanged("HeadRowCount");
                }
            }
        }


        public CFHeaderData PartNameMap { get { return _partNameMap; } set { _partNameMap = value; } }

        public CFHeaderData DateTimeMap { get { return _dateTimeMap; } set { _dateTimeMap = value; } }
        public CFHeaderData DateMap { get { return _dateMap; } set { _dateMap = value; } }
        public CFHeaderData TimeMap { get { return _timeMap; } set { _timeMap = value; } }

        public bool IsDateTimeSeparated {
            get { return _isDateTimeSeparated; }
            set
            {
                if (_isDateTimeSeparated != value)
                {
                    _isDateTimeSeparated = value;
                    SendPropertyChanged("IsDateTimeSeparated");
                }
            }
        }
        /// <summary>
        /// Changing this flag re-selects Header: the first line when it is true and lines exist,
        /// otherwise null. Through the Header setter, that rebuilds the origin columns.
        /// </summary>
        public bool FirstIsHeader
        {
            get { return _firstIsHeader; }
            set
            {
                if (_firstIsHeader != value)
                {
                    _firstIsHeader = value;
                    SendPropertyChanged("FirstIsHeader");
                    SendPropertyChanged("MaxColumns");
                    SendPropertyChanged("OriginColumns");
                    SendPropertyChanged("Columns");
                    if (FirstIsHeader && LineObjects.Count > 0)
                    {
                        Header = LineObjects[0];
                    }
                    else
                    {
                        Header = null;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the PART column when one is mapped and holds valid data for this line. Otherwise it
        /// uses PartNameMap.Value, but only when HeadRowCount &gt; 0, and otherwise returns an
        /// empty string. For example, with no PART column and HeadRowCount = 2, every row gets the
        /// same part name from the map.
        /// </summary>
        public string GetPartName(LineObjectColumnFile lo)
        {
            if (PartColumn == null || !PartColumn.DataIsValid(lo))
            {
                if (HeadRowCount > 0)
                {
                    return PartNameMap.Value;
                }
            }
            else
            {
                return PartColumn.GetData(lo);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns default(DateTime) when no source yields a valid value. DateTime.Parse uses the
        /// current culture and throws FormatException on text it cannot read.
        /// </summary>
        public DateTime GetDateTime(LineObjectColumnFile lo)
        {
            DateTime oRet = new DateTime();
            // The header-area maps are tried only when neither a DATETIME column nor both DATE and
            // TIME columns are mapped; if the chosen map value is empty, the code falls through
            // and returns default(DateTime).
            if (DATETIMEColumn == null && (DATEColumn == null || TIMEColumn == null) && HeadRowCount > 0)
            {
                if (IsDateTimeSeparated)
                {
                    if (!string.IsNullOrEmpty(DateMap.Value) && !string.IsNullOrEmpty(TimeMap.Value))
                    {
                        var dt = DateTime.Parse(DateMap.Value);
                        var tt = DateTime.Parse(TimeMap.Value);
                        // Only TimeOfDay is taken from the time value. For example, a date that
                        // parses to midnight plus a time of 14:30 gives that date at 14:30; any
                        // time part already in the date text is kept and added to.
                        oRet = dt.Add(tt.TimeOfDay);
                        return oRet;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(DateTimeMap.Value))
                    {
                        oRet = DateTime.Parse(DateTimeMap.Value);
                        return oRet;
                    }
                }
            }

            // A mapped DATETIME column takes precedence over DATE/TIME columns even when its cell
            // is invalid, in which case default(DateTime) is returned.
            if (DATETIMEColumn != null)
            {
                if (DATETIMEColumn.DataIsValid(lo))
                {
                    oRet = DateTime.Parse(DATETIMEColumn.GetData(lo));
                }
            }
            else if (DATEColumn != null && TIMEColumn != null && DATEColumn.DataIsValid(lo) && TIMEColumn.DataIsValid(lo))
            {
                var dt = DateTime.Parse(DATEColumn.GetData(lo));
                oRet = dt.Add(DateTime.Parse(TIMEColumn.GetData(lo)).TimeOfDay);
            }
            return oRet;
        }

        /// <summary>
        /// A new list is built on every get, so callers holding an earlier list will not see later
        /// changes; origin columns come first and computed columns after them.
        /// </summary>
        public List<CFColumnInfo> Columns
        {
            get
            {
                return _originColumns.Concat(_columnOPs).ToList();
            }
        }

        public ObservableCollection<CFColumnInfo> ColumnOPs
        {
            get
            {
                return _columnOPs;
            }
        }

        public List<CFColumnInfo> OriginColumns
        {
            get
            {
                return _originColumns;
            }
        }

        /// <summary>
        /// Compares by reference and rebuilds the origin columns only on a real change; exceptions
        /// from the rebuild are routed to ExceptionHandler.ThrowException.
        /// </summary>
        public LineObject Header
        {
            get
            {
                return _header;
            }
            set
            {
                try
                {
                    if (_header != value)
                    {
                        _header = value;
                        InitializeOriginColumns();
                        SendPropertyChanged("Header");
                    }
                }
                catch (Exception exc)
                {
                    ExceptionHandler.ThrowException(exc);
                }
            }
        }

        public List<LineObject> LineObjectsRemoveHeaderAndColumnName
        {
            get
            {
                List<LineObject> oRet = new List<LineObject>();
                for (int i = HeadRowCount; i < LineObjects.Count; i++)
                {
                    if (!ReferenceEquals(LineObjects[i], Header))
                    {
                        oRet.Add(LineObjects[i]);
                    }
                }
                return oRet;
            }
        }

        public CFColumnSystemConst[] SystemConsts
        {
            get { return _systemConsts; }
        }

        /// <summary>
        /// Creates MaxColumns minus ColumnOPs.Count origin columns. A position the header does not
        /// cover gets the name "ColN" and a positional fixed mapping; a header cell is matched to a
        /// fixed name directly or through the alias list, and falls back to a Free mapping under
        /// its own text.
        /// </summary>
        private void InitializeOriginColumns()
        {
            _originColumns.Clear();
            // The count is reevaluated on each pass, but the loop body does not change MaxColumns
            // or ColumnOPs.
            for (int i = 0; i < MaxColumns - ColumnOPs.Count(); i++)
            {
                CFColumnInfo col = new CFColumnInfo(this);
                col.Index = i;
                if (Header == null || _header.Datas.Count() <= i)
                {
                    col.OrignalFieldName = "Col" + (i + 1).ToString();
                    // DefaultFixedColumns.Count() - 2 is 9, so Col1 to Col9 become PART through
                    // DATETIME and Col10 onward are Skip; DATE and TIME are never assigned by
                    // position.
                    if (i < DefaultFixedColumns.Count() - 2)
                    {
                        col.MappedFieldName = DefaultFixedColumns[i];
                        col.Type = MapStyles.Fixed;
                    }
                    else
                    {
                        col.MappedFieldName = null;
                        col.Type = MapStyles.Skip;
                    }
                }
                else
                {
                    col.OrignalFieldName = Header.Datas[i];
                    // Matching is case-insensitive through ToUpper. For example, a header
                    // "Nominal" maps to NOMINAL as Fixed, while "Serial" has no match and becomes
                    // Free with MappedFieldName "Serial".
                    col.MappedFieldName = DefaultFixedColumns.FirstOrDefault(p => p == col.OrignalFieldName.ToUpper());
                    if (col.MappedFieldName == null && DefaultFixedColumnAlias != null)
                    {
                        var idx = DefaultFixedColumnAlias.IndexOf(col.OrignalFieldName.ToUpper());
                        // The bounds check keeps an alias list longer than DefaultFixedColumns
                        // from indexing past the end.
                        if (idx >= 0 && idx < DefaultFixedColumns.Count())
                        {
                            col.MappedFieldName = DefaultFixedColumns[idx];
                        }
                    }

                    if (col.MappedFieldName != null)
                    {
                        col.Type = MapStyles.Fixed;
                    }
                    else
                    {
                        col.MappedFieldName = col.OrignalFieldName;
                        col.Type = MapStyles.Free;
                    }
                }
                _originColumns.Add(col);
            }
            // Saved per-column settings from the base class's PropertiesElement overwrite these
            // defaults by position.
            if (PropertiesElement != null)
            {
                this.ResetColumns(PropertiesElement);
            }
            SendPropertyChanged("OriginColumns");
            SendPropertyChanged("Columns");
        }

        /// <summary>
        /// Pairs the i-th saved Column element with the i-th origin column; extra elements or extra
        /// columns on either side are left untouched.
        /// </summary>
        private void ResetColumns(XElement ele)
        {
            var eleColumns = ele.Element("Columns");
            if (eleColumns != null)
            {
                var lstEleColumns = eleColumns.Elements("Column").ToList();
                for (int i = 0; i < lstEleColumns.Count() && i<OriginColumns.Count; i++)
                {
                    var col = OriginColumns[i];
                    col.LoadProperties(lstEleColumns[i]);
                }
            }
        }

        /// <summary>
        /// The flag setters run before the saved column lists are read, so setting FirstIsHeader
        /// may rebuild the origin columns first; a saved Columns element then replaces them
        /// completely. A null element clears both lists, and a missing list element leaves that
        /// list as it is.
        /// </summary>
        public override void LoadProperties(System.Xml.Linq.XElement ele)
        {
            base.LoadProperties(ele);
            this.FirstIsHeader = XMLFile.ReadAttributeValueAsBool(ele, "FirstIsHeader", "Value",
                this.FirstIsHeader);
            this.IsDateTimeSeparated = XMLFile.ReadAttributeValueAsBool(ele, "IsDateTimeSeparated", "Value",
                this.IsDateTimeSeparated);
            this.HeadRowCount = XMLFile.ReadAttributeValueAsInt(ele, "HeadRowCount", "Value",
                this.HeadRowCount);
            this.PartNameMap.LoadProperties(XMLFile.RetrieveElement(ele, "PartNameMap"));
            this.DateTimeMap.LoadProperties(XMLFile.RetrieveElement(ele, "DateTimeMap"));
            this.DateMap.LoadProperties(XMLFile.RetrieveElement(ele, "DateMap"));
            this.TimeMap.LoadProperties(XMLFile.RetrieveElement(ele, "TimeMap"));

            if (ele == null)
            {
                _originColumns.Clear();
                SendPropertyChanged("OriginColumns");
                SendPropertyChanged("Columns");
            }
            else
            {
                var eleColumns = XMLFile.FindElement(ele, "Columns");
                if (eleColumns != null)
                {
                    _originColumns.Clear();
                    var lstEleColumns = eleColumns.Elements("Column").ToList();
                    for (int i = 0; i < lstEleColumns.Count(); i++)
                    {
                        CFColumnInfo col = new CFColumnInfo(this);
                        col.LoadProperties(lstEleColumns[i]);
                        _originColumns.Add(col);
                    }
                    SendPropertyChanged("OriginColumns");
                    SendPropertyChanged("Columns");
                }
            }

            if (ele == null)
            {
                _columnOPs.Clear();
                SendPropertyChanged("AdditionColumns");
                SendPropertyChanged("Columns");
            }
            else
            {
                var eleColumns = XMLFile.FindElement(ele, "AdditionColumns");
                if (eleColumns != null)
                {
                    _columnOPs.Clear();
                    var lstEleColumns = eleColumns.Elements("AdditionColumn").ToList();
                    for (int i = 0; i < lstEleColumns.Count(); i++)
                    {
                        // The AdditionOp attribute is converted from its invariant enum name, with
                        // the name of the enum's default value used when the attribute is absent.
                        // An op other than the four handled below adds no column.
                        AdditionOps ops = (AdditionOps)TypeDescriptor.GetConverter(typeof(AdditionOps)).ConvertFromInvariantString(
                            XMLFile.ReadAttributeValue(lstEleColumns[i], "AdditionOp", default(AdditionOps).ToString()));
                        if (ops == AdditionOps.Const)
                        {
                            CFColumnInfo col = new CFColumnConst(this);
                            col.LoadProperties(lstEleColumns[i]);
                            _columnOPs.Add(col);
                        }
                        else if (ops == AdditionOps.Merge)
                        {
                            CFColumnInfo col = new CFColumnMerge(this);
                            col.LoadProperties(lstEleColumns[i]);
                            _columnOPs.Add(col);
                        }
                        else if (ops == AdditionOps.SplitBySeparator)
                        {
                            CFColumnInfo col = new CFColumnSplitBySeparator(this);
                            col.LoadProperties(lstEleColumns[i]);
                            _columnOPs.Add(col);
                        }
                        else if (ops == AdditionOps.SplitByCharCount)
                        {
                            CFColumnInfo col = new CFColumnSplitByCharCount(this);
                            col.LoadProperties(lstEleColumns[i]);
                            _columnOPs.Add(col);
                        }
                    }
                    SendPropertyChanged("AdditionColumns");
                    SendPropertyChanged("Columns");
                }
            }
        }

        /// <summary>
        /// Writes one Column element per origin column and one AdditionColumn element per computed
        /// column, in list order, so LoadProperties and ResetColumns read them back by position.
        /// </summary>
        public override void SaveProperties(System.Xml.Linq.XElement ele)
        {
            base.SaveProperties(ele);
            XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "FirstIsHeader"), "Value", this.FirstIsHeader);
            XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "IsDateTimeSeparated"), "Value", this.IsDateTimeSeparated);
            XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "HeadRowCount"), "Value", this.HeadRowCount);
            this.PartNameMap.SaveProperties(XMLFile.RetrieveElement(ele, "PartNameMap"));
            this.DateTimeMap.SaveProperties(XMLFile.RetrieveElement(ele, "DateTimeMap"));
            this.DateMap.SaveProperties(XMLFile.RetrieveElement(ele, "DateMap"));
            this.TimeMap.SaveProperties(XMLFile.RetrieveElement(ele, "TimeMap"));

            var eleCols = XMLFile.RetrieveElement(ele, "Columns");
            // RemoveAll empties the element, including its attributes, so repeated saves do not
            // pile up stale columns.
            eleCols.RemoveAll();
            foreach (CFColumnInfo col in this.OriginColumns)
            {
                var eleCol = new XElement("Column");
                col.SaveProperties(eleCol);
                eleCols.Add(eleCol);
            }
            {
                var eleCols2 = XMLFile.RetrieveElement(ele, "AdditionColumns");
                eleCols2.RemoveAll();
                foreach (CFColumnInfo col in this.ColumnOPs)
                {
                    var eleCol = new XElement("AdditionColumn");
                    col.SaveProperties(eleCol);
                    eleCols2.Add(eleCol);
                }
            }
        }

        /// <summary>
        /// The new column is appended at the end of Columns; the origin columns are not rebuilt
        /// here, although their count in InitializeOriginColumns depends on ColumnOPs.Count.
        /// </summary>
        public void AddColumnOP(CFColumnInfo newCFColumnOP)
        {
            ColumnOPs.Add(newCFColumnOP);
            SendPropertyChanged("ColumnOPs");
            SendPropertyChanged("Columns");
        }
        public void RemoveColumnOP(CFColumnInfo col)
        {
            ColumnOPs.Remove(col);
            SendPropertyChanged("ColumnOPs");
            SendPropertyChanged("Columns");
        }

        /// <summary>
        /// A null line yields null; every other line becomes a LineObjectColumnFile, which the cast
        /// in Import relies on.
        /// </summary>
        protected override LineObject CreateLineObject(string lineText)
        {
            if (lineText == null)
                return null;

            return new LineObjectColumnFile(this, lineText);
        }

        /// <summary>
        /// Once the base has read the lines, selecting the header here triggers the origin-column
        /// rebuild through the Header setter.
        /// </summary>
        public override void EndLoadFrom()
        {
            base.EndLoadFrom();
            if (FirstIsHeader && LineObjects.Count > 0)
            {
                Header = LineObjects[0];
            }
            else
            {
                Header = null;
            }
        }
        /// <summary>
        /// Runs the base checks first and adds rules only at step 5; the other steps pass once the
        /// base returns OK.
        /// </summary>
        public override ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            var basicRet = base.ValidateData(dlg);
            if (basicRet != ValidateDataResults.OK)
            {
                return basicRet;
            }

            switch (dlg.CurrentStep)
            {
                case 5:
                    // A missing PART column is allowed when HeadRowCount > 0, because GetPartName
                    // can then take the name from PartNameMap.
                    if ((PartColumn == null && HeadRowCount == 0) || AXISColumn == null || MEASUREDColumnList.Count == 0)
                    {
                        ExceptionHandler.ThrowException("These columns (Part, Axis and Measured) must be set.", true);
                        return ValidateDataResults.Fail;
                    }
                    if (FeatureNameColumn == null && DimensionNameColumn == null)
                    {
                        ExceptionHandler.ThrowException("At least one of these two columns (FeatureName and DimensionName) must be set.", true);
                        return ValidateDataResults.Fail;
                    }
                    // As with PART, the date/time requirement is waived when HeadRowCount > 0,
                    // since GetDateTime can read the header-area maps.
                    if (DATETIMEColumn == null && (DATEColumn == null || TIMEColumn == null) && HeadRowCount == 0)
                    {
                        ExceptionHandler.ThrowException("Column DateTime or Columns (Date and Time) must be set.", true);
                        return ValidateDataResults.Fail;
                    }

                    // The MEASURED check above guarantees at least one MEASURED column here, so
                    // FirstOrDefault is not null and MEASURED is exempt from the duplicate test.
                    // For example, two columns mapped to AXIS fail with "Column AXIS are set
                    // twice."
                    foreach (var col in DefaultFixedColumns)
                    {
                        if (col != MEASUREDColumnList.FirstOrDefault().MappedFieldName && Columns.Where(p => p.MappedFieldName == col).Count() > 1)
                        {
                            ExceptionHandler.ThrowException(string.Format("Column {0} are set twice.", col), true);
                            return ValidateDataResults.Fail;
                        }
                    }

                    break;
            }
            return ValidateDataResults.OK;
        }
        /// <summary>
        /// Rebuilds the shared grid for the current wizard step; ItemsSource is cleared before the
        /// columns change and reassigned afterwards, and the method returns true for every step.
        /// </summary>
        public override bool InitializeData(ImportDataDlg dlg)
        {
            switch (dlg.CurrentStep)
            {
                case 3:
                    // Step 3 shows the raw file: a "Row" column plus MaxColumns columns headed by
                    // ConvertIntToColumnName(i) and bound to Datas[i].
                    dlg.lstvColumnFileDetails.ItemsSource = null;
                    dlg.grdviewColumnFileDetails.Columns.Clear();
                    var col = new GridViewColumn
                    {
                        Header = "",
                    };
                    var bind = new Binding("Row");
                    col.DisplayMemberBinding = bind;
                    dlg.grdviewColumnFileDetails.Columns.Add(col);
                    for (int i = 0; i < MaxColumns; i++)
                    {
                        var col2 = new GridViewColumn
                        {
                            Header = DPApplication.ConvertIntToColumnName(i),
                        };
                        var bind2 = new Binding(string.Format("Datas[{0}]", i));
                        col2.DisplayMemberBinding = bind2;
                        dlg.grdviewColumnFileDetails.Columns.Add(col2);
                    }
                    dlg.lstvColumnFileDetails.ItemsSource = LineObjects;
                    break;
                // Step 4 heads each column with the original field name, binding column i to
                // Datas[i] by its position in Columns, and hides the skipped and header lines.
                case 4:
                    dlg.lstvColumnFileDetails.ItemsSource = null;
                    dlg.grdviewColumnFileDetails.Columns.Clear();
                    for (int i = 0; i < Columns.Count; i++)
                    {
                        var ci = Columns[i];
                        var col2 = new GridViewColumn
                        {
                            Header = ci.OrignalFieldName,
                        };
                        var bind2 = new Binding(string.Format("Datas[{0}]", i));
                        col2.DisplayMemberBinding = bind2;
                        dlg.grdviewColumnFileDetails.Columns.Add(col2);
                    }
                    dlg.lstvColumnFileDetails.ItemsSource = LineObjectsRemoveHeaderAndColumnName;
                    break;
                case 5:
                    {
                        // Columns returns a new list each time, so ItemsSource is reset and the
                        // previous selection restored; the column objects themselves are the same
                        // instances, so the selection can still be found.
                        var sel = dlg.cmbColumns.SelectedItem;
                        dlg.cmbColumns.ItemsSource = null;
                        dlg.cmbColumns.ItemsSource = Columns;
                        dlg.cmbColumns.SelectedItem = sel;
                        dlg.lstvColumnFileDetails.ItemsSource = null;
                        dlg.grdviewColumnFileDetails.Columns.Clear();
                        for (int i = 0; i < Columns.Count; i++)
                        {
                            var ci = Columns[i];
                            var col2 = new GridViewColumn();
                            // Fixed and Free columns show the mapped name and other types show the
                            // original name, with the type on a second line, for example
                            // "PART\r\n(Fixed)".
                            if (ci.Type == MapStyles.Fixed || ci.Type == MapStyles.Free)
                            {
                                col2.Header = string.Format("{0}\r\n({1})", ci.MappedFieldName, ci.Type.ToString());
                            }
                            else
                            {
                                col2.Header = string.Format("{0}\r\n({1})", ci.OrignalFieldName, ci.Type.ToString());
                            }
                            var bind2 = new Binding(string.Format("Datas[{0}]", i));
                            col2.DisplayMemberBinding = bind2;
                            dlg.grdviewColumnFileDetails.Columns.Add(col2);
                        }
                        dlg.lstvColumnFileDetails.ItemsSource = LineObjectsRemoveHeaderAndColumnName;
                        break;
                    }
                case 6:
                    dlg.plstPerformingDetails.ListItems.Clear();
                    break;
            }
            return true;
        }

        /// <summary>
        /// Resets the system constants, then starts a new transaction on DB after saving the
        /// current one, which is put back on every path. Rows are imported under a table lock, with
        /// progress events counting Current against Max = LineObjects.Count + 1. The finally block
        /// always releases the lock.
        /// </summary>
        public override void Import()
        {
            base.Import();
            foreach (var sc in this.SystemConsts)
            {
                sc.ResetValue();
            }
            DbTransaction oldTransaction = DB.Transaction;
            DB.Transaction = DB.Connection.BeginTransaction();
            ImpEventArgs eventArgs = new ImpEventArgs()
            {
                Description = "Import data",
                Max = LineObjects.Count() + 1,
                Current = 0
            };
            eventArgs.State = ImpEventStates.Running;
            try
            {
                try
                {
                    if (!DB.LockAllTables("Import Tool"))
                    {
                        // The newly begun transaction is rolled back and oldTransaction restored
                        // before returning; the finally block still runs UnlockAllTables.
                        DB.Transaction.Rollback();
                        DB.Transaction = oldTransaction;
                        return;
                    }

                    FireBeginImportingEvent(eventArgs);
                    // Only rows left after the header and the skipped lines are imported, in file
                    // order.
                    foreach (LineObjectColumnFile lo in LineObjectsRemoveHeaderAndColumnName)
                    {
                        // Repeats the header exclusion that LineObjectsRemoveHeaderAndColumnName
                        // already applies.
                        if (!ReferenceEquals(lo, Header))
                        {
                            lo.Import();
                            eventArgs.Current += 1;
                            FireImportingEvent(eventArgs);
                            // A listener can change State to stop the loop; the rows imported so
                            // far are still committed below.
                            if (eventArgs.State != ImpEventStates.Running)
                            {
                                break;
                            }
                        }
                    }
                    DB.Transaction.Commit();
                    DB.Transaction = oldTransaction;
                    FireEndImportingEvent(eventArgs, true);
                    DB.AddLog(string.Format("Import Data : {0}", this.Title));
                }
                catch (Exception ex)
                {
                    // Any exception during locking, importing or committing rolls back the whole
                    // run, restores the old transaction and ends with State set to Error.
                    ExceptionHandler.ThrowException(ex);
                    DB.Transaction.Rollback();
                    DB.Transaction = oldTransaction;
                    eventArgs.State = ImpEventStates.Error;
                    FireEndImportingEvent(eventArgs, true);
                }
            }
            finally
            {
                DB.UnlockAllTables();
            }
        }
    }
}
