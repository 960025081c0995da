/*
 * Imports one measurement text file into the database for a single part, and keeps the settings
 * that drive that import. QuindosProduct holds a part-name cell, a date cell and a list of trace
 * maps, which load from and save to XML. Import locks all tables and runs four stages in a fixed
 * order: part, transaction, traces, variables. Each stage reports progress, submits its changes
 * and returns false to stop the chain. The stages pass the found part and transaction to one
 * another through _part and _transaction. LineObjectQuindosTextFile splits the header lines above
 * the column-name row on '|', ':' and '+', and hands later lines to the base splitter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Data.Linq;

namespace DBHandler
{
    public class QuindosProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the Name and QuindosTextFileImp setters only when the value actually changes,
        /// so bindings are not refreshed for repeated assignments.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Source of everything Import uses: the DB context, the parsed LineObjects, ColumnNameRow,
        /// TransactionImported and the progress events. It must be set before Import is called.
        /// </summary>
        ImportDataFromQuindosTextFile _QuindosTextFileImp;
        public ImportDataFromQuindosTextFile QuindosTextFileImp
        {
            get { return _QuindosTextFileImp; }
            set
            {
                if (!ReferenceEquals(_QuindosTextFileImp, value))
                {
                    _QuindosTextFileImp = value;
                    SendPropertyChanged("QuindosTextFileImp");
                }
            }
        }

        string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (!string.Equals(_name, value))
                {
                    _name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Header cell that holds the part name; its Value is read by Import_Parts. It is read-only
        /// so the Owner link set in the constructor stays in place.
        /// </summary>
        QuindosHeaderData _partNoMap;
        public QuindosHeaderData PartNoMap
        {
            get { return _partNoMap; }
        }

        /// <summary>
        /// Header cell that holds the test date; its Value is parsed by Import_Transactions and
        /// again for repeated features in Import_Variable.
        /// </summary>
        QuindosHeaderData _dateMap;
        public QuindosHeaderData DateMap
        {
            get
            {
                return _dateMap;
            }
        }

        /// <summary>
        /// Observable so that a bound view sees the Clear and Add calls made by LoadProperties.
        /// </summary>
        ObservableCollection<QuindosTraceMap> _traceMaps = new ObservableCollection<QuindosTraceMap>();
        public ObservableCollection<QuindosTraceMap> TraceMaps
        {
            get { return _traceMaps; }
        }
        IEnumerable<QuindosVariable> _variabls = new List<QuindosVariable>();
 
        public QuindosProduct()
        {
            // Starting cell positions given to the two header maps before any XML is loaded; each
            // map gets this product as Owner.
            _partNoMap = new QuindosHeaderData() { Owner = this, Line = 13, Column = 5 };
            _dateMap = new QuindosHeaderData() { Owner = this, Line = 10, Column = 5 };
        }

        public void LoadProperties(XElement ele)
        {
            Name = XMLFile.ReadAttributeValue(ele, "Name", Name);

            this.PartNoMap.LoadProperties(XMLFile.RetrieveElement(ele, "PartNoMap"));
            this.DateMap.LoadProperties(XMLFile.RetrieveElement(ele, "DateMap"));
 
            // FindElement is used rather than RetrieveElement, so a file with no Traces element
            // leaves the current TraceMaps untouched. Otherwise the list is cleared and rebuilt in
            // document order.
            XElement tracesEle = XMLFile.FindElement(ele, "Traces");
            if (tracesEle != null)
            {
                this.TraceMaps.Clear();
                List<XElement> trEles = tracesEle.Elements("Trace").ToList();
                for (int i = 0; i < trEles.Count(); i++)
                {
                    QuindosTraceMap qt = new QuindosTraceMap();
                    // Owner is assigned before LoadProperties so each map is already linked to
                    // this product while it reads its settings.
                    qt.Owner = this;
                    qt.LoadProperties(trEles[i]);
                    this.TraceMaps.Add(qt);
                }
            }
        }
        /// <summary>
        /// Reads the file and applies its root element. Load or parse failures go to
        /// ExceptionHandler.ThrowException instead of escaping directly.
        /// </summary>
        public void LoadProperties(string xmlFile)
        {
            try
            {
                XDocument xd = XDocument.Load(xmlFile);
                LoadProperties(xd.Root);
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
        }
        /// <summary>
        /// Writes the name, both header maps and one Trace child per trace map. The list index
        /// order becomes the document order.
        /// </summary>
        public void SaveProperties(XElement ele)
        {
            XMLFile.WriteAttributeValue(ele, "Name", Name);
            this.PartNoMap.SaveProperties(XMLFile.RetrieveElement(ele, "PartNoMap"));
            this.DateMap.SaveProperties(XMLFile.RetrieveElement(ele, "DateMap"));

            XElement tracesEle = XMLFile.RetrieveElement(ele, "Traces");
            // RemoveAll empties the Traces element first, so saving twice does not duplicate Trace
            // children.
            tracesEle.RemoveAll();
            for (int i = 0; i < TraceMaps.Count(); i++)
            {
                XElement trEle = new XElement("Trace");
                TraceMaps[i].SaveProperties(trEle);
                tracesEle.Add(trEle);
            }
        }
        public void SaveProperties(string xmlFile)
        {
            try
            {
                // An existing file is loaded first so that any other content it holds is written
                // back; a missing file starts from an empty XDocument.
                XDocument xd = System.IO.File.Exists(xmlFile) ? XDocument.Load(xmlFile) : new XDocument();
                XElement ele = XMLFile.RetrieveElement(xd, "QuindosProduct");
                SaveProperties(ele);
                xd.Save(xmlFile);
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
        }

        /// <summary>
        /// Runs the four import stages under a table lock named "Import Tool". If the lock fails,
        /// nothing is imported, but the finally block still runs SubmitChanges and UnlockAllTables.
        /// </summary>
        public void Import()
        {
            try
            {
                if (!QuindosTextFileImp.DB.LockAllTables("Import Tool"))
                    return;
                // Clearing the shared state makes Import_Parts look the part up again rather than
                // reuse one from an earlier run.
                _part = null;
                _transaction = null;
                // Each stage relies on the state left by the one before it: traces and variables
                // need _part and _transaction. The first failure therefore ends the import.
                if (!Import_Parts())
                    return;
                if (!Import_Transactions())
                    return;
                if (!Import_Traces())
                    return;
                if (!Import_Variable())
                    return;
            }
            finally
            {
                // The nested finally releases the table lock even if this final SubmitChanges
                // throws.
                try
                {
                    QuindosTextFileImp.DB.SubmitChanges();
                }
                finally
                {
                    QuindosTextFileImp.DB.UnlockAllTables();
                }
            }
        }
        /// <summary>
        /// Finds the non-deleted part whose name equals the trimmed PartNoMap value, or creates and
        /// inserts one. Progress is reported as a single step (Max 1).
        /// </summary>
        bool Import_Parts()
        {
            // After the reset in Import, _part is null, so this early return applies only when the
            // method is reached with a part already found.
            if (_part != null)
                return true;
            ImpEventArgs impArgs = new ImpEventArgs() 
            { Description = "Import Parts", Max = 1, Current = 0 };
            QuindosTextFileImp.FireBeginImportingEvent(impArgs);
            try
            {
                // A null or empty mapped part name is raised as an error, so the stage ends in the
                // catch and returns false.
                if (string.IsNullOrEmpty(PartNoMap.Value))
                {
                    throw new Exception("Part Name fail to be mapped.");
                }
                string partName = PartNoMap.Value.Trim();
                this._part = QuindosTextFileImp.DB.Parts.Where(p => 
                    p.Part_Deleted == false && 
                    p.Part_Name == partName).FirstOrDefault();
                if (_part == null)
                {
                    // The Part is built inside a delegate passed to QuindosTextFileImp.Invoke. The
                    // lines after it rely on _part being set once Invoke returns.
                    QuindosTextFileImp.Invoke(new Action(() =>
                    {
                        _part = new Part();
                    }), new object[0]);
                    _part.Part_Name = partName;
                    _part.Description = null;
                    QuindosTextFileImp.DB.Parts.InsertOnSubmit(_part);
                }              
                impArgs.Current += 1;
                QuindosTextFileImp.FireImportingEvent(impArgs);
                // Submitting here writes a newly created part before the later stages attach rows
                // to it.
                QuindosTextFileImp.DB.SubmitChanges();
                QuindosTextFileImp.FireEndImportingEvent(impArgs, false);
                return true;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
                impArgs.State = ImpEventStates.Error;
                QuindosTextFileImp.FireEndImportingEvent(impArgs, false);
                return false;
            }
        }
        /// <summary>
        /// Creates one transaction for the part, dated by DateMap, and records it in
        /// TransactionImported.
        /// </summary>
        bool Import_Transactions()
        {
            ImpEventArgs impArgs = new ImpEventArgs()
               { Description = "Import Transactions", Current = 0 };
            QuindosTextFileImp.FireBeginImportingEvent(impArgs);
            try
            {
                // DateTime.Parse throws on an empty or unreadable date, which lands in the catch
                // and ends the import at this stage.
                DateTime transDate = DateTime.Parse(this.DateMap.Value);
                // Duplicate rule: a part may not have two transactions with the same date, so
                // importing the same file twice fails here.
                Transaction inner = _part.Transactions.Where(p => p.Transaction_Date == transDate).FirstOrDefault();
                if (inner != null)
                {
                    throw new Exception(string.Format("This Transaction({0}) exist.", transDate));
                }
                _transaction = new Transaction();
                _transaction.Part = _part;
                _transaction.Transaction_Date = transDate;
                QuindosTextFileImp.DB.Transactions.InsertOnSubmit(_transaction);
                QuindosTextFileImp.TransactionImported.Add(_transaction);
                impArgs.Current += 1;
                QuindosTextFileImp.FireImportingEvent(impArgs);

                QuindosTextFileImp.DB.SubmitChanges();
                QuindosTextFileImp.FireEndImportingEvent(impArgs, false);
                return true;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
                impArgs.State = ImpEventStates.Error;
                QuindosTextFileImp.FireEndImportingEvent(impArgs, false);
                return false;
            }
        }
        /// <summary>
        /// For each trace map, finds or creates the part's trace name and trace value, then links
        /// the pair to the current transaction once. Progress counts one step per map.
        /// </summary>
        bool Import_Traces()
        {
            ImpEventArgs impArgs = new ImpEventArgs() { Description = "Import Traces", Max = TraceMaps.Count(), Current = 0 };
            QuindosTextFileImp.FireBeginImportingEvent(impArgs);
            try
            {
                foreach (QuindosTraceMap mt in TraceMaps)
                {
                    Part_Trace_Name pttn = _part.Part_Trace_Names.FirstOrDefault(p => p.Trace_Name == mt.TraceName);
                    if (pttn == null)
                    {
                        pttn = new Part_Trace_Name();
                        pttn.Part = this._part;
                        pttn.Trace_Name = mt.TraceName;
                        QuindosTextFileImp.DB.Part_Trace_Names.InsertOnSubmit(pttn);
                    }
                    // Trace values are matched by value across the whole part, not per trace name,
                    // so two traces with equal values share one Trace_Value row.
                    Trace_Value tv = _part.Trace_Values.FirstOrDefault(p => p.Trace_Value1 == mt.Value);
                    if (tv == null)
                    {
                        tv = new Trace_Value();
                        tv.Part = this._part;
                        tv.Trace_Value1 = mt.Value;
                        QuindosTextFileImp.DB.Trace_Values.InsertOnSubmit(tv);
                    }
                    // The pair is matched by reference against rows already on this transaction,
                    // so a repeated map adds no second link.
                    Transaction_Trace_Data ttd = _transaction.Transaction_Trace_Datas.FirstOrDefault(p => p.Part_Trace_Name == pttn && p.Trace_Value == tv);
                    if (ttd == null)
                    {
                        ttd = new Transaction_Trace_Data();
                        ttd.Transaction = this._transaction;
                        ttd.Part_Trace_Name = pttn;
                        ttd.Trace_Value = tv;
                        QuindosTextFileImp.DB.Transaction_Trace_Datas.InsertOnSubmit(ttd);
                    }
                    impArgs.Current += 1;
                    QuindosTextFileImp.FireImportingEvent(impArgs);
                }
                QuindosTextFileImp.DB.SubmitChanges();
                QuindosTextFileImp.FireEndImportingEvent(impArgs, false);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                impArgs.State = ImpEventStates.Error;
                QuindosTextFileImp.FireEndImportingEvent(impArgs, false);
                return false;
            }
        }
        /// <summary>
        /// Walks the data lines below the column-name row. Feature-name lines select the current
        /// feature, its Part_Dim_Feat and its transaction; the other lines create a variable, an
        /// optional nominal and a measured value.
        /// </summary>
        bool Import_Variable()
        {
            ImpEventArgs impArgs = new ImpEventArgs()
              { Description = "Import Variables", Max = QuindosTextFileImp.LineObjects.Count, Current = 0 };
            QuindosTextFileImp.FireBeginImportingEvent(impArgs);
            try
            {
                IList<QuindosFeature> qfeatures = new List<QuindosFeature>();

                // Starts with the stage-two transaction; repeated features switch it further down.
                QuindosFeature currentFeature = null;
                Transaction currentTransaction = this._transaction;
                string featureName = "";
                Part_Dim_Feat partDimFeat = null;
                // Lines up to and including ColumnNameRow are header lines and are not scanned.
                for (int i = QuindosTextFileImp.ColumnNameRow + 1; i < QuindosTextFileImp.LineObjects.Count; i++)
                {
                    // Lines whose first field does not begin with a letter or digit are skipped,
                    // which leaves out separators and blank lines.
                    if (!IsFeatureVariableData(QuindosTextFileImp.LineObjects[i]))
                        continue;
                    if (IsFeatureNameLine(QuindosTextFileImp.LineObjects[i]))
                    {
                        string lineText = QuindosTextFileImp.LineObjects[i].Text;
                        // A colon after position 0 means the name follows the last colon; for
                        // example "CIRCLE 1 : HOLE_A" gives "HOLE_A". Without a colon, the first
                        // non-blank space-separated token is used, so "HOLE_A  X" gives "HOLE_A".
                        if (lineText.IndexOf(":") > 0)
                        {
                            featureName = lineText.Split(':').LastOrDefault().Trim();
                        }
                        else
                        {
                            string[] parts = lineText.Split(' ');
                            IList<string> value = parts.Where(p => !string.IsNullOrEmpty(p)).ToList();
                            featureName = value[0];
                        }
                        // Features are tracked only within this run, by name in qfeatures.
                        currentFeature = qfeatures.Where(p =>
                            p.FeatureName == featureName).FirstOrDefault();
                        if (currentFeature == null)
                        {
                            QuindosFeature tmp = new QuindosFeature();
                            tmp.FeatureName = featureName;
                            tmp.TransactionCount = 1;
                            qfeatures.Add(tmp);
                            currentFeature = tmp;
                            // The first time a name appears, its values go to the main
                            // transaction.
                            currentTransaction = _transaction;
                        }
                        else
                        {
                            // A repeated name gets its own transaction, dated the base date plus
                            // (count - 1) seconds. For example, the third occurrence has count 3
                            // and uses date + 2 s. The transaction is reused if it exists;
                            // otherwise it is created and submitted at once.
                            qfeatures.Where(p => p.FeatureName == featureName).FirstOrDefault().TransactionCount += 1;
                            DateTime dt = DateTime.Parse(this.DateMap.Value);
                            Transaction t = this._part.Transactions.Where(p => p.Transaction_Date == dt.AddSeconds(currentFeature.TransactionCount - 1)).FirstOrDefault();
                            if (t == null)
                            {
                                Transaction tmp = new Transaction();
                                tmp.Part = this._part;
                                tmp.Transaction_Date = dt.AddSeconds(currentFeature.TransactionCount - 1);
                                QuindosTextFileImp.DB.Transactions.InsertOnSubmit(tmp);
                                QuindosTextFileImp.TransactionImported.Add(tmp);
                                QuindosTextFileImp.DB.SubmitChanges();
                                currentTransaction = tmp;
                            }
                            else
                                currentTransaction = t;
                        }
                        // Chooses how to find the Part_Dim_Feat. If either name on the feature is
                        // empty, the lookup uses the dimension name when the parsed featureName is
                        // empty, and the feature name otherwise. When both names are set, both
                        // must match.
                        if (string.IsNullOrEmpty(currentFeature.FeatureName) ||
                            string.IsNullOrEmpty(currentFeature.DimensionName))
                        {
                            if (string.IsNullOrEmpty(featureName))
                                partDimFeat = _part.Part_Dim_Feats.Where(p =>
                                    p.Dimension_Name == currentFeature.DimensionName).FirstOrDefault();
                            else
                                partDimFeat = _part.Part_Dim_Feats.Where(p =>
                                    p.Feature_Name == currentFeature.FeatureName).FirstOrDefault();
                        }
                        else
                            partDimFeat = _part.Part_Dim_Feats.Where(p =>
                                p.Feature_Name == currentFeature.FeatureName &&
                                p.Dimension_Name == currentFeature.DimensionName).FirstOrDefault();

                        // A new Part_Dim_Feat gets both its Feature_Name and its Dimension_Name
                        // from the feature name.
                        if (partDimFeat == null)
                        {
                            partDimFeat = new Part_Dim_Feat();
                            partDimFeat.Part = this._part;
                            partDimFeat.Feature_Name = currentFeature.FeatureName;
                            partDimFeat.Dimension_Name = currentFeature.FeatureName;
                            QuindosTextFileImp.DB.Part_Dim_Feats.InsertOnSubmit(partDimFeat);
                        }
                    }
                    else
                    {
                        // Fields are read by position: 0 axis, 1 actual, 2 nominal, 3 upper, 4
                        // lower. A missing or unparsable field becomes double.MinValue. For
                        // example, "X 10.02 10.00 0.05 0.05" gives actual 10.02, nominal 10, upper
                        // 0.05 and lower 0.05.
                        bool hasNominal = false;
                        QuindosVariable qv = new QuindosVariable();
                        qv.FeatureName = currentFeature.FeatureName;
                        qv.DimensionName = currentFeature.FeatureName;
                        qv.Axis = QuindosTextFileImp.LineObjects[i].Datas[0].ToString();
                        double tmp = 0;
                        if (QuindosTextFileImp.LineObjects[i].Datas.Count() > 1 &&
                            double.TryParse(QuindosTextFileImp.LineObjects[i].Datas[1].ToString(), out tmp))
                        {
                            qv.Actual = tmp;
                        }
                        else
                        {
                            qv.Actual = double.MinValue;
                        }
                        if (QuindosTextFileImp.LineObjects[i].Datas.Count() > 2 &&
                            double.TryParse(QuindosTextFileImp.LineObjects[i].Datas[2].ToString(), out tmp))
                        {
                            qv.Nominal = tmp;
                            hasNominal = true;
                        }
                        else
                        {
                            qv.Nominal = double.MinValue;
                        }
                        if (QuindosTextFileImp.LineObjects[i].Datas.Count() > 3 &&
                            double.TryParse(QuindosTextFileImp.LineObjects[i].Datas[3].ToString(), out tmp))
                        {
                            qv.Upper = tmp;
                        }
                        else
                        {
                            qv.Upper = double.MinValue;
                        }
                        if (QuindosTextFileImp.LineObjects[i].Datas.Count() > 4 &&
                            double.TryParse(QuindosTextFileImp.LineObjects[i].Datas[4].ToString(), out tmp))
                        {
                            qv.Lower = tmp;
                        }
                        else
                        {
                            qv.Lower = double.MinValue;
                        }
                        // Variables are matched by axis name within the current Part_Dim_Feat, so
                        // the same axis under another feature is a separate variable.
                        Variable v = partDimFeat.Variables.Where(p => p.Variable_Name == qv.Axis).FirstOrDefault();
                        if (v == null)
                        {
                            v = new Variable();
                            v.Part_Dim_Feat = partDimFeat;
                            v.Variable_Name = qv.Axis;
                            v.Description = null;
                            QuindosTextFileImp.DB.Variables.InsertOnSubmit(v);
                        }
                        // Only the nominal with a null Name is considered. It is created only when
                        // none exists and the line had a parsable nominal; an existing nominal is
                        // never updated.
                        Variable_Nominal vn = v.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
                        if (vn == null)
                        {
                            if (hasNominal)
                            {
                                vn = new Variable_Nominal();
                                vn.Variable = v;
                                vn.Nominal = qv.Nominal;
                                vn.Upper_Tolerance = qv.Upper;
                                vn.Lower_Tolerance = qv.Lower;
                                // A positive lower tolerance is stored negated, so 0.05 becomes
                                // -0.05. The double.MinValue placeholder is not positive and stays
                                // as it is.
                                if (vn.Lower_Tolerance > 0 &&
                                    vn.Lower_Tolerance.HasValue == true)
                                    vn.Lower_Tolerance = vn.Lower_Tolerance * -1;
                                QuindosTextFileImp.DB.Variable_Nominals.InsertOnSubmit(vn);
                            }   
                        }
                        // One value per variable per transaction: if the transaction already has a
                        // value for this variable, the new actual is not written.
                        Transaction_Data td = currentTransaction.Transaction_Datas.Where(p => p.Variable == v).FirstOrDefault();
                        if (td == null)
                        {
                            td = new Transaction_Data();
                            td.Transaction = currentTransaction;
                            td.Variable = v;
                            td.Data_Value = qv.Actual;
                            QuindosTextFileImp.DB.Transaction_Datas.InsertOnSubmit(td);
                        }
                        // Only variable lines advance Current, and no per-line progress event is
                        // raised in this stage.
                        impArgs.Current += 1;
                    }
                }
                QuindosTextFileImp.DB.SubmitChanges();
                // This stage passes true to FireEndImportingEvent, where the earlier stages pass
                // false.
                QuindosTextFileImp.FireEndImportingEvent(impArgs, true);
                return true;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
                impArgs.State = ImpEventStates.Error;
                QuindosTextFileImp.FireEndImportingEvent(impArgs, true);
                return false;
            }
        }

        /// <summary>
        /// True when the first character of the first field matches the letter/digit pattern; a
        /// line with no fields is false.
        /// </summary>
        private bool IsFeatureVariableData(LineObject lo)
        {
            if (lo.Datas.Count() <= 0)
                return false;
            Regex r = new Regex(@"^[a-zA-z0-9]+$");
            return r.IsMatch(lo.Datas[0][0].ToString());
        }
        /// <summary>
        /// A line is a feature name when its text has a colon after position 0 or none of its
        /// fields parses as a number. "HOLE_A" has no numbers and is a name line; "X 10.02 10.00"
        /// has two numbers and no colon, so it is a variable line.
        /// </summary>
        private bool IsFeatureNameLine(LineObject lo)
        {
            if (lo.Datas.Count() <= 0)
                return false;
            if (lo.Text.IndexOf(":") > 0 ||
                DoubleCountOfLine(lo) == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Counts the fields that double.TryParse accepts under the current culture.
        /// </summary>
        private int DoubleCountOfLine(LineObject lo)
        {
            double tmp = 0;
            int j = 0;
            foreach (string data in lo.Datas.Datas)
            {
                if (double.TryParse(data, out tmp))
                    j = j + 1;
            }
            return j;
        }
        /// <summary>
        /// Set by Import_Parts and Import_Transactions and read by the two later stages; Import
        /// clears both at the start of each run.
        /// </summary>
        Part _part;
        Transaction _transaction;
    }
    /// <summary>
    /// Line type for the measurement text file; its owner is expected to be an
    /// ImportDataFromQuindosTextFile.
    /// </summary>
    public class LineObjectQuindosTextFile : LineObject
    {
        public LineObjectQuindosTextFile(ImportDataBasic owner, string text)
            : base(owner, text) { }
        public ImportDataFromQuindosTextFile QuindosTextFileImp
        {
            get { return Owner as ImportDataFromQuindosTextFile; }
        }
        /// <summary>
        /// While fewer lines have been parsed than ColumnNameRow - 1, the line is treated as a
        /// header line and split on '|', ':' and '+'. Later lines use the base splitting.
        /// </summary>
        public override LineObjectData SplitText(string text)
        {
            if (QuindosTextFileImp.LineObjects.Count() < QuindosTextFileImp.ColumnNameRow - 1)
            {
                List<string> parts = LineObject.SplitTextByChar(text, new char[]   { '|', ':', '+' }, true);
                // Splitting on ':' also cuts the time on the test-date line. If the last piece is
                // all digits, it is appended with ':' to the piece before it, restoring the time.
                if (IsDateLine(parts))
                {
                    string lastData = parts[parts.Count - 1];
                    if (IsNumber(lastData))
                    {
                        parts[parts.Count - 2] += ":" + parts[parts.Count - 1];
                        parts.RemoveAt(parts.Count - 1);
                    }
                }
                return new LineObjectData() { Datas = parts };
            }
            else
                return base.SplitText(text);
        }
        /// <summary>
        /// True if any piece contains "TEST DATE", matched case-sensitively as a substring.
        /// </summary>
        public bool IsDateLine(IList<string> list)
        {
            foreach (string part in list)
            {
                if (part.Contains("TEST DATE"))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Only one or more digits match; an empty string, a sign, a decimal point or spaces all
        /// give false.
        /// </summary>
        public bool IsNumber(string target)
        {
            string numberRegex = @"^\d+$";
            Regex r = new Regex(numberRegex);
            return r.IsMatch(target);
        }
    }
}
