/*
 * Runs a multi-step import wizard. Steps 1 and 2 are shared, and step 2 picks the files. The
 * selected ImportDataBasic implementation then adds WizardSteps settings steps of its own, and a
 * final step logs each file while a worker thread imports them. The navigation buttons check and
 * prepare steps through ValidateData and InitializeData, which hand off to the implementation
 * after step 2. Each implementation's begin, progress and end events write shared progress fields
 * that a one-second DispatcherTimer copies to the screen, and the end event can also move the
 * wizard forward. Format-specific handlers edit the selected implementation's maps and products,
 * and per-format settings are saved to and read from GlobalSettings.xml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.IO;
using System.Xml.Linq;
using Microsoft.Win32;
using System.Threading;

namespace DBHandler
{
    /// <summary>
    /// ImportDataDlg.xaml 的交互逻辑
    /// </summary>
    public partial class ImportDataDlg : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Setting CurrentStep after InitializeComponent raises change notifications for every
        /// step-dependent property once the named controls exist.
        /// </summary>
        public ImportDataDlg()
        {
            InitializeComponent();
            CurrentStep = 1;
        }

        #region Fields & Properties
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for one name. Setters below call it for several computed
        /// properties too, because those getters derive their values and listeners would otherwise
        /// not re-read them.
        /// </summary>
        protected void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private IList<string> _SelectImportFiles;
        /// <summary>
        /// The selected import paths. Every assignment also sets StandardImportFile to the first
        /// path, or to null when the list is null, so the sample file used for type detection
        /// follows the selection.
        /// </summary>
        public IList<string> SelectImportFiles
        {
            get { return _SelectImportFiles; }
            set
            {
                _SelectImportFiles = value;
                SendPropertyChanged("SelectImportFiles");
                if (SelectImportFiles == null)
                {
                    StandardImportFile = null;
                }
                else
                {
                    StandardImportFile = SelectImportFiles.FirstOrDefault();
                }
            }
        }
        private String _StandardImportFile = null;
        /// <summary>
        /// The getter falls back lazily. If the stored value is null or empty and a list exists,
        /// the first path is cached and returned. With an empty list, FirstOrDefault gives null and
        /// nothing is cached.
        /// </summary>
        public String StandardImportFile
        {
            get
            {
                if (string.IsNullOrEmpty(_StandardImportFile) && SelectImportFiles != null)
                {
                    _StandardImportFile = SelectImportFiles.FirstOrDefault();
                }
                return _StandardImportFile;
            }
            set
            {
                _StandardImportFile = value;
                SendPropertyChanged("StandardImportFile");
            }
        }
        private bool _isLastFileImporting = false;
        /// <summary>
        /// ImportAllFiles sets this on the worker thread just before the final file is imported.
        /// ImportDataImp_OnEndImporting reads it to decide whether the success message and
        /// DialogResult apply. It raises no change notification.
        /// </summary>
        public bool IsLastFileImporting
        {
            get { return _isLastFileImporting; }
            set { _isLastFileImporting = value; }
        }
        /// <summary>
        /// Defaults to true, so a newly selected implementation takes its properties from
        /// GlobalSettings.xml unless this is turned off.
        /// </summary>
        private bool _isUseTemplateSetting = true;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is simulator.
        /// Ex：输入，输出模拟窗口时为true，而导入模拟窗口时为false。
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is simulator; otherwise, <c>false</c>.
        /// </value>
        private bool _isSimulator;

        /// <summary>
        /// The setter also notifies CanSave and CanUseTemplateSetting, because both are false
        /// whenever this is true. In this mode btnFinish_Click closes the dialog without importing
        /// anything.
        /// </summary>
        public bool IsSimulator
        {
            get
            {
                return _isSimulator;
            }

            set
            {
                _isSimulator = value;
                SendPropertyChanged("IsSimulator");
                SendPropertyChanged("CanSave");
                SendPropertyChanged("CanUseTemplateSetting");
            }
        }

        private int _currentStep;
        /// <summary>
        /// The 1-based wizard position. The setter does no range check and only notifies every
        /// property whose getter depends on the step, so the navigation code must keep the value
        /// between 1 and TotalStep itself.
        /// </summary>
        public int CurrentStep
        {
            get { return _currentStep; }
            set
            {
                _currentStep = value;
                SendPropertyChanged("CurrentStep");
                SendPropertyChanged("CanBack");
                SendPropertyChanged("CanNext");
                SendPropertyChanged("CanToFinish");
                SendPropertyChanged("CanFinish");
                SendPropertyChanged("CanSave");
                SendPropertyChanged("CanUseTemplateSetting");
                SendPropertyChanged("CurrentSelectedIndexTopLevel");
                SendPropertyChanged("CurrentSelectedIndexSecondLevel");
                SendPropertyChanged("CurrentSelectedIndexThirdLevel");
            }
        }
        /// <summary>
        /// Steps 1 and 2 are shared by every format and LastSteps is the single progress step, so
        /// TotalStep is 3 + WizardSteps. With WizardSteps of 3, steps 3 to 5 belong to the
        /// implementation and step 6 shows the import.
        /// </summary>
        private static int GeneralSteps = 2;
        private static int LastSteps = 1;
        /// <summary>
        /// Recomputed on every read from the selected implementation, which is why the
        /// SelectedImportDataImp setter notifies TotalStep. With no implementation it is 3, so step
        /// 2 is the last step before the progress step.
        /// </summary>
        public int TotalStep
        {
            get
            {
                if (SelectedImportDataImp == null)
                {
                    return GeneralSteps + LastSteps;
                }
                else
                {
                    return GeneralSteps + SelectedImportDataImp.WizardSteps + LastSteps;
                }
            }
        }
        /// <summary>
        /// The target step, recorded by the Back, Next, ToFinish and Finish handlers before they
        /// act. ImportDataImp_OnEndImporting compares CurrentStep with it and keeps advancing
        /// toward it after a run ends with Finished.
        /// </summary>
        private Int32 _nextStepExpected;
        private ImportDataBasic _selectedImportDataImp;
        /// <summary>
        /// Only a different instance triggers any work. Outside simulator mode, the
        /// implementation's PropertiesElement is replaced by its template element, or by null when
        /// templates are off. LoadProperties then runs when templates are on, or when the element
        /// switched between null and non-null. Example: templates off and an old non-null element
        /// gives null, so LoadProperties(null) runs. Templates off and an element that was already
        /// null skips loading and keeps the current values.
        /// </summary>
        public ImportDataBasic SelectedImportDataImp
        {
            get { return _selectedImportDataImp; }
            set
            {
                if (!object.ReferenceEquals(_selectedImportDataImp, value))
                {
                    _selectedImportDataImp = value;
                    if (!IsSimulator)
                    {
                        bool oldIsNullPropertiesElement = (SelectedImportDataImp.PropertiesElement == null);
                        SelectedImportDataImp.PropertiesElement
                            = IsUseTemplateSetting ? GetPropertiesElementFromTemplate(SelectedImportDataImp.KeyName) : null;
                        bool newIsNullpropertiesElement = (SelectedImportDataImp.PropertiesElement == null);
                        if (IsUseTemplateSetting || oldIsNullPropertiesElement != newIsNullpropertiesElement)
                        { SelectedImportDataImp.LoadProperties(SelectedImportDataImp.PropertiesElement); }
                    }
                    // The typed accessors, the step count, the button states and the navigation
                    // indices all derive from the selected implementation, so each one is
                    // notified.
                    SendPropertyChanged("SelectedImportDataImp");
                    SendPropertyChanged("ImportDataFromDMPImp");
                    SendPropertyChanged("ImportDataFromDMOImp");
                    SendPropertyChanged("ImportDataFromXMLImp");
                    SendPropertyChanged("ImportDataFromColumnFileImp");
                    SendPropertyChanged("ImportDataFromMitutoyoImp");
                    SendPropertyChanged("ImportDataFromExcelFileImp");
                    SendPropertyChanged("ImportDataFromQuindosTextFileImp");
                    SendPropertyChanged("ImportDataFromTmpFileImp");
                    SendPropertyChanged("ImportDataFromExcelSheetImp");
                    SendPropertyChanged("TotalStep");

                    SendPropertyChanged("CanNext");
                    SendPropertyChanged("CanToFinish");
                    SendPropertyChanged("CanFinish");
                    SendPropertyChanged("CanSave");
                    SendPropertyChanged("CanUseTemplateSetting");

                    SendPropertyChanged("CurrentSelectedIndexTopLevel");
                    SendPropertyChanged("CurrentSelectedIndexSecondLevel");
                    SendPropertyChanged("CurrentSelectedIndexThirdLevel");
                }
            }
        }
        /// <summary>
        /// Each accessor casts the selection with as and yields null when it is of another type.
        /// The handlers below and CurrentSelectedIndexSecondLevel test these for null to tell which
        /// format is active.
        /// </summary>
        public ImportDataFromLegacyDP ImportDataFromDMPImp
        {
            get { return SelectedImportDataImp as ImportDataFromLegacyDP; }
        }
        public ImportDataFromDMO ImportDataFromDMOImp
        {
            get { return SelectedImportDataImp as ImportDataFromDMO; }
        }
        public ImportDataFromXML ImportDataFromXMLImp
        {
            get { return SelectedImportDataImp as ImportDataFromXML; }
        }
        public ImportDataFromColumnFile ImportDataFromColumnFileImp
        {
            get { return SelectedImportDataImp as ImportDataFromColumnFile; }
        }
        public ImportDataFromMitutoyoTextFile ImportDataFromMitutoyoImp
        {
            get { return SelectedImportDataImp as ImportDataFromMitutoyoTextFile; }
        }
        public ImportDataFromExcelFile ImportDataFromExcelFileImp
        {
            get { return SelectedImportDataImp as ImportDataFromExcelFile; }
        }
        public ImportDataFromQuindosTextFile ImportDataFromQuindosTextFileImp
        {
            get { return SelectedImportDataImp as ImportDataFromQuindosTextFile; }
        }
        public ImportDataFromTmpFile ImportDataFromTmpFileImp
        {
            get { return SelectedImportDataImp as ImportDataFromTmpFile; }
        }
        public ImportDataFromExcelSheet ImportDataFromExcelSheetImp
        {
            get { return SelectedImportDataImp as ImportDataFromExcelSheet; }
        }
        /// <summary>
        /// Maps the step onto a four-entry top index. Steps 1 and 2 give 0 and 1, any
        /// implementation step gives 2, and the progress step gives 3. With TotalStep 6, steps 3 to
        /// 5 all give 2 and step 6 gives 3.
        /// </summary>
        public int CurrentSelectedIndexTopLevel
        {
            get
            {
                if (CurrentStep <= GeneralSteps)
                {
                    return _currentStep - 1;
                }
                else
                {
                    if (CurrentStep == TotalStep)
                    {
                        return 3;
                    }
                    else
                    {
                        return 2;
                    }
                }
            }
        }
        /// <summary>
        /// Meaningful only during implementation steps. The typed accessors are tested in a fixed
        /// order, and the first non-null one picks the index. A selection that none of the listed
        /// accessors matches returns -1, as does every general or progress step.
        /// </summary>
        public int CurrentSelectedIndexSecondLevel
        {
            get
            {
                if (CurrentStep > GeneralSteps && CurrentStep < TotalStep)
                {
                    if (ImportDataFromDMPImp != null)
                    {
                        return 0;
                    }
                    else if (ImportDataFromDMOImp != null)
                    {
                        return 1;
                    }
                    else if (ImportDataFromColumnFileImp != null)
                    {
                        return 2;
                    }
                    else if (ImportDataFromXMLImp != null)
                    {
                        return 3;
                    }
                    else if (ImportDataFromMitutoyoImp != null)
                    {
                        return 4;
                    }
                    else if (ImportDataFromExcelFileImp != null)
                    {
                        return 5;
                    }
                    else if (ImportDataFromQuindosTextFileImp != null)
                    {
                        return 6;
                    }
                    else if (ImportDataFromTmpFileImp != null)
                    {
                        return 7;
                    }
                    else
                    {
                        return -1;
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// The zero-based position inside the implementation's own steps. With GeneralSteps at 2,
        /// step 3 gives 0 and step 5 gives 2. Outside those steps it is -1.
        /// </summary>
        public int CurrentSelectedIndexThirdLevel
        {
            get
            {
                if (CurrentStep > GeneralSteps && CurrentStep < TotalStep)
                {
                    return _currentStep - GeneralSteps - 1;
                }
                else
                {
                    return -1;
                }
            }
        }
        private List<ImportDataBasic> _importDataImps = null;
        /// <summary>
        /// Built on first read and assigned through the setter, so events are hooked and a default
        /// selection is made. In this default list each implementation gets this window's
        /// Dispatcher as MainDispatcher. The list order sets the browse dialog's filter order and
        /// which implementation wins file-type detection.
        /// </summary>
        public List<ImportDataBasic> ImportDataImps
        {
            get
            {
                if (_importDataImps == null)
                {
                    ImportDataImps = new List<ImportDataBasic>()
                    {
                        new ImportDataFromLegacyDP(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromCSV(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromDMO(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromXML(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromRTF(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromMitutoyoTextFile(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromExcelFile(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromCTO(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromQuindosTextFile(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromBlade(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromTmpFile(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromExcelSheet(){MainDispatcher=this.Dispatcher},
                        new ImportDataFromDravatiaMeasurementReport(){MainDispatcher=this.Dispatcher},
                    };
                }
                return _importDataImps;
            }
            set
            {
                // Detaches the handlers from the old list through ClearImportDataEvents and clears
                // the selection. It then subscribes this dialog to each item's three events and
                // selects the first item whose IsEnabled is true. If no item is enabled, the
                // selection stays null.
                if (!object.ReferenceEquals(_importDataImps, value))
                {
                    if (_importDataImps != null)
                    {
                        foreach (var ITEM in _importDataImps)
                        {
                            ITEM.ClearImportDataEvents();
                        }
                    }
                    _importDataImps = value;
                    SelectedImportDataImp = null;
                    if (_importDataImps != null)
                    {
                        foreach (var ITEM in _importDataImps)
                        {
                            ITEM.OnBeginImporting += new ImportDataBasic.ImportDataEvent(ImportDataImp_OnBeginImporting);
                            ITEM.OnImporting += new ImportDataBasic.ImportDataEvent(ImportDataImp_OnImporting);
                            ITEM.OnEndImporting += new ImportDataBasic.ImportDataEvent(ImportDataImp_OnEndImporting);

                            if (SelectedImportDataImp == null && ITEM.IsEnabled)
                            {
                                SelectedImportDataImp = ITEM;
                            }
                        }
                    }
                    SendPropertyChanged("ImportDataImps");
                }
            }
        }
        /// <summary>
        /// The lifecycle of an import run. Performing and Canceling count as busy and disable every
        /// navigation button. btnCancel_Click sets Canceling, and ImportDataImp_OnImporting turns
        /// any non-Performing state into a Canceled event state.
        /// </summary>
        public enum PerformResults
        {
            NotStart,
            Performing,
            Finished,
            Error,
            Canceling,
            Canceled,
        }
        private PerformResults _performResult;
        /// <summary>
        /// Every button-state property depends on BeInPerforming, so each one is notified along
        /// with the result itself.
        /// </summary>
        public PerformResults PerformResult
        {
            get { return _performResult; }
            set
            {
                _performResult = value;
                SendPropertyChanged("PerformResult");
                SendPropertyChanged("BeInPerforming");
                SendPropertyChanged("CanBack");
                SendPropertyChanged("CanNext");
                SendPropertyChanged("CanToFinish");
                SendPropertyChanged("CanFinish");
                SendPropertyChanged("CanSave");
                SendPropertyChanged("CanDefault");
            }
        }
        public bool BeInPerforming
        {
            get
            {
                return PerformResult == PerformResults.Performing || PerformResult == PerformResults.Canceling;
            }
        }
        /// <summary>
        /// Navigation rules, shown with TotalStep 6. Back is allowed from step 2 on. Next is
        /// allowed up to step 4 and cannot reach the progress step. ToFinish is allowed from steps
        /// 2 to 4, and Finish only at step 5. All of them are false while busy.
        /// </summary>
        public bool CanBack
        {
            get { return !BeInPerforming && CurrentStep > 1; }
        }
        public bool CanNext
        {
            get { return !BeInPerforming && CurrentStep < (TotalStep - 1); }
        }
        public bool CanToFinish
        {
            get { return !BeInPerforming && CurrentStep >= GeneralSteps && CurrentStep < (TotalStep - 1); }
        }
        public bool CanFinish
        {
            get { return !BeInPerforming && CurrentStep == (TotalStep - 1); }
        }
        /// <summary>
        /// Saving requires a non-simulator run on the last settings step, and the implementation
        /// must have settings steps of its own (WizardSteps above zero).
        /// </summary>
        public bool CanSave
        {
            get { return !IsSimulator && CanFinish && SelectedImportDataImp != null && SelectedImportDataImp.WizardSteps > 0; }
        }
        /// <summary>
        /// Choosing template use is offered only on step 2, the step before the implementation's
        /// settings, under the same non-simulator and WizardSteps conditions as CanSave.
        /// </summary>
        public bool CanUseTemplateSetting
        {
            get { return !IsSimulator && CurrentStep == GeneralSteps && SelectedImportDataImp != null && SelectedImportDataImp.WizardSteps > 0; }
        }
        public bool IsUseTemplateSetting
        {
            get { return _isUseTemplateSetting; }
            set
            {
                _isUseTemplateSetting = value;
                SendPropertyChanged("IsUseTemplateSetting");
            }
        }
        #endregion

        /// <summary>
        /// The shared data context. This dialog uses it only to fill the parts combo box.
        /// </summary>
        private DataPageDataContext DB
        {
            get { return DataPageDataContext.Current; }
        }

        /// <summary>
        /// Checks the current step. Step 1 always passes. Step 2 rejects a missing or empty list or
        /// any empty path, then rejects any path that does not exist, and only then asks the
        /// implementation. From step 3 on, the implementation decides. The step-2 failures show a
        /// message and refocus the file box, and the callers then stay on this step.
        /// </summary>
        private ValidateDataResults ValidateData()
        {
            switch (CurrentStep)
            {
                case 1:
                    return ValidateDataResults.OK;
                case 2:
                    if (SelectImportFiles == null || SelectImportFiles.Count == 0 || SelectImportFiles.Where(p => p.Length == 0).ToList().Count > 0)
                    {
                        string strInputDumpFile = DPApplication.GetAppResource("strInputDumpFile");
                        string strError = DPApplication.GetAppResource("strError");
                        MessageBox.Show(strInputDumpFile, strError);
                        cbSelectFiles.Focus();
                        return ValidateDataResults.Fail;
                    }
                    else if (SelectImportFiles.Where(p => !System.IO.File.Exists(p)).ToList().Count > 0)
                    {
                        string strError = DPApplication.GetAppResource("strError");
                        StringBuilder sb = new StringBuilder();
                        foreach (var item in SelectImportFiles)
                        {
                            // Collects every missing path into one message, each followed by a
                            // semicolon. Two missing files produce "a.dmp;b.dmp;".
                            if (!System.IO.File.Exists(item)) { sb.Append(item + ";"); }
                        }
                        MessageBox.Show(string.Format(DPApplication.GetAppResource("strFileNotExist"), sb.ToString()), strError);
                        cbSelectFiles.Focus();
                        return ValidateDataResults.Fail;
                    }
                    else
                    {
                        return SelectedImportDataImp.ValidateData(this);
                    }
                default:
                    if (CurrentStep > GeneralSteps)
                    {
                        return SelectedImportDataImp.ValidateData(this);
                    }
                    else
                    {
                        return ValidateDataResults.OK;
                    }
            }
        }

        /// <summary>
        /// The template settings file in the application data directory. btnSave_Click writes it
        /// and GetPropertiesElementFromTemplate reads it.
        /// </summary>
        public string GlobalSettingsFileName
        {
            get
            {
                return string.Format("{0}\\GlobalSettings.xml", DPApplication.AppDataDirectory);
            }
        }

        /// <summary>
        /// Gets the properties element from template.
        /// 如果模板文件不存在或没有合适的元素要求的Properties则返回null
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private XElement GetPropertiesElementFromTemplate(string key)
        {
            // If the data-directory copy is missing but a GlobalSettings.xml sits in the
            // application's current directory, that file is copied over first, so the
            // data-directory copy is the one read and later saved. A missing file, or a document
            // without a GlobalSettings root, gives null.
            try
            {
                if (!System.IO.File.Exists(GlobalSettingsFileName) && System.IO.File.Exists(string.Format("{0}\\GlobalSettings.xml", DPApplication.CurrentDirectory)))
                {
                    System.IO.File.Copy(string.Format("{0}\\GlobalSettings.xml", DPApplication.CurrentDirectory), GlobalSettingsFileName);
                }
                if (!System.IO.File.Exists(GlobalSettingsFileName))
                {
                    return null;
                }
                var doc = XDocument.Load(GlobalSettingsFileName);
                var root = XMLFile.FindElement(doc, "GlobalSettings");
                if (root == null)
                {
                    return null;
                }
                return XMLFile.FindElement(root, key);
            }
            catch (Exception ex)
            {
                // Errors go to ExceptionHandler. If ThrowException returns, the caller gets null,
                // just as for a missing template.
                ExceptionHandler.ThrowException(ex);
                return null;
            }
        }

        /// <summary>
        /// Lets the implementation prepare the step just entered. General steps need nothing and
        /// report success. The loops in btnToFinish_Click and ImportDataImp_OnEndImporting stop
        /// advancing when this returns false.
        /// </summary>
        private bool InitializeData()
        {
            if (CurrentStep > GeneralSteps) { return SelectedImportDataImp.InitializeData(this); }
            else { return true; }
        }
        #region FTimerClock
        /// <summary>
        /// 后台时钟，每隔1000ms检查一次。
        /// </summary>
        private System.Windows.Threading.DispatcherTimer FTimerClock;
        /// <summary>
        /// Copies the progress fields written by the import events to the screen once a second.
        /// Before the progress step it updates the description text and the progress bar. On the
        /// progress step it rewrites the current file's log line with a cycling dot animation and a
        /// percentage.
        /// </summary>
        private void FTimerClock_Tick(object sender, EventArgs e)
        {
            if (CurrentStep != TotalStep)
            {
                txtImportDesc.Text = FDescription;
                pgbImport.Maximum = FMax;
                pgbImport.Value = FCurrent;
            }
            else if (CurrentStep == TotalStep && FRun != null)
            {
                // FTickCount cycles 1, 2, 0, so the three-character suffix reads ".. ", "..." and
                // ".  " on successive ticks. The percentage is FCurrent/FMax in P format, so 25 of
                // 200 shows about 12.50 %. An FMax of zero divides doubles and gives NaN or
                // infinity rather than an exception.
                FTickCount = (FTickCount + 1) % 3;
                string tickText = "";
                for (int i = 0; i < 3; i++)
                {
                    tickText += (i <= FTickCount) ? "." : " ";
                }
                FRun.Text = string.Format("{0}{2} ({1:P})", FDescription, (double)FCurrent / (double)FMax, tickText);
            }
        }
        #endregion
        #region IImportDataImp EventHandler
        //Progress Max
        private long FMax;
        //Progress current
        private long FCurrent;
        /// <summary>
        /// The log line for the file being imported on the progress step.
        /// ImportDataImp_OnBeginImporting creates a new one for each file, the timer animates it,
        /// and ImportDataImp_OnEndImporting writes the final state into it.
        /// </summary>
        private Run FRun;
        /// <summary>
        /// The animation phase used by the timer, reset to 0 when each import begins.
        /// </summary>
        private long FTickCount;
        /// <summary>
        /// Must run on the UI thread. When raised from another thread, it re-invokes itself
        /// synchronously through the Dispatcher and returns, so the body runs once. It creates the
        /// one-second timer on first use, starts it and seeds the shared progress fields. On the
        /// settings steps it shows the inline progress controls; on the progress step it appends a
        /// new log paragraph for this file.
        /// </summary>
        private void ImportDataImp_OnBeginImporting(object sender, ImpEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                if (FTimerClock == null)
                {
                    FTimerClock = new System.Windows.Threading.DispatcherTimer();
                    FTimerClock.Interval = new TimeSpan(0, 0, 1);
                    FTimerClock.Tick += new EventHandler(FTimerClock_Tick);
                }
                FTimerClock.IsEnabled = true;
                FMax = e.Max;
                FCurrent = e.Current;
                FDescription = e.Description;
                FTickCount = 0;

                if (CurrentStep != TotalStep)
                {
                    this.txtImportDesc.Visibility = Visibility.Visible;
                    this.pgbImport.Visibility = Visibility.Visible;
                    txtImportDesc.Text = FDescription;
                    pgbImport.Maximum = FMax;
                    pgbImport.Value = FCurrent;
                }
                else if (CurrentStep == TotalStep)
                {
                    FRun = new Run(e.Description + "   ");
                    plstPerformingDetails.ListItems.Add(new ListItem(new Paragraph(FRun)));
                    rtxtPerformingDetails.ScrollToEnd();
                }
            }
            else
            {
                this.Dispatcher.Invoke(new ImportDataEvent(ImportDataImp_OnBeginImporting), sender, e);
                return;
            }
        }
        /// <summary>
        /// Matches the import event signature, so the handlers can pass themselves to
        /// Dispatcher.Invoke.
        /// </summary>
        public delegate void ImportDataEvent(object sender, ImpEventArgs e);
        /// <summary>
        /// The current description, shared between the event handlers and the timer that displays
        /// it.
        /// </summary>
        private string FDescription = "";
        /// <summary>
        /// The progress callback. It does not marshal to the UI thread and only stores values for
        /// the timer to show. It also answers cancellation: whenever PerformResult is anything but
        /// Performing, for example Canceling after btnCancel_Click, it writes Canceled into the
        /// event args.
        /// </summary>
        private void ImportDataImp_OnImporting(object sender, ImpEventArgs e)
        {
            FMax = e.Max;
            FCurrent = e.Current;
            FDescription = e.Description;
            if (PerformResult != PerformResults.Performing) { e.State = ImpEventStates.Canceled; }
        }
        /// <summary>
        /// Marshals to the UI thread like the begin handler, then stops the timer. Before the
        /// progress step, it hides the inline progress, records the outcome and, on Finished,
        /// resumes navigation toward _nextStepExpected. On the progress step, it finishes the
        /// file's log line and, when the last file finishes, reports success and closes the dialog.
        /// </summary>
        private void ImportDataImp_OnEndImporting(object sender, ImpEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                if (FTimerClock != null && FTimerClock.IsEnabled)
                {
                    FTimerClock.IsEnabled = false;
                }
                if (CurrentStep != TotalStep)
                {
                    this.txtImportDesc.Visibility = Visibility.Hidden;
                    this.pgbImport.Visibility = Visibility.Hidden;
                    if (e.State == ImpEventStates.Finished)
                    {
                        PerformResult = PerformResults.Finished;
                        #region 完成此步骤,开始接下来几步
                        // A Finished run that leaves CurrentStep short of the requested step
                        // continues toward it. On the last settings step, the wizard enters the
                        // progress step and starts the full import on a worker thread, as
                        // btnFinish_Click does. Otherwise it advances one step at a time,
                        // initializing each, until it reaches the target or an initialization
                        // fails.
                        if (CurrentStep != _nextStepExpected)
                        {
                            //跳转到Performing Step
                            if (CurrentStep == TotalStep - 1)
                            {
                                this.CurrentStep += 1;

                                plstPerformingDetails.ListItems.Clear();
                                Thread thr = new Thread(ImportAllFiles);
                                thr.Priority = ThreadPriority.Highest;
                                thr.Start();
                                PerformResult = PerformResults.Performing;
                            }
                            else
                            {
                                while (CurrentStep < _nextStepExpected)
                                {
                                    this.CurrentStep += 1;
                                    if (!InitializeData())
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else if (e.State == ImpEventStates.Canceled)
                    {
                        PerformResult = PerformResults.Canceled;
                    }
                    else if (e.State == ImpEventStates.Error)
                    {
                        PerformResult = PerformResults.Error;
                    }
                    ExceptionHandler.ShowErrorMessageBox();
                }
                else if (CurrentStep == TotalStep)
                {
                    if (FRun != null)
                    {
                        // Replaces the animated text with the description and the final state
                        // name, for example "Importing (Finished)".
                        FRun.Text = string.Format("{0} ({1})", e.Description, (e.State).ToString());
                    }
                    // Success needs both the event's IsLast flag and IsLastFileImporting. A file
                    // that finishes before the final one neither ends the run nor closes the
                    // dialog. A Finished event that fails this test leaves PerformResult as
                    // Performing.
                    if (e.IsLast && e.State == ImpEventStates.Finished)
                    {
                        if (IsLastFileImporting)
                        {
                            PerformResult = PerformResults.Finished;
                            string defaultInformationStr = DPApplication.GetAppResource("strOperationSuccess");
                            string captionStr = DPApplication.GetAppResource("strSucceed");
                            MessageBox.Show(defaultInformationStr, captionStr);
                            // Setting DialogResult on the modal dialog closes it with true.
                            this.DialogResult = true;
                        }
                    }
                    else if (e.State == ImpEventStates.Canceled)
                    {
                        PerformResult = PerformResults.Canceled;
                    }
                    else if (e.State == ImpEventStates.Error)
                    {
                        PerformResult = PerformResults.Error;
                    }
                    ExceptionHandler.ShowErrorMessageBox();
                }
            }
            else
            {
                this.Dispatcher.Invoke(new ImportDataEvent(ImportDataImp_OnEndImporting), sender, e);
                return;
            }
        }
        #endregion
        #region Mouth Event Handler
        /// <summary>
        /// Advances one step but never past the last settings step. The progress step is entered
        /// only by btnFinish_Click or the end-of-import handler. InitializeData's result is ignored
        /// here.
        /// </summary>
        private void NextStep()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            if (CurrentStep < TotalStep - 1)
            {
                this.CurrentStep += 1;
                InitializeData();
            }
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Records the previous step as the target before moving. A run that ends afterwards then
        /// finds CurrentStep equal to _nextStepExpected and does not push the wizard forward again.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentStep > 0)
            {
                _nextStepExpected = CurrentStep - 1;
                this.CurrentStep -= 1;
                InitializeData();
            }
        }

        /// <summary>
        /// The target is recorded before validation, so an end event arriving later compares
        /// against the step that was asked for. The cursor reset and the error display run in
        /// finally, even when validation throws.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs eventArgs)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _nextStepExpected = CurrentStep + 1;
                if (ValidateData() == ValidateDataResults.OK)
                {
                    NextStep();
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
                ExceptionHandler.ShowErrorMessageBox();
            }
        }

        /// <summary>
        /// Jumps to the last settings step, entering, initializing and validating each intermediate
        /// step in turn. With TotalStep 6 from step 2, the target is 5: step 2 is validated, then
        /// steps 3, 4 and 5 are each entered, initialized and validated. The loop stops at the
        /// first failed initialization or validation.
        /// </summary>
        private void btnToFinish_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _nextStepExpected = TotalStep - LastSteps;
                if (ValidateData() != ValidateDataResults.OK) { return; }
                while (CurrentStep < _nextStepExpected)
                {
                    this.CurrentStep += 1;
                    if (!InitializeData()) { break; }
                    if (ValidateData() != ValidateDataResults.OK) { return; }
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
                ExceptionHandler.ShowErrorMessageBox();
            }
        }

        /// <summary>
        /// Acts only on the last settings step. After validation it enters the progress step. A
        /// simulator closes with DialogResult true without importing. Otherwise the log is cleared,
        /// ImportAllFiles starts on a highest-priority worker thread, and PerformResult turns
        /// Performing to lock navigation.
        /// </summary>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (CurrentStep == TotalStep - LastSteps)
                {
                    _nextStepExpected = CurrentStep + 1;
                    if (ValidateData() != ValidateDataResults.OK) { return; }
                    this.CurrentStep += 1;
                    if (IsSimulator)
                    {
                        PerformResult = PerformResults.Finished;
                        this.DialogResult = true;
                    }
                    else
                    {
                        plstPerformingDetails.ListItems.Clear();
                        Thread thr = new Thread(ImportAllFiles);
                        thr.Priority = ThreadPriority.Highest;
                        thr.Start();
                        PerformResult = PerformResults.Performing;
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
                ExceptionHandler.ShowErrorMessageBox();
            }
        }
        /// <summary>
        /// The worker-thread body. It first saves the implementation's current settings into a
        /// fresh element named by its trimmed KeyName. It then calls ImportAtOnce for each selected
        /// file in order, setting IsLastFileImporting just before the final one. With three files,
        /// the flag turns true before the third call.
        /// </summary>
        public void ImportAllFiles()
        {
            SelectedImportDataImp.PropertiesElement = new XElement(SelectedImportDataImp.KeyName.Trim());
            SelectedImportDataImp.SaveProperties(SelectedImportDataImp.PropertiesElement);
            IsLastFileImporting = false;
            for (int i = 0; i < SelectImportFiles.Count(); i++)
            {
                string dumpFileName = SelectImportFiles[i];
                if (i == SelectImportFiles.Count() - 1)
                {
                    IsLastFileImporting = true;
                }
                SelectedImportDataImp.ImportAtOnce(dumpFileName);
            }
        }

        /// <summary>
        /// While importing, asks for confirmation and only sets Canceling;
        /// ImportDataImp_OnImporting then turns that state into a Canceled event state. Clicks
        /// during Canceling are ignored. In any other state, the dialog closes with DialogResult
        /// false.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (PerformResult == PerformResults.Performing)
            {
                //Cancel
                string captionStr = DPApplication.GetAppResource("strDPPlus");
                string defaultInformationStr = DPApplication.GetAppResource("strInterruptOp");
                if (MessageBoxResult.Yes == MessageBox.Show(defaultInformationStr, captionStr, MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    PerformResult = PerformResults.Canceling;
                }
            }
            else if (PerformResult != PerformResults.Canceling)
            {
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Writes the implementation's current settings into the element named by its KeyName under
        /// GlobalSettings, starting a new document when the file is absent. It then assigns
        /// PropertiesElement from a second RetrieveElement call for the same key and saves the
        /// file. The completion message comes after the catch, so it also appears when saving
        /// failed.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                var file = System.IO.File.Exists(GlobalSettingsFileName) ? XDocument.Load(GlobalSettingsFileName) : new XDocument();
                var globalSettings = XMLFile.RetrieveElement(file, "GlobalSettings");
                SelectedImportDataImp.SaveProperties(XMLFile.RetrieveElement(globalSettings, SelectedImportDataImp.KeyName));
                SelectedImportDataImp.PropertiesElement
                    = XMLFile.RetrieveElement(globalSettings, SelectedImportDataImp.KeyName);
                file.Save(GlobalSettingsFileName);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowFinishOperationMessageBox("Save");
        }
        /// <summary>
        /// Joins every implementation's FileFilter with "|" and appends an all-files entry.
        /// FilterIndex is 1-based, so the selected implementation's list position plus one is used.
        /// With no selection, IndexOf gives -1 and the index is 0. Several files are accepted only
        /// when IsSameFile finds one shared extension.
        /// </summary>
        private void btnBrowser_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            string filter = null;
            foreach (var item in ImportDataImps)
            {
                filter += string.IsNullOrEmpty(filter) ? item.FileFilter : "|" + item.FileFilter;
            }
            ofd.Filter = filter + "|All Files(*.*)|*.*";
            ofd.FilterIndex = ImportDataImps.IndexOf(SelectedImportDataImp) + 1;
            ofd.Multiselect = true;
            if (ofd.ShowDialog() == true && IsSameFile(ofd.FileNames.ToList()))
            {
                SelectImportFiles = null;
                SelectImportFiles = ofd.FileNames.ToList();
                // Keeps the current implementation if it accepts the first file. Otherwise the
                // first implementation in list order that recognizes the file is selected. If none
                // does, the selection is unchanged.
                if (SelectedImportDataImp == null || !SelectedImportDataImp.IsThisKindofFile(StandardImportFile))
                {
                    foreach (var importDataImp in ImportDataImps)
                    {
                        if (importDataImp.IsThisKindofFile(StandardImportFile))
                        {
                            SelectedImportDataImp = importDataImp;
                            break;
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Offers a link drop only on the file-selection step and only for file lists. On other
        /// steps, Effects is left as the event supplied it.
        /// </summary>
        private void self_DragEnter(object sender, DragEventArgs e)
        {
            if (CurrentStep == 2)
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    e.Effects = DragDropEffects.Link;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Takes every dropped path, applies the same single-extension rule and type detection as
        /// btnBrowser_Click, and otherwise ignores the drop.
        /// </summary>
        private void self_Drop(object sender, DragEventArgs e)
        {
            IList<string> fileNames = new List<string>();
            foreach (var item in (e.Data.GetData(DataFormats.FileDrop) as Array))
            {
                fileNames.Add(item.ToString());
            }
            if (IsSameFile(fileNames))
            {
                SelectImportFiles = fileNames;
                if (SelectedImportDataImp == null || !SelectedImportDataImp.IsThisKindofFile(StandardImportFile))
                {
                    foreach (var importDataImp in ImportDataImps)
                    {
                        if (importDataImp.IsThisKindofFile(StandardImportFile))
                        {
                            SelectedImportDataImp = importDataImp;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断文件类型是否一致
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        private bool IsSameFile(IList<string> fileNames)
        {
            // Extensions are compared case-insensitively with the first path's extension. "a.DMP"
            // and "b.dmp" match, while "a.dmp" and "b.xml" do not. Paths without an extension
            // share the empty extension.
            string type = Path.GetExtension(fileNames.FirstOrDefault()).ToLower();
            foreach (var item in fileNames)
            {
                if (type != Path.GetExtension(item).ToLower())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// These list handlers select or clear every row directly on the list control.
        /// </summary>
        private void lstVariables_SelectAll(object sender, RoutedEventArgs e)
        {
            lstVariables.SelectAll();
        }

        private void lstVariables_DeselectAll(object sender, RoutedEventArgs e)
        {
            lstVariables.SelectedItems.Clear();
        }

        private void lstParts_SelectAll(object sender, RoutedEventArgs e)
        {
            lstParts.SelectAll();
        }

        private void lstParts_DeselctAll(object sender, RoutedEventArgs e)
        {
            lstParts.SelectedItems.Clear();
        }

        private void lstTransactions_SelectAll(object sender, RoutedEventArgs e)
        {
            lstTransactions.SelectAll();
        }

        private void lstTransactions_DeselectAll(object sender, RoutedEventArgs e)
        {
            lstTransactions.SelectedItems.Clear();
        }

        private void lstVariableSets_SelectAll(object sender, RoutedEventArgs e)
        {
            lstVariableSets.SelectAll();
        }

        private void lstVariableSets_DeselectAll(object sender, RoutedEventArgs e)
        {
            lstVariableSets.SelectedItems.Clear();
        }
        #endregion

        #region ColumnFile Events
        /// <summary>
        /// Changing the header option or the worksheet re-runs InitializeData, so the current step
        /// is rebuilt from the new setting.
        /// </summary>
        private void chkFirstIsHeader_Click(object sender, RoutedEventArgs e)
        {
            InitializeData();
        }

        private void cmbCurrentWorksheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitializeData();
        }

        /// <summary>
        /// Applies the radio choice to the selected column. Fixed maps it to the chosen fixed field
        /// name, the trace option maps it to the typed name, and anything else marks it Skip with
        /// no name. Nothing happens without a selected column. A Fixed choice with no fixed field
        /// selected throws on ToString, and the exception is handed to ExceptionHandler.
        /// InitializeData then refreshes the step.
        /// </summary>
        private void btnSetColumnMap_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                var item = cmbColumns.SelectedItem as CFColumnInfo;
                if (item == null) { return; }
                if (rdobtnFixedColumn.IsChecked == true)
                {
                    item.Type = MapStyles.Fixed;
                    item.MappedFieldName = cmbFixedColums.SelectedItem.ToString();
                }
                else if (rdobtnTraceField.IsChecked == true)
                {
                    item.Type = MapStyles.Free;
                    item.MappedFieldName = txtTraceName.Text;
                }
                else
                {
                    item.Type = MapStyles.Skip;
                    item.MappedFieldName = null;
                }
                InitializeData();
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Mirrors the selected column's map into the editing controls, or disables the mapping
        /// group when nothing is selected. btnSetColumnMap_Click writes the controls back.
        /// </summary>
        private void cmbColumns_SelectionChanged(object sender, SelectionChangedEventArgs eventArgs)
        {
            try
            {
                var item = cmbColumns.SelectedItem as CFColumnInfo;
                if (item == null) { grpMapTo.IsEnabled = false; return; }
                grpMapTo.IsEnabled = true;
                rdobtnFixedColumn.IsChecked = item.Type == MapStyles.Fixed;
                rdobtnTraceField.IsChecked = item.Type == MapStyles.Free;
                rdobtnSkip.IsChecked = item.Type == MapStyles.Skip;
                txtTraceName.Text = item.MappedFieldName;
                cmbFixedColums.SelectedItem = item.MappedFieldName;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Handles the Click event of the btnOriginalColumnAdvanced.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnOriginalColumnAdvanced_Click(object sender, RoutedEventArgs e)
        {
            // Only a column-file implementation opens the advanced column dialog. After the modal
            // dialog closes, InitializeData refreshes the step with any changes the dialog made.
            if (this.SelectedImportDataImp is ImportDataFromColumnFile)
            {
                ColumnOperationDlg tempDlg = new ColumnOperationDlg();
                tempDlg.Owner = this;
                tempDlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                tempDlg.ImportDataFromColumnFileImp = this.SelectedImportDataImp as ImportDataFromColumnFile;
                tempDlg.ShowDialog();
                this.InitializeData();
            }
        }
        #endregion

        #region DMO Events
        /// <summary>
        /// Selection is a property of the data items here, not of the list control, so only items
        /// implementing ISelectable change and the others are skipped.
        /// </summary>
        private void lstDMOFeats_SelectAll(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                foreach (var item in lstDMOFeats.Items)
                {
                    if (item is ISelectable)
                    {
                        (item as ISelectable).IsSelected = true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void lstDMOFeats_DeselectAll(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                foreach (var item in lstDMOFeats.Items)
                {
                    if (item is ISelectable)
                    {
                        (item as ISelectable).IsSelected = false;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void lstDMOTols_SelectAll(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                foreach (var item in lstDMOTols.Items)
                {
                    if (item is ISelectable)
                    {
                        (item as ISelectable).IsSelected = true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void lstDMOTols_DeselectAll(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                foreach (var item in lstDMOTols.Items)
                {
                    if (item is ISelectable)
                    {
                        (item as ISelectable).IsSelected = false;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }
        /// <summary>
        /// Queries the non-deleted parts each time the drop-down opens, so the list shows the
        /// database contents at that moment. The wait cursor is cleared after the catch, so a
        /// failure clears it as well.
        /// </summary>
        private void PartsComboBox_DropDownOpened(object sender, EventArgs eventArgs)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (sender is ComboBox)
                {
                    (sender as ComboBox).ItemsSource = DB.Parts.Where(p => p.Part_Deleted == false).ToList();
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
            Mouse.OverrideCursor = null;
        }
        #endregion

        #region Mitutoyo Events
        /// <summary>
        /// Reloads details from the first selected file. PerformResult becomes Performing first,
        /// which disables navigation until something changes PerformResult again, such as
        /// ImportDataImp_OnEndImporting.
        /// </summary>
        private void btnRefreshMitutoyoFileDetails_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (ImportDataFromMitutoyoImp == null) { return; }

                PerformResult = PerformResults.Performing;
                ImportDataFromMitutoyoImp.LoadFrom(SelectImportFiles.FirstOrDefault());
                InitializeData();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Moves the current product one place up. An index of 0, or -1 when the product is not in
        /// the list, leaves the order alone.
        /// </summary>
        private void btnMoveCurrentProductUp_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (ImportDataFromMitutoyoImp.CurrentProduct == null) { return; }
                int i = ImportDataFromMitutoyoImp.MitutoyoProducts.IndexOf(ImportDataFromMitutoyoImp.CurrentProduct);
                if (i <= 0) { return; }
                ImportDataFromMitutoyoImp.MitutoyoProducts.Move(i, i - 1);
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Moves the current product one place down. The last item stays put: with 4 products, the
        /// one at index 3 does not move.
        /// </summary>
        private void btnMoveCurrentProductDown_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (ImportDataFromMitutoyoImp.CurrentProduct == null) { return; }
                int i = ImportDataFromMitutoyoImp.MitutoyoProducts.IndexOf(ImportDataFromMitutoyoImp.CurrentProduct);
                if (i >= ImportDataFromMitutoyoImp.MitutoyoProducts.Count - 1) { return; }
                ImportDataFromMitutoyoImp.MitutoyoProducts.Move(i, i + 1);
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// The default file name is the product name plus ".mpf". Cancelling the dialog returns
        /// from inside the try, so the completion message after the catch is skipped; a completed
        /// save or an error still reaches it.
        /// </summary>
        private void btnExportProduct_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (ImportDataFromMitutoyoImp.CurrentProduct == null) { return; }
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Mitutoyo Product File(*.mpf)|*.mpf|All Files(*.*)|*.*";
                sfd.FileName = string.Format("{0}.mpf", ImportDataFromMitutoyoImp.CurrentProduct.Name);
                if (sfd.ShowDialog() == false)
                {
                    return;
                }
                ImportDataFromMitutoyoImp.CurrentProduct.SaveProperties(sfd.FileName);
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowFinishOperationMessageBox("Export");
        }

        /// <summary>
        /// The loaded product is attached to the current Mitutoyo implementation before
        /// LoadProperties runs, then appended to the list. Cancelling the dialog skips the
        /// completion message.
        /// </summary>
        private void btnImportProduct_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Mitutoyo Product File(*.mpf)|*.mpf|All Files(*.*)|*.*";
                if (ofd.ShowDialog() == false)
                {
                    return;
                }
                MitutoyoProduct item = new MitutoyoProduct();
                item.MitutoyoTextFileImp = ImportDataFromMitutoyoImp;
                item.LoadProperties(ofd.FileName);
                ImportDataFromMitutoyoImp.MitutoyoProducts.Add(item);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowFinishOperationMessageBox("Import");
        }

        /// <summary>
        /// The new product is attached to the implementation before editing and is added to the
        /// list only when Edit returns true.
        /// </summary>
        private void btnNewProduct_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                MitutoyoProduct item = new MitutoyoProduct();
                item.MitutoyoTextFileImp = ImportDataFromMitutoyoImp;
                if (item.Edit(this))
                {
                    ImportDataFromMitutoyoImp.MitutoyoProducts.Add(item);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnEditProduct_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (ImportDataFromMitutoyoImp.CurrentProduct != null)
                {
                    ImportDataFromMitutoyoImp.CurrentProduct.Edit(this);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Removes the current product from the list and clears CurrentProduct, so the move, export
        /// and edit handlers do nothing until another product is chosen.
        /// </summary>
        private void btnDeleteProduct_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (ImportDataFromMitutoyoImp.CurrentProduct != null)
                {
                    ImportDataFromMitutoyoImp.MitutoyoProducts.Remove(ImportDataFromMitutoyoImp.CurrentProduct);
                    ImportDataFromMitutoyoImp.CurrentProduct = null;
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }
        #endregion

        #region Excel File Events
        private ExcelTraceMap _selectedTraceMap;
        /// <summary>
        /// Each selection property also notifies its matching IsNull flag.
        /// </summary>
        public ExcelTraceMap SelectedTraceMap
        {
            get { return _selectedTraceMap; }
            set
            {
                if (!object.ReferenceEquals(_selectedTraceMap, value)) { _selectedTraceMap = value; SendPropertyChanged("SelectedTraceMap"); SendPropertyChanged("SelectedTraceMapIsNull"); }
            }
        }
        public bool SelectedTraceMapIsNull
        {
            get { return SelectedTraceMap == null; }
        }

        private ExcelVariableMap _selectedVariableMap;
        public ExcelVariableMap SelectedVariableMap
        {
            get { return _selectedVariableMap; }
            set
            {
                if (!object.ReferenceEquals(_selectedVariableMap, value)) { _selectedVariableMap = value; SendPropertyChanged("SelectedVariableMap"); SendPropertyChanged("SelectedVariableMapIsNull"); }
            }
        }
        public bool SelectedVariableMapIsNull
        {
            get { return SelectedVariableMap == null; }
        }
        /// <summary>
        /// The edit state of the variable-map panel. None allows New, Edit and Delete; New and Edit
        /// end through Confirm or Cancel.
        /// </summary>
        public enum VariableOpModes
        {
            None,
            New,
            Edit,
        }
        private VariableOpModes _opMode;
        public VariableOpModes OpMode
        {
            get { return _opMode; }
            set
            {
                if (!object.ReferenceEquals(_opMode, value))
                {
                    _opMode = value;
                    SendPropertyChanged("OpMode");
                    SendPropertyChanged("OpModeIsNone");
                    SendPropertyChanged("OpModeIsEdit");
                    SendPropertyChanged("OpModeIsNew");
                }
            }
        }
        public bool OpModeIsNone
        {
            get { return OpMode == VariableOpModes.None; }
        }
        public bool OpModeIsEdit
        {
            get { return OpMode == VariableOpModes.Edit; }
        }
        public bool OpModeIsNew
        {
            get { return OpMode == VariableOpModes.New; }
        }
        /// <summary>
        /// Names the trace from the current count, so two existing traces give "Trace3", and
        /// selects the new trace.
        /// </summary>
        private void btnNewTrace_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                ExcelTraceMap item = new ExcelTraceMap(ImportDataFromExcelFileImp);
                item.TraceName = string.Format("Trace{0}", ImportDataFromExcelFileImp.TraceMaps.Count() + 1);
                ImportDataFromExcelFileImp.TraceMaps.Add(item);
                SelectedTraceMap = item;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnDeleteTrace_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (SelectedTraceMap == null) { return; }
                ImportDataFromExcelFileImp.TraceMaps.Remove(SelectedTraceMap);
                SelectedTraceMap = null;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnNewVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (OpMode != VariableOpModes.None) { return; }
                SelectedVariableMap = new ExcelVariableMap(ImportDataFromExcelFileImp);

                // Places the new variable's default references by a fixed row stride. With 2
                // existing maps, startRow is 5 + 2*6 = 17. The feature and dimension references
                // then read "=A18", and the limits come from GetCell(17, 7) and GetCell(17, 8).
                int startRow = 5 + ImportDataFromExcelFileImp.VariableMaps.Count * 6;//New Register
                SelectedVariableMap.FeatureName.Original = string.Format("=A{0}", startRow + 1);
                SelectedVariableMap.DimensionName.Original = string.Format("=A{0}", startRow + 1);
                SelectedVariableMap.Axis.Original = "M";
                string upLimit = ImportDataFromExcelFileImp.GetCell(startRow, 7);
                string lowLimit = ImportDataFromExcelFileImp.GetCell(startRow, 8);
                // When both cells hold numbers, they become a nominal and a symmetric tolerance.
                // Limits 10.2 and 9.8 give a nominal of about 10, a lower value of -0.2 and an
                // upper value of 0.2. Otherwise those fields stay as the new map set them.
                if (!string.IsNullOrEmpty(upLimit) && !string.IsNullOrEmpty(lowLimit) && DPApplication.IsDoubleValue(upLimit) && DPApplication.IsDoubleValue(lowLimit))
                {
                    double tempUpLimit = double.Parse(upLimit);
                    double tempLowLimit = double.Parse(lowLimit);
                    SelectedVariableMap.Nominal.Original = ((tempUpLimit + tempLowLimit) / 2).ToString();
                    SelectedVariableMap.Lower.Original = ((tempLowLimit - tempUpLimit) / 2).ToString();
                    SelectedVariableMap.Upper.Original = ((tempUpLimit - tempLowLimit) / 2).ToString();
                }
                // The map is not added to VariableMaps yet. btnConfirmVariable_Click adds it and
                // btnCancelVariable_Click drops it.
                OpMode = VariableOpModes.New;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnDeleteVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (SelectedVariableMap == null || OpMode != VariableOpModes.None) { return; }
                ImportDataFromExcelFileImp.RemoveVariableMap(SelectedVariableMap);
                SelectedVariableMap = null;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnEditVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (SelectedVariableMap == null || OpMode != VariableOpModes.None) { return; }
                OpMode = VariableOpModes.Edit;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnConfirmVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (SelectedVariableMap == null || OpMode == VariableOpModes.None) { return; }
                // The Contains check keeps a new map from being added twice. Confirming an Edit
                // only leaves the mode, because the map is already in the list.
                if (OpMode == VariableOpModes.New && !ImportDataFromExcelFileImp.VariableMaps.Contains(SelectedVariableMap))
                {
                    ImportDataFromExcelFileImp.AddVariableMap(SelectedVariableMap);
                }
                OpMode = VariableOpModes.None;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnCancelVariable_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (SelectedVariableMap == null || OpMode == VariableOpModes.None) { return; }
                // A map that was never confirmed is discarded by clearing the selection. An edited
                // map stays selected, with whatever changes were made to it.
                if (OpMode == VariableOpModes.New)
                {
                    SelectedVariableMap = null;
                }
                OpMode = VariableOpModes.None;
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }
        #endregion

        #region Quindos Events
        private QuindosTraceMap _selectedQuindosTraceMap;
        public QuindosTraceMap SelectedQuindosTraceMap
        {
            get { return _selectedQuindosTraceMap; }
            set
            {
                if (!object.ReferenceEquals(_selectedQuindosTraceMap, value)) { _selectedQuindosTraceMap = value; SendPropertyChanged("SelectedQuindosTraceMap"); SendPropertyChanged("SelectedQuindosTraceMapIsNull"); }
            }
        }
        public bool SelectedQuindosTraceMapIsNull
        {
            get { return SelectedQuindosTraceMap == null; }
        }
        /// <summary>
        /// Unlike the Mitutoyo refresh, this reads StandardImportFile rather than the list's first
        /// entry. It sets Performing first, so navigation stays disabled until PerformResult
        /// changes again.
        /// </summary>
        private void btnRefreshQuindosFileDetails_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (ImportDataFromQuindosTextFileImp == null) { return; }

                PerformResult = PerformResults.Performing;
                ImportDataFromQuindosTextFileImp.LoadFrom(StandardImportFile);
                InitializeData();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Traces belong to the current product. The new trace takes that product as Owner, is
        /// named from that product's count ("Trace1" for the first), and is selected. Without a
        /// current product, the access throws and goes to ExceptionHandler.
        /// </summary>
        private void btnNewQuindosTrace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = new QuindosTraceMap();
                item.Owner = ImportDataFromQuindosTextFileImp.CurrentProduct;
                item.TraceName = string.Format("Trace{0}", ImportDataFromQuindosTextFileImp.CurrentProduct.TraceMaps.Count() + 1);
                ImportDataFromQuindosTextFileImp.CurrentProduct.TraceMaps.Add(item);
                SelectedQuindosTraceMap = item;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnDeleteQuindosTrace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedQuindosTraceMap == null) { return; }
                ImportDataFromQuindosTextFileImp.CurrentProduct.TraceMaps.Remove(SelectedQuindosTraceMap);
                SelectedQuindosTraceMap = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// Temp-file parts and transactions store their selection on the items themselves, so these
        /// loops set IsSelected on every item.
        /// </summary>
        private void lstTmpParts_SelectAll(object sender, RoutedEventArgs e)
        {
            foreach (var item in ImportDataFromTmpFileImp.Parts)
            {
                item.IsSelected = true;
            }
        }

        private void lstTmpParts_DeselectAll(object sender, RoutedEventArgs e)
        {
            foreach (var item in ImportDataFromTmpFileImp.Parts)
            {
                item.IsSelected = false;
            }
        }

        private void lstTmpTransactions_SelectAll(object sender, RoutedEventArgs e)
        {
            foreach (var item in ImportDataFromTmpFileImp.Transactions)
            {
                item.IsSelected = true;
            }
        }

        private void lstTmpTransactions_DeselectAll(object sender, RoutedEventArgs e)
        {
            foreach (var item in ImportDataFromTmpFileImp.Transactions)
            {
                item.IsSelected = false;
            }
        }
        #endregion
    }
}
