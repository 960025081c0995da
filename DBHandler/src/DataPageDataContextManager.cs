/*
 * Holds one shared data context for the program, reached through Default, together with the
 * database option it is built from. CurrentDataContext is built lazily on first read, given a
 * connection string from its own DatabaseOption, and announced through PropertyChanged. Setting it
 * or calling ResetDefaultDataContext replaces it. The option is read from and saved to the current
 * user's registry, and EditDatabaseOption lets the user change it in a dialog. Errors in each of
 * these steps are passed to ExceptionHandler.ThrowException.
 */
using System;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;

namespace DBHandler
{
    public class DataPageDataContextManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Single shared instance; every caller of Default sees the same context and the same
        /// PropertyChanged event.
        /// </summary>
        private static readonly DataPageDataContextManager _default = new DataPageDataContextManager();
        public static DataPageDataContextManager Default { get { return _default; } }

        private DataPageDataContext _currentDataContext = null;
        public DataPageDataContext CurrentDataContext
        {
            get
            {
                // The context is built only while the field is null, so after a reset or after
                // setting null the next read builds a fresh one.
                if (_currentDataContext == null)
                {
                    //如果获取不到配置信息，就默认获取默认的数据库
                    try
                    {
                        _currentDataContext = new DataPageDataContext("");
                        // The connection string comes from the new context's own DatabaseOption.
                        _currentDataContext.Connection.ConnectionString = _currentDataContext.DatabaseOption.GetConnectionString();
                        // Statistics are switched on only for SQL Server connections; other
                        // DbConnection types are left as they are.
                        if (_currentDataContext.Connection is SqlConnection)
                        {
                            (_currentDataContext.Connection as SqlConnection).StatisticsEnabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.ThrowException(ex);
                        _currentDataContext.Connection.ConnectionString = "";
                    }
                    // Raised once for each lazy creation, also when creation reported an error, so
                    // bound views pick up the new instance.
                    SendPropertyChanged("CurrentDataContext");
                }
                return _currentDataContext;
            }
            // Notifies only when a different instance is stored; assigning the same object again
            // raises nothing.
            set { if (!object.ReferenceEquals(_currentDataContext, value)) { _currentDataContext = value; SendPropertyChanged("CurrentDataContext"); } }
        }

        private DPDatabaseOption _defaultDatabaseOption = null;
        public DPDatabaseOption DefaultDatabaseOption
        {
            // When no option has been set, each read builds a new option from the registry without
            // storing it, so the registry is read again on the next call.
            get { if (_defaultDatabaseOption == null) return GetDatabaseOptionFromRegister(); else return _defaultDatabaseOption; }
            set { _defaultDatabaseOption = value; }
        }

        /// <summary>
        /// Drops the current context. If the old connection was in any state other than Closed, the
        /// new connection is opened before the old one is closed, so one stays open across the
        /// switch. If there was no context, or it was closed, nothing is built here; the next read
        /// of CurrentDataContext builds it.
        /// </summary>
        public void ResetDefaultDataContext()
        {
            try
            {
                DataPageDataContext oldDC = _currentDataContext;
                bool connectionWasOpen = (_currentDataContext != null && _currentDataContext.Connection.State != ConnectionState.Closed);
                _currentDataContext = null;
                // Reading CurrentDataContext here builds the new context and raises
                // PropertyChanged.
                if (connectionWasOpen) CurrentDataContext.Connection.Open();
                if (connectionWasOpen) oldDC.Connection.Close();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
        }

        /// <summary>
        /// 编辑配置信息
        /// </summary>
        /// <returns></returns>
        public bool EditDatabaseOption(ref DPDatabaseOption databaseOption)
        {

            try
            {
                // The dialog starts from the values passed in, and the option is changed only when
                // ShowDialog returns true; any other result leaves it untouched and returns false.
                DBConfigDlg dlg = new DBConfigDlg();
                dlg.DatabaseType = databaseOption.DatabaseType;
                dlg.ConnectionPara = databaseOption.ConnectionParam;
                if (DPApplication.ShowDialog(dlg) == true)
                {
                    databaseOption.DatabaseType = dlg.DatabaseType;
                    databaseOption.ConnectionParam = dlg.ConnectionPara;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }

        /// <summary>
        /// 数据库配置的选项
        /// </summary>

        public DPDatabaseOption GetDatabaseOptionFromRegister()
        {
            DPDatabaseOption result = new DPDatabaseOption();
            try
            {
                // Both values are needed; if either is missing, the stored option is ignored and
                // one of the defaults below is used.
                object cstpara = DPReg.GetRegValue(null, "ConnectionPara");
                object databaseType = DPReg.GetRegValue(null, "DatabaseType");
                if (cstpara != null && databaseType != null)
                {
                    // The stored names Remote and Local are mapped to enum names, e.g. a stored
                    // Local becomes DPDatabaseType.LocalInstance before parsing.
                    if (databaseType.ToString() == "Remote")
                        databaseType = DPDatabaseType.StandardConnection.ToString();
                    else if (databaseType.ToString() == "Local")
                        databaseType = DPDatabaseType.LocalInstance.ToString();
                    result.ConnectionParam = cstpara.ToString();
                    // Any other type string goes through ParseEnum, with StandardConnection passed as
                    // the fallback value.
                    result.DatabaseType = (DPDatabaseType)DPApplication.ParseEnum(typeof(DPDatabaseType), databaseType.ToString(), DPDatabaseType.StandardConnection, true);
                }
                else if (!IsBrowserHosted && DPDatabaseOption.SQLExpressIsInstalled())
                {
                    // Outside the browser, with SQL Express installed, the default is the demo
                    // database file under the application data directory, attached as a file.
                    result.ConnectionParam = DPApplication.AppDataDirectory + "\\Database\\Demo.mdf";
                    result.DatabaseType = DPDatabaseType.AttachableDBFile;
                }
                else
                {
                    // Otherwise the option is StandardConnection with an empty parameter, for the user
                    // to fill in.
                    result.ConnectionParam = "";
                    result.DatabaseType = DPDatabaseType.StandardConnection;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            // If an error is reported and ThrowException returns, the option built so far is still
            // returned.
            return result;
        }

        /// <summary>
        /// Kept apart so that reading a stored option needs no WPF.
        /// </summary>
        private static bool IsBrowserHosted
        {
            get { return System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted; }
        }

        /// <summary>
        /// 存储DatabaseOption
        /// </summary>
        /// <param name="valule"></param>

        public void SaveDatabaseOptionIntoRegister(DPDatabaseOption valule)
        {
            try
            {
                // CreateSubKey opens the key under the current user's hive, creating it when
                // absent; the type is written as its enum name, a form the reading side's
                // ParseEnum step accepts.
                Microsoft.Win32.RegistryKey rkp = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\RentedorAssoc\DataPage+");
                rkp.SetValue("ConnectionPara", valule.ConnectionParam);
                rkp.SetValue("DatabaseType", valule.DatabaseType.ToString());
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
        }

        //绑定要求的函数

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this manager as sender when a handler is attached; with none
        /// it does nothing.
        /// </summary>
        public void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
