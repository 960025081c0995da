/*
 * Holds how the application reaches its SQL Server database as a type plus one string parameter.
 * The type is one of four: a database file attached to the .\SQLEXPRESS user instance, a database
 * name on that instance, a full SqlClient connection string, or an ODBC data source name.
 * GetConnectionString turns that pair into a SqlClient connection string, and DataBaseInfomation
 * gives a short display text. Changing either part raises a before-change event with the old pair,
 * an after-change event with the new pair, and PropertyChanged notifications; RestoryValue puts
 * such a pair back. Static helpers check, start, stop and reconfigure the MSSQL$SQLEXPRESS service
 * and attach or detach database files through stored procedures, while LoadProperties and
 * SaveProperties persist the pair as XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using OS;
using System.ComponentModel;
using System.ServiceProcess;
using Microsoft.Win32;
using System.IO;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Windows;
namespace DBHandler
{
    /// <summary>
    /// Equality and hash code depend only on the type and parameter pair, so two options with
    /// different event subscribers or data-source settings still compare equal.
    /// </summary>
    public class DPDatabaseOption : INotifyPropertyChanged , IImportDataClass
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property and does nothing when no handler is
        /// attached.
        /// </summary>
        public void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// ObjectPropertyChange is raised before DatabaseType or ConnectionParam changes, with the
        /// old type as FirstPara and the old parameter as SecondPara; that argument shape is what
        /// RestoryValue reads back to undo a change.
        /// </summary>
        public delegate void ObjectPropertyChangeEvent(object sender, PropertyValueEventArgs e);
        public event ObjectPropertyChangeEvent ObjectPropertyChange;

        /// <summary>
        /// ObjectPropertychanged is raised after the change with the new pair, and also from
        /// RestoryValue.
        /// </summary>
        public delegate void ObjectPropertyIsChangedEvent(object sender, PropertyValueEventArgs e);
        public event ObjectPropertyIsChangedEvent ObjectPropertychanged;

        /// <summary>
        /// The default type is AttachableDBFile, which GetConnectionString treats as a database file path.
        /// </summary>
        private DPDatabaseType _databaseType = DPDatabaseType.AttachableDBFile;
        public DPDatabaseType DatabaseType
        {
            get { return _databaseType; }
            // Setting the same value raises nothing. Otherwise the order is: before-event with the
            // old pair, assignment, after-event with the new pair, then PropertyChanged for this
            // property and for DataBaseInfomation, whose text depends on the type.
            set
            {
                if (_databaseType != value)
                {
                    this.ObjectPropertyChangingEvent(new PropertyValueEventArgs(_databaseType, _connectionPara));
                    _databaseType = value;
                    this.ObjectPropertyChangedEvent(new PropertyValueEventArgs(_databaseType, _connectionPara));
                    SendPropertyChanged("DatabaseType");
                    SendPropertyChanged("DataBaseInfomation");
                }
            }
        }
        private void ObjectPropertyChangingEvent(PropertyValueEventArgs e)
        {
            if (ObjectPropertyChange != null)
            {
                ObjectPropertyChange(this, e);
            }
        }
        private void ObjectPropertyChangedEvent(PropertyValueEventArgs e)
        {
            if (ObjectPropertychanged != null)
            {
                ObjectPropertychanged(this, e);
            }
        }

        private String _connectionPara = "";
        public String ConnectionParam
        {
            get { return _connectionPara; }
            // Same event sequence as DatabaseType; DataBaseInfomation is notified too because its
            // text is built from this value.
            set
            {
                if (_connectionPara != value)
                {
                    this.ObjectPropertyChangingEvent(new PropertyValueEventArgs(_databaseType, _connectionPara));
                    _connectionPara = value;
                    this.ObjectPropertyChangedEvent(new PropertyValueEventArgs(_databaseType, _connectionPara));
                    SendPropertyChanged("ConnectionParam");
                    SendPropertyChanged("DataBaseInfomation");
                }
            }
        }

        /// <summary>
        /// These two settings have plain setters with no change events, and Equals, GetHashCode and
        /// the XML methods ignore them.
        /// </summary>
        private bool _needCreateDataSource=false;
        public bool NeedCreateDataSource
        {
            get { return _needCreateDataSource; }
            set { _needCreateDataSource = value; }
        }
        private String _localDataSourceName = "DataSourceForDatapagePlus";
        public String LocalDataSourceName
        {
            get { return _localDataSourceName; }
            set { _localDataSourceName = value; }
        }
        /// <summary>
        /// Display text for the current pair; returns null for a type not handled below. Example:
        /// LocalInstance with "QDB" gives "Local : QDB", and ODBC with the DSN "Sales" gives
        /// "DataSource : Sales".
        /// </summary>
        public String DataBaseInfomation
        {
            get
            {
                if (DatabaseType == DPDatabaseType.AttachableDBFile)
                {
                    return ConnectionParam;
                }
                else if (DatabaseType == DPDatabaseType.LocalInstance)
                {
                    return String.Format("Local : {0}", ConnectionParam);
                }
                else if (DatabaseType == DPDatabaseType.StandardConnection)
                {
                    // The StandardConnection type stores a full SqlClient connection string, e.g. "Data
                    // Source=srv\inst;Initial Catalog=QDB" shows as "srv\inst : QDB". A malformed
                    // string makes the constructor throw.
                    SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder(ConnectionParam);
                    return String.Format("{0} : {1}", sb.DataSource,sb.InitialCatalog); 
                }
                else if (DatabaseType == DPDatabaseType.ODBC)
                {
                    return String.Format("DataSource : {0}", ConnectionParam);
                }
                return null;
            }
        }
        /// <summary>
        /// Builds the SqlClient connection string for the current pair. Any exception in a branch,
        /// such as a missing file or DSN, goes to ExceptionHandler.ThrowException with its message.
        /// If that call returns, the method returns the string as it stood, which is empty because
        /// each failing branch assigns only at its end. A type not handled below also yields an
        /// empty string.
        /// </summary>
        public String GetConnectionString()
        {
            String connectionString = String.Empty;
            try
            {
                // StandardConnection passes the stored string through unchanged.
                if (_databaseType == DPDatabaseType.StandardConnection)
                {
                    connectionString = _connectionPara;
                }
                else if (_databaseType == DPDatabaseType.LocalInstance)
                {
                    // For the LocalInstance type, ConnectionParam is a database name on the .\SQLEXPRESS
                    // instance.
                    connectionString = String.Format(@"Data Source=.\SQLEXPRESS;Initial Catalog={0};Integrated Security=True", _connectionPara);
                }
                else if (_databaseType == DPDatabaseType.AttachableDBFile)
                {
                    // The AttachableDBFile type means ConnectionParam holds a database file path, relative to
                    // the application data directory unless rooted.
                    String dataBaseFile = _connectionPara;
                    // For example "QDB.mdf" becomes Path.Combine(AppDataDirectory, "QDB.mdf"),
                    // while C:\Data\QDB.mdf is kept as given.
                    dataBaseFile = GetDatabaseFullFileName(dataBaseFile);
                    FileInfo fi = new FileInfo(dataBaseFile);
                    // A missing file is reported through the localized strDBFileNotExist format,
                    // which receives the full path. A read-only flag is cleared because attaching
                    // needs write access to the file.
                    if (!fi.Exists)
                    {
                        String warningText = DPApplication.GetAppResource("strDBFileNotExist");
                        throw new Exception(String.Format(warningText, dataBaseFile));
                    }
                    else if (fi.IsReadOnly)
                    {
                        fi.IsReadOnly = false;
                    }
                    // The log file is looked for next to the data file by naming convention, e.g.
                    // C:\Data\QDB.mdf gives C:\Data\QDB_log.ldf. It is optional here, and only its
                    // read-only flag is cleared if it exists.
                    String logFileName = Path.GetDirectoryName(dataBaseFile) + "\\" + Path.GetFileNameWithoutExtension(dataBaseFile) + "_log.ldf";
                    FileInfo fi2 = new FileInfo(logFileName);
                    if (fi2.Exists && fi2.IsReadOnly)
                    {
                        fi2.IsReadOnly = false;
                    }
                    // User Instance=True makes SQL Server Express attach the file in a per-user
                    // child instance at connect time, so no earlier attach is needed.
                    connectionString = String.Format(@"Data Source=.\SQLEXPRESS;AttachDbFilename={0};Integrated Security=True;User Instance=True", dataBaseFile);
                }
                else if (_databaseType == DPDatabaseType.ODBC)
                {
                    string dataSourceName, server, driver, defDB;
                    bool trusted_Connection;
                    string description;
                    // The DSN is looked up among user DSNs first and system DSNs second; only when
                    // both lookups fail is strDSNNotExist raised with the DSN name.
                    if (!ODBCManager.GetDSNDetails(ODBCManager.DSNType.User, _connectionPara, out dataSourceName, out server, out driver, out trusted_Connection, out description))
                    {
                        if (!ODBCManager.GetDSNDetails(ODBCManager.DSNType.System, _connectionPara, out dataSourceName, out server, out driver, out trusted_Connection, out description))
                        {
                            String warningText = DPApplication.GetAppResource("strDSNNotExist");

                            throw new Exception(String.Format(warningText, _connectionPara));
                        }
                    }
                    // Only DSNs whose driver is named SQL Server, compared without case, are
                    // accepted, because their server value is reused in a SqlClient string.
                    if (!String.Equals(driver, "SQL Server", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new Exception(DPApplication.GetAppResource("strWrongDBDriver"));
                    }
                    // The DSN server becomes Data Source and the DSN description becomes Initial
                    // Catalog, with Windows authentication; this branch returns directly from
                    // inside the try.
                    return connectionString = String.Format(@"Data Source={0};Initial Catalog={1};Integrated Security=True", server, description);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex.Message, true);
            }
            return connectionString;
        }
        /// <summary>
        /// Attaches the file held in ConnectionParam to the SQL Express instance under the database
        /// name instanceName. Returns false without any action unless the type is AttachableDBFile,
        /// and a missing data file throws directly rather than going through ExceptionHandler. If
        /// the conventional _log.ldf file exists, the data-and-log overload is used; otherwise the
        /// single-file one is used.
        /// </summary>
        public Boolean AttachLocalDatabaseFile(String instanceName)
        {
		    if(_databaseType != DPDatabaseType.AttachableDBFile)
		    {
			    return false;
		    }
		    String dbFileName = _connectionPara;
            dbFileName = GetDatabaseFullFileName(dbFileName);
            FileInfo fi = new FileInfo(dbFileName);
            if (!fi.Exists)
            {
                throw new Exception(String.Format("Database file \"{0}\" does not exist", dbFileName));
            }    
            String logFileName = Path.GetDirectoryName(dbFileName) + "\\" + Path.GetFileNameWithoutExtension(dbFileName) + "_log.ldf";
            FileInfo fi2 = new FileInfo(logFileName);
            if (fi2.Exists)
            {
                return DPDatabaseOption.AttachLocalDatabaseFile(instanceName, dbFileName, logFileName);
            }
            else
            {
                return DPDatabaseOption.AttachLocalDatabaseFile(instanceName, dbFileName);
            }
        }
        /// <summary>
        /// Two options are equal when both type and parameter match exactly; the parameter
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            DPDatabaseOption tmp = obj as DPDatabaseOption;
            if (tmp == null)
            {
                return false;
            }
            if ((_databaseType != tmp._databaseType) || (_connectionPara != tmp._connectionPara))
            {
                return false;
            }
            return true;
        }
        public override int GetHashCode()
        {
            // Hashes the same two values Equals compares, e.g. "LocalInstance,QDB", so equal
            // options give equal hash codes.
            return String.Format("{0},{1}", _databaseType.ToString(), _connectionPara.ToString()).GetHashCode();
        }
        /// <summary>
        /// Relative paths are resolved against DPApplication.AppDataDirectory; rooted paths are
        /// returned as given.
        /// </summary>
        public static String GetDatabaseFullFileName(String dbFile)
        {
            if (!Path.IsPathRooted(dbFile))
            {
                dbFile = Path.Combine(DPApplication.AppDataDirectory, dbFile);
            }
            return dbFile;
        }
        /// <summary>
        /// Reports whether the MSSQL$SQLEXPRESS service exists. Creating the ServiceController does
        /// not contact the service, but reading Status for a service that does not exist throws,
        /// which returns false. The checked range runs from Stopped to Paused and covers every
        /// defined status, so any readable status yields true.
        /// </summary>
        public static bool SQLExpressIsInstalled()
        {
            String serviceName = "MSSQL$SQLEXPRESS";
            ServiceController sc = new ServiceController(serviceName);
            try
            {
                if(sc.Status >=System.ServiceProcess.ServiceControllerStatus.Stopped && sc.Status <= System.ServiceProcess.ServiceControllerStatus.Paused)
                {
                    return true;
                }
            }
            catch(Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the same result as SQLExpressIsInstalled and reports strSQLNotInstallErr when it
        /// is false; the TCP setting itself is read only in TryToEnableSQLExpressTCPSupport.
        /// </summary>
        public static bool SQLExpressIsSupportingTCPProtocol()
        {
            if (!SQLExpressIsInstalled())
            {
                String warningText = DPApplication.GetAppResource("strSQLNotInstallErr");
                ExceptionHandler.ThrowException(warningText, true);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reports the missing-install message and returns false when SQL Express is absent.
        /// Otherwise it returns true only for the Running status, so StartPending or Paused count
        /// as not running.
        /// </summary>
        public static bool SQLExpressServiceIsRunning()
        {
            if (!SQLExpressIsInstalled())
            {
                String warningText = DPApplication.GetAppResource("strSQLNotInstallErr");
                ExceptionHandler.ThrowException(warningText, true);
                return false;
            }

            String serviceName = "MSSQL$SQLEXPRESS";
            ServiceController sc = new ServiceController(serviceName);
            ServiceControllerStatus status = sc.Status;
            return (status == ServiceControllerStatus.Running);
        }
        /// <summary>
        /// Starts the service only when it is Stopped or StopPending, then waits until it reports
        /// Running; WaitForStatus without a timeout waits for as long as that takes. Any other
        /// current status returns true without action. Failures are reported through
        /// ExceptionHandler and return false.
        /// </summary>
        public static bool TryToStartSQLExpressService()
        {
            if (!SQLExpressIsInstalled())
            {
                String warningText = DPApplication.GetAppResource("strSQLNotInstallErr");
                ExceptionHandler.ThrowException(warningText, true);
                return false;
            }

            String serviceName = "MSSQL$SQLEXPRESS";
            ServiceController sc = new ServiceController(serviceName);
            ServiceControllerStatus status = sc.Status;
            if (status.Equals(ServiceControllerStatus.Stopped) || status.Equals(ServiceControllerStatus.StopPending))
            {
                try
                {
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                }
                catch (Exception ex)
                {
                    String warningText = DPApplication.GetAppResource("strSQLStartErr");
                    ExceptionHandler.ThrowException(warningText + ex.Message, true);
                    ExceptionHandler.ThrowException("Error in starting SQLEXPRESS service: " + ex.Message, true);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Counterpart of the start helper: stops the service unless it is already Stopped or
        /// StopPending and waits without a timeout until it reports Stopped. Failures are reported
        /// with strSQLStopErr and return false.
        /// </summary>
        public static bool TryToStopSQLExpressService()
        {
            if (!SQLExpressIsInstalled())
            {
                String warningText = DPApplication.GetAppResource("strSQLNotInstallErr");
                ExceptionHandler.ThrowException(warningText, true);
                return false;
            }
            String serviceName = "MSSQL$SQLEXPRESS";
            ServiceController sc = new ServiceController(serviceName);
            ServiceControllerStatus status = sc.Status;
            if (!status.Equals(ServiceControllerStatus.Stopped) && !status.Equals(ServiceControllerStatus.StopPending))
            {
                try
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                }
                catch (Exception ex)
                {
                    String warningText = DPApplication.GetAppResource("strSQLStopErr");
                    ExceptionHandler.ThrowException(warningText + ex.Message, true);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Turns on the TCP protocol of the SQLEXPRESS instance through the registry. The map under
        /// Instance Names\SQL gives the registry key name of SQLEXPRESS, which locates its
        /// SuperSocketNetLib\Tcp key, opened writable. Returns false when either value is missing,
        /// and true at once when Enabled is already 1. After writing 1, the service is stopped and
        /// started again if it was running, because the setting is read at service start; a stopped
        /// service picks it up on its next start.
        /// </summary>
        public static bool TryToEnableSQLExpressTCPSupport()
        {
            try
            {
                if (!SQLExpressIsInstalled())
                {
                    String warningText = DPApplication.GetAppResource("strSQLNotInstallErr");
                    ExceptionHandler.ThrowException(warningText, true);
                    return false;
                }
                Windows.Platform platform = Windows.GetPlatform();
                // On a platform reported as X64, both keys are read under Wow6432Node, the 32-bit
                // registry view.
                RegistryKey rootKey = (platform == Windows.Platform.X64) ? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\Instance Names\SQL") : Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
                Object o = rootKey.GetValue("SQLEXPRESS");
                if (o == null)
                {
                    return false;
                }
                rootKey = (platform == Windows.Platform.X64) ? Registry.LocalMachine.OpenSubKey(String.Format(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\{0}\MSSQLServer\SuperSocketNetLib\Tcp", o.ToString()), true) : Registry.LocalMachine.OpenSubKey(String.Format(@"SOFTWARE\Microsoft\Microsoft SQL Server\{0}\MSSQLServer\SuperSocketNetLib\Tcp", o.ToString()), true);
                o = rootKey.GetValue("Enabled");
                if (o == null)
                {
                    return false;
                }
                // The cast requires Enabled to be stored as a DWORD; a value of another type
                // throws and lands in the catch.
                if ((Int32)o == 0x1)
                {
                    return true;
                }
                rootKey.SetValue("Enabled", 1);
                if (SQLExpressServiceIsRunning())
                {
                    if (!TryToStopSQLExpressService())
                    {
                        return false;
                    }
                    if (!TryToStartSQLExpressService())
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing key or lack of write access to HKLM, is
                // reported together with a hint to log in as Administrator.
                ExceptionHandler.ThrowException(ex);
                ExceptionHandler.SetExtraInfomation("To enable TCP support for SQL Express, please login as Administrator.");
                return false;
            }
        }
        /// <summary>
        /// Connects to .\SQLEXPRESS itself (User Instance=False) and returns the first column of
        /// every row of sys.databases, which is the database name, so the list holds the database
        /// names on that instance. On any failure, the error goes to ExceptionHandler and null is
        /// returned.
        /// </summary>
        public static List<String> GetLocalSQLExpressInstances()
        {
            try
            {
                String connectionString = @"Data Source=.\SQLEXPRESS;Integrated Security=True;User Instance=False";
                using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                {
                    sqlConnection.Open();
                    SqlCommand cmd = new SqlCommand
                    {
                        Connection = sqlConnection,
                        CommandType = System.Data.CommandType.Text,
                        CommandText = "select * from sys.databases"
                    };
                    SqlDataReader reader = cmd.ExecuteReader();
                    List<String> listInstances = new List<string>();
                    while (reader.Read())
                    {
                        listInstances.Add(reader.GetString(0));
                    }
                    return listInstances;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return null;
            }
        }
        /// <summary>
        /// True when any returned name equals instanceName, ignoring case under the current
        /// culture; a null list, meaning the query failed, gives false.
        /// </summary>
        public static bool LacalSQLExpressInstanceExists(String instanceName)
        {
            List<String> listInstances = GetLocalSQLExpressInstances();
            if (listInstances == null)
            {
                return false;
            }
            if (listInstances.FirstOrDefault(p => (String.Equals(p, instanceName, StringComparison.CurrentCultureIgnoreCase))) == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Attaches a data file alone with sp_attach_single_file_db on the main SQL Express
        /// instance, naming the database instanceName, and SQL Server creates a new log for it. The
        /// file must exist and is made writable first. Errors, including an existing database of
        /// that name, go to ExceptionHandler and return false.
        /// </summary>
        public static bool AttachLocalDatabaseFile(String instanceName, String databaseFileName)
        {
            try
            {
                FileInfo fi = new FileInfo(databaseFileName);
                String warningText;
                if (!fi.Exists)
                {
                    warningText = DPApplication.GetAppResource("strDBFileNotExist");
                    throw new Exception(String.Format(warningText, databaseFileName));
                }
                if (fi.IsReadOnly)
                {
                    fi.IsReadOnly = false;
                }

                String connectionString = @"Data Source=.\SQLEXPRESS;Integrated Security=True;User Instance=False";
                using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                {
                    sqlConnection.Open();
                    SqlCommand cmd = new SqlCommand
                    {
                        Connection = sqlConnection,
                        CommandType = System.Data.CommandType.StoredProcedure,
                        CommandText = "sp_attach_single_file_db",
                        Parameters = { new SqlParameter( "@dbname", instanceName) , 
							                     new SqlParameter( "@physname", databaseFileName)}
                    };
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
        /// <summary>
        /// Like the single-file overload, but attaches the data and log files together with
        /// sp_attach_db. Here a missing log file is an error reported with strDBLogFileNotExist,
        /// and both files are made writable before the call.
        /// </summary>
        public static bool AttachLocalDatabaseFile(String instanceName, String databaseFileName, String databaseLogFileName)
        {
            try
            {
                FileInfo fi = new FileInfo(databaseFileName);
                String warningText;

                if (!fi.Exists)
                {
                    warningText = DPApplication.GetAppResource("strDBFileNotExist");
                    throw new Exception(String.Format(warningText, databaseFileName));
                }
                if (fi.IsReadOnly)
                {
                    fi.IsReadOnly = false;
                }

                fi = new FileInfo(databaseLogFileName);
                if (!fi.Exists)
                {
                    warningText = DPApplication.GetAppResource("strDBLogFileNotExist");
                    throw new Exception(String.Format(warningText, databaseLogFileName));
                }
                if (fi.Exists)
                {
                    if (fi.IsReadOnly)
                    {
                        fi.IsReadOnly = false;
                    }
                }

                String connectionString = @"Data Source=.\SQLEXPRESS;Integrated Security=True;User Instance=False";
                using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                {
                    sqlConnection.Open();
                    SqlCommand cmd = new SqlCommand
                    {
                        Connection = sqlConnection,
                        CommandType = System.Data.CommandType.StoredProcedure,
                        CommandText = "sp_attach_db",
                        Parameters = { new SqlParameter( "@dbname", instanceName) , 
							                     new SqlParameter( "@filename1", databaseFileName),
							                     new SqlParameter( "@filename2", databaseLogFileName)}
                    };
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
        /// <summary>
        /// Detaches the database named instanceName from the main SQL Express instance with
        /// sp_detach_db. This fails while other connections use the database, and any error goes to
        /// ExceptionHandler and returns false.
        /// </summary>
        public static bool DetachLocalDatabaseFile(String instanceName)
        {
            try
            {
                String connectionString = @"Data Source=.\SQLEXPRESS;Integrated Security=True;User Instance=False";
                using (SqlConnection sqlConnection = new SqlConnection(connectionString))
                {
                    sqlConnection.Open();
                    SqlCommand cmd = new SqlCommand
                    {
                        Connection = sqlConnection,
                        CommandType = System.Data.CommandType.StoredProcedure,
                        CommandText = "sp_detach_db",
                        Parameters = { new SqlParameter( "@dbname", instanceName) }
                    };
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }
        #region Help Functions
        /// <summary>
        /// Reads both attributes, keeping the current value for any attribute that is missing. Each
        /// assignment goes through the public setters, so a load can raise two full rounds of
        /// change events. ConnectionParam is set first, so handlers of that round see the new
        /// parameter with the old type.
        /// </summary>
        public virtual void LoadProperties(XElement ele)
        {
            this.ConnectionParam = XMLFile.ReadAttributeValue<String>(ele, "ConnectionParam", this.ConnectionParam);
            // The type text is parsed with the enum's invariant type converter, matching the name
            // that SaveProperties writes; an unknown name throws.
            this.DatabaseType = (DPDatabaseType)System.ComponentModel.TypeDescriptor.GetConverter(typeof(DPDatabaseType)).ConvertFromInvariantString(XMLFile.ReadAttributeValue<String>(ele, "DatabaseType", this.DatabaseType.ToString()));
        }
        public virtual void SaveProperties(XElement ele)
        {
            // Writes the same two attributes that LoadProperties reads, with the type written as
            // the enum value.
            XMLFile.WriteAttributeValue(ele, "ConnectionParam", this.ConnectionParam);
            XMLFile.WriteAttributeValue(ele, "DatabaseType", this.DatabaseType);
        }
        /// <summary>
        /// Undo counterpart of the before-change event: puts back the pair carried in e, with
        /// FirstPara as the type and SecondPara as the parameter. It writes the fields directly, so
        /// no ObjectPropertyChange is raised and no equality check is made; only
        /// ObjectPropertychanged and the three PropertyChanged notifications fire.
        /// </summary>
        public void RestoryValue(PropertyValueEventArgs e)
        {
            this._connectionPara = (String)e.SecondPara;
            this._databaseType = (DPDatabaseType)e.FirstPara;
            this.ObjectPropertyChangedEvent(new PropertyValueEventArgs(_databaseType,_connectionPara));
            SendPropertyChanged("ConnectionParam");
            SendPropertyChanged("DatabaseType");
            SendPropertyChanged("DataBaseInfomation");
        }
        #endregion
    }
}
