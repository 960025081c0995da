/*
 * Reads a DMO text file line by line into LineObjectDMO objects and writes its content into the
 * part database. Lines that carry both a trace name and a trace value become paired statements,
 * which the user can choose as the source of the part name or of the transaction date and time.
 * These choices are restored from and saved to an XML element, and ValidateData checks them at
 * wizard steps 3 and 4. Import then runs six steps that share the _part and _transaction fields:
 * part, transaction, trace values, alignments, features and tolerances. Each step reports progress
 * through the base class's importing events and writes through DB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using Wpf = System.Windows;
using System.Xml.Linq;
using System.Windows.Controls;
using System.ComponentModel;
using System.Data.OleDb;
using System.IO;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Import handler selected by the .dmo extension; the mode properties below hold the user's
    /// wizard choices, and the private Import_ methods turn the loaded lines into database rows.
    /// </summary>
    public class ImportDataFromDMO : ImportDataBasic
    {
        /// <summary>
        /// Sets up how the base class reads a DMO file: the separator characters, the "$" line
        /// switcher (supported and enabled) and the name, title and dialog filter.
        /// </summary>
        public ImportDataFromDMO()
            : base(4)
        {
            // Six separator characters are handed to the base class as the statement separator
            // set.
            this.Separators = new char[] { '=', '/', ':', ',', '(', ')' };
            this.LineSwitchIsSupported = true;
            this.LineSwitchIsEnable = true;
            this.LineSwitcher = "$";


            // Title is also the text placed in the log entry that Import writes after all steps
            // succeed.
            this.KeyName = "DMO";
            this.Title = "DMO";
            // Uses the standard file dialog filter form, a label then "|" then the pattern.
            this.FileFilter = "DMO Files(*.dmo)|*.dmo";
        }

        /// <summary>
        /// Decides by extension alone, comparing without case, so "PART.DMO" matches while a name
        /// with no extension, or with any other extension, returns false; the file's contents are
        /// never read.
        /// </summary>
        public override bool IsThisKindofFile(string szFile)
        {
            if (string.Compare(Path.GetExtension(szFile), ".dmo", true) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The base class reads its own settings first, then the part and transaction choices are
        /// read from the same element.
        /// </summary>
        public override void LoadProperties(XElement ele)
        {
            base.LoadProperties(ele);

            this.ResetProperties(ele);
        }
        /// <summary>
        /// Restores the part and transaction choices from XML. Choices that name a statement are
        /// matched against PairedStatements by DMOTraceName, so they resolve only after that list
        /// has been built; EndLoadFrom calls this method again once it has filled the list. Any
        /// exception raised here goes to ExceptionHandler.ThrowException.
        /// </summary>
        private void ResetProperties(XElement ele)
        {
            try
            {
                // The stored mode name goes through the enum's type converter, with the current
                // mode's name as the default, so a missing attribute keeps the mode unchanged and
                // an unknown name raises an exception that the catch below handles.
                this.RetrievePartMode = (RetrievePartModes)(TypeDescriptor.GetConverter(typeof(RetrievePartModes)).ConvertFromInvariantString(XMLFile.ReadAttributeValue(ele, "RetrievePartMode", "Value", this.RetrievePartMode.ToString())));
                if (this.RetrievePartMode == RetrievePartModes.Existing)
                {
                    // The SID is tried first; the name is used when the SID attribute is absent or
                    // no part has that SID. When neither matches, RetrievePart is set to null and
                    // any earlier choice is replaced.
                    int? partSID = XMLFile.ReadAttributeValueAsInt(ele, "RetrievePart", "PartSID");
                    string partName = XMLFile.ReadAttributeValue(ele, "RetrievePart", "PartName");

                    Part part = null;
                    if (partSID != null)
                    {
                        // Unlike the lookups in Import_Parts, this query does not filter on
                        // Part_Deleted.
                        part = DataPageDataContext.Current.Parts.FirstOrDefault(p => p.SID == (int)partSID);
                    }
                    if (part == null && !String.IsNullOrEmpty(partName))
                    {
                        part = DataPageDataContext.Current.Parts.FirstOrDefault(p => p.Part_Name == partName);
                    }

                    this.RetrievePart = part;
                }
                else if (this.RetrievePartMode == RetrievePartModes.New)
                {
                    this.RetrievePartName = XMLFile.ReadAttributeValue(ele, "RetrievePart", "PartName");
                }
                else if (this.RetrievePartMode == RetrievePartModes.FromStatement)
                {
                    string statementName = XMLFile.ReadAttributeValue(ele, "RetrievePart", "StatementName");
                    // FirstOrDefault means that when two paired statements share a trace name the
                    // first in file order is chosen, and an unknown name gives null.
                    this.PartOutfilObject = this.PairedStatements.FirstOrDefault(p => p.DMOTraceName == statementName);
                }

                // Same converter pattern as the part mode: a missing attribute keeps the current
                // transaction mode.
                this.RetrieveTransactionMode = (RetrieveTransactionModes)(TypeDescriptor.GetConverter(typeof(RetrieveTransactionModes)).ConvertFromInvariantString(XMLFile.ReadAttributeValue(ele, "RetrieveTransactionMode", "Value", this.RetrieveTransactionMode.ToString())));
                if (this.RetrieveTransactionMode == RetrieveTransactionModes.New)
                {
                    // In New mode the time is taken when the properties are loaded, not when
                    // Import runs; Import_Transactions uses this stored value as it stands.
                    this.TransactionDateTime = DateTime.Now;
                }
                else if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromOneStatement)
                {
                    string dateTimeStatementName = XMLFile.ReadAttributeValue(ele, "RetrieveTransaction", "DateTimeStatementName");
                    // A single statement whose value must parse as a full date and time.
                    this.TransactionOutfilObject = this.PairedStatements.FirstOrDefault(p => p.DMOTraceName == dateTimeStatementName);
                }
                else if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromTwoStatement)
                {
                    string dateStatementName = XMLFile.ReadAttributeValue(ele, "RetrieveTransaction", "DateStatementName");
                    string timeStatementName = XMLFile.ReadAttributeValue(ele, "RetrieveTransaction", "TimeStatementName");
                    // The two statements are looked up on their own, so either one can come back
                    // null while the other resolves; ValidateData reports that case at step 4.
                    this.TransactionDateOutfilObject = this.PairedStatements.FirstOrDefault(p => p.DMOTraceName == dateStatementName);
                    this.TransactionTimeOutfilObject = this.PairedStatements.FirstOrDefault(p => p.DMOTraceName == timeStatementName);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
        }

        /// <summary>
        /// Writes only the attributes that belong to the active modes, so a later load through
        /// ResetProperties reads back exactly the choices that were in force when saving.
        /// </summary>
        public override void SaveProperties(XElement ele)
        {
            base.SaveProperties(ele);


            // The mode is stored under a Value attribute of its own element, which ResetProperties
            // reads back through the enum type converter.
            XMLFile.WriteAttributeValue(
                XMLFile.RetrieveElement(ele, "RetrievePartMode"),
                "Value",
                this.RetrievePartMode);

            // Both the SID and the name are written because ResetProperties falls back to the name
            // when the SID finds no part.
            if (this.RetrievePartMode == RetrievePartModes.Existing && this.RetrievePart != null)
            {
                XMLFile.WriteAttributeValue(
                    XMLFile.RetrieveElement(ele, "RetrievePart"),
                    "PartSID",
                    this.RetrievePart.SID);
                XMLFile.WriteAttributeValue(
                    XMLFile.RetrieveElement(ele, "RetrievePart"),
                    "PartName",
                    this.RetrievePart.Part_Name);
            }
            if (this.RetrievePartMode == RetrievePartModes.New)
            {
                XMLFile.WriteAttributeValue(
                    XMLFile.RetrieveElement(ele, "RetrievePart"),
                    "PartName",
                    this.RetrievePartName);
            }
            // Statements are saved by DMOTraceName, the key ResetProperties matches on; a
            // statement with a null trace name is not written.
            if (this.RetrievePartMode == RetrievePartModes.FromStatement && this.PartOutfilObject != null && this.PartOutfilObject.DMOTraceName != null)
            {
                XMLFile.WriteAttributeValue(
                    XMLFile.RetrieveElement(ele, "RetrievePart"),
                    "StatementName",
                    this.PartOutfilObject.DMOTraceName);
            }


            // The transaction mode is written as its enum name, which ResetProperties converts
            // back.
            XMLFile.WriteAttributeValue(
                XMLFile.RetrieveElement(ele, "RetrieveTransactionMode"),
                "Value",
                this.RetrieveTransactionMode.ToString());
            if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromOneStatement && this.TransactionOutfilObject != null && this.TransactionOutfilObject.DMOTraceName != null)
            {
                XMLFile.WriteAttributeValue(
                    XMLFile.RetrieveElement(ele, "RetrieveTransaction"),
                    "DateTimeStatementName",
                    this.TransactionOutfilObject.DMOTraceName);
            }
            // The date and time statements are checked one at a time, so one can be saved while
            // the other is left out.
            if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromTwoStatement)
            {
                if (this.TransactionDateOutfilObject != null && this.TransactionDateOutfilObject.DMOTraceName != null)
                {
                    XMLFile.WriteAttributeValue(
                        XMLFile.RetrieveElement(ele, "RetrieveTransaction"),
                        "DateStatementName",
                        this.TransactionDateOutfilObject.DMOTraceName);
                }
                if (this.TransactionTimeOutfilObject != null && this.TransactionTimeOutfilObject.DMOTraceName != null)
                {
                    XMLFile.WriteAttributeValue(
                        XMLFile.RetrieveElement(ele, "RetrieveTransaction"),
                        "TimeStatementName",
                        this.TransactionTimeOutfilObject.DMOTraceName);
                }
            }
        }

        /// <summary>
        /// The base result comes first and any non-OK value is returned unchanged. Step 3 checks
        /// the part choice and step 4 the transaction choice; other steps add no checks here. Each
        /// problem is reported through ExceptionHandler with the true flag and turns the result
        /// into Fail, without returning early.
        /// </summary>
        public override ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            ValidateDataResults result = base.ValidateData(dlg);
            if (result != ValidateDataResults.OK)
            {
                return result;
            }


            // Only the mode that is active is checked; in New transaction mode step 4 has nothing
            // to verify.
            if (dlg.CurrentStep == 3)
            {
                if (this.RetrievePartMode == RetrievePartModes.New)
                {
                    // An empty name fails as well as a null one, matching the check Import_Parts
                    // makes.
                    if (String.IsNullOrEmpty(this.RetrievePartName))
                    {
                        ExceptionHandler.ThrowException("Part Name has not been specified.", true);
                        result = ValidateDataResults.Fail;
                    }
                }
                else if (this.RetrievePartMode == RetrievePartModes.Existing)
                {
                    if (this.RetrievePart == null)
                    {
                        ExceptionHandler.ThrowException("Part has not been specified.", true);
                        result = ValidateDataResults.Fail;
                    }
                }
                else if (this.RetrievePartMode == RetrievePartModes.FromStatement)
                {
                    if (this.PartOutfilObject == null)
                    {
                        ExceptionHandler.ThrowException("Part Statement has not been specified.", true);
                        result = ValidateDataResults.Fail;
                    }
                }
            }
            else if (dlg.CurrentStep == 4)
            {
                if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromOneStatement)
                {
                    if (this.TransactionOutfilObject == null)
                    {
                        ExceptionHandler.ThrowException("Transaction Statement has not been specified.", true);
                        result = ValidateDataResults.Fail;
                    }
                    else
                    {
                        DateTime dateTime;
                        // The same DateTime.TryParse call as in Import_Transactions, so a value
                        // accepted at this step also parses at import time under the same culture
                        // settings.
                        if (!DateTime.TryParse(this.TransactionOutfilObject.DMOTraceValue, out dateTime))
                        {
                            ExceptionHandler.ThrowException(string.Format("Transaction Statement \"{0}\" dose not contain a valid datetime format.", this.TransactionOutfilObject.Text), true);
                            result = ValidateDataResults.Fail;
                        }
                    }
                }
                else if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromTwoStatement)
                {
                    if (this.TransactionDateOutfilObject == null || this.TransactionTimeOutfilObject == null)
                    {
                        ExceptionHandler.ThrowException("Transaction Date or Time Statement has not been specified.", true);
                        result = ValidateDataResults.Fail;
                    }
                    else
                    {
                        DateTime dateTime;
                        // Only parseability is checked here; Import_Transactions later takes the
                        // date part of the first value and the time of day of the second.
                        if (!DateTime.TryParse(this.TransactionDateOutfilObject.DMOTraceValue, out dateTime))
                        {
                            ExceptionHandler.ThrowException(string.Format("Transaction Statement \"{0}\" dose not contain a valid date format.", this.TransactionDateOutfilObject.Text), true);
                            result = ValidateDataResults.Fail;
                        }
                        // The time value is checked even when the date value failed, so both
                        // messages can appear in one pass.
                        if (!DateTime.TryParse(this.TransactionTimeOutfilObject.DMOTraceValue, out dateTime))
                        {
                            ExceptionHandler.ThrowException(string.Format("Transaction Statement \"{0}\" dose not contain a valid time format.", this.TransactionTimeOutfilObject.Text), true);
                            result = ValidateDataResults.Fail;
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Adds no behaviour and only returns the base result.
        /// </summary>
        public override bool InitializeData(ImportDataDlg dlg)
        {
            return base.InitializeData(dlg);
        }
        /// <summary>
        /// Runs after the base class has loaded all lines. It rebuilds the paired statement list,
        /// applies the saved properties again now that statements can be matched by name, then
        /// raises change notices for the three lists so anything bound to them reads them again.
        /// </summary>
        public override void EndLoadFrom()
        {
            base.EndLoadFrom();

            // Keeps only DMO lines whose trace name and trace value are both non-null, and
            // replaces the whole list, so statements from a file loaded earlier do not remain.
            this._pairedStatements = this.LineObjects.Where(p => p is LineObjectDMO && ((p as LineObjectDMO).DMOTraceName != null) && ((p as LineObjectDMO).DMOTraceValue != null)).Select(p => p as LineObjectDMO).ToList();
            // PropertiesElement is the element kept by the base class; with none, the current
            // choices stay as they are.
            if (this.PropertiesElement != null)
            {
                this.ResetProperties(this.PropertiesElement);
            }

            this.SendPropertyChanged("PairedStatements");
            // Feats and Tols are computed on each read, so a change notice is enough to make
            // readers query the new lines.
            this.SendPropertyChanged("Feats");
            this.SendPropertyChanged("Tols");
        }

        /// <summary>
        /// A null line text gives null rather than an object; every other line is wrapped in a
        /// LineObjectDMO that holds this importer.
        /// </summary>
        protected override LineObject CreateLineObject(string lineText)
        {
            if (lineText == null)
            {
                return null;
            }

            return new LineObjectDMO(this, lineText);
        }
        /// <summary>
        /// The steps run in a fixed order, and each one depends on the ones before it. Transactions
        /// need _part. Trace data needs _part and _transaction. Features look up alignments by
        /// name, and tolerances look up features and alignments by name. The first step that fails
        /// or is cancelled stops the rest. Each step submits its own changes, so rows written by
        /// earlier steps stay in the database.
        /// </summary>
        public override void Import()
        {
            try
            {
                // The base import runs before the tables are locked; when the lock cannot be
                // obtained nothing is written by this class.
                base.Import();
                if (!this.DB.LockAllTables("Import Tool"))
                {
                    return;
                }

                // Each step returns false on error or when its progress state ends as anything but
                // Finished, and that stops every later step.
                if (!this.Import_Parts())
                {
                    return;
                }
                if (!this.Import_Transactions())
                {
                    return;
                }
                if (!this.Import_TraceValues())
                {
                    return;
                }
                if (!this.Import_Alignments())
                {
                    return;
                }
                if (!this.Import_Feats())
                {
                    return;
                }
                if (!this.Import_Tols())
                {
                    return;
                }

                // The log entry is written only when all six steps returned true.
                this.DB.AddLog(string.Format("Import Data : {0}", this.Title));
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns and the case
                // where LockAllTables returned false.
                this.DB.UnlockAllTables();
            }
        }

        #region Public Properties
        #region Overrides StatementObject
        /// <summary>
        /// Returns the stored list itself rather than a copy; it is empty until EndLoadFrom has
        /// run.
        /// </summary>
        public List<LineObjectDMO> PairedStatements
        {
            get
            {
                return this._pairedStatements;
            }
        }
        /// <summary>
        /// Built fresh from LineObjects on every read: Feature statements in Actual mode, whether
        /// or not they are selected. Import_Feats applies the same filter plus IsSelected.
        /// </summary>
        public List<LineObjectDMO> Feats
        {
            get
            {
                IEnumerable<LineObjectDMO> feats = this.LineObjects.Where(p => p is LineObjectDMO && (p as LineObjectDMO).StatementType == LineObjectDMO.DMOStatementTypes.Feature && (p as LineObjectDMO).StatementMode == LineObjectDMO.DMOStatementModes.Actual).Select(p => p as LineObjectDMO);
                return feats.ToList();
            }
        }
        /// <summary>
        /// Built fresh on every read: Tolerance statements in Actual mode, selected or not.
        /// Import_Tols adds the IsSelected filter.
        /// </summary>
        public List<LineObjectDMO> Tols
        {
            get
            {
                IEnumerable<LineObjectDMO> tols = this.LineObjects.Where(p => p is LineObjectDMO && (p as LineObjectDMO).StatementType == LineObjectDMO.DMOStatementTypes.Tolerance && (p as LineObjectDMO).StatementMode == LineObjectDMO.DMOStatementModes.Actual).Select(p => p as LineObjectDMO);
                return tols.ToList();
            }
        }
        #endregion

        #region Import
        /// <summary>
        /// Besides the mode and its three boolean views, the setter also signals the three
        /// dependent values, because their getters return null outside their own mode and so change
        /// whenever the mode does.
        /// </summary>
        public RetrievePartModes RetrievePartMode
        {
            get
            {
                return this._retrievePartMode;
            }
            set
            {
                if (this._retrievePartMode != value)
                {
                    this._retrievePartMode = value;
                    this.SendPropertyChanged("RetrievePartMode");
                    this.SendPropertyChanged("RetrievePartModeIsExisting");
                    this.SendPropertyChanged("RetrievePartModeIsNew");
                    this.SendPropertyChanged("RetrievePartModeIsFromStatement");

                    this.SendPropertyChanged("RetrievePart");
                    this.SendPropertyChanged("RetrievePartName");
                    this.SendPropertyChanged("PartOutfilObject");
                }
            }
        }
        /// <summary>
        /// The setter ignores the value given: assigning false still switches the mode to Existing.
        /// The same holds for the other five boolean mode properties.
        /// </summary>
        public bool RetrievePartModeIsExisting
        {
            get
            {
                return this.RetrievePartMode == RetrievePartModes.Existing;
            }
            set
            {
                this.RetrievePartMode = RetrievePartModes.Existing;
            }


        }
        public bool RetrievePartModeIsNew
        {
            get
            {
                return this.RetrievePartMode == RetrievePartModes.New;
            }
            set
            {
                this.RetrievePartMode = RetrievePartModes.New;
            }


        }
        public bool RetrievePartModeIsFromStatement
        {
            get
            {
                return this.RetrievePartMode == RetrievePartModes.FromStatement;
            }
            set
            {
                this.RetrievePartMode = RetrievePartModes.FromStatement;
            }


        }
        /// <summary>
        /// Outside Existing mode the getter returns null but keeps the stored part, so switching
        /// back to Existing brings the earlier choice back. The setter stores a value in any mode.
        /// </summary>
        public Part RetrievePart
        {
            get
            {
                if (this.RetrievePartMode != RetrievePartModes.Existing)
                {
                    return null;
                }

                return this._retrievePart;
            }
            set
            {
                if (this._retrievePart != value)
                {
                    this._retrievePart = value;
                    this.SendPropertyChanged("RetrievePart");
                }
            }
        }
        /// <summary>
        /// Visible only in New mode; the stored name survives changes of mode in the same way as
        /// RetrievePart.
        /// </summary>
        public string RetrievePartName
        {
            get
            {
                if (this.RetrievePartMode != RetrievePartModes.New)
                {
                    return null;
                }

                return this._retrievePartName;
            }
            set
            {
                if (this._retrievePartName != value)
                {
                    this._retrievePartName = value;
                    this.SendPropertyChanged("RetrievePartName");
                }
            }
        }
        /// <summary>
        /// The statement whose trace value names the part; visible only in FromStatement mode.
        /// </summary>
        public LineObjectDMO PartOutfilObject
        {
            get
            {
                if (this.RetrievePartMode != RetrievePartModes.FromStatement)
                {
                    return null;
                }

                return this._partOutfilObject;
            }
            set
            {
                if (this._partOutfilObject != value)
                {
                    this._partOutfilObject = value;

                    this.SendPropertyChanged("PartOutfilObject");
                }
            }
        }

        /// <summary>
        /// As with the part mode, the three statement properties are also signalled because their
        /// getters depend on the mode.
        /// </summary>
        public RetrieveTransactionModes RetrieveTransactionMode
        {
            get
            {
                return this._retrieveTransactionMode;
            }
            set
            {
                if (this._retrieveTransactionMode != value)
                {
                    this._retrieveTransactionMode = value;
                    this.SendPropertyChanged("RetrieveTransactionMode");
                    this.SendPropertyChanged("RetrieveTransactionModeIsNew");
                    this.SendPropertyChanged("RetrieveTransactionModeIsFromOneStatement");
                    this.SendPropertyChanged("RetrieveTransactionModeIsFromTwoStatement");

                    this.SendPropertyChanged("TransactionOutfilObject");
                    this.SendPropertyChanged("TransactionDateOutfilObject");
                    this.SendPropertyChanged("TransactionTimeOutfilObject");
                }
            }
        }
        public bool RetrieveTransactionModeIsNew
        {
            get
            {
                return this.RetrieveTransactionMode == RetrieveTransactionModes.New;
            }
            set
            {
                this.RetrieveTransactionMode = RetrieveTransactionModes.New;
            }


        }
        public bool RetrieveTransactionModeIsFromOneStatement
        {
            get
            {
                return this.RetrieveTransactionMode == RetrieveTransactionModes.FromOneStatement;
            }
            set
            {
                this.RetrieveTransactionMode = RetrieveTransactionModes.FromOneStatement;
            }


        }
        public bool RetrieveTransactionModeIsFromTwoStatement
        {
            get
            {
                return this.RetrieveTransactionMode == RetrieveTransactionModes.FromTwoStatement;
            }
            set
            {
                this.RetrieveTransactionMode = RetrieveTransactionModes.FromTwoStatement;
            }


        }
        /// <summary>
        /// The statement holding a full date and time; returns null unless the mode is
        /// FromOneStatement.
        /// </summary>
        public LineObjectDMO TransactionOutfilObject
        {
            get
            {
                if (this.RetrieveTransactionMode != RetrieveTransactionModes.FromOneStatement)
                {
                    return null;
                }

                return this._transactionOutfilObject;
            }
            set
            {
                if (this._transactionOutfilObject != value)
                {
                    this._transactionOutfilObject = value;

                    this.SendPropertyChanged("TransactionOutfilObject");
                }
            }
        }
        /// <summary>
        /// Date half of a two-statement transaction; returns null unless the mode is
        /// FromTwoStatement.
        /// </summary>
        public LineObjectDMO TransactionDateOutfilObject
        {
            get
            {
                if (this.RetrieveTransactionMode != RetrieveTransactionModes.FromTwoStatement)
                {
                    return null;
                }

                return this._transactionDateOutfilObject;
            }
            set
            {
                if (this._transactionDateOutfilObject != value)
                {
                    this._transactionDateOutfilObject = value;

                    this.SendPropertyChanged("TransactionDateOutfilObject");
                }
            }
        }
        /// <summary>
        /// Time half of a two-statement transaction; returns null outside FromTwoStatement mode.
        /// </summary>
        public LineObjectDMO TransactionTimeOutfilObject
        {
            get
            {
                if (this.RetrieveTransactionMode != RetrieveTransactionModes.FromTwoStatement)
                {
                    return null;
                }

                return this._transactionTimeOutfilObject;
            }
            set
            {
                if (this._transactionTimeOutfilObject != value)
                {
                    this._transactionTimeOutfilObject = value;


                    this.SendPropertyChanged("TransactionTimeOutfilObject");
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this one raises a change notice even when the value is the
        /// same.
        /// </summary>
        public DateTime TransactionDateTime
        {
            get
            {
                return this._transactionDateTime;
            }
            set
            {
                this._transactionDateTime = value;

                this.SendPropertyChanged("TransactionDateTime");
            }
        }
        /// <summary>
        /// Arrays are compared by reference, so assigning a new array that holds the same
        /// characters still counts as a change and raises the notice.
        /// </summary>
        public char[] SeparatorForVariableName
        {
            get
            {
                return this._separatorForVariableName;
            }
            set
            {
                if (this._separatorForVariableName != value)
                {
                    this._separatorForVariableName = value;
                    this.SendPropertyChanged("SeparatorForVariableName");
                }
            }
        }
        #endregion
        #endregion


        #region Private Method
        /// <summary>
        /// Sets _part, which every later step writes to. New and FromStatement reuse a non-deleted
        /// part with the wanted name or create one; Existing takes the chosen part. The result is
        /// true only when the progress state is Finished after the end event, so the outcome is
        /// whatever state that event leaves.
        /// </summary>
        private bool Import_Parts()
        {
            ImpEventArgs impArgs = new ImpEventArgs()
            {
                Description = "Import Parts",
                Max = 2,
                Current = 0,
            };
            this.FireBeginImportingEvent(impArgs);

            try
            {
                // A missing name is checked again here, because Import can run without the step 3
                // validation.
                if (this.RetrievePartMode == RetrievePartModes.New)
                {
                    if (String.IsNullOrEmpty(this.RetrievePartName))
                    {
                        throw new Exception("Part Name has not been specified.");
                    }

                    // The lookup and the construction run through Invoke, while the insert and the
                    // submit go through this.DB.
                    this.Invoke(new Action(() =>
                    {
                        this._part = DataPageDataContext.Current.Parts.FirstOrDefault(p => !p.Part_Deleted && p.Part_Name == this.RetrievePartName);
                    }), new object[0]);
                    if (this._part == null)
                    {
                        this.Invoke(new Action(() =>
                        {
                            this._part = new Part();
                        }), new object[0]);

                        this._part.Part_Name = this.RetrievePartName;
                        this._part.Description = null;
                        this.DB.Parts.InsertOnSubmit(this._part);
                        // The new part is submitted at once, so its row exists in the database
                        // before the transaction step links to it.
                        this.DB.SubmitChanges();
                    }
                }
                else if (this.RetrievePartMode == RetrievePartModes.Existing)
                {
                    if (this.RetrievePart == null)
                    {
                        throw new Exception("Part has not been specified.");
                    }

                    // The chosen part is used as it is, with no check on Part_Deleted.
                    this._part = this.RetrievePart;
                }
                else if (this.RetrievePartMode == RetrievePartModes.FromStatement)
                {
                    if (this.PartOutfilObject == null)
                    {
                        throw new Exception("Part Statement has not been specified.");
                    }

                    this.Invoke(new Action(() =>
                    {
                        // The part is named by the statement's trace value: a statement whose
                        // value is "A12" selects or creates the part "A12".
                        this._part = DataPageDataContext.Current.Parts.FirstOrDefault(p => !p.Part_Deleted && p.Part_Name == this.PartOutfilObject.DMOTraceValue);
                    }), new object[0]);
                    if (this._part == null)
                    {
                        this.Invoke(new Action(() =>
                        {
                            this._part = new Part();
                        }), new object[0]);

                        this._part.Part_Name = this.PartOutfilObject.DMOTraceValue;
                        this._part.Description = null;
                        this.DB.Parts.InsertOnSubmit(this._part);
                        this.DB.SubmitChanges();
                    }
                }

                // Max is 2 and only one unit is added, so the progress never reaches Max inside
                // this step.
                impArgs.Current += 1;
                this.FireImportingEvent(impArgs);

                this.FireEndImportingEvent(impArgs, false);
                return impArgs.State == ImpEventStates.Finished;
            }
            catch (Exception ex)
            {
                // Any failure is reported, the state is set to Error and the end event is raised,
                // and false stops Import.
                ExceptionHandler.ThrowException(ex);

                impArgs.State = ImpEventStates.Error;
                this.FireEndImportingEvent(impArgs, false);
                return false;
            }
        }
        /// <summary>
        /// Always inserts a new Transaction for _part; earlier transactions are never reused. The
        /// date comes from TransactionDateTime in New mode, or from parsing the chosen statement or
        /// statements, and the row is submitted at once.
        /// </summary>
        private bool Import_Transactions()
        {
            ImpEventArgs impArgs = new ImpEventArgs()
            {
                Description = "Import Transactions",
                Max = 2,
                Current = 0,
            };
            this.FireBeginImportingEvent(impArgs);

            try
            {
                // Starts from the stored value; the two statement modes replace it.
                DateTime transactionDateTime = this.TransactionDateTime;
                if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromOneStatement)
                {
                    if (this.TransactionOutfilObject == null)
                    {
                        throw new Exception("Transaction Statement has not been specified.");
                    }

                    // TryParse uses the current culture, so the same text can be accepted on one
                    // machine and refused on another.
                    if (!DateTime.TryParse(this.TransactionOutfilObject.DMOTraceValue, out transactionDateTime))
                    {
                        throw new Exception(string.Format("Transaction Statement \"{0}\" dose not contain a valid datetime format.", this.TransactionOutfilObject.Text));
                    }
                }
                else if (this.RetrieveTransactionMode == RetrieveTransactionModes.FromTwoStatement)
                {
                    if (this.TransactionDateOutfilObject == null || this.TransactionTimeOutfilObject == null)
                    {
                        throw new Exception("Transaction Date or Time Statement has not been specified.");
                    }

                    DateTime dateTimeDate;
                    if (!DateTime.TryParse(this.TransactionDateOutfilObject.DMOTraceValue, out dateTimeDate))
                    {
                        throw new Exception(string.Format("Transaction Statement \"{0}\" dose not contain a valid date format.", this.TransactionDateOutfilObject.Text));
                    }
                    DateTime dateTimeTime;
                    if (!DateTime.TryParse(this.TransactionTimeOutfilObject.DMOTraceValue, out dateTimeTime))
                    {
                        throw new Exception(string.Format("Transaction Statement \"{0}\" dose not contain a valid time format.", this.TransactionTimeOutfilObject.Text));
                    }

                    // Joins the two values: if the date statement parses to day D at midnight and
                    // the time statement "10:30" parses to today at 10:30, .Date keeps day D and
                    // TimeOfDay keeps 10:30, giving D at 10:30.
                    transactionDateTime = dateTimeDate.Date + dateTimeTime.TimeOfDay;
                }

                this._transaction = new Transaction();
                this._transaction.Part = this._part;
                this._transaction.Transaction_Date = transactionDateTime;
                this.DB.Transactions.InsertOnSubmit(this._transaction);
                // Submitted before the trace step, which attaches rows to this transaction.
                this.DB.SubmitChanges();

                // The new transaction is also added to the base class's TransactionImported list.
                this.TransactionImported.Add(this._transaction);

                impArgs.Current += 1;
                this.FireImportingEvent(impArgs);

                this.FireEndImportingEvent(impArgs, false);
                return impArgs.State == ImpEventStates.Finished;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);

                impArgs.State = ImpEventStates.Error;
                this.FireEndImportingEvent(impArgs, false);
                return false;
            }
        }
        /// <summary>
        /// For each Trace or Comment line, finds or adds a trace name and a trace value on the part
        /// and links the pair to the new transaction. All inserts wait for the single SubmitChanges
        /// after the loop, so rows built before a cancel are still written.
        /// </summary>
        private bool Import_TraceValues()
        {
            #region Data Preparing
            // Comment lines are imported like trace lines. Cast requires every line object to be a
            // LineObjectDMO.
            IEnumerable<LineObjectDMO> traceValues = this.LineObjects.Cast<LineObjectDMO>().Where(p => p.StatementType == LineObjectDMO.DMOStatementTypes.Trace || p.StatementType == LineObjectDMO.DMOStatementTypes.Comment);
            #endregion

            ImpEventArgs impArgs = new ImpEventArgs()
            {
                Description = "Import Traces and Values",
                Max = traceValues.Count() + 1,
                Current = 0,
            };
            this.FireBeginImportingEvent(impArgs);

            try
            {
                foreach (LineObjectDMO lo in traceValues)
                {
                    // The statements used for the part name or the transaction date are not stored
                    // as trace data. Their getters return null outside their modes, so only
                    // statements of the active modes are skipped.
                    if (lo == this.PartOutfilObject || lo == this.TransactionOutfilObject || lo == this.TransactionDateOutfilObject || lo == this.TransactionTimeOutfilObject)
                    {
                        continue;
                    }


                    // Names are matched on the part, so the same trace name in later imports
                    // reuses one row; CommandIndex is set only when the row is created.
                    Part_Trace_Name pttn = this._part.Part_Trace_Names.FirstOrDefault(p => p.Trace_Name == lo.DMOTraceName);
                    if (pttn == null)
                    {
                        pttn = new Part_Trace_Name();
                        pttn.Part = this._part;
                        pttn.Trace_Name = lo.DMOTraceName;
                        pttn.CommandIndex = lo.Index;
                        this.DB.Part_Trace_Names.InsertOnSubmit(pttn);
                    }

                    // Values are matched on the part by value alone, not by name, so two traces
                    // with equal values share one Trace_Value row.
                    Trace_Value tv = this._part.Trace_Values.FirstOrDefault(p => p.Trace_Value1 == lo.DMOTraceValue);
                    if (tv == null)
                    {
                        tv = new Trace_Value();
                        tv.Part = this._part;
                        tv.Trace_Value1 = lo.DMOTraceValue;
                        this.DB.Trace_Values.InsertOnSubmit(tv);
                    }

                    // The link is keyed on the name row and the value row together, so a duplicate
                    // name and value pair is linked only once.
                    Transaction_Trace_Data ttd = this._transaction.Transaction_Trace_Datas.Where(p => p.Part_Trace_Name == pttn && p.Trace_Value == tv).FirstOrDefault();
                    if (ttd == null)
                    {
                        ttd = new Transaction_Trace_Data();
                        ttd.Transaction = this._transaction;
                        ttd.Part_Trace_Name = pttn;
                        ttd.Trace_Value = tv;
                        this.DB.Transaction_Trace_Datas.InsertOnSubmit(ttd);
                    }

                    impArgs.Current += 1;
                    this.FireImportingEvent(impArgs);
                    // Any state other than Running after the progress event stops the loop; the
                    // rows already built are still submitted below.
                    if (impArgs.State != ImpEventStates.Running)
                    {
                        break;
                    }
                }

                this.DB.SubmitChanges();

                this.FireEndImportingEvent(impArgs, false);
                return impArgs.State == ImpEventStates.Finished;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);

                impArgs.State = ImpEventStates.Error;
                this.FireEndImportingEvent(impArgs, true);
                return false;
            }
        }
        /// <summary>
        /// Adds each Alignment line to the part by Alignment_Name. Only a new alignment gets a
        /// Transform; an existing alignment keeps its stored transform even when the file holds
        /// other values. Runs before features and tolerances, which look alignments up by name.
        /// </summary>
        private bool Import_Alignments()
        {
            #region Data Preparing
            IEnumerable<LineObjectDMO> alignments = this.LineObjects.Cast<LineObjectDMO>().Where(p => p.StatementType == LineObjectDMO.DMOStatementTypes.Alignment);
            #endregion

            ImpEventArgs impArgs = new ImpEventArgs()
            {
                Description = "Import Alignments",
                Max = alignments.Count() + 1,
                Current = 0,
            };
            this.FireBeginImportingEvent(impArgs);


            Part_Alignment part_Alignment;
            Transform transform;

            try
            {
                foreach (LineObjectDMO lo in alignments)
                {
                    part_Alignment = this._part.Part_Alignments.FirstOrDefault(p => p.Name == lo.ValuePairs["Alignment_Name"].ToString());
                    if (part_Alignment == null)
                    {
                        part_Alignment = new Part_Alignment();
                        part_Alignment.Part = this._part;
                        part_Alignment.Name = lo.ValuePairs["Alignment_Name"].ToString();
                        part_Alignment.CommandIndex = lo.Index;
                        this.DB.Part_Alignments.InsertOnSubmit(part_Alignment);

                        transform = new Transform();
                        // Row 0 holds the offset X, Y, Z and rows 1 to 3 hold the I, J, K of the
                        // primary, secondary and tertiary axes.
                        transform.Data00 = (double)lo.ValuePairs["Offset.X"];
                        transform.Data01 = (double)lo.ValuePairs["Offset.Y"];
                        transform.Data02 = (double)lo.ValuePairs["Offset.Z"];
                        transform.Data10 = (double)lo.ValuePairs["PrimaryAxis.I"];
                        transform.Data11 = (double)lo.ValuePairs["PrimaryAxis.J"];
                        transform.Data12 = (double)lo.ValuePairs["PrimaryAxis.K"];
                        transform.Data20 = (double)lo.ValuePairs["SecondaryAxis.I"];
                        transform.Data21 = (double)lo.ValuePairs["SecondaryAxis.J"];
                        transform.Data22 = (double)lo.ValuePairs["SecondaryAxis.K"];
                        transform.Data30 = (double)lo.ValuePairs["TertiaryAxis.I"];
                        transform.Data31 = (double)lo.ValuePairs["TertiaryAxis.J"];
                        transform.Data32 = (double)lo.ValuePairs["TertiaryAxis.K"];
                        this.DB.Transforms.InsertOnSubmit(transform);

                        // The transform is inserted and attached in the same pass, and both wait
                        // for the SubmitChanges after the loop.
                        part_Alignment.Transform1 = transform;
                    }

                    impArgs.Current += 1;
                    this.FireImportingEvent(impArgs);
                    if (impArgs.State != ImpEventStates.Running)
                    {
                        break;
                    }
                }

                this.DB.SubmitChanges();

                this.FireEndImportingEvent(impArgs, false);
                return impArgs.State == ImpEventStates.Finished;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);

                impArgs.State = ImpEventStates.Error;
                this.FireEndImportingEvent(impArgs, true);
                return false;
            }
        }
        /// <summary>
        /// Imports selected Feature lines in Actual mode. Each feature is found by name on the part
        /// or created, is given an extension row if it has none, is linked to the nearest alignment
        /// before it, and gets its geometry from its nominal line when one is linked.
        /// </summary>
        private bool Import_Feats()
        {
            #region Data Preparing
            IEnumerable<LineObjectDMO> feats = this.LineObjects.Cast<LineObjectDMO>().Where(p => p.IsSelected && p.StatementType == LineObjectDMO.DMOStatementTypes.Feature && p.StatementMode == LineObjectDMO.DMOStatementModes.Actual);
            #endregion

            ImpEventArgs impArgs = new ImpEventArgs()
            {
                Description = "Import Features",
                Max = feats.Count() + 1,
                Current = 0,
            };
            this.FireBeginImportingEvent(impArgs);


            Part_Feature pf;
            LineObjectDMO nfLO;

            try
            {
                foreach (LineObjectDMO lo in feats)
                {
                    // A line without Feature_Type is skipped and adds nothing to the progress
                    // count.
                    if (!lo.ValuePairs.ContainsKey("Feature_Type"))
                    {
                        continue;
                    }

                    #region Import Feat
                    #region Assemble feature
                    // Feature_Type and CommandIndex are set only when the feature is created; an
                    // existing feature keeps its type.
                    pf = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == lo.ValuePairs["Feature_Name"].ToString());
                    if (pf == null)
                    {
                        pf = new Part_Feature();
                        pf.Part = this._part;
                        pf.Feature_Type = (int)lo.ValuePairs["Feature_Type"];
                        pf.Feature_Name = lo.ValuePairs["Feature_Name"].ToString();
                        pf.CommandIndex = lo.Index;
                        this.DB.Part_Features.InsertOnSubmit(pf);
                    }
                    if (pf.Part_Feature_Ext == null)
                    {
                        pf.Part_Feature_Ext = new Part_Feature_Ext();
                        this.DB.Part_Feature_Exts.InsertOnSubmit(pf.Part_Feature_Ext);
                    }

                    // Takes the last Alignment line whose Index is lower than this line's: with
                    // alignments at 3 and 10 and the feature at 12, the one at 10 is used. With
                    // none before, the existing link is left as it is; a name with no match among
                    // the part's alignments sets it to null.
                    var loAlignment = this.LineObjects.Cast<LineObjectDMO>().Where(p => p.Index < lo.Index && p.StatementType == LineObjectDMO.DMOStatementTypes.Alignment).LastOrDefault();
                    if (loAlignment != null)
                    {
                        pf.Part_Feature_Ext.Part_Alignment = this._part.Part_Alignments.FirstOrDefault(p => p.Name == loAlignment.ValuePairs["Alignment_Name"].ToString());
                    }


                    // Geometry is taken from the nominal line when one is linked, otherwise from
                    // the actual line.
                    nfLO = lo.NominalLineObject != null ? lo.NominalLineObject : lo;

                    // Each group is written only when all three of its keys are present: a line
                    // with XAXIS and YAXIS but no ZAXIS leaves the centroid unchanged.
                    if (nfLO.ValuePairs.ContainsKey("XAXIS") && nfLO.ValuePairs.ContainsKey("YAXIS") && nfLO.ValuePairs.ContainsKey("ZAXIS"))
                    {
                        this.UpdateFeatureCentroid(pf, (double)nfLO.ValuePairs["XAXIS"], (double)nfLO.ValuePairs["YAXIS"], (double)nfLO.ValuePairs["ZAXIS"]);
                    }
                    if (nfLO.ValuePairs.ContainsKey("StartPointXAXIS") && nfLO.ValuePairs.ContainsKey("StartPointYAXIS") && nfLO.ValuePairs.ContainsKey("StartPointZAXIS"))
                    {
                        this.UpdateFeatureStartPoint(pf, (double)nfLO.ValuePairs["StartPointXAXIS"], (double)nfLO.ValuePairs["StartPointYAXIS"], (double)nfLO.ValuePairs["StartPointZAXIS"]);
                    }
                    if (nfLO.ValuePairs.ContainsKey("EndPointXAXIS") && nfLO.ValuePairs.ContainsKey("EndPointYAXIS") && nfLO.ValuePairs.ContainsKey("EndPointZAXIS"))
                    {
                        this.UpdateFeatureEndPoint(pf, (double)nfLO.ValuePairs["EndPointXAXIS"], (double)nfLO.ValuePairs["EndPointYAXIS"], (double)nfLO.ValuePairs["EndPointZAXIS"]);
                    }
                    if (nfLO.ValuePairs.ContainsKey("I") && nfLO.ValuePairs.ContainsKey("J") && nfLO.ValuePairs.ContainsKey("K"))
                    {
                        this.UpdateFeatureVector(pf, (double)nfLO.ValuePairs["I"], (double)nfLO.ValuePairs["J"], (double)nfLO.ValuePairs["K"]);
                    }
                    #endregion
                    #endregion

                    impArgs.Current += 1;
                    this.FireImportingEvent(impArgs);
                    if (impArgs.State != ImpEventStates.Running)
                    {
                        break;
                    }
                }

                // One submit covers all features, extensions, points and vectors of this step.
                this.DB.SubmitChanges();

                this.FireEndImportingEvent(impArgs, false);
                return impArgs.State == ImpEventStates.Finished;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);

                impArgs.State = ImpEventStates.Error;
                this.FireEndImportingEvent(impArgs, true);
                return false;
            }
        }
        /// <summary>
        /// Reuses the Point3D returned by DB.GetPoint3D for these coordinates and creates a new one
        /// only when it returns null, so several features can share one point row.
        /// </summary>
        private void UpdateFeatureCentroid(Part_Feature feature, double x, double y, double z)
        {
            feature.Part_Feature_Ext.Point3D = this.DB.GetPoint3D(x, y, z);
            if (feature.Part_Feature_Ext.Point3D == null)
            {
                feature.Part_Feature_Ext.Point3D = new Point3D();
                this.DB.Point3Ds.InsertOnSubmit(feature.Part_Feature_Ext.Point3D);

                feature.Part_Feature_Ext.Point3D.X = x;
                feature.Part_Feature_Ext.Point3D.Y = y;
                feature.Part_Feature_Ext.Point3D.Z = z;
            }
        }
        /// <summary>
        /// The start point is stored in Point3D2.
        /// </summary>
        private void UpdateFeatureStartPoint(Part_Feature feature, double x, double y, double z)
        {
            feature.Part_Feature_Ext.Point3D2 = this.DB.GetPoint3D(x, y, z);
            if (feature.Part_Feature_Ext.Point3D2 == null)
            {
                feature.Part_Feature_Ext.Point3D2 = new Point3D();
                this.DB.Point3Ds.InsertOnSubmit(feature.Part_Feature_Ext.Point3D2);

                feature.Part_Feature_Ext.Point3D2.X = x;
                feature.Part_Feature_Ext.Point3D2.Y = y;
                feature.Part_Feature_Ext.Point3D2.Z = z;
            }
        }
        /// <summary>
        /// The end point is stored in Point3D1.
        /// </summary>
        private void UpdateFeatureEndPoint(Part_Feature feature, double x, double y, double z)
        {
            feature.Part_Feature_Ext.Point3D1 = this.DB.GetPoint3D(x, y, z);
            if (feature.Part_Feature_Ext.Point3D1 == null)
            {
                feature.Part_Feature_Ext.Point3D1 = new Point3D();
                this.DB.Point3Ds.InsertOnSubmit(feature.Part_Feature_Ext.Point3D1);

                feature.Part_Feature_Ext.Point3D1.X = x;
                feature.Part_Feature_Ext.Point3D1.Y = y;
                feature.Part_Feature_Ext.Point3D1.Z = z;
            }
        }
        private void UpdateFeatureVector(Part_Feature feature, double i, double j, double k)
        {
            // Vectors are matched by exact double equality on I, J and K, so a vector that differs
            // in the last digit gets a row of its own.
            feature.Part_Feature_Ext.Vector3D = this.DB.Vector3Ds.FirstOrDefault(p => p.I == i && p.J == j && p.K == k);
            if (feature.Part_Feature_Ext.Vector3D == null)
            {
                feature.Part_Feature_Ext.Vector3D = new Vector3D();
                this.DB.Vector3Ds.InsertOnSubmit(feature.Part_Feature_Ext.Vector3D);

                feature.Part_Feature_Ext.Vector3D.I = i;
                feature.Part_Feature_Ext.Vector3D.J = j;
                feature.Part_Feature_Ext.Vector3D.K = k;
            }
        }

        /// <summary>
        /// Imports selected Tolerance lines in Actual mode. Each finds or creates a dimension by
        /// name, its extension, links to the nearest alignment and up to four reference features,
        /// then a variable with its nominal and one data value for this transaction. Features are
        /// found by name, which is why Import_Feats runs first.
        /// </summary>
        private bool Import_Tols()
        {
            #region Data Preparing
            IEnumerable<LineObjectDMO> tols = this.LineObjects.Cast<LineObjectDMO>().Where(p => p.IsSelected && p.StatementType == LineObjectDMO.DMOStatementTypes.Tolerance && p.StatementMode == LineObjectDMO.DMOStatementModes.Actual);
            #endregion

            ImpEventArgs impArgs = new ImpEventArgs()
            {
                Description = "Import Tolerances",
                Max = tols.Count() + 1,
                Current = 0,
            };
            this.FireBeginImportingEvent(impArgs);


            Part_Dim_Feat pdf;
            Variable_Nominal vn;
            Transaction_Data td;

            try
            {
                foreach (LineObjectDMO lo in tols)
                {
                    #region Import Tol
                    pdf = this._part.Part_Dim_Feats.FirstOrDefault(p => p.Dimension_Name == lo.ValuePairs["Dimension_Name"].ToString());
                    if (pdf == null)
                    {
                        pdf = new Part_Dim_Feat();
                        pdf.Part = this._part;
                        pdf.Dimension_Name = lo.ValuePairs["Dimension_Name"].ToString();
                        pdf.CommandIndex = lo.Index;
                        // The dimension's Feature_Name comes from the first reference feature and
                        // is set only when the dimension is created.
                        if (lo.ReferenceFeature1LineObject != null)
                        {
                            pdf.Feature_Name = lo.ReferenceFeature1LineObject.ValuePairs["Feature_Name"].ToString();
                        }
                        this.DB.Part_Dim_Feats.InsertOnSubmit(pdf);
                    }
                    if (pdf.Part_Dim_Feat_Ext == null)
                    {
                        pdf.Part_Dim_Feat_Ext = new Part_Dim_Feat_Ext();
                        this.DB.Part_Dim_Feat_Exts.InsertOnSubmit(pdf.Part_Dim_Feat_Ext);
                    }
                    // The extension was just ensured above, so this block runs for every tolerance
                    // line.
                    if (pdf.Part_Dim_Feat_Ext != null)
                    {
                        var loAlignment = this.LineObjects.Cast<LineObjectDMO>().Where(p => p.Index < lo.Index && p.StatementType == LineObjectDMO.DMOStatementTypes.Alignment).LastOrDefault();
                        if (loAlignment != null)
                        {
                            pdf.Part_Dim_Feat_Ext.Part_Alignment = this._part.Part_Alignments.FirstOrDefault(p => p.Name == loAlignment.ValuePairs["Alignment_Name"].ToString());
                        }

                        // Reference features 1 to 4 go to Part_Feature, Part_Feature1,
                        // Part_Feature2 and Part_Feature3; each is replaced only when that
                        // reference exists, and a name with no match sets it to null.
                        if (lo.ReferenceFeature1LineObject != null)
                        {
                            pdf.Part_Dim_Feat_Ext.Part_Feature = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == lo.ReferenceFeature1LineObject.ValuePairs["Feature_Name"].ToString());
                        }
                        if (lo.ReferenceFeature2LineObject != null)
                        {
                            pdf.Part_Dim_Feat_Ext.Part_Feature1 = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == lo.ReferenceFeature2LineObject.ValuePairs["Feature_Name"].ToString());
                        }
                        if (lo.ReferenceFeature3LineObject != null)
                        {
                            pdf.Part_Dim_Feat_Ext.Part_Feature2 = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == lo.ReferenceFeature3LineObject.ValuePairs["Feature_Name"].ToString());
                        }
                        if (lo.ReferenceFeature4LineObject != null)
                        {
                            pdf.Part_Dim_Feat_Ext.Part_Feature3 = this._part.Part_Features.FirstOrDefault(p => p.Feature_Name == lo.ReferenceFeature4LineObject.ValuePairs["Feature_Name"].ToString());
                        }
                    }

                    // Variables are matched by name within the dimension. Nominal and tolerances
                    // are written only when the variable is created, so a later import with other
                    // nominals does not change them.
                    Variable var = pdf.Variables.Where(p => p.Variable_Name == lo.ValuePairs["Variable_Name"].ToString()).FirstOrDefault();
                    if (var == null)
                    {
                        var = new Variable();
                        var.Part_Dim_Feat = pdf;
                        var.Variable_Name = lo.ValuePairs["Variable_Name"].ToString();
                        var.Description = lo.Text;
                        this.DB.Variables.InsertOnSubmit(var);

                        // The nominal with a null Name is the one filled in from the nominal line.
                        vn = var.Variable_Nominals.Where(p => p.Name == null).FirstOrDefault();
                        if (vn == null)
                        {
                            vn = new Variable_Nominal();
                            vn.Variable = var;
                            this.DB.Variable_Nominals.InsertOnSubmit(vn);
                        }
                        if (lo.NominalLineObject != null)
                        {
                            if (lo.NominalLineObject.ValuePairs.ContainsKey("Nominal"))
                            {
                                vn.Nominal = (double)lo.NominalLineObject.ValuePairs["Nominal"];
                            }
                            if (lo.NominalLineObject.ValuePairs.ContainsKey("Lower_Tolerance"))
                            {
                                vn.Lower_Tolerance = (double)lo.NominalLineObject.ValuePairs["Lower_Tolerance"];
                                // The lower tolerance is stored as zero or negative: 0.05 becomes
                                // -0.05, while -0.05 stays as read. The upper tolerance is stored
                                // unchanged.
                                if (((double)vn.Lower_Tolerance) > 0)
                                {
                                    vn.Lower_Tolerance = vn.Lower_Tolerance * -1;
                                }
                            }
                            if (lo.NominalLineObject.ValuePairs.ContainsKey("Upper_Tolerance"))
                            {
                                vn.Upper_Tolerance = (double)lo.NominalLineObject.ValuePairs["Upper_Tolerance"];
                            }
                        }
                    }
                    // One data row per variable in this transaction; when a file repeats a
                    // variable, the first line wins.
                    td = this._transaction.Transaction_Datas.Where(p => p.Variable == var).FirstOrDefault();
                    if (td == null)
                    {
                        td = new Transaction_Data();
                        td.Transaction = this._transaction;
                        td.Variable = var;
                        // Actual is preferred. Otherwise the deviation is added to the nominal:
                        // nominal 10.0 and deviation 0.02 give 10.02. Without a nominal the bare
                        // deviation is stored, and with neither key Data_Value is left unset.
                        if (lo.ValuePairs.ContainsKey("Actual"))
                        {
                            td.Data_Value = (double)lo.ValuePairs["Actual"];
                        }
                        else if (lo.ValuePairs.ContainsKey("Deviation"))
                        {
                            if (lo.NominalLineObject != null && lo.NominalLineObject.ValuePairs.ContainsKey("Nominal"))
                            {
                                td.Data_Value = (double)lo.NominalLineObject.ValuePairs["Nominal"] + (double)lo.ValuePairs["Deviation"];
                            }
                            else
                            {
                                td.Data_Value = (double)lo.ValuePairs["Deviation"];
                            }
                        }
                        this.DB.Transaction_Datas.InsertOnSubmit(td);
                    }
                    #endregion

                    impArgs.Current += 1;
                    this.FireImportingEvent(impArgs);
                    if (impArgs.State != ImpEventStates.Running)
                    {
                        break;
                    }
                }

                // Like the other steps, rows built before a cancel are still submitted.
                this.DB.SubmitChanges();

                this.FireEndImportingEvent(impArgs, true);
                return impArgs.State == ImpEventStates.Finished;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);

                impArgs.State = ImpEventStates.Error;
                this.FireEndImportingEvent(impArgs, true);
                return false;
            }
        }
        #endregion


        #region Fields
        /// <summary>
        /// Stored part mode; the public getters return the part, name or statement only while their
        /// own mode is active.
        /// </summary>
        private RetrievePartModes _retrievePartMode;
        private Part _retrievePart;
        private string _retrievePartName;
        private LineObjectDMO _partOutfilObject;

        private RetrieveTransactionModes _retrieveTransactionMode;
        private LineObjectDMO _transactionOutfilObject;
        private LineObjectDMO _transactionDateOutfilObject;
        private LineObjectDMO _transactionTimeOutfilObject;
        /// <summary>
        /// Set when the importer is constructed and set again by ResetProperties in New transaction
        /// mode.
        /// </summary>
        private DateTime _transactionDateTime = DateTime.Now;

        /// <summary>
        /// Default separators are '_' and '.'.
        /// </summary>
        private char[] _separatorForVariableName = new char[] { '_', '.' };

        /// <summary>
        /// Set by Import_Parts and read by every later step, so the steps must run in Import's
        /// order.
        /// </summary>
        private Part _part;
        /// <summary>
        /// Created by Import_Transactions; the trace and tolerance steps attach their rows to it.
        /// </summary>
        private Transaction _transaction;
        /// <summary>
        /// Starts as an empty list, so PairedStatements is not null before the first load.
        /// </summary>
        private List<LineObjectDMO> _pairedStatements = new List<LineObjectDMO>();
        #endregion
    }
}
