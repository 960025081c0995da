/*
 * Base for text-file importers driven by an import wizard: it reads a file line by line into a
 * linked list of LineObject items, reports progress through three events, saves and loads its
 * settings as XML, and holds the database context used for importing. LoadFrom drives loading: it
 * resets state, opens the file with the chosen or auto-detected encoding, skips blank and comment
 * lines, joins continued lines, and asks CreateLineObject to turn each line into a LineObject.
 * EndLoadFrom then initializes each line and computes MaxColumns. The progress events share one
 * ImpEventArgs instance, so a handler can stop loading by changing its State. ValidateData starts
 * LoadFrom on a separate thread at wizard step 2, and ImportAtOnce reloads only when the file name
 * has changed before calling Import under a lock on DB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Threading;

namespace DBHandler
{
    /// <summary>
    /// Subclasses supply CreateLineObject, IsThisKindofFile and Import. Most property setters raise
    /// PropertyChanged so a bound dialog can follow changes.
    /// </summary>
    public class ImportDataBasic : INotifyPropertyChanged
    {
        /// <summary>
        /// The step count can later be changed only through the protected WizardSteps setter.
        /// </summary>
        public ImportDataBasic(int wizardSteps)
        {
            _wizardSteps = wizardSteps;
        }

        #region Event
        /// <summary>
        /// Returns null or a string shorter than length unchanged, otherwise its first length
        /// characters; for example ("abcdef", 3) gives "abc" and ("abc", 3) gives "abc".
        /// </summary>
        public static string LimitLength(string value, int length)
        {
            if (value == null || value.Length < length)
                return value;
            else
                return value.Substring(0, length);
        }
        /// <summary>
        /// A null dialog result counts as false, just like an explicit false.
        /// </summary>
        public static bool ShowImportDialog()
        {
            ImportDataDlg dlg = new ImportDataDlg();
            bool? res = DPApplication.ShowDialog(dlg);
            if (res == true)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Runs the delegate through MainDispatcher when one is set; otherwise it uses the calling
        /// thread's dispatcher, which Dispatcher.CurrentDispatcher creates if the thread has none.
        /// </summary>
        public Object Invoke(Delegate method, params object[] args)
        {
            if (MainDispatcher != null)
                return MainDispatcher.Invoke(method, args); // For WPF
            else
                return Dispatcher.CurrentDispatcher.Invoke(method, args); // For .net
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check lets the class raise changes safely when nothing is subscribed.
        /// </summary>
        protected void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public delegate void ImportDataEvent(object sender, ImpEventArgs e);

        /// <summary>
        /// Holds the arguments from the most recent Fire call; the parameterless overloads resend
        /// it and do nothing while it is null.
        /// </summary>
        ImpEventArgs _lastEventArgs;
        /// <summary>
        /// Each event keeps its handlers in a plain field with explicit add and remove, so
        /// ClearImportDataEvents can drop every handler by nulling the fields.
        /// </summary>
        private ImportDataEvent _beginImportingEvent;
        /// <summary>
        /// Raise when begin importing
        /// </summary>
        public event ImportDataEvent OnBeginImporting
        { add { _beginImportingEvent = (ImportDataEvent)Delegate.Combine(_beginImportingEvent, value); } remove { _beginImportingEvent = (ImportDataEvent)Delegate.Remove(_beginImportingEvent, value); } }

        private ImportDataEvent _importingEvent;
        /// <summary>
        /// Raise when importing
        /// </summary>
        public event ImportDataEvent OnImporting
        { add { _importingEvent = (ImportDataEvent)Delegate.Combine(_importingEvent, value); } remove { _importingEvent = (ImportDataEvent)Delegate.Remove(_importingEvent, value); } }

        private ImportDataEvent _endImporingEvent;
        /// <summary>
        /// Raise when end importing
        /// </summary>
        public event ImportDataEvent OnEndImporting
        { add { _endImporingEvent = (ImportDataEvent)Delegate.Combine(_endImporingEvent, value); } remove { _endImporingEvent = (ImportDataEvent)Delegate.Remove(_endImporingEvent, value); } }

        /// <summary>
        /// Only the handlers are cleared; _lastEventArgs is kept, so later parameterless Fire calls
        /// still have arguments to resend.
        /// </summary>
        public void ClearImportDataEvents()
        {
            _beginImportingEvent = null;
            _importingEvent = null;
            _endImporingEvent = null;
        }
        public void FireBeginImportingEvent()
        {
            if (_lastEventArgs != null)
                FireBeginImportingEvent(_lastEventArgs);
        }
        public void FireBeginImportingEvent(ImpEventArgs e)
        {
            _lastEventArgs = e;
            if (_beginImportingEvent != null) _beginImportingEvent(this, e);
        }
        public void FireImportingEvent()
        {
            if (_lastEventArgs != null)
                FireImportingEvent(_lastEventArgs);
        }
        public void FireImportingEvent(ImpEventArgs e)
        {
            _lastEventArgs = e;
            if (_importingEvent != null) _importingEvent(this, e);
        }
        public void FireEndImportingEvent(bool isLastStep)
        {
            if (_lastEventArgs != null)
                FireEndImportingEvent(_lastEventArgs, isLastStep);
        }
        public void FireEndImportingEvent(ImpEventArgs e)
        {
            FireEndImportingEvent(e, false);
        }
        /// <summary>
        /// Marks whether this is the last wizard step and changes a Running state to Finished
        /// before notifying. An Error state, or any state a handler set to cancel, passes through
        /// unchanged.
        /// </summary>
        public void FireEndImportingEvent(ImpEventArgs e, bool isLastStep)
        {
            _lastEventArgs = e;
            e.IsLast = isLastStep;
            if (e.State == ImpEventStates.Running)
                e.State = ImpEventStates.Finished;
            if (_endImporingEvent != null) _endImporingEvent(this, e);
        }
        #endregion

        /// <summary>
        /// Number of wizard steps this importer needs, as given to the constructor.
        /// </summary>
        int _wizardSteps;
        /// <summary>
        /// How much steps to Import
        /// </summary>
        public int WizardSteps
        {
            get { return _wizardSteps; }
            protected set { _wizardSteps = value; }
        }
        XElement _propertiesElement;
        /// <summary>
        /// All properties Elements
        /// </summary>
        public XElement PropertiesElement
        {
            get { return _propertiesElement; }
            set { _propertiesElement = value; }
        }
        List<Transaction> _transactionImported = new List<Transaction>();
        /// <summary>
        /// What transaction has been imported
        /// </summary>
        public List<Transaction> TransactionImported
        {
            get { return _transactionImported; }
        }
        int _maxColumns;
        /// <summary>
        /// MaxColumn in file
        /// </summary>
        public int MaxColumns
        {
            get { return _maxColumns; }
            protected set { _maxColumns = value; }
        }
        /// <summary>
        /// Counts the loaded lines, or gives 0 if a subclass sets LineObjects to null.
        /// </summary>
        public int MaxRows
        {
            get
            {
                if (LineObjects == null) return 0;
                return LineObjects.Count();
            }
        }
        /// <summary>
        /// LoadFrom fills this in file order. Each item's Index equals its position, and Prev and
        /// Next link it to its neighbours.
        /// </summary>
        List<LineObject> _lineObjects = new List<LineObject>();
        public List<LineObject> LineObjects
        {
            get { return _lineObjects; }
            protected set { _lineObjects = value; }
        }
        string _commentFlag;
        /// <summary>
        /// Comment flag in line
        /// </summary>
        public string CommentFlag
        {
            get { return _commentFlag; }
            set { _commentFlag = value; }
        }
        public enum WordSplitModes
        {
            /// <summary>
            /// No need word split
            /// </summary>
            None,
            /// <summary>
            /// Split by char user setted
            /// </summary>
            Char,
            /// <summary>
            /// Split to fixed words count
            /// </summary>
            FixedCount
        }
        WordSplitModes _wordSplitMode = WordSplitModes.Char;
        /// <summary>
        /// Word split mode
        /// </summary>
        public WordSplitModes WordSplitMode
        {
            get { return _wordSplitMode; }
            set { _wordSplitMode = value; }
        }
        /// <summary>
        /// By default a single space separates words.
        /// </summary>
        char[] _separators = new char[] { ' ', };
        /// <summary>
        /// Separator chars
        /// </summary>
        public char[] Separators
        {
            get { return _separators; }
            set { _separators = value; }
        }
        int[] _columnFixedCounts;
        /// <summary>
        /// If WordSplitMode is FixedCount, use this to split word
        /// </summary>
        public int[] ColumnFixedCounts
        {
            get { return _columnFixedCounts; }
            set { _columnFixedCounts = value; }
        }
        /// <summary>
        /// LoadFrom itself reads only LineSwitchIsEnable and LineSwitcher; this flag is for bound
        /// UI and subclasses.
        /// </summary>
        bool _lineSwitchIsSupported;
        public bool LineSwitchIsSupported
        {
            get { return _lineSwitchIsSupported; }
            set { if (_lineSwitchIsSupported != value) { _lineSwitchIsSupported = value; SendPropertyChanged("LineSwitchIsSupported"); } }
        }
        bool _lineSwitchIsEnable;
        public bool LineSwitchIsEnable
        {
            get { return _lineSwitchIsEnable; }
            set { if (_lineSwitchIsEnable != value) { _lineSwitchIsEnable = value; SendPropertyChanged("LineSwitchIsEnable"); } }
        }
        string _lineSwitcher;
        public string LineSwitcher
        {
            get { return _lineSwitcher; }
            set { if (_lineSwitcher != value) { _lineSwitcher = value; SendPropertyChanged("LineSwitcher"); } }
        }
        bool _needVariableNameFormat;
        public bool NeedVariableNameFormat
        {
            get { return _needVariableNameFormat; }
            set { if (_needVariableNameFormat != value) { _needVariableNameFormat = value; SendPropertyChanged("NeedVariableNameFormat"); } }
        }
        /// <summary>
        /// A new two-item list is built on every read.
        /// </summary>
        public List<DatasourceTypes> AvalableVariableNameFormats
        {
            get { return new List<DatasourceTypes> { DatasourceTypes.MBA, DatasourceTypes.PCDMIS }; }
        }
        DatasourceTypes _variableNameFormat;
        public DatasourceTypes VariableNameFormat
        {
            get { return _variableNameFormat; }
            set { if (_variableNameFormat != value) { _variableNameFormat = value; SendPropertyChanged("VariableNameFormat"); } }
        }
        bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    SendPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// KeyName, Title, FileFilter and TreatQuotationMarksAsSeparator raise PropertyChanged on
        /// every set, even when the value is unchanged.
        /// </summary>
        string _keyName;
        public string KeyName
        {
            get { return _keyName; }
            set { _keyName = value; SendPropertyChanged("KeyName"); }
        }
        string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; SendPropertyChanged("Title"); }
        }
        string _fileFilter;
        public string FileFilter
        {
            get { return _fileFilter; }
            set { _fileFilter = value; SendPropertyChanged("FileFilter"); }
        }
        bool _treatQuotationMarksAsSeparator = true;
        public bool TreatQuotationMarksAsSeparator
        {
            get { return _treatQuotationMarksAsSeparator; }
            set { _treatQuotationMarksAsSeparator = value; SendPropertyChanged("TreatQuotationMarksAsSeparator"); }
        }
        string _currentFileNameImporting;
        /// <summary>
        /// Current file which has been importing
        /// </summary>
        public string CurrentFileNameImporting
        {
            get { return _currentFileNameImporting; }
            protected set { _currentFileNameImporting = value; }
        }
        /// <summary>
        /// Filled from the default provider on first read and cached afterwards.
        /// </summary>
        EncodingInfoEx[] _avalableEncodingInfos;
        /// <summary>
        /// EncodingInfo list which can be selected
        /// </summary>
        public EncodingInfoEx[] AvalableEncodingInfos
        {
            get
            {
                if (_avalableEncodingInfos == null)
                    _avalableEncodingInfos = EncodingInfoExProvied.DefaultEncodingInfoEx.ToArray();
                return _avalableEncodingInfos;
            }
        }
        /// <summary>
        /// An entry whose EncodingInfo is null tells LoadFrom to auto-detect the encoding and tells
        /// SaveProperties to write "(Auto-Detect)". The getter falls back to the first available
        /// entry, and the setter turns null into that entry. Values are compared by reference.
        /// </summary>
        EncodingInfoEx _fileEncodingInfo;
        /// <summary>
        /// EncodingInfo for file
        /// </summary>
        public EncodingInfoEx FileEncodingInfo
        {
            get
            {
                if (_fileEncodingInfo == null)
                    _fileEncodingInfo = AvalableEncodingInfos.FirstOrDefault();
                return _fileEncodingInfo;
            }
            set
            {
                if (!object.ReferenceEquals(_fileEncodingInfo, value))
                {
                    _fileEncodingInfo = value != null ? value : AvalableEncodingInfos.FirstOrDefault();
                    SendPropertyChanged("FileEncodingInfo");
                }
            }
        }
        /// <summary>
        /// Handlers fire on whichever thread runs LoadFrom, so UI work from a background load goes
        /// through Invoke and this dispatcher.
        /// </summary>
        Dispatcher _mainDispatcher;
        /// <summary>
        /// Dispatcher used to load and import data.
        /// In general, the dispatcher is working on UI thread.
        /// </summary>
        public Dispatcher MainDispatcher
        {
            get { return _mainDispatcher; }
            set { _mainDispatcher = value; }
        }

        /// <summary>
        /// Read the context through DB: it falls back to DataPageDataContext.Current until SetDB
        /// assigns another one.
        /// </summary>
        DataPageDataContext _DB;
        public DataPageDataContext DB
        {
            get
            {
                if (_DB == null) _DB = DataPageDataContext.Current;
                return _DB;
            }
        }
        public void SetDB(DataPageDataContext db)
        {
            _DB = db;
        }
        /// <summary>
        /// BackupDB copies the field, not the property. If DB was never read, the backup is null,
        /// and after RestoreDB the DB getter goes back to Current.
        /// </summary>
        DataPageDataContext _backupDB;
        public void BackupDB()
        {
            _backupDB = _DB;
        }
        public void RestoreDB()
        {
            _DB = _backupDB;
        }
        /// <summary>
        /// Returns false for an empty name, an empty connection string or a database that cannot be
        /// connected. _DB is already replaced before the connection check, so a false from that
        /// check leaves the new context assigned. On success it runs DBMaintainer.Upgrade and
        /// clears the recorded exceptions.
        /// </summary>
        public bool SetDB(string datasourceName)
        {
            if (string.IsNullOrEmpty(datasourceName))
                return false;
            // Connect to a existing datasource
            DPDatabaseOption connPrp = new DPDatabaseOption();
            connPrp.DatabaseType = DPDatabaseType.StandardConnection;
            connPrp.ConnectionParam = datasourceName;
            if (string.IsNullOrEmpty(connPrp.GetConnectionString()))
                return false;
            _DB = new DataPageDataContext(connPrp);

            if (!_DB.DatabaseCanBeConnected())
                return false;

            // Setup new Datasource
            DBMaintainer.Upgrade(_DB, false);
            ExceptionHandler.ClearAllExceptions();
            return true;
        }
        public virtual void LoadProperties(XElement ele)
        {
            // Missing values keep the current setting as their default.
            IsEnabled = XMLFile.ReadAttributeValueAsBool(ele, "IsEnabled", "Value", IsEnabled);
            int codePage = XMLFile.ReadAttributeValueAsInt(ele, "Encoding", "CodePage", 0);
            // A missing CodePage reads as 0. When no entry matches, the result is null, which the
            // FileEncodingInfo setter turns into the first available entry. SingleOrDefault throws
            // if two entries share the matched code page.
            FileEncodingInfo = AvalableEncodingInfos.SingleOrDefault((p) => (p.EncodingInfo != null && p.EncodingInfo.CodePage == codePage));

            // The format is read only when the importer uses it. A stored name that is not a
            // DatasourceTypes member is ignored; IsDefined compares names case-sensitively.
            if (NeedVariableNameFormat)
            {
                string s = XMLFile.ReadAttributeValue(ele, "VariableNameFormat", "Value", VariableNameFormat.ToString());
                if (Enum.IsDefined(typeof(DatasourceTypes), s))
                    VariableNameFormat = (DatasourceTypes)Enum.Parse(typeof(DatasourceTypes), s);
            }
        }
        public virtual void SaveProperties(XElement ele)
        {
            XElement e;
            e = XMLFile.RetrieveElement(ele, "IsEnabled"); XMLFile.WriteAttributeValue(e, "Value", IsEnabled);

            e = XMLFile.RetrieveElement(ele, "Encoding");
            // Clearing the old attributes stops a stale CodePage from surviving a switch to
            // auto-detect.
            e.RemoveAttributes();
            if (FileEncodingInfo.EncodingInfo != null)
            {
                XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "Encoding"), "CodePage", FileEncodingInfo.EncodingInfo.CodePage);
                XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "Encoding"), "Name", FileEncodingInfo.EncodingInfo.Name);
                XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "Encoding"), "DisplayName", FileEncodingInfo.EncodingInfo.DisplayName);
            }
            else
                XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "Encoding"), "Value", "(Auto-Detect)");

            if (NeedVariableNameFormat)
                XMLFile.WriteAttributeValue(XMLFile.RetrieveElement(ele, "VariableNameFormat"), "Value", VariableNameFormat.ToString());
        }
        /// <summary>
        /// The base importer claims no file type.
        /// </summary>
        public virtual bool IsThisKindofFile(string szFile)
        {
            return false;
        }
        /// <summary>
        /// Takes an object so it can serve as a ParameterizedThreadStart in ValidateData; the
        /// argument's ToString() is used as the path. CurrentFileNameImporting is set before the
        /// file is opened, so it names the file even when loading fails.
        /// </summary>
        public virtual void LoadFrom(object szFile)
        {
            try
            {
                LineObjects.Clear();
                MaxColumns = 0;

                CurrentFileNameImporting = szFile.ToString();
                using (StreamReader sr = (FileEncodingInfo.EncodingInfo != null) ? new StreamReader(CurrentFileNameImporting, FileEncodingInfo.EncodingInfo.GetEncoding()) : new StreamReader(CurrentFileNameImporting, true))
                    //Auto-Detect encoding
                {
                    // Progress is measured in bytes of the underlying stream. StreamReader reads
                    // it in buffered blocks, so Position moves in block-sized jumps rather than
                    // once per line.
                    long total = sr.BaseStream.Length;
                    ImpEventArgs eArg = new ImpEventArgs { Description = "Load file...", Max = total, Current = 0 };
                    FireBeginImportingEvent(eArg);
                    LineObject lastLine = null;

                    string s = ReadLineFrom(sr);
                    int lineIdx = 0;
                    // The same eArg is handed to every handler, so a handler that sets State to
                    // anything but Running stops the loading loop.
                    while (s != null && eArg.State == ImpEventStates.Running)
                    {
                        // Skips lines that are empty or only whitespace, and lines that start with
                        // CommentFlag when a flag is set.
                        if (!string.IsNullOrEmpty(s.Trim()))
                            if (string.IsNullOrEmpty(CommentFlag) || !s.StartsWith(CommentFlag))
                            {
                                // While the line ends with LineSwitcher, the marker is removed and
                                // the next raw line is appended. For example, with "\" as the
                                // marker, "a \" followed by "b" becomes "a b". At end of file the
                                // appended line is null, which adds nothing.
                                if (LineSwitchIsEnable && !string.IsNullOrEmpty(LineSwitcher))
                                    while (s.EndsWith(LineSwitcher))
                                        s = s.Substring(0, s.Length - LineSwitcher.Length) + ReadLineFrom(sr);

                                // A null result drops the line. The base CreateLineObject always
                                // returns null, so only a subclass produces lines.
                                LineObject line = CreateLineObject(s);
                                if (line != null)
                                {
                                    line.Prev = lastLine;
                                    if (lastLine != null) lastLine.Next = line;
                                    line.Index = LineObjects.Count();
                                    LineObjects.Add(line);

                                    // An Importing event fires only when the stream position has
                                    // changed, which limits events to buffer refills.
                                    if (eArg.Current != sr.BaseStream.Position)
                                    {
                                        eArg.Current = sr.BaseStream.Position;
                                        FireImportingEvent(eArg);
                                        if (eArg.State != ImpEventStates.Running)
                                            break;
                                    }

                                    lastLine = line;
                                }
                            }
                        lineIdx++;
                        s = ReadLineFrom(sr);
                    }
                    // Runs even after a handler cancels, so the lines loaded so far are still
                    // initialized and counted.
                    EndLoadFrom();

                    // State stays as a handler set it on cancel; it becomes Finished only if still
                    // Running.
                    FireEndImportingEvent(eArg, false);
                }
                // Change notices are sent after the reader is disposed; in the error path they are
                // not sent.
                SendPropertyChanged("LineObjects");
                SendPropertyChanged("MaxColumns");
                SendPropertyChanged("MaxRows");

            }
            catch (Exception ex)
            {
                // A separate Error-state argument object is used so listeners still get an end
                // event. The Running-to-Finished promotion leaves Error unchanged, and
                // _lastEventArgs now refers to this object.
                ExceptionHandler.ThrowException(ex);

                ImpEventArgs eError = new ImpEventArgs { Description = "Load file...", Max = 1, Current = 0 };
                eError.State = ImpEventStates.Error;
                FireEndImportingEvent(eError, false);
            }
        }
        /// <summary>
        /// Subclasses can override this to change how raw lines are read; line continuation also
        /// calls it.
        /// </summary>
        public virtual string ReadLineFrom(StreamReader TR)
        {
            return TR.ReadLine();
        }
        /// <summary>
        /// Initializes every line, then sets MaxColumns to the largest Datas count. For example,
        /// counts 3, 5 and 4 give 5. It relies on LoadFrom having reset MaxColumns to 0.
        /// </summary>
        public virtual void EndLoadFrom()
        {
            foreach (var item in LineObjects)
            {
                item.Initialize();
                if (item.Datas != null && item.Datas.Count() > MaxColumns)
                    MaxColumns = item.Datas.Count();
            }
        }
        /// <summary>
        /// Subclasses parse one accepted, already-joined line here; returning null skips it.
        /// </summary>
        protected virtual LineObject CreateLineObject(string lineText)
        {
            return null;
        }
        /// <summary>
        /// Overrides should call this first so TransactionImported lists only the current run.
        /// </summary>
        public virtual void Import()
        {
            _transactionImported.Clear();
        }
        public virtual ValidateDataResults ValidateData(ImportDataDlg dlg)
        {
            // At step 2 the file is loaded on a new highest-priority thread and the method returns
            // at once. The dialog learns of the load's progress and completion only through the
            // importing events, which fire on that thread.
            if (dlg.CurrentStep == 2)
            {
                Thread bw;
                bw = new Thread(this.LoadFrom);
                bw.Priority = ThreadPriority.Highest;
                bw.Start(dlg.StandardImportFile);
                dlg.PerformResult = ImportDataDlg.PerformResults.Performing;
                return ValidateDataResults.PassNeedLoadData;
            }
            return ValidateDataResults.OK;
        }
        /// <summary>
        /// The base importer needs no preparation.
        /// </summary>
        public virtual bool InitializeData(ImportDataDlg dlg)
        {
            return true;
        }
        /// <summary>
        /// Locks the current DB instance so concurrent calls on the same context run one after
        /// another. The file is reloaded only when its name differs from CurrentFileNameImporting,
        /// compared ordinally. That name is set even by a failed load.
        /// </summary>
        public virtual void ImportAtOnce(string szFile)
        {
            lock (DB)
            {
                if (!string.Equals(CurrentFileNameImporting, szFile.ToString()))
                    LoadFrom(szFile);
                Import();
            }
        }
    }
}
