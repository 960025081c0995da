/*
 * Imports one part's measurement records from a macro-enabled Excel workbook into the database
 * tables reached through DB. LoadFrom opens the workbook through late-bound COM and copies every
 * used cell of every sheet into LineObjects; GetCell and the step-3 grid built by InitializeData
 * read that table. The mapping objects (part name, date, time, trace maps and variable maps) are
 * persisted by LoadProperties and SaveProperties. Import locks all tables and then runs four
 * stages in a fixed order: part, transactions, traces, variables. Each stage needs the part and
 * transaction list left in shared fields by the stages before it, and an earlier stage that fails
 * stops the later ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Data.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public class ImportDataFromExcelFile : ImportDataBasic
    {
        #region Attributes
        /// <summary>
        /// The two placeholder names published through SystemConsts. The default for TimeMap is one
        /// of these names rather than a cell reference.
        /// </summary>
        private CFColumnSystemConst[] _systemConsts = new CFColumnSystemConst[]
        {
            new CFColumnSystemConst {Name="%CurrentDate%", Title="%CurrentDate%"},
            new CFColumnSystemConst {Name="%CurrentTime%", Title="%CurrentTime%"},
        };

        /// <summary>
        /// Transactions created by the current Import, in sample order. Entry i is the transaction
        /// that sample column i of every variable map is written to.
        /// </summary>
        private List<Transaction> _transactionList = new List<Transaction>();
        /// <summary>
        /// Part found or created by Import_Parts. The trace and variable stages attach all their
        /// rows to it.
        /// </summary>
        private Part _part = null;
        /// <summary>
        /// Mappings for the part name, date and time values. The constructor sets their defaults,
        /// and only their Original text is persisted.
        /// </summary>
        private ExcelCellMixData _partNameMap;
        private ExcelCellMixData _dateMap;
        private ExcelCellMixData _timeMap;
        /// <summary>
        /// Backs the SampleCount property and starts at 18. The import itself counts samples with
        /// GetActualSampleCount instead.
        /// </summary>
        private int _sampleCount = 18;
        private ObservableCollection<ExcelTraceMap> _traceMaps = new ObservableCollection<ExcelTraceMap>();
        private ObservableCollection<ExcelVariableMap> _variableMaps = new ObservableCollection<ExcelVariableMap>();
        #endregion

        #region methods
        /// <summary>
        /// Sets the key, title and file filter, then gives the three header mappings their default
        /// Original text.
        /// </summary>
        public ImportDataFromExcelFile() : base(3)
        {
            KeyName = "EXCEL";
            string genericexcelformat = DPApplication.GetAppResource("strGenericExcelFormat");
            Title = genericexcelformat;
            FileFilter = "Excel Files(*.xlsm)|*.xlsm"; //The 64bit version of Excel has been removed from Open-->Import-->Excel Data
            // Each mapping is constructed with this importer as its owner.
            _partNameMap = new ExcelCellMixData(this) { Original = "=C4"};
            _dateMap = new ExcelCellMixData(this) { Original = "=H4" };
            _timeMap = new ExcelCellMixData(this) { Original = "%CurrentTime%" };
        }

        public CFColumnSystemConst[] SystemConsts
        {
            get { return _systemConsts; }
        }

        /// <summary>
        /// Accepts a file only by its extension. The comparison ignores case, so "Data.XLSM"
        /// matches and ".xls" or ".xlsx" does not.
        /// </summary>
        public override bool IsThisKindofFile(string szFile)
        {

            if (0 != string.Compare(System.IO.Path.GetExtension(szFile), ".xlsm", true))
                return false;

            return true;
        }

        /// <summary>
        /// The base properties load first. Each mapping keeps its current Original when its
        /// attribute is absent. The variable and trace lists are replaced only when their container
        /// element exists, so an older settings element without them leaves the current maps in
        /// place.
        /// </summary>
        public override void LoadProperties(XElement ele)
        {
            base.LoadProperties(ele);

            {
                // The child element is loaded into PartNameMap first. The Value attribute read
                // next then overrides whatever Original that load set.
                PartNameMap.LoadProperties(ele.FindElement("PartNameMap"));
                PartNameMap.Original = ele.ReadAttributeValue("PartNameMap", "Value", PartNameMap.Original);
                DateMap.Original = ele.ReadAttributeValue("DateMap", "Value", DateMap.Original);
                TimeMap.Original = ele.ReadAttributeValue("TimeMap", "Value", TimeMap.Original);
            }

            {
                XElement varEle = ele.FindElement( "Variables");
                if (varEle != null)
                {
                    // Existing maps are cleared so that loading twice does not append duplicates.
                    // One new map is created per child element, in document order.
                    VariableMaps.Clear();
                    List<XElement> lsVars = varEle.Elements("Variable").ToList();
                    for (int i = 0; i < lsVars.Count(); i++)
                    {
                        ExcelVariableMap vm = new ExcelVariableMap(this);
                        vm.LoadProperties(lsVars[i]);
                        VariableMaps.Add(vm);
                    }
                }
            }
            {
                XElement traceEle = ele.FindElement("Traces");
                if (traceEle != null)
                {
                    TraceMaps.Clear();
                    List<XElement> lsTraces = traceEle.Elements("Trace").ToList();
                    for (int i = 0; i < lsTraces.Count(); i++)
                    {
                        ExcelTraceMap vm = new ExcelTraceMap(this);
                        vm.LoadProperties(lsTraces[i]);
                        TraceMaps.Add(vm);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the three header mappings as Value attributes. The variable and trace containers
        /// are rebuilt from scratch on each save.
        /// </summary>
        public override void SaveProperties(XElement ele)
        {
            base.SaveProperties(ele);

            ele.RetrieveElement("PartNameMap").WriteAttributeValue("Value", PartNameMap.Original);
            ele.RetrieveElement("DateMap").WriteAttributeValue("Value", DateMap.Original);
            ele.RetrieveElement("TimeMap").WriteAttributeValue("Value", TimeMap.Original);

            // save variables
            {
                XElement varEle = ele.RetrieveElement("Variables");
                // RemoveAll drops both the child elements and the attributes of the container.
                // Without it, repeated saves would pile up copies of every map.
                varEle.RemoveAll();
                for (int i = 0; i < VariableMaps.Count(); i++)
                {
                    XElement vEle = new XElement("Variable");
                    VariableMaps[i].SaveProperties(vEle);
                    varEle.Add(vEle);
                }
            }

            // save traces
            {
                XElement traceEle = ele.RetrieveElement("Traces");
                traceEle.RemoveAll();
                for (int i = 0; i < TraceMaps.Count(); i++)
                {
                    XElement vEle = new XElement("Trace");
                    TraceMaps[i].SaveProperties(vEle);
                    traceEle.Add(vEle);
                }
            }
        }
     
        /// <summary>
        /// Rebuilds LineObjects from the workbook: one row object per sheet row, with sheets
        /// appended one after another into the same list. MaxColumns ends as the highest one-based
        /// column that held a non-null value on any sheet. Property-change notifications are sent
        /// in the finally block whether the load succeeded or not.
        /// </summary>
        public override void LoadFrom(object szFile)
        {
            LineObjects.Clear();
            MaxColumns = 0;
            // Excel is located by its ProgID and driven entirely through InvokeMember. If no such
            // COM class is registered, the exception is thrown before any Excel instance exists.
            Type type = Type.GetTypeFromProgID("Excel.Application");
            if (type == null)
            {
                throw new Exception("Office excel has not been installed!");
            }
            // This instance is quit in the finally block on every path once it has been created.
            object excelApp = Activator.CreateInstance(type);

            try
            {
                // Max starts at 2 only for the begin event. Each sheet then replaces it with that
                // sheet's last row number.
                ImpEventArgs args = new ImpEventArgs() { Description = "Load file...", Max = 2, Current = 0 };
                FireBeginImportingEvent(args);
                //
                object oWorkBooks = excelApp.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, excelApp, null);
                object oWorkBook = oWorkBooks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, oWorkBooks, new object[] { szFile.ToString() });
                object worksheets = oWorkBook.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, oWorkBook, null);

                int count = (int)worksheets.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, worksheets, null);
                // COM collections are one-based, so sheets run from 1 to Count inclusive.
                for (int sheetid = 1; sheetid <= count; sheetid++)
                {
                    object worksheet = worksheets.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, worksheets, new object[] { sheetid });
                    string worksheetname = (string)worksheet.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, worksheet, null);
                    object range = worksheet.GetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, worksheet, null);
                    object ros = range.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, range, null);
                    object cols = range.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, range, null);
                    int recordMaxrow = (int)ros.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, ros, null);
                    int recordMaxcol = (int)cols.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, cols, null);
                    int firstRow = (int)range.GetType().InvokeMember("Row", BindingFlags.GetProperty, null, range, null);
                    int firstCol = (int)range.GetType().InvokeMember("Column", BindingFlags.GetProperty, null, range, null);
                    // Count is the size of the used range, not its last index, so the range's
                    // starting row and column are added. Example: a used range starting at row 3
                    // and spanning 10 rows gives a last row of 12, and rows 1 and 2 are then read
                    // as empty strings.
                    recordMaxrow += firstRow - 1;
                    recordMaxcol += firstCol - 1;
                    object cells = worksheet.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, worksheet, null);
                    //
                    args.Max = recordMaxrow;
                    args.Current = 0;
                    FireImportingEvent(args);
                    //
                    LineObject prevObj = null; 
                    // prevObj is reset for each sheet. The first row of a sheet therefore has no
                    // Prev, and the last row of the previous sheet gets no Next.
                    for (int i = 1; i <= recordMaxrow; i++)
                    {
                        LineObjectData ld = new LineObjectData();
                        ld.Datas = new List<string>();
                        for (int j = 1; j <= recordMaxcol; j++)
                        {
                            // Indices are absolute sheet positions and one-based, so row 1 is
                            // sheet row 1 even when the used range starts lower.
                            object cell = cells.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, cells, new object[] {i , j});
                            object value = cell.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, cell, null);
                            if (null == value)
                            {
                                ld.Datas.Add(string.Empty);
                            }
                            else
                            {
                                ld.Datas.Add(value.ToString());
                                // j is one-based, so MaxColumns counts columns up to the rightmost
                                // filled one. A value in column C alone gives 3.
                                MaxColumns = Math.Max(MaxColumns, j);
                            }
                            value = null;
                            cell = null;
                        }
                        // Empty cells were stored as empty strings, so every row of a sheet has
                        // recordMaxcol entries.
                        LineObject line = new LineObject(this, ld);
                        line.Prev = prevObj;
                        if (null != prevObj)
                            prevObj.Next = line;
                        // Index is the position in the combined list across all sheets, not the
                        // row number within the sheet.
                        line.Index = LineObjects.Count();
                        this.LineObjects.Add(line);
                        //
                        args.Current = i;
                        // A listener may change args.State. Any state other than Running stops
                        // reading further rows of the current sheet, and the outer loop then moves
                        // on to the next sheet with the same args.
                        FireImportingEvent(args);
                        //
                        if (args.State != ImpEventStates.Running)
                            break;

                        prevObj = line;
                    }
                    //Export Report via Excel crashed at "Worksheet worksheet = (Worksheet)objWorkSheets.get_Item(sheetid)".
                    //By assign the documents to null,the num of Process instances of \"Microsoft Office Excel exe\" in Windows Task Manager decreas to 0 after the report document has been export.
                    cols = null;
                    ros = null;
                    cells = null;
                    range = null;
                    worksheet = null;

                }
                // Close receives 0 as its first argument, which is Excel's SaveChanges flag, so
                // the workbook is closed without saving.
                oWorkBook.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, oWorkBook, new object[] { 0 });
                worksheets = null;
                oWorkBook = null;
                oWorkBooks = null;

                // The end event carries the args of the last sheet read.
                FireEndImportingEvent(args);
            }
            catch (Exception e)
            {
                // After the handler, a separate end event with an Error state is raised so
                // progress listeners are closed off.
                ExceptionHandler.ThrowException(e);
                ImpEventArgs args = new ImpEventArgs() { Description = "Load file...", Max = 1, Current = 0, State = ImpEventStates.Error };
                FireEndImportingEvent(args);
            }
            finally
            {
                // The Excel process is quit and the reference dropped, then a collection is forced
                // so the COM wrappers can be released.
                excelApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, excelApp, null);
                excelApp = null;
                //The following line of code is added to release GC.
                System.GC.Collect();
                //
                SendPropertyChanged("LineObjects");
                // MaxRows is announced as well, so anything bound to the row count refreshes after
                // the reload.
                SendPropertyChanged("MaxColumns");
                SendPropertyChanged("MaxRows");
            }
        }

        /// <summary>
        /// The base result is returned as-is unless it is OK. Only on step 3 are the part name and
        /// date mappings required. The time mapping is not checked, because it defaults to a
        /// placeholder.
        /// </summary>
        public override ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            ValidateDataResults result = base.ValidateData(dlg);
            if (ValidateDataResults.OK != result)
                return result;

            // Both missing mappings are reported in one message, and the result becomes Fail.
            if (dlg.CurrentStep == 3)
            {
                if (!PartNameMap.IsAvailable || !DateMap.IsAvailable)
                {
                    ExceptionHandler.ThrowException("The PartName, Date must be set.", true);
                    result = ValidateDataResults.Fail;
                }
            }
            return result;
        }

        /// <summary>
        /// On step 3, rebuilds the preview grid from the loaded table. The ItemsSource is detached
        /// while the columns are replaced and attached again at the end. The method always returns
        /// true.
        /// </summary>
        public override bool InitializeData(ImportDataDlg dlg)
        {
            if (dlg.CurrentStep == 3)
            {
                dlg.lstvExcelFileDetails.ItemsSource = null;
                dlg.grdviewExcelFileDetails.Columns.Clear();
                //
                GridViewColumn col = new GridViewColumn();
                // The first column has no header and shows each row's Row property.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Row");
                col.DisplayMemberBinding = binding;
                dlg.grdviewExcelFileDetails.Columns.Add(col);
                // One column per loaded column, using zero-based i both for the header name and
                // for the Datas index. With MaxColumns of 3 this gives bindings Datas[0] through
                // Datas[2].
                for (int i = 0; i < this.MaxColumns; i++)
                {
                    col = new GridViewColumn();
                    col.Header = DPApplication.ConvertIntToColumnName(i);

                    binding = new Binding(string.Format("Datas[{0}]", i));
                    col.DisplayMemberBinding = binding;
                    dlg.grdviewExcelFileDetails.Columns.Add(col);
                }
                //
                dlg.lstvExcelFileDetails.ItemsSource = this.LineObjects;
            }
            return true;
        }


        /// <summary>
        /// The part and transaction list are reset before each run. The stages run in dependency
        /// order, and the first stage that returns false ends the import without writing the log
        /// entry. The finally block unlocks the tables even when locking failed or a stage stopped
        /// early.
        /// </summary>
        public override void Import()
        {
            try 
            {
                base.Import();

                _part = null;
                _transactionList.Clear();

                // If the tables cannot be locked, nothing is imported.
                if ( !DB.LockAllTables("Import Tool") ) return;

                if (!Import_Parts()) return;
                if (!Import_Transactions()) return;
                if (!Import_Traces()) return;
                if (!Import_VariablesRecords()) return;

                DB.AddLog(string.Format("Import Data : {0}", this.Title));
            }
            finally
            {
                DB.UnlockAllTables();
            }
        }

        /// <summary>
        /// Looks up a non-deleted part whose name equals the mapped part name and creates one if
        /// none exists. Changes are submitted before returning true. Any failure, including an
        /// empty part name, raises an Error end event and returns false.
        /// </summary>
        private bool Import_Parts()
        {
            ImpEventArgs args = new ImpEventArgs() { Description = "Import Parts", Max = 2, Current = 0 };
            FireBeginImportingEvent(args);
            //
            try
            {
                // Import clears _part first, so during an import this early return is not reached.
                // It returns without raising the end event.
                if ( null!=_part )
                    return true;

                if (string.IsNullOrEmpty(PartNameMap.Value))
                    throw new Exception("Part Name fail to be mapped.");

                string partName = PartNameMap.Value;
                // Parts flagged as deleted are ignored, so a deleted part with the same name leads
                // to a new part being inserted.
                _part = DB.Parts.Where(p => p.Part_Deleted == false && p.Part_Name == partName).FirstOrDefault();
                if (null == _part)
                {
                    // The new Part is constructed inside Invoke. Its fields are set once that call
                    // returns.
                    Invoke(new Action(() => { _part = new Part(); }));
                    _part.Part_Name = partName;
                    _part.Description = null;
                    DB.Parts.InsertOnSubmit(_part);
                }

                // Max is 2, but only one step is reported before the end event.
                ++args.Current;
                FireImportingEvent(args);
                //
                DB.SubmitChanges();
                FireEndImportingEvent(args);
                return true;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);

                args.State = ImpEventStates.Error;
                FireEndImportingEvent(args);

                return false;
            }
        }

        /// <summary>
        /// Creates one transaction per sample column found by GetActualSampleCount. All of them
        /// share the same part and timestamp. They are recorded in _transactionList and
        /// TransactionImported in sample order.
        /// </summary>
        private bool Import_Transactions()
        {
            int sampleCount = GetActualSampleCount();

            ImpEventArgs args = new ImpEventArgs() { Description = "Import Transactions", Max = sampleCount, Current = 0 };
            FireBeginImportingEvent(args);
            try 
	        {	   
                // Both mapped values must parse as dates. A failed parse is caught below, returns
                // false, and stops the import before traces and variables.
                DateTime dt = DateTime.Parse(DateMap.Value);
                DateTime tm = DateTime.Parse(TimeMap.Value);
                // Only the calendar day is taken from the date value and only the time of day from
                // the time value. A time value that also carries a day contributes just its clock
                // time.
                DateTime fm = dt.Date.Add(tm.TimeOfDay);

                // With no variable maps, or no filled first sample, the count is 0. No
                // transactions are created then, and the later stages have nothing to link rows
                // to.
                for (int i = 0; i < sampleCount; i++)
                {
                    Transaction tr = new Transaction();
                    tr.Part = _part;
                    tr.Transaction_Date = fm;
                    DB.Transactions.InsertOnSubmit(tr);
                    // The list position equals i, which Import_Variable relies on to pair sample i
                    // with this transaction.
                    _transactionList.Add(tr);
                    //
                    TransactionImported.Add(tr);
                    //
                    ++args.Current;
                    FireImportingEvent(args);
                }
                //
                DB.SubmitChanges();
                FireEndImportingEvent(args);
                //
                return true;
            }
	        catch (Exception e)
	        {
                ExceptionHandler.ThrowException(e);

                args.State = ImpEventStates.Error;
                FireEndImportingEvent(args);

                 return false;
            }
        }

        /// <summary>
        /// For each trace map, finds or creates the part's trace name and trace value. It then
        /// links that pair to every transaction of this import, skipping any transaction that
        /// already holds the same pair. Progress advances once per map.
        /// </summary>
        private bool Import_Traces()
        {
            ImpEventArgs args = new ImpEventArgs() { Description = "Import Traces", Max = TraceMaps.Count(), Current = 0 };
            FireBeginImportingEvent(args);

            try
            {
                foreach (var tm in TraceMaps)
                {
                    // Trace names are looked up by name among the part's existing trace names.
                    Part_Trace_Name pttn = _part.Part_Trace_Names.Where(p => p.Trace_Name == tm.TraceName).FirstOrDefault();
                    if (null == pttn)
                    {
                        pttn = new Part_Trace_Name();
                        pttn.Part = _part;
                        pttn.Trace_Name = tm.TraceName;
                        DB.Part_Trace_Names.InsertOnSubmit(pttn);
                    }

                    // Trace values are matched by value alone across the whole part, not per trace
                    // name. Two maps with the same value therefore share one Trace_Value row.
                    Trace_Value tv = _part.Trace_Values.Where(p => p.Trace_Value1 == tm.Value).FirstOrDefault();
                    if ( null == tv )
                    {
                        tv = new Trace_Value();
                        tv.Part = _part;
                        tv.Trace_Value1 = tm.Value;
                        DB.Trace_Values.InsertOnSubmit(tv);
                    }

                    for (int i = 0; i < _transactionList.Count(); i++)
                    {
                        Transaction tr = _transactionList[i];
                        // The pair is compared by entity reference, so a link is skipped only when
                        // the same name and value objects are already attached to this
                        // transaction.
                        Transaction_Trace_Data ttd = tr.Transaction_Trace_Datas.Where(p => p.Part_Trace_Name == pttn && p.Trace_Value == tv).FirstOrDefault();
                        if (null == ttd)
                        {
                            ttd = new Transaction_Trace_Data();
                            ttd.Transaction = tr;
                            ttd.Part_Trace_Name = pttn;
                            ttd.Trace_Value = tv;
                            DB.Transaction_Trace_Datas.InsertOnSubmit(ttd);
                        }
                    }
                    //
                    ++args.Current;
                    FireImportingEvent(args);
                }
                //
                DB.SubmitChanges();
                FireEndImportingEvent(args);
                return true;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);

                args.State = ImpEventStates.Error;
                FireEndImportingEvent(args);

                return false;
            }
        }

        /// <summary>
        /// Runs Import_Variable for each variable map and then submits all queued rows together. A
        /// map that Import_Variable rejects still counts as progress, and only an exception from
        /// the loop or the submit returns false.
        /// </summary>
        private bool Import_VariablesRecords()
        {
            ImpEventArgs args = new ImpEventArgs() { Description = "Import Variables", Max = VariableMaps.Count(), Current = 0 };
            FireBeginImportingEvent(args);

            try
            {
                foreach (ExcelVariableMap vm in VariableMaps)
                {
                    Import_Variable(vm);
                    //
                    ++args.Current;
                    FireImportingEvent(args);
                }
                //
                DB.SubmitChanges();
                // Both end events here pass true as the extra argument, unlike the earlier stages.
                FireEndImportingEvent(args, true);
                //
                return true;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);

                args.State = ImpEventStates.Error;
                FireEndImportingEvent(args, true);

                return false;
            }
        }

        /// <summary>
        /// Finds or creates, under the part, the feature/dimension row, the variable named by the
        /// axis, and its unnamed nominal. It then adds one data row per filled sample. Errors are
        /// handled locally and return false, so the caller moves on to the next map.
        /// </summary>
        private bool Import_Variable(ExcelVariableMap vm)
        {
            try
            {
                // At least one of the feature and dimension names must be both mapped and
                // non-empty.
                if (!vm.FeatureName.IsAvailable && !vm.DimensionName.IsAvailable) return false;
                if (string.IsNullOrEmpty(vm.FeatureName.Value)  && string.IsNullOrEmpty(vm.DimensionName.Value)) return false;

                // Nominal and tolerances must parse as numbers before anything is queued; a blank
                // or text cell throws and the whole variable is skipped through the catch below.
                double nominal = double.Parse(vm.Nominal.Value);
                double upper = double.Parse(vm.Upper.Value);
                double lower = double.Parse(vm.Lower.Value);

                Part_Dim_Feat pdf = null;
                // The match uses only the names that are mapped. Only the dimension mapped matches
                // by dimension, only the feature mapped matches by feature, and both mapped must
                // match both.
                if (!vm.FeatureName.IsAvailable || !vm.DimensionName.IsAvailable)
                {
                    if (!vm.FeatureName.IsAvailable)
                        pdf = _part.Part_Dim_Feats.Where(p => p.Dimension_Name == vm.DimensionName.Value).FirstOrDefault();
                    else
                        pdf = _part.Part_Dim_Feats.Where(p => p.Feature_Name == vm.FeatureName.Value).FirstOrDefault();
                }
                else
                {
                    pdf = _part.Part_Dim_Feats.Where(p => p.Feature_Name == vm.FeatureName.Value && p.Dimension_Name == vm.DimensionName.Value).FirstOrDefault();
                }

                if (null == pdf)
                {
                    pdf = new Part_Dim_Feat();
                    pdf.Part = _part;
                    DB.Part_Dim_Feats.InsertOnSubmit(pdf);
                }
                // Mapped names are written back even on a matched row; an unmapped name is kept on
                // a matched row.
                if (vm.FeatureName.IsAvailable || null == pdf.Feature_Name)
                    pdf.Feature_Name = vm.FeatureName.Value;
                if (vm.DimensionName.IsAvailable || null == pdf.Dimension_Name)
                    pdf.Dimension_Name = vm.DimensionName.Value;

                // The variable is named by the axis mapping, so without it no variable or samples
                // are written.
                if (!vm.Axis.IsAvailable) return false;
                Variable variable = pdf.Variables.Where(p => p.Variable_Name == vm.Axis.Value).FirstOrDefault();
                if (null == variable)
                {
                    variable = new Variable();
                    variable.Part_Dim_Feat = pdf;
                    variable.Variable_Name = vm.Axis.Value;
                    variable.Description = null;
                    DB.Variables.InsertOnSubmit(variable);
                }

                // The nominal row with a null Name is used as the variable's default nominal. Its
                // values are overwritten on every import.
                Variable_Nominal vn = variable.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
                if (null == vn)
                {
                    vn = new Variable_Nominal();
                    vn.Variable = variable;
                    DB.Variable_Nominals.InsertOnSubmit(vn);
                }
                // Nominal and tolerances were parsed above.
                vn.Nominal = nominal;
                vn.Upper_Tolerance = upper;
                vn.Lower_Tolerance = lower;
                // The lower tolerance is stored as a negative offset. An entered 0.05 becomes
                // -0.05, while -0.05 and 0 are kept as they are.
                if ( vn.Lower_Tolerance > 0)
                    vn.Lower_Tolerance = vn.Lower_Tolerance * -1;
 
                // Sample i goes to transaction i. The loop stops at this map's first unmapped or
                // empty sample, so later samples of the map are not read.
                for (int i = 0; i < _transactionList.Count(); i++)
                {
                    // Sample indexing follows the transaction count, which GetActualSampleCount
                    // derived from all maps.
                    if (!vm.Samples[i].IsAvailable || string.IsNullOrEmpty(vm.Samples[i].Value)) break;

                    Transaction a = _transactionList[i];
                    Transaction_Data td = a.Transaction_Datas.Where(p => p.Variable == variable).FirstOrDefault();
                    if (null == td)
                    {
                        td = new Transaction_Data();
                        td.Transaction = a;
                        td.Variable = variable;
                        // A numeric sample is stored as its value, and "Pass" or "P" in any case
                        // is stored as the nominal. Any other text is stored as nominal plus twice
                        // the upper tolerance. Example: nominal 10 and upper 0.1 with "Fail" gives
                        // 10.2.
                        if ( DPApplication.IsDoubleValue(vm.Samples[i].Value) )
                            td.Data_Value = double.Parse(vm.Samples[i].Value);
                        else if (string.Equals(vm.Samples[i].Value, "Pass", StringComparison.CurrentCultureIgnoreCase) || string.Equals(vm.Samples[i].Value, "P", StringComparison.CurrentCultureIgnoreCase))
                            td.Data_Value = vn.Nominal;
                        else
                            td.Data_Value = vn.Nominal + 2 * vn.Upper_Tolerance;

                        DB.Transaction_Datas.InsertOnSubmit(td);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Rows already queued for this map before the exception stay pending and are
                // submitted by the caller.
                ExceptionHandler.ThrowException(e);

                return false;
            }
        }

        #endregion

        #region Parameters

        public ExcelCellMixData PartNameMap
        {
            get { return _partNameMap; }
        }

        public ExcelCellMixData DateMap
        {
            get { return _dateMap; }
        }

        public ExcelCellMixData TimeMap
        {
            get { return _timeMap; }
        }

        /// <summary>
        /// Raises a change notification only when the value actually changes.
        /// </summary>
        public int SampleCount
        {
            get { return _sampleCount; }
            set
            {
                if (_sampleCount != value)
                {
                    _sampleCount = value;
                    SendPropertyChanged("SampleCount");
                }
            }
        }

        public ObservableCollection<ExcelTraceMap> TraceMaps
        {
            get { return _traceMaps; }
        }

        public ObservableCollection<ExcelVariableMap> VariableMaps
        {
            get { return _variableMaps; }
        }

        /// <summary>
        /// Sends a VariableMaps change notification after removal whether or not the map was
        /// present.
        /// </summary>
        public void RemoveVariableMap(ExcelVariableMap mv)
        {
            VariableMaps.Remove(mv);
            SendPropertyChanged("VariableMaps");
        }

        /// <summary>
        /// A map the collection already contains is not added again, but the change notification is
        /// still sent.
        /// </summary>
        public void AddVariableMap(ExcelVariableMap mv)
        {
            if (!VariableMaps.Contains(mv))
                VariableMaps.Add(mv);

            SendPropertyChanged("VariableMaps");
        }

        /// <summary>
        /// Both indices are zero-based into the combined rows of all sheets, and null is returned
        /// when either is out of range. Example: GetCell(3, 2) returns the third stored value of
        /// the fourth loaded row.
        /// </summary>
        public string GetCell(int line, int column)
        {
            if (line < 0 || line >= LineObjects.Count()) return null;

            LineObject lo = LineObjects[line];
            if ( column <0 || column >= lo.Datas.Count() ) return null;

            return lo.Datas[column];
        }

        /// <summary>
        /// Counts samples with a single counter that is not reset between maps. Each map can only
        /// extend the count, by continuing from where the previous maps stopped. Example: map A
        /// filled through index 4 gives 5; map B filled through index 7 continues at 5 and reaches
        /// 8; map C filled through index 2 stops at index 8 and leaves 8.
        /// </summary>
        public int GetActualSampleCount()
        {
            int count = 0;
            foreach (var  v in VariableMaps)
            {
                // The loop stops at the first unmapped or empty sample, or at the end of that
                // map's Samples.
                for (; count < v.Samples.Count(); count++)
			    {
                     ExcelCellMixData cell = v.Samples[count];
			        if ( !cell.IsAvailable || string.IsNullOrEmpty(cell.Value) ) break;
			    }
            }
            return count;
        }

        #endregion
    }
}
