/*
 * Reads a .tmp file as a sequence of tokenised lines. It lets the user pick which parts, and which
 * dated transactions of those parts, to import, then writes the picked data into the database.
 * Lines whose first token is FILE: are headers that name a part and a date; the DIM:, DIM2: and
 * TRACE: lines after a header belong to that header. Parts and Transactions are selection lists
 * built on first read from the headers, and a change to any part's IsSelected drops the
 * transaction list so that it is rebuilt from the selected parts. ImportAll walks the lines once,
 * skips every block whose header is not selected, and finds or creates the matching rows before it
 * stores each data line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System;
using System.Globalization;

namespace DBHandler
{
    public class ImportDataFromTmpFile : ImportDataBasic
    {
        public ImportDataFromTmpFile()
            : base(2)
        {
            WordSplitMode = ImportDataBasic.WordSplitModes.Char;
            Separators = new char[] { ' ', '\u0003' };
            KeyName = "TmpFile";
            Title = "TmpFile";
            FileFilter = "Tmp File(*.tmp)|*.tmp";
        }
        /// <summary>
        /// Cached list of distinct part names. Null means it is rebuilt on the next read of Parts.
        /// </summary>
        List<Selectable<string>> _parts;
        public List<Selectable<string>> Parts
        {
            get
            {
                if (_parts == null)
                {
                    InitializePartsList();
                }
                return _parts;
            }
        }
        /// <summary>
        /// Collects the part name of every FILE: header and removes duplicates, so a part that
        /// appears in several headers is listed once, then wraps each name in a Selectable. Each
        /// new entry is subscribed to the selection handler, so rebuilding the list also replaces
        /// the subscriptions.
        /// </summary>
        private void InitializePartsList()
        {
            var partNames = from p in LineObjects
                            where String.Equals(p.Datas[0], "FILE:", StringComparison.CurrentCultureIgnoreCase)
                            select GetPartNameFromObject(p);
            partNames = partNames.Distinct();
            _parts = partNames.Select(p => new Selectable<string>() { RefObject = p }).ToList();
            foreach (var p in _parts)
            {
                p.PropertyChanged += ImportDataFromTmpFile_PartSelectedPropertyChanged;
            }
        }
        /// <summary>
        /// Builds one entry per FILE: header whose part is currently selected, named as the part
        /// name, a space and the header's date in the configured display format. Headers are not
        /// deduplicated, so two headers with the same part and the same formatted date give two
        /// entries. ImportAll rebuilds the same string for each header to test whether its block is
        /// selected, so both places must format the date the same way.
        /// </summary>
        private void InitializeTransactionsList()
        {
            // Reading Parts here builds the part list first if it does not exist yet.
            var selectedParts = this.Parts.Where(p => p.IsSelected == true).Select(p => p.RefObject).ToList();
            var transactionNames = from p in LineObjects
                                   where String.Equals(p.Datas[0], "FILE:", StringComparison.CurrentCultureIgnoreCase) && selectedParts.Contains(GetPartNameFromObject(p))
                                   select GetPartNameFromObject(p) + " " + GetDateTimeFromObject(p).ToString(SystemOptions.Current.SystemGeneralParams.DateTimeDisplayFormat); ;
            _transactions = transactionNames.Select(p => new Selectable<string>() { RefObject = p }).ToList();
        }
        /// <summary>
        /// Returns null for a line that is not a header. Otherwise it joins the tokens between
        /// FILE: and the last three tokens with single spaces. Example: the tokens FILE:, Gear,
        /// Box, 03/15/21, 10:20:30, X give count 6, the loop takes indexes 1 and 2, and the result
        /// is "Gear Box". With four or fewer tokens the loop never runs and the result is an empty
        /// string.
        /// </summary>
        string GetPartNameFromObject(LineObject lineObject)
        {
            if (!String.Equals(lineObject.Datas[0], "FILE:", StringComparison.CurrentCultureIgnoreCase))
            {
                return null;
            }
            string s = "";
            int count = lineObject.Datas.Count();
            for (int i = 1; i < count - 3; i++)
            {
                s += lineObject.Datas[i] + " ";
            }
            return s.TrimEnd(new char[] { ' ' });
        }
        /// <summary>
        /// Parses the third-to-last and second-to-last tokens, joined by a space, as a date and
        /// time; the last token is not read. With the tokens of the example above, Datas[3] and
        /// Datas[4] give "03/15/21 10:20:30". The new DateTimeFormatInfo does not depend on the
        /// current culture, and its short date pattern is month/day/two-digit year. Text that does
        /// not parse makes Convert.ToDateTime throw.
        /// </summary>
        DateTime GetDateTimeFromObject(LineObject lineobject)
        {
            int count = lineobject.Datas.Count() - 3;
            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            dtfi.ShortDatePattern = "MM/dd/yy";
            return Convert.ToDateTime(lineobject.Datas[count] + " " + lineobject.Datas[count + 1], dtfi);
        }
        /// <summary>
        /// Clearing the cached transaction list makes the next read of Transactions rebuild it from
        /// the new part selection. Selections made on the old transaction entries are lost with
        /// those entries. Both property names are raised so that bound views read them again.
        /// </summary>
        void ImportDataFromTmpFile_PartSelectedPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                _transactions = null;
                SendPropertyChanged("Parts");
                SendPropertyChanged("Transactions");
            }
        }
        List<Selectable<string>> _transactions;
        public List<Selectable<string>> Transactions
        {
            get
            {
                // The list is rebuilt when the part selection changes so that it follows it.
                // Between changes the same objects are returned and keep their selection.
                if (_transactions == null)
                {
                    InitializeTransactionsList();
                }
                return _transactions;
            }
        }
        /// <summary>
        /// Judges a path by its extension alone, compared ignoring case: "a.TMP" matches and a path
        /// with no extension does not. The file content is not inspected.
        /// </summary>
        public override bool IsThisKindofFile(string szFile)
        {
            if (String.Compare(System.IO.Path.GetExtension(szFile), ".tmp", true) != 0)
                return false;
            return true;
        }
        /// <summary>
        /// A null line text yields no line object. Any other text becomes a LineObjectTmpFile owned
        /// by this importer.
        /// </summary>
        protected override LineObject CreateLineObject(string lineText)
        {
            if (lineText == null)
            {
                return null;
            }
            LineObjectTmpFile lineObject = new LineObjectTmpFile(this, lineText);
            return lineObject;
        }
        /// <summary>
        /// Runs the base checks first and returns their result unchanged if they fail. At step 3 at
        /// least one part must be selected, and at step 4 at least one transaction; otherwise the
        /// error resource goes to ExceptionHandler and Fail is returned. Other steps get only the
        /// base checks.
        /// </summary>
        public override ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            ValidateDataResults result = base.ValidateData(dlg);
            if (result != ValidateDataResults.OK)
            {
                return result;
            }
            if (dlg.CurrentStep == 3)
            {
                if (Parts.Where(p => p.IsSelected == true).Count() < 1)
                {
                    ExceptionHandler.ThrowException(DPApplication.GetAppResource("strDataImportTmpPartError"), true);
                    result = ValidateDataResults.Fail;
                }
            }
            else if (dlg.CurrentStep == 4)
            {
                if (Transactions.Where(p => p.IsSelected == true).Count() < 1)
                {
                    ExceptionHandler.ThrowException(DPApplication.GetAppResource("strDataImportTmpTransactionError"), true);
                    result = ValidateDataResults.Fail;
                }
            }
            return result;
        }        
        /// <summary>
        /// After the base reload, both lists are rebuilt from the new lines and the user's choices
        /// are kept by name. A name that was unselected before stays unselected, and every other
        /// name, including a new one, is selected. Example: with part A unselected and B selected,
        /// a reload that yields A, B and C leaves A unselected and B and C selected. A list that
        /// was null or empty is reset to null so that the next read builds it fresh.
        /// </summary>
        public override void EndLoadFrom()
        {
            base.EndLoadFrom();
            if (this._parts != null && this._parts.Count > 0)
            {
                List<string> unSelectedPartNames = _parts.Where(p => p.IsSelected == false).Select(p => p.RefObject).ToList();
                InitializePartsList();
                foreach (var p in _parts)
                {
                    p.IsSelected = !unSelectedPartNames.Contains(p.RefObject);
                }
            }
            else
            {
                this._parts = null;
            }
            SendPropertyChanged("Parts");
            // Transactions are handled after parts because InitializeTransactionsList reads the
            // part selection that was just restored.
            if (_transactions != null && _transactions.Count > 0)
            {
                List<string> unSelectedTransactionNames = _transactions.Where(p => p.IsSelected == false).Select(p => p.RefObject).ToList();
                InitializeTransactionsList();
                foreach (var p in _transactions)
                {
                    p.IsSelected = !unSelectedTransactionNames.Contains(p.RefObject);
                }
            }
            else
            {
                this._transactions = null;
            }
            SendPropertyChanged("Transactions");
        }
        #region Import
        /// <summary>
        /// The base import runs first, then every selected block is written.
        /// </summary>
        public override void Import()
        {
            base.Import();
            ImportAll();
        }
        /// <summary>
        /// Takes the table lock and returns without importing if it cannot be taken. It walks
        /// LineObjects once by index and keeps currentPart and currentTransaction as the target of
        /// the data lines that follow a header. A header whose part and transaction are both
        /// selected sets these targets. A header whose part or transaction is not selected is
        /// skipped together with all lines up to the next header.
        /// </summary>
        public void ImportAll()
        {
            try
            {
                if (!DB.LockAllTables("Import tool"))
                {
                    return;
                }
                // Progress counts lines: Max is the number of line objects, and Current is the
                // 1-based index of the line being handled.
                ImpEventArgs imp_arg = new ImpEventArgs()
                {
                    Description = "Import Temp File:",
                    Max = LineObjects.Count,
                    Current = 0
                };
                this.FireBeginImportingEvent(imp_arg);
                int i = 0;
                Part currentPart = null;
                Transaction currentTransaction = null;
                while (i < LineObjects.Count)
                {
                    imp_arg.Current = i + 1;
                    this.FireImportingEvent(imp_arg);
                    if (IsPartInfo(LineObjects[i]))
                    {
                        if (Parts.Exists(p => p.RefObject == GetPartNameFromObject(LineObjects[i]) && p.IsSelected == true))
                        {
                            // The key built here must match the format used in
                            // InitializeTransactionsList, or a selected header is not found.
                            if (Transactions.Exists(p => p.IsSelected == true && p.RefObject == GetPartNameFromObject(LineObjects[i]) + " " + GetDateTimeFromObject(LineObjects[i]).ToString(SystemOptions.Current.SystemGeneralParams.DateTimeDisplayFormat)))
                            {
                                string partName = GetPartNameFromObject(LineObjects[i]);
                                // An existing part is reused only if it is not marked deleted; the
                                // first match by name is taken.
                                currentPart = DB.Parts.Where(p => p.Part_Deleted == false && p.Part_Name == partName).FirstOrDefault();

                                if (currentPart == null)
                                {
                                    Invoke(new Action(() => { currentPart = new Part(); }), new object[0]);
                                    currentPart.Part_Name = partName;
                                    currentPart.Description = null;
                                    DB.Parts.InsertOnSubmit(currentPart);
                                }

                                DateTime dt = GetDateTimeFromObject(LineObjects[i]);
                                // Transactions are matched by exact date and time under the part,
                                // so importing the same header again reuses its transaction
                                // instead of adding another.
                                currentTransaction = currentPart.Transactions.FirstOrDefault(p => p.Transaction_Date == dt);
                                if (currentTransaction == null)
                                {
                                    currentTransaction = new Transaction();
                                    currentTransaction.Transaction_Date = dt;
                                    currentTransaction.Part = currentPart;
                                    DB.Transactions.InsertOnSubmit(currentTransaction);
                                }
                                i++;
                                continue;
                            }
                            else
                            {
                                i++;
                                // Each skip loop leaves i on the next FILE: header, or past the
                                // end of the lines, so the outer loop handles that header next.
                                while (i < LineObjects.Count)
                                {
                                    if (IsPartInfo(LineObjects[i]))
                                    {
                                        break;
                                    }
                                    i++;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            i++;
                            while (i < LineObjects.Count)
                            {
                                if (IsPartInfo(LineObjects[i]))
                                {
                                    break;
                                }
                                i++;
                            }
                            continue;
                        }
                    }
                    else
                    {
                        // Only DIM:, DIM2: and four-token TRACE: lines are imported; any other
                        // line is passed over. The success flags that the import methods return
                        // are not checked here, because those methods report their own failures.
                        if (IsVariableInfo(LineObjects[i]))
                        {
                            Import_Variable(currentTransaction, currentPart, LineObjects[i]);
                        }
                        else if (IsTraceInfo(LineObjects[i]))
                        {
                            Import_Trace(currentTransaction, currentPart, LineObjects[i]);
                        }
                        i++;
                        continue;
                    }
                }
                FireEndImportingEvent(imp_arg, true);
            }
            finally
            {
                // Changes are submitted whether the loop ends normally or throws. The nested
                // finally releases the table lock even if SubmitChanges throws.
                try
                {
                    DB.SubmitChanges();
                }
                finally
                {
                    DB.UnlockAllTables();
                }
            }
        }
        /// <summary>
        /// Stores one TRACE: line: token 1 is the trace name and token 3 the value, and token 2 is
        /// not read. The name and the value are each found under the part or created, then linked
        /// to the transaction by a Transaction_Trace_Data row. That row is created only if the pair
        /// is not linked yet, so a repeated line adds nothing. Changes are submitted for each line,
        /// and any exception goes to ExceptionHandler with false returned.
        /// </summary>
        private bool Import_Trace(Transaction transaction, Part part, LineObject lo)
        {
            try
            {
                string traceName = lo.Datas[1];
                string traceValue = lo.Datas[3];
                Part_Trace_Name pttn = part.Part_Trace_Names.Where(p => p.Trace_Name == traceName).FirstOrDefault();
                if (pttn == null)
                {
                    pttn = new Part_Trace_Name();
                    pttn.Part = part;
                    pttn.Trace_Name = traceName;
                    DB.Part_Trace_Names.InsertOnSubmit(pttn);
                }
                Trace_Value tv = part.Trace_Values.Where(p => p.Trace_Value1 == traceValue).FirstOrDefault();
                if (tv == null)
                {
                    tv = new Trace_Value();
                    tv.Part = part;
                    tv.Trace_Value1 = traceValue;
                    DB.Trace_Values.InsertOnSubmit(tv);
                }
                Transaction_Trace_Data ttd = transaction.Transaction_Trace_Datas.Where(p => p.Part_Trace_Name == pttn && p.Trace_Value == tv).FirstOrDefault();
                if (ttd == null)
                {
                    ttd = new Transaction_Trace_Data();
                    ttd.Transaction = transaction;
                    ttd.Part_Trace_Name = pttn;
                    ttd.Trace_Value = tv;
                    DB.Transaction_Trace_Datas.InsertOnSubmit(ttd);
                }
                DB.SubmitChanges();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
        /// <summary>
        /// Stores one DIM: or DIM2: line. Tokens 1 to 3 are the dimension, feature and axis names,
        /// and tokens 4 to 7 are the nominal, upper tolerance, lower tolerance and measured value.
        /// A line with fewer than eight tokens throws at the index and ends in the catch block.
        /// Each level is looked up first and created only when absent, so an existing nominal or
        /// data value is never overwritten.
        /// </summary>
        bool Import_Variable(Transaction transaction, Part part, LineObject lo)
        {
            try
            {
                string dimensionName = lo.Datas[1];
                string featureName = lo.Datas[2];
                string axisName = lo.Datas[3];
                double doubleValue = 0;
                double nominal = 0;
                double UTol = 0;
                double LTol = 0;
                double dataValue = 0;
                // A token that does not parse leaves its value at 0. Parsing uses the current
                // culture's number format.
                if (double.TryParse(lo.Datas[4].ToString(), out doubleValue))
                {
                    nominal = doubleValue;
                }
                if (double.TryParse(lo.Datas[5].ToString(), out doubleValue))
                {
                    UTol = doubleValue;
                }
                if (double.TryParse(lo.Datas[6].ToString(), out doubleValue))
                {
                    LTol = doubleValue;
                }
                // The lower tolerance is stored as a value of zero or less: 0.05 in the file
                // becomes -0.05, while -0.05 and 0 are kept as they are.
                if (LTol > 0)
                {
                    LTol = LTol * -1;
                }
                if (double.TryParse(lo.Datas[7].ToString(), out doubleValue))
                {
                    dataValue = doubleValue;
                }

                // The dimension/feature row is matched on both names when both are non-empty, and
                // on the feature name alone when only it is non-empty. In every other case it is
                // matched on the dimension name alone, including when both names are empty.
                Part_Dim_Feat pdf = !string.IsNullOrEmpty(featureName) && !string.IsNullOrEmpty(dimensionName) ? part.Part_Dim_Feats.Where(p => p.Feature_Name == featureName && p.Dimension_Name == dimensionName).FirstOrDefault() :
                    !string.IsNullOrEmpty(featureName) ? part.Part_Dim_Feats.Where(p => p.Feature_Name == featureName).FirstOrDefault() : part.Part_Dim_Feats.Where(p => p.Dimension_Name == dimensionName).FirstOrDefault();
                if (pdf == null)
                {
                    pdf = new Part_Dim_Feat();
                    pdf.Part = part;
                    pdf.Feature_Name = featureName;
                    pdf.Dimension_Name = dimensionName;
                    DB.Part_Dim_Feats.InsertOnSubmit(pdf);
                }
                Variable v = pdf.Variables.Where(p => p.Variable_Name == axisName).FirstOrDefault();
                if (v == null)
                {
                    v = new Variable();
                    v.Part_Dim_Feat = pdf;
                    v.Variable_Name = axisName;
                    v.Description = null;
                    DB.Variables.InsertOnSubmit(v);
                }
                // The nominal with a null Name is used. It takes its values from this line only
                // when it is first created.
                Variable_Nominal vn = v.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
                if (vn == null)
                {
                    vn = new Variable_Nominal();
                    vn.Variable = v;
                    vn.Nominal = nominal;
                    vn.Upper_Tolerance = UTol;
                    vn.Lower_Tolerance = LTol;
                    if (vn.Lower_Tolerance > 0)
                    {
                        vn.Lower_Tolerance = vn.Lower_Tolerance * -1;
                    }
                    DB.Variable_Nominals.InsertOnSubmit(vn);
                }
                // One data value is kept per variable and transaction: the first line for a
                // variable within a block sets it, and later lines leave it unchanged.
                Transaction_Data td = transaction.Transaction_Datas.Where(p => p.Variable == v).FirstOrDefault();
                if (td == null)
                {
                    td = new Transaction_Data();
                    td.Transaction = transaction;
                    td.Variable = v;
                    td.Data_Value = dataValue;
                    DB.Transaction_Datas.InsertOnSubmit(td);
                }
                DB.SubmitChanges();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
        #endregion
        #region Region Help Method
        /// <summary>
        /// A header is any line whose first token equals FILE: ignoring case. The checks before it
        /// guard against a null object and a null or empty token list.
        /// </summary>
        public bool IsPartInfo(LineObject p)
        {
            return p != null && p.Datas != null && p.Datas.Count() >= 1 && String.Equals(p.Datas[0], "FILE:", StringComparison.CurrentCultureIgnoreCase);
        }
        public bool IsVariableInfo(LineObject p)
        {
            return p != null && p.Datas != null && p.Datas.Count() >= 1 && (
                String.Equals(p.Datas[0], "DIM:", StringComparison.CurrentCultureIgnoreCase) || String.Equals(p.Datas[0], "DIM2:", StringComparison.CurrentCultureIgnoreCase));
        }
        /// <summary>
        /// A TRACE: line must have exactly four tokens; a TRACE: line with any other count is
        /// neither a trace nor a variable, so ImportAll passes it over.
        /// </summary>
        public bool IsTraceInfo(LineObject p)
        {
            return p != null && p.Datas != null && p.Datas.Count() == 4 && String.Equals(p.Datas[0], "TRACE:", StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion
    }
}
