/*
 * Backs a WPF dialog in which the user picks one of three kinds of database (an attachable file, a
 * local instance or a standard connection string), then tests, creates, upgrades or accepts it. A
 * single DPDatabaseOption holds the chosen DatabaseType and the ConnectionParam in use, while
 * three private fields remember the last value entered for each kind. The DatabaseType and
 * ConnectionPara setters keep those fields and ConnectionParam in step and raise PropertyChanged
 * so bound controls refresh. Each action handler builds a fresh DPDatabaseOption from DatabaseType
 * and ConnectionPara and opens a DataPageDataContext with it. The standard connection string is
 * saved through DPReg when OK succeeds and read back in the constructor.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Input;
using System.IO;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Collections;
using Microsoft.Win32;
using Microsoft.Data.ConnectionUI;

namespace DBHandler
{
    ///<summary>// 

    /// DBConfigDlg.xaml exposes the database configure utility interface. // 

    /// Description:    // 

    ///     database setting dialog.// 

    ///     browse local database file.// 

    ///     create local database instance and database files// 

    ///     test connection// 

    ///     input connection string// 

    ///</summary>

    public partial class DBConfigDlg : Window, INotifyPropertyChanged
    {
        #region private
        /// <summary>
        /// The single source of truth for the selected database kind and its connection parameter;
        /// every Is* getter and ConnectionPara read straight from it.
        /// </summary>
        private DPDatabaseOption _databaseOption = new DPDatabaseOption();

        /// <summary>
        /// These three hold the last value entered for each kind, so switching kinds and back
        /// restores what the user typed instead of losing it.
        /// </summary>
        private string _localInstanceName;
        private string _localDatabaseFileName;
        private string _remoteConnectionString;

        #endregion

        public DBConfigDlg()
        {
            InitializeComponent();
            // Reads the string that btnOk_Click stores under the same two names; when nothing is
            // stored the field stays null.
            object regValue = DPReg.GetRegValue("DBConfigDlg", "RemoteConnectionString");
            if (regValue != null)
            {
                _remoteConnectionString = regValue.ToString();
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Backing delegate for the explicit event accessors below; SendPropertyChanged invokes it
        /// directly.
        /// </summary>
        private PropertyChangedEventHandler m_propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { m_propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(m_propertyChanged, value); }
            remove { m_propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(m_propertyChanged, value); }
        }



        private void SendPropertyChanged(String propertyName)
        {
            if (m_propertyChanged != null) m_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Public property
        /// <summary>
        /// False when ConnectionParam is null or empty, whichever kind is selected.
        /// </summary>
        public bool ConnectionOptionIsNotEmpty
        {
            get { return !string.IsNullOrEmpty(_databaseOption.ConnectionParam); }
        }

        public bool IsLocalDatabase
        {
            get
            {
                return IsLocalDatabaseFile || IsLocalInstance;
            }
        }
        public bool IsRemoteDatabase
        {
            get { return _databaseOption.DatabaseType == DPDatabaseType.StandardConnection; }
            set
            {
                // A false value is ignored: the kind only changes when some option is set to true,
                // so clearing one option never undoes the one just chosen. The same pattern holds
                // for IsLocalInstance and IsLocalDatabaseFile.
                if (value && DatabaseType != DPDatabaseType.StandardConnection)
                {
                    DatabaseType = DPDatabaseType.StandardConnection;
                }
            }
        }

        public bool IsLocalInstance
        {
            get { return _databaseOption.DatabaseType == DPDatabaseType.LocalInstance; }
            set
            {
                if (value && DatabaseType != DPDatabaseType.LocalInstance)
                {
                    DatabaseType = DPDatabaseType.LocalInstance;
                }
            }
        }

        public bool IsLocalDatabaseFile
        {
            get { return _databaseOption.DatabaseType == DPDatabaseType.AttachableDBFile; }
            set
            {
                if (value && DatabaseType != DPDatabaseType.AttachableDBFile)
                {
                    DatabaseType = DPDatabaseType.AttachableDBFile;
                }
            }
        }

        public string LocalInstanceName
        {
            get { return _localInstanceName; }
            // Always remembers the name, but only pushes it into ConnectionPara while a local
            // instance is the selected kind.
            set
            {
                _localInstanceName = value;
                if (_databaseOption.DatabaseType == DPDatabaseType.LocalInstance)
                {
                    ConnectionPara = value;
                }
            }
        }

        public string LocalDatabaseFileName
        {
            get { return _localDatabaseFileName; }
            set
            {
                _localDatabaseFileName = value;
                if (_databaseOption.DatabaseType == DPDatabaseType.AttachableDBFile)
                {
                    // LocalDatabaseIsNotInUse is re-announced here because the text is bound
                    // alongside it; the getter itself does not depend on this value.
                    ConnectionPara = value;
                    SendPropertyChanged("LocalDatabaseIsNotInUse");
                }
            }
        }

        public string RemoteConnectionString
        {
            get { return _remoteConnectionString; }
            set
            {
                _remoteConnectionString = value;
                if (_databaseOption.DatabaseType == DPDatabaseType.StandardConnection)
                {
                    ConnectionPara = value;
                }
            }
        }

        /// <summary>
        /// Looks at the application's current context, not at this dialog's selection: it is false
        /// only when that context's connection is not Closed and it uses an attachable file.
        /// </summary>
        public bool LocalDatabaseIsNotInUse
        {
            get
            {
                if (DataPageDataContext.Current.Connection.State != ConnectionState.Closed &&
                    DataPageDataContext.Current.DatabaseOption.DatabaseType == DPDatabaseType.AttachableDBFile)
                {
                    return false;
                }

                return true;
            }
        }

        public bool DefaultConnectionIsSqlConnection
        {
            get
            {
                // True only for an open connection whose object is a SqlConnection;
                // btnAdvanced_Click relies on this before asking for statistics.
                return DataPageDataContext.Current.Connection.State == ConnectionState.Open &&
                       DataPageDataContext.Current.Connection as SqlConnection != null;
            }
        }

        public bool SQLExpressIsInstalled
        {
            get { return DPDatabaseOption.SQLExpressIsInstalled(); }
        }

        public bool CanCreateDatabase
        {
            // Creating a database needs both a user with level 0 and an installed SQL Express.
            get { return User.CurrentUserHasLevel0 && DPDatabaseOption.SQLExpressIsInstalled(); }
        }

        public DPDatabaseType DatabaseType
        {
            get { return _databaseOption.DatabaseType; }
            set
            {
                // Re-setting the same kind does nothing, so no notifications fire.
                if (_databaseOption.DatabaseType != value)
                {
                    _databaseOption.DatabaseType = value;
                    if (_databaseOption.DatabaseType == DPDatabaseType.AttachableDBFile)
                    {
                        // Writes the remembered value straight into the option rather than through
                        // ConnectionPara, so the per-kind field is not written back to itself.
                        // Example: after typing "db\a.mdf" as a file and switching to a local
                        // instance and back, ConnectionParam becomes "db\a.mdf" again.
                        _databaseOption.ConnectionParam = LocalDatabaseFileName;
                    }
                    else if (_databaseOption.DatabaseType == DPDatabaseType.LocalInstance)
                    {
                        _databaseOption.ConnectionParam = LocalInstanceName;
                    }
                    else if (_databaseOption.DatabaseType == DPDatabaseType.StandardConnection)
                    {
                        _databaseOption.ConnectionParam = RemoteConnectionString;
                    }

                    // Every dependent property is announced because one change of kind flips all
                    // the Is* flags and the empty check at once.
                    SendPropertyChanged("IsLocalInstance");
                    SendPropertyChanged("IsLocalDatabaseFile");
                    SendPropertyChanged("IsLocalDatabase");
                    SendPropertyChanged("IsRemoteDatabase");
                    
                    SendPropertyChanged("LocalDatabaseFileName");
                    SendPropertyChanged("RemoteConnectionString");

                    SendPropertyChanged("LocalDatabaseIsNotInUse");
                    SendPropertyChanged("ConnectionOptionIsNotEmpty");
                }
            }
        }

        public string ConnectionPara
        {
            get { return _databaseOption.ConnectionParam; }
            set
            {
                // An unchanged value skips the copy and the notifications.
                if (_databaseOption.ConnectionParam != value)
                {
                    _databaseOption.ConnectionParam = value;
                    // Mirrors the new parameter into the remembered field for the current kind.
                    // The final else covers StandardConnection and any other kind, so it writes
                    // _remoteConnectionString.
                    if (_databaseOption.DatabaseType == DPDatabaseType.AttachableDBFile)
                    {
                        _localDatabaseFileName = value;
                        SendPropertyChanged("LocalDatabaseFileName");
                    }
                    else if (_databaseOption.DatabaseType == DPDatabaseType.LocalInstance)
                    {
                        _localInstanceName = value;
                        SendPropertyChanged("LocalInstanceName");
                    }
                    else
                    {
                        _remoteConnectionString = value;
                        SendPropertyChanged("RemoteConnectionString");
                    }

                    SendPropertyChanged("ConnectionOptionIsNotEmpty");
                }
            }
        }

        #endregion

        #region  methods

        private void btnBrowserFile_Click(object sender, RoutedEventArgs e)
        {
            // Browsing is only meaningful for a file or instance selection; for a remote
            // connection the click does nothing.
            if (!IsLocalDatabase)
            {
                return;
            }

            // Configure open file dialog box 

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            try
            {
                // Preselects the current file; any exception from resolving its full name is
                // swallowed so the dialog still opens.
                dlg.FileName = DPDatabaseOption.GetDatabaseFullFileName(LocalDatabaseFileName);
            }
            catch (Exception)
            {
            }

            dlg.Filter = "Microsoft SQL Server Databases (*.mdf)|*.mdf"; // Filter files by extension 

            // Show open file dialog box 

            bool? result = dlg.ShowDialog();

            // Process open file dialog box results 

            if (result == true)
            {
                string fileName = dlg.FileName;
                string appDataDir = DPApplication.AppDataDirectory;

                // A file inside the application data directory is stored relative to it. Example:
                // AppDataDirectory "C:\Data" and a chosen "C:\Data\db\x.mdf" give Substring(8) =
                // "db\x.mdf"; the +1 drops the separator.
                if (fileName.Contains(appDataDir))
                {
                    // Relative path
                    fileName = fileName.Substring(appDataDir.Length + 1);
                }

                // Goes through the property so ConnectionPara is updated when the file kind is
                // selected.
                LocalDatabaseFileName = fileName;
            }
        }

        private void btnCreateLocalDatabase_Click(object sender, RoutedEventArgs eventArgs)
        {
            CreateLocalDatabaseWizardDlg dlg = new CreateLocalDatabaseWizardDlg();

            // Nothing happens unless the wizard is confirmed.
            if (DPApplication.ShowDialog(dlg) == true)
            {
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The path and name are joined with no separator, so DatabaseFilePath must
                    // already end with one. Example: "C:\Db\" and "Sales" give "C:\Db\Sales.mdf"
                    // and "C:\Db\Sales_log.ldf".
                    string mdfFileFullName = string.Format("{0}{1}.mdf", dlg.DatabaseFilePath, dlg.DatabaseFileName);
                    string logFileFullName = string.Format("{0}{1}_log.ldf", dlg.DatabaseFilePath, dlg.DatabaseFileName);

                    // If either file exists, a plain file database is refused, but a local
                    // instance reuses the existing files and nothing is copied.
                    if (System.IO.File.Exists(mdfFileFullName) || System.IO.File.Exists(logFileFullName))
                    {
                        if (!dlg.NeedCreateLocalInstance)
                        {
                            // local file database which name is same as current file exists
                            throw new Exception("DataPage+ database exists in the given directory.");
                        }

                        // If local instance is wanted, we need not care if the file database exists
                    }
                        // File database doesn't exist
                    else
                    {
                        // The new database starts as a copy of the Demo.mdf and Demo_log.ldf
                        // resources embedded in this assembly.
                        Stream mdfFileStream = DPApplication.GetResourceStream("DBHandler;Component/Database/Demo.mdf");
                        Stream logFileStream = DPApplication.GetResourceStream("DBHandler;Component/Database/Demo_log.ldf");

                        if (mdfFileStream == null || logFileStream == null)
                        {
                            throw new Exception("Database resource does not exist.");
                        }

                        // copy demo database file to destine folder
                        using (FileStream writer = new FileStream(mdfFileFullName, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            DPApplication.Pump(mdfFileStream, writer);
                            writer.Close();
                        }

                        using (FileStream writer = new FileStream(logFileFullName, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            DPApplication.Pump(logFileStream, writer);
                            writer.Close();
                        }
                    }

                    if (dlg.NeedCreateLocalInstance)
                    {
                        DPDatabaseOption dbOption = new DPDatabaseOption();
                        dbOption.ConnectionParam = mdfFileFullName;
                        dbOption.DatabaseType = DPDatabaseType.AttachableDBFile;

                        // If attaching to the chosen instance fails the handler returns early; the
                        // finally block still runs.
                        if (!dbOption.AttachLocalDatabaseFile(dlg.LocalInstanceName))
                        {
                            return;
                        }

                        if (dlg.NeedCreateDataSource)
                        {
                            // Registers an ODBC data source for the new database when the wizard
                            // asked for one, described with the full .mdf path.
                            ODBCManager.CreateDSN(dlg.DsnType, dlg.DataSourceName,
                                string.Format("For DataPage+ ({0})", mdfFileFullName),
                                ".\\SQLEXPRESS", "SQL Server", true, dlg.LocalInstanceName);
                        }
                        // Switching kind copies the remembered _localInstanceName into
                        // ConnectionParam; the combo is then refilled and pointed at the instance
                        // just created.
                        DatabaseType = DPDatabaseType.LocalInstance;

                        cmbLocalInstance.ItemsSource = DPDatabaseOption.GetLocalSQLExpressInstances();
                        cmbLocalInstance.SelectedItem = dlg.LocalInstanceName;
                    }
                    else
                    {
                        string fileName = mdfFileFullName;
                        string appDataDir = DPApplication.AppDataDirectory;

                        if (fileName.Contains(appDataDir))
                        {
                            // Relative path
                            fileName = fileName.Substring(appDataDir.Length + 1);
                        }

                        // The kind must be set before the file name, because the
                        // LocalDatabaseFileName setter only updates ConnectionPara while the file
                        // kind is selected.
                        DatabaseType = DPDatabaseType.AttachableDBFile;
                        LocalDatabaseFileName = fileName;
                    }

                    // Opens the new settings and, if reachable, upgrades them with the second
                    // argument fixed to true.
                    using (DataPageDataContext db = new DataPageDataContext(new DPDatabaseOption { DatabaseType = DatabaseType, ConnectionParam = ConnectionPara }))
                    {
                        if (db.DatabaseCanBeConnected())
                        {
                            DBMaintainer.Upgrade(db, true);
                        }
                    }

                    string bodyStr = DPApplication.GetAppResource("strCreateDBBody");
                    string captionStr = DPApplication.GetAppResource("strCreateDBCaption");
                    System.Windows.MessageBox.Show(bodyStr, captionStr, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                catch (Exception e)
                {
                    // Caught exceptions go to ExceptionHandler.ThrowException; the finally block
                    // then restores the cursor and calls ShowErrorMessageBox on every exit path,
                    // success included, with the create-failure caption.
                    ExceptionHandler.ThrowException(e);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                    string msg = DPApplication.GetAppResource("strCreateDBFailCaption");
                    ExceptionHandler.ShowErrorMessageBox(msg);
                }
            }
        }

        private void inputBox_Validating(object sender, InputBoxValidatingArgs e)
        {
            // Text made only of whitespace counts as empty and cancels the input with a localized
            // message.
            if (e.Text.Trim().Length == 0)
            {
                e.Cancel = true;
                e.Message = DPApplication.GetAppResource("strCannotbeEmpty");
            }
        }

        private void btnBuildConnectionString_Click(object sender, RoutedEventArgs e)
        {
            DataConnectionDialog dialog = new DataConnectionDialog();
            // Limits the connection dialog to the SQL Server data source and provider.
            dialog.DataSources.Add(DataSource.SqlDataSource);
            dialog.SelectedDataSource = DataSource.SqlDataSource;
            dialog.SelectedDataProvider = DataProvider.SqlDataProvider;
            
            try
            {
                // Preloads the current string; any exception thrown while assigning it is
                // swallowed so the dialog can still be shown.
                if (RemoteConnectionString != String.Empty)
                {
                    dialog.ConnectionString = RemoteConnectionString;
                }
            }
            catch(Exception)
            { 
            }
            // Gives the WinForms dialog this WPF window as its owner.
            System.Windows.Forms.IWin32Window window = WindowWrapper.FromWindow(this);

            if (DataConnectionDialog.Show(dialog, window) == System.Windows.Forms.DialogResult.OK)
            {
                // Goes through the property so ConnectionPara follows when the standard connection
                // kind is selected.
                RemoteConnectionString = dialog.ConnectionString;
                SendPropertyChanged("RemoteConnectionString");
            }

            return;
        }


        private void btnTestConnection_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Tests exactly what is shown in the dialog, not the application's current
                // connection.
                DPDatabaseOption dbOption = new DPDatabaseOption();
                dbOption.DatabaseType = DatabaseType;
                dbOption.ConnectionParam = ConnectionPara;
                using (DataPageDataContext db = new DataPageDataContext(dbOption))
                {
                     // The success box appears only when DatabaseIsAvailable returns true; the
                     // same finally pattern as creation follows, using the test caption.
                     if (db.DatabaseIsAvailable())
                    {
                        string bodyStr = DPApplication.GetAppResource("strTestDBBody");
                        string captionStr = DPApplication.GetAppResource("strTestDBCaption");
                        System.Windows.MessageBox.Show(bodyStr, captionStr, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                string msg = DPApplication.GetAppResource("strTestDBCaption");
                ExceptionHandler.ShowErrorMessageBox(msg);
            }
        }

        private void btnUpgradeDatabase_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                DPDatabaseOption dbOption = new DPDatabaseOption();
                dbOption.DatabaseType = DatabaseType;
                dbOption.ConnectionParam = ConnectionPara;
                using (DataPageDataContext db = new DataPageDataContext(dbOption))
                {
                    if (db.DatabaseCanBeConnected())
                    {
                        // The second argument is true only when Control is the sole modifier held
                        // during the click (Ctrl+Shift gives false); a message appears only when
                        // Upgrade returns true.
                        if (DBMaintainer.Upgrade(db, Keyboard.Modifiers == ModifierKeys.Control))
                        {
                            string bodyStr = DPApplication.GetAppResource("strUpgradeDBBody");
                            string captionStr = DPApplication.GetAppResource("strUpgradeDBCaption");
                            System.Windows.MessageBox.Show(bodyStr, captionStr, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                string msg = DPApplication.GetAppResource("strUpgradeDBCaption");
                ExceptionHandler.ShowErrorMessageBox(msg);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                DPDatabaseOption dbOption = new DPDatabaseOption();
                dbOption.DatabaseType = DatabaseType;
                dbOption.ConnectionParam = ConnectionPara;
                using (DataPageDataContext db = new DataPageDataContext(dbOption))
                {
                    // The dialog closes with a true result only when the chosen settings connect;
                    // otherwise it stays open.
                    if (db.DatabaseCanBeConnected())
                    {
                        // Only a standard connection string is saved for the next session; file
                        // and instance choices are not stored here.
                        if (DatabaseType == DPDatabaseType.StandardConnection)
                        {
                            DPReg.SetRegValue("DBConfigDlg", "RemoteConnectionString", RemoteConnectionString);
                        }

                        // Setting DialogResult on a WPF window closes it and ends ShowDialog with
                        // this value.
                        DialogResult = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.ThrowException(exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                ExceptionHandler.ShowErrorMessageBox();
            }
        }

        private void btnAdvanced_Click(object sender, RoutedEventArgs e)
        {
            if (!DefaultConnectionIsSqlConnection)
            {
                return;
            }
            // Checked again after the cast, so a null connection here also ends the handler
            // quietly.
            SqlConnection connection = DataPageDataContext.Current.Connection as SqlConnection;
            if (connection == null)
            {
                return;
            }
            // SqlConnection.RetrieveStatistics returns a name-to-value dictionary of the
            // connection's statistics, shown as key/value pairs in a dialog titled from a
            // resource.
            IDictionary statistics = connection.RetrieveStatistics();

            DPApplication.ShowDialog(new KeyValuePairsDlg(statistics) 
            { 
                Title = DPApplication.GetAppResource("strDatabaseConnectionStatistics") 
            });
        }

        #region handles controls' events

        private void btnRefreshLocalInstance_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Replaces the combo's items with the local SQL Express instances found now;
                // errors follow the same ThrowException and ShowErrorMessageBox pattern.
                cmbLocalInstance.ItemsSource = DPDatabaseOption.GetLocalSQLExpressInstances();
            }
            catch (Exception e)
            {
                ExceptionHandler.ThrowException(e);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                ExceptionHandler.ShowErrorMessageBox();
            }
        }

        private void chkLocalInstance_Checked(object sender, RoutedEventArgs e)
        {
            // Fills the instance list on first use by raising the refresh button's Click event, so
            // the same handler and its cursor and error handling run; later checks keep the
            // existing list.
            if (cmbLocalInstance.ItemsSource == null)
            {
                btnRefreshLocalInstance.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        #endregion

        #endregion
    } // DBConfigDlg 

} // DBHandler 
