/*
 * Imports a legacy dump file, one text record per line, into the database through the
 * ImportDataBasic wizard and import framework. The wizard's steps 3 to 8 call InitializeData to
 * fill the lists of parts, transactions, variable sets and variables, picked by each record's
 * two-digit type code. ValidateData then copies the user's list selections onto those line
 * objects. Import reads every non-blank line, wraps it in a LineObjectLegacyDP and passes it by
 * type code to a handler that finds or creates the matching entity. The handlers share the current
 * part, variable set, variable, transaction and query through fields, so each parent record must
 * come before its child records.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Data;
using System.Data.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;


using Microsoft.Win32;
using Forms = System.Windows.Forms;


using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Holds the import state for one file. The private fields carry context from one record to the
    /// next, which is why records must be processed in file order.
    /// </summary>
    public class ImportDataFromLegacyDP : ImportDataBasic
    {
        /// <summary>
        /// Set by a type 1 record; types 2, 11, 21, 25, 31 and 34 return false while it is null,
        /// which aborts the import.
        /// </summary>
        private Part _part;
        /// <summary>
        /// Set by a type 11 record; type 12 records attach their feature and variable pairs to it.
        /// </summary>
        private VariableSet _variableSet;
        /// <summary>
        /// Set by a type 21 record; types 22 to 25 write their description, nominal, statistics and
        /// data values onto it.
        /// </summary>
        private Variable _variable;
        /// <summary>
        /// Set only by type 31 records. Type 25 finds or creates its own transaction without
        /// changing this field, so type 34 trace records always attach to the last type 31
        /// transaction.
        /// </summary>
        private Transaction _transaction;
        /// <summary>
        /// Set by a type 41 record. It does not depend on the current part, so query records can
        /// appear anywhere in the file.
        /// </summary>
        private Query _query;

        public ImportDataFromLegacyDP()
            : base(5)
        {
            // KeyName, Title and FileFilter all tie this importer to the .dmp extension that
            // IsThisKindofFile checks.
            KeyName = "DMP";
            Title = "DMP";
            FileFilter = "Legacy Dump Files(*.dmp)|*.dmp";
            // Makes the base wizard ask for a variable name format, which Import_LineObject_21
            // reads as VariableNameFormat.
            NeedVariableNameFormat = true;
        }

        /// <summary>
        /// Matches on the extension alone, ignoring case, so "PART.DMP" is accepted. A name with no
        /// extension yields an empty extension, and the method returns false. The file's contents
        /// are not inspected.
        /// </summary>
        public override bool IsThisKindofFile(string szFile)
        {
            string extension = System.IO.Path.GetExtension(szFile);
            if (string.Compare(extension, ".dmp", true) != 0)
            {
                return false;
            }

            return true;
        }

        public override ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            // The base checks run first, and any result other than OK is returned unchanged before
            // the step-specific checks.
            ValidateDataResults result = base.ValidateData(dlg);
            if (result != ValidateDataResults.OK)
            {
                return result;
            }

            // In steps 3 to 6 each list item's IsSelected flag is rewritten from the list's
            // current selection. This happens before the wizard moves on, so the flags match what
            // the user left selected.
            if (dlg.CurrentStep == 3)
            {
                // Step 3 is the only step that requires a selection. With no part selected it
                // shows a message, puts focus back on the list and returns Fail, which keeps the
                // wizard on this step. Later steps accept an empty selection.
                if (dlg.lstParts.SelectedItems.Count < 1)
                {
                    string szMsg = DPApplication.GetAppResource("strSelectOnePart");
                    string szCaption = DPApplication.GetAppResource("strError");
                    Forms.MessageBox.Show(szMsg, szCaption);
                    dlg.lstParts.Focus();

                    return ValidateDataResults.Fail;
                }

                // Every item is visited, not just the selected ones, so an item the user
                // deselected is set back to false.
                for (int i = 0; i < dlg.lstParts.Items.Count; i++)
                {
                    // The "as" cast skips items that are not LineObjectLegacyDP instead of
                    // throwing.
                    LineObjectLegacyDP lobj = dlg.lstParts.Items[i] as LineObjectLegacyDP;
                    if (lobj != null)
                    {
                        lobj.IsSelected = dlg.lstParts.SelectedItems.Contains(lobj);
                    }
                }
            }
            else if (dlg.CurrentStep == 4)
            {
                for (int i = 0; i < dlg.lstTransactions.Items.Count; i++)
                {
                    LineObjectLegacyDP lobj = dlg.lstTransactions.Items[i] as LineObjectLegacyDP;
                    if (lobj != null)
                    {
                        lobj.IsSelected = dlg.lstTransactions.SelectedItems.Contains(lobj);
                    }
                }
            }
            else if (dlg.CurrentStep == 5)
            {
                for (int i = 0; i < dlg.lstVariableSets.Items.Count; i++)
                {
                    LineObjectLegacyDP lobj = dlg.lstVariableSets.Items[i] as LineObjectLegacyDP;
                    if (lobj != null)
                    {
                        lobj.IsSelected = dlg.lstVariableSets.SelectedItems.Contains(lobj);
                    }
                }
            }
            else if (dlg.CurrentStep == 6)
            {
                for (int i = 0; i < dlg.lstVariables.Items.Count; i++)
                {
                    LineObjectLegacyDP lobj = dlg.lstVariables.Items[i] as LineObjectLegacyDP;
                    if (lobj != null)
                    {
                        lobj.IsSelected = dlg.lstVariables.SelectedItems.Contains(lobj);
                    }
                }
            }

            return ValidateDataResults.OK;
        }
        
        public override bool InitializeData(ImportDataDlg dlg)
        {
            if (dlg.CurrentStep == 3)
            {
                // ItemsSource gets a deferred LINQ query over LineObjects. Type 1 records fill the
                // part list; later steps use 31 for transactions, 11 for variable sets and 21 for
                // variables, each also filtered on Part_IsSelected.
                var vParts = LineObjects.Where(p => p is LineObjectLegacyDP && (p as LineObjectLegacyDP).TypeID == 1);
                dlg.lstParts.ItemsSource = vParts;
                // Everything starts selected, so a user who simply clicks through the wizard keeps
                // every listed item.
                dlg.lstParts.SelectAll();

                dlg.txtPartCount.Text = dlg.lstParts.Items.Count.ToString();
            }
            else if (dlg.CurrentStep == 4)
            {
                // Only type 31 records whose Part_IsSelected is true are offered. The part flags
                // are written by ValidateData at step 3, before this list is built.
                var vTransactions = LineObjects.Where(p => p is LineObjectLegacyDP && (p as LineObjectLegacyDP).TypeID == 31 && (p as LineObjectLegacyDP).Part_IsSelected);
                dlg.lstTransactions.ItemsSource = vTransactions;
                dlg.lstTransactions.SelectAll();

                dlg.txtTransactionCount.Text = dlg.lstTransactions.Items.Count.ToString();
            }
            else if (dlg.CurrentStep == 5)
            {
                var vVariableSets = LineObjects.Where(p => p is LineObjectLegacyDP && (p as LineObjectLegacyDP).TypeID == 11 && (p as LineObjectLegacyDP).Part_IsSelected);
                dlg.lstVariableSets.ItemsSource = vVariableSets;
                dlg.lstVariableSets.SelectAll();

                dlg.txtVariableSetCount.Text = dlg.lstVariableSets.Items.Count.ToString();
            }
            else if (dlg.CurrentStep == 6)
            {
                var vVariables = LineObjects.Where(p => p is LineObjectLegacyDP && (p as LineObjectLegacyDP).TypeID == 21 && (p as LineObjectLegacyDP).Part_IsSelected);
                dlg.lstVariables.ItemsSource = vVariables;
                dlg.lstVariables.SelectAll();

                dlg.txtVariableCount.Text = dlg.lstVariables.Items.Count.ToString();
            }
            else if (dlg.CurrentStep == 7)
            {
                // Step 7 builds a read-only summary of the choices made in steps 3 to 6 for the
                // user to confirm.
                dlg.runDumpFileName.Text = dlg.StandardImportFile;

                dlg.plstParts.ListItems.Clear();

                // When the selected count equals the item count, a single "All" entry is shown
                // instead of every name. For example, with 3 parts and 3 selected the summary
                // reads "All"; with 2 of 3 selected it lists those two part names.
                if (dlg.lstParts.SelectedItems.Count == dlg.lstParts.Items.Count)
                {
                    dlg.plstParts.ListItems.Add(new ListItem(new Paragraph(new Run("All"))));
                }
                else
                {
                    for (int i = 0; i < dlg.lstParts.SelectedItems.Count; i++)
                    {
                        LineObjectLegacyDP lobj = dlg.lstParts.SelectedItems[i] as LineObjectLegacyDP;
                        if (lobj != null)
                        {
                            dlg.plstParts.ListItems.Add(new ListItem(new Paragraph(new Run(lobj.Part_Name))));
                        }
                    }
                }

                dlg.plstTransactions.ListItems.Clear();

                if (dlg.lstTransactions.SelectedItems.Count == dlg.lstTransactions.Items.Count)
                {
                    dlg.plstTransactions.ListItems.Add(new ListItem(new Paragraph(new Run("All"))));
                }
                else
                {
                    for (int i = 0; i < dlg.lstTransactions.SelectedItems.Count; i++)
                    {
                        LineObjectLegacyDP lobj = dlg.lstTransactions.SelectedItems[i] as LineObjectLegacyDP;
                        if (lobj != null)
                        {
                            // Transactions are listed by their date string, because the records
                            // carry no name for them.
                            dlg.plstTransactions.ListItems.Add(new ListItem(new Paragraph(new Run(lobj.Transaction_Date_s))));
                        }
                    }
                }

                dlg.plstVariableSets.ListItems.Clear();

                if (dlg.lstVariableSets.SelectedItems.Count == dlg.lstVariableSets.Items.Count)
                {
                    dlg.plstVariableSets.ListItems.Add(new ListItem(new Paragraph(new Run("All"))));
                }
                else
                {
                    for (int i = 0; i < dlg.lstVariableSets.SelectedItems.Count; i++)
                    {
                        LineObjectLegacyDP lobj = dlg.lstVariableSets.SelectedItems[i] as LineObjectLegacyDP;
                        if (lobj != null)
                        {
                            dlg.plstVariableSets.ListItems.Add(new ListItem(new Paragraph(new Run(lobj.VariableSet_Name))));
                        }
                    }
                }

                dlg.plstVariables.ListItems.Clear();

                if (dlg.lstVariables.SelectedItems.Count == dlg.lstVariables.Items.Count)
                {
                    dlg.plstVariables.ListItems.Add(new ListItem(new Paragraph(new Run("All"))));
                }
                else
                {
                    for (int i = 0; i < dlg.lstVariables.SelectedItems.Count; i++)
                    {
                        LineObjectLegacyDP lobj = dlg.lstVariables.SelectedItems[i] as LineObjectLegacyDP;
                        if (lobj != null)
                        {
                            // Variables are listed by Variable_FullName rather than Variable_Name.
                            dlg.plstVariables.ListItems.Add(new ListItem(new Paragraph(new Run(lobj.Variable_FullName))));
                        }
                    }
                }
            }
            else if (dlg.CurrentStep == 8)
            {
                // Step 8 only clears the details list. Details are expected to be added while the
                // import runs.
                dlg.plstPerformingDetails.ListItems.Clear();
            }

            return true;
        }

        /// <summary>
        /// Builds line objects for the wizard lists. Only the four list types become objects: 1,
        /// 11, 21 and 31. Any other type, or a line that cannot be parsed, returns null.
        /// </summary>
        protected override LineObject CreateLineObject(string lineText)
        {
            if (lineText == null) return null;
            // At least three characters are required: two for the type code and at least one for
            // data.
            if (lineText.Length < 3) return null;

            int iTypeID = 0;
            // The first two characters must parse as an integer. "01ABC" gives type 1, "3X..."
            // fails and returns null, and "-1..." parses to -1, which the switch then rejects.
            if (!int.TryParse(lineText.Substring(0, 2), out iTypeID)) return null;

            switch (iTypeID)
            {
                case 1:
                case 31:
                case 11:
                case 21:
                    return new LineObjectLegacyDP(this, iTypeID, lineText);
            }

            return null;
        }

        public override void Import()
        {
            try
            {
                // Base import preparation runs before the tables are locked.
                base.Import();

                // If the lock fails, the method returns without reading the file. The finally
                // block below still calls UnlockAllTables.
                if (!DB.LockAllTables("Import Tool"))
                {
                    return;
                }

                // Counts every line read, blank ones included, and drives the periodic submit.
                int iCount = 1;

                try
                {
                    // Without a chosen encoding, the StreamReader detects the encoding from a byte
                    // order mark. Otherwise the chosen encoding is used as given.
                    StreamReader reader = FileEncodingInfo.EncodingInfo == null ?
                        new StreamReader(CurrentFileNameImporting, true) :
                        new StreamReader(CurrentFileNameImporting, FileEncodingInfo.EncodingInfo.GetEncoding());

                    using (reader)
                    {
                        // Progress is measured in bytes of the underlying stream rather than in
                        // lines, so Max is the file length.
                        long iMax = reader.BaseStream.Length;
                        ImpEventArgs args = new ImpEventArgs() { Description = "Import Data", Max = iMax, Current = 0 };
                        FireBeginImportingEvent(args);


                        string sLine = ReadLineFrom(reader);
                        // The loop stops at end of file, or when an event handler changes
                        // args.State from Running.
                        while (sLine != null && args.State == ImpEventStates.Running)
                        {
                            // Lines that are blank or hold only whitespace are skipped without
                            // creating a record.
                            if (!string.IsNullOrEmpty(sLine.Trim()))
                            {
                                // Unlike CreateLineObject, this path wraps every non-blank line,
                                // whatever its type. Types without a handler are ignored in
                                // Import_LineObject.
                                LineObjectLegacyDP lo = new LineObjectLegacyDP(this, sLine);

                                // A false result from any record aborts the whole import here. The
                                // early return skips the final SubmitChanges, so changes queued
                                // since the last batch are never submitted; the end event is raised
                                // with an Error state. The finally block still unlocks the tables.
                                if (!Import_LineObject(lo))
                                {
                                    args.State = ImpEventStates.Error;
                                    FireEndImportingEvent(args, false);
                                    return;
                                }

                                if (iCount % 1000 == 0)
                                {
                                    DB.SubmitChanges();
                                }

                                // The reader buffers its input, so the stream position moves in
                                // blocks rather than per line. The event is raised only when the
                                // position has changed, which keeps the number of progress events
                                // low.
                                if (args.Current != reader.BaseStream.Position)
                                {
                                    args.Current = reader.BaseStream.Position;
                                    FireImportingEvent(args);
                                    // A handler that stops the import here leaves the loop through
                                    // break, not return. Changes queued so far are still
                                    // submitted, and the end event reports success.
                                    if (args.State != ImpEventStates.Running) break;
                                }
                            }

                            iCount++;
                            sLine = ReadLineFrom(reader);
                        }

                        // Submits whatever was queued since the last batch of 1000.
                        DB.SubmitChanges();

                        FireEndImportingEvent(args, true);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.ThrowException(ex);

                    // The loop's args variable is out of scope here, so a fresh one with Max 1 is
                    // built to report the error.
                    ImpEventArgs args = new ImpEventArgs() { Description = "Import Data", Max = 1, Current = 0 };
                    args.State = ImpEventStates.Error;
                    FireEndImportingEvent(args, false);
                }

                

                // The log entry is written after a completed import and after a caught exception.
                // The early returns for a failed lock or a failed record skip it.
                DB.AddLog(string.Format("Import Data : {0}", Title));
            }
            finally
            {
                // Runs on every exit path, including the early returns and the error paths above.
                DB.UnlockAllTables();
            }
        }

        /// <summary>
        /// Dispatches one record by its type code. Types 1, 11, 21, 31 and 41 set the shared
        /// context, and the other listed types attach data to it. An unlisted type falls through
        /// and returns true, so unknown records are skipped without stopping the import.
        /// </summary>
        private bool Import_LineObject(LineObjectLegacyDP lo)
        {
            try
            {
                switch (lo.TypeID)
                {
                    case 1:
                        return Import_LineObject_01(lo);
                    case 2:
                        return Import_LineObject_02(lo);

                    case 11:
                        return Import_LineObject_11(lo);
                    case 12:
                        return Import_LineObject_12(lo);

                    case 21:
                        return Import_LineObject_21(lo);
                    case 22:
                        return Import_LineObject_22(lo);
                    case 23:
                        return Import_LineObject_23(lo);
                    case 24:
                        return Import_LineObject_24(lo);
                    case 25:
                        return Import_LineObject_25(lo);

                    case 31:
                        return Import_LineObject_31(lo);
                    case 34:
                        return Import_LineObject_34(lo);

                    case 41:
                        return Import_LineObject_41(lo);
                    case 42:
                        return Import_LineObject_42(lo);
                }
            }
            catch (Exception ex)
            {
                // Any exception from a handler is reported and turned into false, which makes
                // Import abort.
                ExceptionHandler.ThrowException(ex);
                return false;
            }

            return true;
        }

        private bool Import_LineObject_01(LineObjectLegacyDP lo)
        {
            try
            {
                // Only parts not marked deleted are matched. A deleted part with the same name is
                // ignored, and a new part is created beside it.
                Invoke(new Action(() => { _part = DB.Parts.FirstOrDefault(p => p.Part_Deleted == false && p.Part_Name == lo.Part_Name); }));

                if (this._part == null)
                {
                    // The new part becomes _part at once, before any submit. Later records in the
                    // same file attach to it while it is still only queued.
                    Invoke(new Action(() => { _part = new Part(); }));
                    _part.Part_Name = lo.Part_Name;

                    DB.Parts.InsertOnSubmit(_part);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_02(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._part == null) return false;

                _part.Description = lo.Part_Description;

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_11(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._part == null) return false;

                // Variable set names are matched exactly and only within the current part, so the
                // same name under two parts gives two sets.
                _variableSet = _part.VariableSets.Where(p => p.VariableSet_Name == lo.VariableSet_Name).FirstOrDefault();
                if (this._variableSet == null)
                {
                    _variableSet = new VariableSet();
                    // The part link is assigned through MainDispatcher when one is available, and
                    // directly otherwise.
                    if (MainDispatcher != null)
                    {
                        MainDispatcher.Invoke(new Action(() => { _variableSet.Part = _part; }));
                    }
                    else
                    {
                        _variableSet.Part = _part;
                    }
                    _variableSet.VariableSet_Name = lo.VariableSet_Name;

                    DB.VariableSets.InsertOnSubmit(_variableSet);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_12(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._variableSet == null) return false;

                // A pair is identified by both its feature name and its variable name. A repeated
                // record matches the existing entry, so no duplicate is queued.
                VariableSet_Variable vsv = 
                    _variableSet.VariableSet_Variables.Where(p => p.Feature_Name == lo.FeatureOrDimension_Name && p.Variable_Name == lo.Variable_Name).FirstOrDefault();

                if (vsv == null)
                {
                    vsv = new VariableSet_Variable();
                    vsv.VariableSet = _variableSet;
                    vsv.Feature_Name = lo.FeatureOrDimension_Name;
                    vsv.Variable_Name = lo.Variable_Name;

                    DB.VariableSet_Variables.InsertOnSubmit(vsv);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_21(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._part == null) return false;

                // With the Features format the record's name is first looked for among feature
                // names, otherwise among dimension names. The other field is tried next, so an
                // existing entity is reused whichever field holds the name.
                Part_Dim_Feat feat =
                    VariableNameFormat == DatasourceTypes.Features ? 
                    _part.Part_Dim_Feats.Where(p => p .Feature_Name == lo.FeatureOrDimension_Name).FirstOrDefault() :
                    _part.Part_Dim_Feats.Where(p => p.Dimension_Name == lo.FeatureOrDimension_Name).FirstOrDefault();

                if (feat == null)
                {
                    feat = (VariableNameFormat == DatasourceTypes.Features) ?
                        _part.Part_Dim_Feats.Where(p => p.Dimension_Name == lo.FeatureOrDimension_Name).FirstOrDefault() :
                        _part.Part_Dim_Feats.Where(p => p.Feature_Name == lo.FeatureOrDimension_Name).FirstOrDefault();
                }

                // A new entity is created only when neither field matches, and its name goes into
                // the field for the current format. For example, under Features, name "D1"
                // matching no feature but an existing dimension "D1" reuses that dimension rather
                // than adding a feature "D1".
                if (feat == null)
                {
                    feat = new Part_Dim_Feat();
                    feat.Part = _part;
                    if (VariableNameFormat == DatasourceTypes.Features)
                    {
                        feat.Feature_Name = lo.FeatureOrDimension_Name;
                    }
                    else
                    {
                        feat.Dimension_Name = lo.FeatureOrDimension_Name;
                    }

                    DB.Part_Dim_Feats.InsertOnSubmit(feat);
                }

                // The variable is looked up under the entity just found, so the same variable name
                // under different features or dimensions gives different variables.
                _variable = feat.Variables.Where(p => p.Variable_Name == lo.Variable_Name).FirstOrDefault();

                if (_variable == null)
                {
                    _variable = new Variable();
                    _variable.Part_Dim_Feat = feat;
                    _variable.Variable_Name = lo.Variable_Name;

                    DB.Variables.InsertOnSubmit(_variable);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_22(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._variable == null) return false;

                _variable.Description = lo.Variable_Description;

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_23(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._variable == null) return false;

                // The nominal whose Name is null is the one this import maintains, and other named
                // nominals are left alone. Unlike most handlers, the values below are overwritten
                // on every matching record, so the last record in the file wins.
                Variable_Nominal nom =
                        _variable.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
                if (nom == null)
                {
                    nom = new Variable_Nominal();
                    nom.Variable = _variable;

                    DB.Variable_Nominals.InsertOnSubmit(nom);
                }

                nom.Nominal = lo.Variable_Nominal;
                nom.Lower_Tolerance = lo.Variable_Lower_Tolerance;
                // Positive lower tolerances are stored as negative values. For example, 0.05
                // becomes -0.05, while -0.05 and 0 stay as they are. A null tolerance stays null,
                // because the lifted comparison with 0 is false.
                if (nom.Lower_Tolerance > 0 && nom.Lower_Tolerance != null)
                {
                    nom.Lower_Tolerance = nom.Lower_Tolerance * -1;
                }
                nom.Upper_Tolerance = lo.Variable_Upper_Tolerance;

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_24(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._variable == null) return false;

                // As with nominals, the statistic row whose Name is null is reused, and all ten
                // values are overwritten by each record.
                Variable_Statistic stat =
                    _variable.Variable_Statistics.Where(p => p.Name == null).FirstOrDefault();
                if (stat == null)
                {
                    stat = new Variable_Statistic();
                    stat.Variable = _variable;

                    DB.Variable_Statistics.InsertOnSubmit(stat);
                }

                stat.IXUCL = lo.Variable_IXUCL;
                stat.IXLCL = lo.Variable_IXLCL;
                stat.IRUCL = lo.Variable_IRUCL;
                stat.IRLCL = lo.Variable_IRLCL;
                stat.IRCL = lo.Variable_IRCL;
                stat.SXUCL = lo.Variable_SXUCL;
                stat.SXLCL = lo.Variable_SXLCL;
                stat.SRLCL = lo.Variable_SRLCL;
                stat.SRUCL = lo.Variable_SRUCL;
                stat.SRCL = lo.Variable_SRCL;

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_25(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._part == null) return false;
                if (this._variable == null) return false;

                // The transaction is matched by date within the current part. A newly created one
                // is also added to TransactionImported. It is held only in this local variable,
                // not in _transaction, so type 34 records do not attach to it.
                Transaction ts = _part.Transactions.Where(p => p.Transaction_Date == lo.Transaction_Date).FirstOrDefault();
                if (ts == null)
                {
                    ts = new Transaction();
                    ts.Part = _part;
                    ts.Transaction_Date = lo.Transaction_Date;

                    DB.Transactions.InsertOnSubmit(ts);

                    this.TransactionImported.Add(ts);
                }

                Transaction_Data td =
                    _variable.Transaction_Datas.Where(p => p.Transaction == ts).FirstOrDefault();
                // The data value is written only when the variable has no data for this
                // transaction yet. A later record for the same pair leaves the first value in
                // place.
                if (td == null)
                {
                    td = new Transaction_Data();
                    td.Transaction = ts;
                    td.Variable = _variable;
                    td.Data_Value = lo.Variable_Data_Value;

                    DB.Transaction_Datas.InsertOnSubmit(td);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_31(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._part == null) return false;

                // Finds or creates the transaction by date in the same way as
                // Import_LineObject_25, but stores it in _transaction for the trace records that
                // follow.
                _transaction = _part.Transactions.Where(p => p.Transaction_Date == lo.Transaction_Date).FirstOrDefault();
                if (this._transaction == null)
                {
                    _transaction = new Transaction();
                    _transaction.Part = _part;
                    _transaction.Transaction_Date = lo.Transaction_Date;

                    DB.Transactions.InsertOnSubmit(_transaction);

                    this.TransactionImported.Add(_transaction);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_34(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._part == null) return false;
                if (this._transaction == null) return false;

                // Trace names belong to the part and are matched by name. CommandIndex is set only
                // when the name is created, so a later record with a different Index does not
                // change it.
                Part_Trace_Name pttn = _part.Part_Trace_Names.Where(p => p.Trace_Name == lo.Trace_Name).FirstOrDefault();
                if (pttn == null)
                {
                    pttn = new Part_Trace_Name();
                    pttn.Part = _part;
                    pttn.Trace_Name = lo.Trace_Name;
                    pttn.CommandIndex = lo.Index;

                    DB.Part_Trace_Names.InsertOnSubmit(pttn);
                }

                // Trace values are also shared across the part. Each distinct value gets one row,
                // and every transaction that uses it links to that row.
                Trace_Value tv = _part.Trace_Values.Where(p => p.Trace_Value1 == lo.Trace_Value).FirstOrDefault();
                if (tv == null)
                {
                    tv = new Trace_Value();
                    tv.Part = _part;
                    tv.Trace_Value1 = lo.Trace_Value;

                    DB.Trace_Values.InsertOnSubmit(tv);
                }

                // A transaction links a trace name and value pair at most once. A repeated record
                // finds the existing link and queues nothing.
                Transaction_Trace_Data ttd = _transaction.Transaction_Trace_Datas.Where(p => p.Part_Trace_Name == pttn && p.Trace_Value == tv).FirstOrDefault();
                if (ttd == null)
                {
                    ttd = new Transaction_Trace_Data();
                    ttd.Transaction = _transaction;
                    ttd.Part_Trace_Name = pttn;
                    ttd.Trace_Value = tv;

                    DB.Transaction_Trace_Datas.InsertOnSubmit(ttd);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_41(LineObjectLegacyDP lo)
        {
            try
            {
                // Queries are matched by name across the whole table, not within a part, and no
                // deleted flag is checked.
                _query = DB.Queries.FirstOrDefault(p => p.Query_Name == lo.Query_Name);

                if (this._query == null)
                {
                    _query = new Query();
                    _query.Query_Name = lo.Query_Name;

                    DB.Queries.InsertOnSubmit(_query);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }

        private bool Import_LineObject_42(LineObjectLegacyDP lo)
        {
            try
            {
                if (this._query == null) return false;

                // A condition is identified by all four fields together. A record differing only
                // in OperatorIndex adds a second condition instead of updating the first.
                QueryWhere qw = _query.QueryWheres.Where(p => p.TraceName == lo.Trace_Name && p.TraceValue1 == lo.Trace_Value1 
                                                            && p.TraceValue2 == lo.Trace_Value2 && p.OperatorIndex == lo.OperatorIndex).FirstOrDefault();

                if (qw == null)
                {
                    qw = new QueryWhere();
                    qw.Query = _query;
                    qw.TraceName = lo.Trace_Name;
                    qw.TraceValue1 = lo.Trace_Value1;
                    qw.TraceValue2 = lo.Trace_Value2;
                    qw.OperatorIndex = lo.OperatorIndex;

                    DB.QueryWheres.InsertOnSubmit(qw);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            return false;
        }
    }
}
