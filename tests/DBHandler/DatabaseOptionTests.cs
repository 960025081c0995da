/*
 * Checks how DPDatabaseOption turns each database type into a SQL Server connection string, how it
 * reports a missing file or data source, and how it is saved to XML and to the registry.
 * LoggedDuring captures only what the layer appended to the day's log while an action ran, so the
 * failure cases can look for message names there. The registry and ODBC tests write real keys
 * under the current user inside RegistryScope blocks.
 */
using System;
using System.IO;
using System.Xml.Linq;
using DBHandler;
using Microsoft.Win32;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Tests.HelperLib;
using Xunit;

namespace Tests.DBHandler
{
    public class DatabaseOptionTests
    {
        /// <summary>
        /// What the layer logged (the day's log file) while the action ran.
        /// </summary>
        private static string LoggedDuring(Action action)
        {
            // The name uses unpadded numbers, so month 3 gives -3- rather than -03-.
            string log = Path.Combine(DPApplication.AppDataDirectory, "log", string.Format("{0}-{1}-{2}.log", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day));
            // The old length is kept so only text added by the action is read back; a missing file
            // counts as empty.
            long start = System.IO.File.Exists(log) ? new FileInfo(log).Length : 0;
            action();
            // FileMode.Open needs the log to exist once the action is done. ReadWrite sharing lets
            // it be read while the logger may still hold it open.
            using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(start, SeekOrigin.Begin);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        /// <summary>
        /// A standard connection passes its text through unchanged. A local instance takes the
        /// catalog name and places it in a SQL Express string with Windows sign-in.
        /// </summary>
        [Theory]
        [InlineData(DPDatabaseType.StandardConnection, @"Data Source=srv\inst;Initial Catalog=QDB", @"Data Source=srv\inst;Initial Catalog=QDB")]
        [InlineData(DPDatabaseType.LocalInstance, "QDB", @"Data Source=.\SQLEXPRESS;Initial Catalog=QDB;Integrated Security=True")]
        public void ConnectionStringFollowsTheType(DPDatabaseType type, string param, string expected)
        {
            DPDatabaseOption option = new DPDatabaseOption { DatabaseType = type, ConnectionParam = param };
            Assert.Equal(expected, option.GetConnectionString());
        }

        [Fact]
        public void DatabaseFileIsAttachedAndMadeWritable()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string mdf = Path.Combine(dir, "QData.mdf");
                System.IO.File.WriteAllText(mdf, "");
                // The file is made read-only first, and getting the string must clear that flag.
                new FileInfo(mdf).IsReadOnly = true;
                DPDatabaseOption option = new DPDatabaseOption { DatabaseType = DPDatabaseType.AttachableDBFile, ConnectionParam = mdf };
                Assert.Equal(@"Data Source=.\SQLEXPRESS;AttachDbFilename=" + mdf + ";Integrated Security=True;User Instance=True", option.GetConnectionString());
                Assert.False(new FileInfo(mdf).IsReadOnly);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DataSourceIsFoundThroughTheOdbcKeys()
        {
            string dsn = "DBHandlerTest" + Guid.NewGuid().ToString("N");
            // The DSN is written under the current user's ODBC keys, and its server and database
            // come back in the connection string with Windows sign-in.
            using (new RegistryScope(Registry.CurrentUser, @"Software\ODBC"))
            using (new RegistryScope(Registry.CurrentUser, @"Software\ODBC\ODBC.INI\" + dsn))
            using (new RegistryScope(Registry.CurrentUser, @"Software\ODBC\ODBC.INI\ODBC Data Sources", dsn))
            {
                ODBCManager.CreateDSN(ODBCManager.DSNType.User, dsn, "QDB", @"srv\inst", "SQL Server", true, "QDB");
                DPDatabaseOption option = new DPDatabaseOption { DatabaseType = DPDatabaseType.ODBC, ConnectionParam = dsn };
                Assert.Equal(@"Data Source=srv\inst;Initial Catalog=QDB;Integrated Security=True", option.GetConnectionString());
            }
        }

        /// <summary>
        /// A missing file or DSN is logged under these names and gives an empty string instead of
        /// throwing.
        /// </summary>
        [Theory]
        [InlineData(DPDatabaseType.AttachableDBFile, "NoSuchFolder/NoSuch.mdf", "strDBFileNotExist")]
        [InlineData(DPDatabaseType.ODBC, "NoSuchDataSourceForDBHandlerTest", "strDSNNotExist")]
        public void MissingFileOrDataSourceIsReported(DPDatabaseType type, string param, string message)
        {
            DPDatabaseOption option = new DPDatabaseOption { DatabaseType = type, ConnectionParam = param };
            string connectionString = null;
            Assert.Contains(message, LoggedDuring(() => connectionString = option.GetConnectionString()));
            Assert.Equal(string.Empty, connectionString);
        }

        [Fact]
        public void OptionIsSavedToAndReadFromXml()
        {
            XElement ele = new XElement("DatabaseOption");
            // Type and parameter are written into the element and then read back into a new
            // option.
            new DPDatabaseOption { DatabaseType = DPDatabaseType.LocalInstance, ConnectionParam = "QDB" }.SaveProperties(ele);
            DPDatabaseOption read = new DPDatabaseOption();
            read.LoadProperties(ele);
            Assert.Equal(DPDatabaseType.LocalInstance, read.DatabaseType);
            Assert.Equal("QDB", read.ConnectionParam);
        }

        /// <summary>
        /// A null stored name keeps what SaveDatabaseOptionIntoRegister wrote; otherwise the type
        /// text is overwritten. "Remote" reads back as a standard connection and "Local" as a local
        /// instance.
        /// </summary>
        [Theory]
        [InlineData(null, DPDatabaseType.StandardConnection)]
        [InlineData("Remote", DPDatabaseType.StandardConnection)]
        [InlineData("Local", DPDatabaseType.LocalInstance)]
        public void OptionIsSavedToAndReadFromTheRegistry(string storedTypeName, DPDatabaseType expected)
        {
            using (new RegistryScope(Registry.CurrentUser, @"Software\RentedorAssoc"))
            using (new RegistryScope(Registry.CurrentUser, DPReg.RootKey, "ConnectionPara"))
            using (new RegistryScope(Registry.CurrentUser, DPReg.RootKey, "DatabaseType"))
            {
                DataPageDataContextManager.Default.SaveDatabaseOptionIntoRegister(new DPDatabaseOption { DatabaseType = DPDatabaseType.StandardConnection, ConnectionParam = "Data Source=srv;Initial Catalog=QDB" });
                if (storedTypeName != null)
                {
                    // The read below sees this text, so the null subkey reaches the same value the
                    // option was saved to.
                    DPReg.SetRegValue(null, "DatabaseType", storedTypeName);
                }
                DPDatabaseOption read = DataPageDataContextManager.Default.GetDatabaseOptionFromRegister();
                Assert.Equal(expected, read.DatabaseType);
                Assert.Equal("Data Source=srv;Initial Catalog=QDB", read.ConnectionParam);
            }
        }
    }
}
