/*
 * Collects the settings for creating a local database file in a WPF dialog: a file name, a target
 * folder, an optional local instance name and an optional ODBC data source name with a user or
 * system DSN type. Bound properties raise PropertyChanged, and changing the file name copies it
 * into the instance and data source names until the user types a custom value into those controls,
 * which the key-down handlers record. The folder is restored from the registry in the constructor
 * and stored back only when OK passes every validation step. Each validation failure focuses the
 * offending control and throws, and the exception is handed to ExceptionHandler.
 */
using System;
using System.IO;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for CreateLocalDatabaseWizardDlg.xaml
    /// </summary>
    public partial class CreateLocalDatabaseWizardDlg : Window, INotifyPropertyChanged
    {
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
        #region Properties
        private string _databaseFileName;
        public string DatabaseFileName
        {
            get
            {
                return _databaseFileName;
            }
            set
            {
                if (_databaseFileName != value)
                {
                    _databaseFileName = value;
                    SendPropertyChanged("DatabaseFileName");

                    // The instance name mirrors the file name only while an instance is to be
                    // created and no key has been pressed in the instance combo box; for example,
                    // typing "Sales" into the file name then also sets LocalInstanceName to
                    // "Sales".
                    if (NeedCreateLocalInstance && !_customInstanceName)
                    {
                        LocalInstanceName = DatabaseFileName;
                    }

                    if (NeedCreateDataSource && !_customDatasourceName)
                    {
                        DataSourceName = DatabaseFileName;
                    }
                }
            }
        } // DatabaseFileName

        private string _databaseFilePath = @"C:\";
        public string DatabaseFilePath
        {
            get
            {
                // The separator is appended only on read, so "C:\Data" is returned as "C:\Data\"
                // while the field keeps "C:\Data"; null and empty values are returned unchanged.
                return (_databaseFilePath == null || _databaseFilePath == string.Empty || _databaseFilePath[_databaseFilePath.Length - 1] == Path.DirectorySeparatorChar) ?
                    _databaseFilePath : _databaseFilePath + Path.DirectorySeparatorChar;
            }
            set
            {
                if (_databaseFilePath != value)
                {
                    _databaseFilePath = value;
                    SendPropertyChanged("DatabaseFilePath");
                    // The database list is derived from the path, so bindings to it must be told
                    // to re-read whenever the path changes.
                    SendPropertyChanged("AvailableDatabasesInCurrentPath");
                }
            }
        } // DatabaseFilePath

        /// <summary>
        /// Rebuilt on every read. The path is passed through DPApplication.ForceCreateDirectory and
        /// the returned path is scanned for *.mdf files, whose names are listed without extension;
        /// "Sales.mdf" becomes "Sales".
        /// </summary>
        public List<string> AvailableDatabasesInCurrentPath
        {
            get
            {
                List<string> res = new List<string>();
                DirectoryInfo dir = new DirectoryInfo(DPApplication.ForceCreateDirectory(DatabaseFilePath));
                FileInfo[] infos = dir.GetFiles("*.mdf");
                foreach (FileInfo info in infos)
                {
                    res.Add(Path.GetFileNameWithoutExtension(info.Name));
                }

                return res;
            }
        } // AvailableDatabasesInCurrentPath

        private bool _needCreateLocalInstance;
        public bool NeedCreateLocalInstance
        {
            get
            {
                return _needCreateLocalInstance;
            }
            set
            {
                if (_needCreateLocalInstance != value)
                {
                    _needCreateLocalInstance = value;
                    SendPropertyChanged("NeedCreateLocalInstance");

                    // Switching instance creation on copies the file name current at that moment,
                    // unless a custom instance name was typed.
                    if (NeedCreateLocalInstance && !_customInstanceName)
                    {
                        LocalInstanceName = DatabaseFileName;
                    }
                }
            }
        } // NeedCreateLocalInstance

        private string _localInstanceName;
        public string LocalInstanceName
        {
            get
            {
                return _localInstanceName;
            }
            set
            {
                if (_localInstanceName != value)
                {
                    _localInstanceName = value;
                    SendPropertyChanged("LocalInstanceName");
                }
            }
        } // LocalInstanceName

        /// <summary>
        /// Queried through DPDatabaseOption on every read; nothing is cached here.
        /// </summary>
        public List<string> AllLocalInstanceNames
        {
            get
            {
                return DPDatabaseOption.GetLocalSQLExpressInstances();
            }
        } // AllLocalInstanceNames     

        private bool _needCreateDataSource;
        public bool NeedCreateDataSource
        {
            get
            {
                return _needCreateDataSource;
            }
            set
            {
                if (_needCreateDataSource != value)
                {
                    _needCreateDataSource = value;
                    SendPropertyChanged("NeedCreateDataSource");

                    if (NeedCreateDataSource && !_customDatasourceName)
                    {
                        DataSourceName = DatabaseFileName;
                    }
                }
            }
        } // NeedCreateDataSource

        private string _dataSourceName;
        public string DataSourceName
        {
            get
            {
                return _dataSourceName;
            }
            set
            {
                if (_dataSourceName != value)
                {
                    _dataSourceName = value;
                    SendPropertyChanged("DataSourceName");
                }
            }
        } // DataSourceName

        private ODBCManager.DSNType _dsnType = ODBCManager.DSNType.User;
        public ODBCManager.DSNType DsnType
        {
            get
            {
                return _dsnType;
            }
            set
            {
                if (_dsnType != value)
                {
                    _dsnType = value;
                    SendPropertyChanged("DsnType");
                    SendPropertyChanged("DsnTypeIsUser");
                    SendPropertyChanged("DsnTypeIsSystem");
                }
            }
        } // DsnType

        /// <summary>
        /// The two boolean views exist as a pair so each radio button can bind to one; setting
        /// DsnTypeIsUser to false selects System. The DsnType setter notifies both views, so the
        /// other button updates as well.
        /// </summary>
        public bool DsnTypeIsUser
        {
            get
            {
                return DsnType == ODBCManager.DSNType.User;
            }
            set
            {
                DsnType = value ? ODBCManager.DSNType.User : ODBCManager.DSNType.System;
            }
        } // DsnTypeIsUser

        public bool DsnTypeIsSystem
        {
            get
            {
                return DsnType == ODBCManager.DSNType.System;
            }
            set
            {
                DsnType = value ? ODBCManager.DSNType.System : ODBCManager.DSNType.User;
            }
        } // DsnTypeIsSystem

        /// <summary>
        /// Each flag is set on the first key press in its control and is never cleared in this
        /// class, so from then on file-name changes no longer overwrite that name.
        /// </summary>
        private bool _customInstanceName;
        private bool _customDatasourceName;

        #endregion

        public CreateLocalDatabaseWizardDlg()
        {
            // The stored folder is written to the field, not the property, so no notification is
            // raised; the bindings created by InitializeComponent then read the restored path.
            // When no registry value exists, the default C:\ stays in place.
            object filePath = DPReg.GetRegValue("CreateLocalDatabaseWizardDlg", "DatabaseFilePath");
            if (filePath != null)
            {
                _databaseFilePath = filePath.ToString();
            }

            InitializeComponent();
        }

        private void btnChangeFilePath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "Please choose a directory in which the new database will be created.";

            // The browser is preselected only with a folder that exists; the path passed in
            // carries the trailing separator added by the getter.
            if (DatabaseFilePath != string.Empty && Directory.Exists(DatabaseFilePath))
            {
                dialog.SelectedPath = DatabaseFilePath;
            }

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Going through the setter raises notifications for both the path and the database
                // list.
                DatabaseFilePath = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Any key, navigation keys included, marks the instance name as custom.
        /// </summary>
        private void cmbLocalInstance_KeyDown(object sender, KeyEventArgs e)
        {
            _customInstanceName = true;
        }

        private void txtDSN_KeyDown(object sender, KeyEventArgs e)
        {
            _customDatasourceName = true;
        }

        /// <summary>
        /// Checks run in a fixed order: file name, folder, instance name, instance uniqueness, data
        /// source name. The first failure throws, so only one problem is reported at a time. The
        /// finally block calls ShowErrorMessageBox on success as well as on failure.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                if (DatabaseFileName == null || DatabaseFileName == string.Empty || DatabaseFileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    cmbDatabaseName.Focus();
                    string invalidChars = "";
                    foreach (char chr in Path.GetInvalidFileNameChars())
                    {
                        // filter useless invalid chars
                        if (chr > 32 && chr < 127)
                        {
                            invalidChars += chr.ToString();
                        }
                    }
                    throw new Exception(string.Format("You must input a valid database file name which cannot contain any of following characters: \r\n {0}", invalidChars));
                }

                // The checked path is the getter's value, with the trailing separator added.
                if (DatabaseFilePath == null || DatabaseFilePath == string.Empty || !Directory.Exists(DatabaseFilePath))
                {
                    txtFilePath.Focus();
                    throw new Exception(string.Format("Please input an existing path."));
                }

                if (NeedCreateLocalInstance)
                {
                    if (LocalInstanceName == null || LocalInstanceName == string.Empty)
                    {
                        cmbLocalInstance.Focus();
                        throw new Exception(string.Format("Please input a valid instance name."));
                    }
                }

                // The uniqueness check runs only after the name has been found non-empty, so
                // DPDatabaseOption.LacalSQLExpressInstanceExists never receives an empty name.
                if (NeedCreateLocalInstance && DPDatabaseOption.LacalSQLExpressInstanceExists(LocalInstanceName))
                {
                    cmbLocalInstance.Focus();
                    throw new Exception(string.Format("Instance with name \"{0}\" exists, please input another instance name.", LocalInstanceName));
                }

                // The DSN type needs no check, because the two bound booleans always resolve to
                // User or System.
                if (NeedCreateDataSource)
                {
                    if (DataSourceName == null || DataSourceName == string.Empty)
                    {
                        txtDSN.Focus();
                        throw new Exception(string.Format("Please input a valid data source name."));
                    }
                }

                // The folder is persisted only after every check has passed, so an invalid folder
                // is never remembered.
                DPReg.SetRegValue("CreateLocalDatabaseWizardDlg", "DatabaseFilePath", DatabaseFilePath);

                // Setting DialogResult closes a window that was opened with ShowDialog and reports
                // true to the caller.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            finally
            {
                ExceptionHandler.ShowErrorMessageBox();
            }
        }
    }
}
