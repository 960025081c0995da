/*
 * Reads and creates ODBC data source entries directly in the registry rather than through the ODBC
 * API. Each DSN lives in two places: its name maps to a driver name under the ODBC Data Sources
 * key, and its settings sit in a key named after the DSN. GetDSNDetails reads both places and
 * CreateDSN writes both.
 */
using Microsoft.Win32;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Reads and writes ODBC data sources in the registry (Software\ODBC\ODBC.INI under HKCU for
    /// user DSNs, HKLM for system DSNs).
    /// </summary>
    public static class ODBCManager
    {
        public enum DSNType
        {
            User,
            System
        }

        private const string OdbcIniKey = @"Software\ODBC\ODBC.INI";

        private static RegistryKey GetRoot(DSNType type)
        {
            return type == DSNType.User ? Registry.CurrentUser : Registry.LocalMachine;
        }

        /// <summary>
        /// False when the data source does not exist.
        /// </summary>
        public static bool GetDSNDetails(DSNType type, string dsnName, out string dataSourceName, out string server, out string driver, out bool trustedConnection, out string description)
        {
            dataSourceName = server = driver = description = null;
            trustedConnection = false;
            // A missing DSN key is the only case that returns false; all out values then keep
            // their null or false starting values.
            using (RegistryKey key = GetRoot(type).OpenSubKey(OdbcIniKey + "\\" + dsnName))
            {
                if (key == null)
                {
                    return false;
                }
                dataSourceName = dsnName;
                server = (string)key.GetValue("Server");
                description = (string)key.GetValue("Description");
                trustedConnection = string.Equals((string)key.GetValue("Trusted_Connection"), "Yes", System.StringComparison.OrdinalIgnoreCase);
            }
            // The driver comes from the data source list, not from the DSN key, so it is the
            // driver's name. It stays null when that list is missing, and the method still returns
            // true.
            using (RegistryKey sources = GetRoot(type).OpenSubKey(OdbcIniKey + "\\ODBC Data Sources"))
            {
                driver = sources == null ? null : (string)sources.GetValue(dsnName);
            }
            return true;
        }

        public static void CreateDSN(DSNType type, string dsnName, string description, string server, string driver, bool trustedConnection, string database)
        {
            // CreateSubKey opens the key when it already exists, so an existing DSN with the same
            // name is overwritten value by value.
            using (RegistryKey sources = GetRoot(type).CreateSubKey(OdbcIniKey + "\\ODBC Data Sources"))
            {
                sources.SetValue(dsnName, driver);
            }
            using (RegistryKey key = GetRoot(type).CreateSubKey(OdbcIniKey + "\\" + dsnName))
            {
                // The Driver value is looked up among the installed drivers, always under HKLM
                // even for user DSNs. When the driver key or its Driver value is missing, the
                // driver name itself is stored.
                using (RegistryKey drivers = Registry.LocalMachine.OpenSubKey(@"Software\ODBC\ODBCINST.INI\" + driver))
                {
                    key.SetValue("Driver", drivers == null ? driver : (string)drivers.GetValue("Driver", driver));
                }
                key.SetValue("Description", description);
                key.SetValue("Server", server);
                key.SetValue("Database", database);
                key.SetValue("Trusted_Connection", trustedConnection ? "Yes" : "No");
            }
        }
    }
}
