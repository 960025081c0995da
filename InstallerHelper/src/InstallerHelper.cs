/*
 * Runs as a custom installer that is attached to the install lifecycle events of the setup
 * package. Before install it kills the running desktop and report viewer processes. After commit
 * it extracts the per-culture help archives into an onlinehelp folder under TARGETDIR and, when a
 * site and virtual directory are given, writes a start page and two helper files into the IIS
 * folder found through the metabase. Before uninstall it removes both again, so the commit and
 * uninstall paths must read the same Context parameters. A second group of helpers can detect,
 * prompt for and install SQL Server Express and enable its TCP support.
 */
using System;
using System.IO;
using File = System.IO.File;
using System.Reflection;
using System.Configuration.Install;
using System.ComponentModel;
using SevenZip;
using DBHandler;
using System.Windows.Forms;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Diagnostics;
using System.Management;

namespace InstallerHelper
{
    /// <summary>
    /// This is a class that can be referenced in the resulting MSI file by using a custom action.  However, to display forms
    /// to the user and to receive messages from the user, the installation needs to set the DisplayType property to "InstallUISequence".
    /// Otherwise, the DisplayType could set to "silent".
    /// </summary>
    /// 
    [RunInstaller(true)]
    public class InstallerHelper : Installer
    {
        private IContainer components;

        /// <summary>
        /// Wires every lifecycle event to a handler; the Installer base raises BeforeInstall and
        /// AfterInstall around the install step, and raises Committing and Committed only after the
        /// whole transaction has succeeded, so work in the Committed handler is never undone by a
        /// rollback.
        /// </summary>
        public InstallerHelper()
        {
            InitializeComponent();
            AfterInstall += new InstallEventHandler(DatapagePlusInstaller_AfterInstall);
            AfterRollback += new InstallEventHandler(DatapagePlusInstaller_AfterRollback);
            AfterUninstall += new InstallEventHandler(DatapagePlusInstaller_AfterUninstall);
            BeforeInstall += new InstallEventHandler(DatapagePlusInstaller_BeforeInstall);
            BeforeRollback += new InstallEventHandler(DatapagePlusInstaller_BeforeRollback);
            BeforeUninstall += new InstallEventHandler(DatapagePlusInstaller_BeforeUninstall);
            Committed += new InstallEventHandler(DatapagePlusInstaller_Committed);
            Committing += new InstallEventHandler(DatapagePlusInstaller_Committing);
            Disposed += new EventHandler(DatapagePlusInstaller_Disposed);
        }

        void DatapagePlusInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
            // Ends running instances first so that the files they hold open can be replaced by the
            // installer.
            CloseDpDeskTopProcess();
        }

        void DatapagePlusInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
        }

        void DatapagePlusInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            //This uninstall will be invoked for both upgrade and uninstall.
            RemoveOnlinehelpForWebDPP();

            // Finds the IIS folder from the TARGETSITE and TARGETVDIR parameters, so these must
            // match the values used when the start page was created, or the files are left in
            // place.
            RemoveStartPage();
        }

        void DatapagePlusInstaller_AfterUninstall(object sender, InstallEventArgs e)
        {
        }

        void DatapagePlusInstaller_BeforeRollback(object sender, InstallEventArgs e)
        {
        }

        void DatapagePlusInstaller_AfterRollback(object sender, InstallEventArgs e)
        {
        }

        void DatapagePlusInstaller_Committing(object sender, InstallEventArgs e)
        {
        }

        /// <summary>
        /// Runs only after a successful commit; a failed or rolled-back install never extracts help
        /// files or touches the IIS folder.
        /// </summary>
        void DatapagePlusInstaller_Committed(object sender, InstallEventArgs e)
        {
            InstallOnlineHelpForWebDPP();

            //-- Create Entry HTML
            CreateStartPage();
        }

        void DatapagePlusInstaller_Disposed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Points SevenZipSharp at 7z.dll in the same folder as this assembly; it must run before
        /// any SevenZipExtractor is created, which is why InstallOnlineHelpForWebDPP calls it
        /// first.
        /// </summary>
        private static void Init()
        {
            string fn = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Keeps everything up to and including the last backslash, e.g.
            // C:\App\InstallerHelper.dll gives C:\App\7z.dll.
            string zfn = fn.Substring(0, 1 + fn.LastIndexOf('\\')) + "7z.dll";
            SevenZipExtractor.SetLibraryPath(zfn);
        }

        /// <summary>
        /// Extracts the archive into objPath; a missing archive is skipped without error, so a
        /// culture whose help file was not installed is simply left out.
        /// </summary>
        private void UnzipFile(string filename, string objPath)
        {
            if (File.Exists(filename))
            {
                using (SevenZipExtractor extractor = new SevenZipExtractor(filename))
                {
                    extractor.ExtractArchive(objPath);
                }
            }
        }

        private void InstallOnlineHelpForWebDPP()
        {
            Init();
            // TARGETDIR is concatenated directly with relative names, so it is expected to end
            // with a backslash; all other methods here depend on the same convention.
            string targetdir = Context.Parameters["TARGETDIR"].ToString();

            if (!string.IsNullOrEmpty(targetdir))
            {
                //-- Unzip Online Help for WebDatapage
                UnzipFile(targetdir + "de\\datapageplus.chm", targetdir + "onlinehelp\\de\\");
                // Each culture is handled in the same way, e.g. TARGETDIR\es\datapageplus.chm is
                // extracted by 7-Zip into TARGETDIR\onlinehelp\es\.
                UnzipFile(targetdir + "es\\datapageplus.chm", targetdir + "onlinehelp\\es\\");
                UnzipFile(targetdir + "fr\\datapageplus.chm", targetdir + "onlinehelp\\fr\\");
                UnzipFile(targetdir + "en-US\\datapageplus.chm", targetdir + "onlinehelp\\en-US\\");
                UnzipFile(targetdir + "cs-CZ\\datapageplus.chm", targetdir + "onlinehelp\\cs-CZ\\");
                UnzipFile(targetdir + "hu-HU\\datapageplus.chm", targetdir + "onlinehelp\\hu-HU\\");
                UnzipFile(targetdir + "it-IT\\datapageplus.chm", targetdir + "onlinehelp\\it-IT\\");
                UnzipFile(targetdir + "ja-JP\\datapageplus.chm", targetdir + "onlinehelp\\ja-JP\\");
                UnzipFile(targetdir + "ko-KR\\datapageplus.chm", targetdir + "onlinehelp\\ko-KR\\");
                UnzipFile(targetdir + "pl-PL\\datapageplus.chm", targetdir + "onlinehelp\\pl-PL\\");
                UnzipFile(targetdir + "pt-PT\\datapageplus.chm", targetdir + "onlinehelp\\pt-PT\\");
                UnzipFile(targetdir + "ru-RU\\datapageplus.chm", targetdir + "onlinehelp\\ru-RU\\");
                UnzipFile(targetdir + "sv-SE\\datapageplus.chm", targetdir + "onlinehelp\\sv-SE\\");
                UnzipFile(targetdir + "tr-TR\\datapageplus.chm", targetdir + "onlinehelp\\tr-TR\\");
                UnzipFile(targetdir + "zh-CHS\\datapageplus.chm", targetdir + "onlinehelp\\zh-CHS\\");
                UnzipFile(targetdir + "zh-CHT\\datapageplus.chm", targetdir + "onlinehelp\\zh-CHT\\");
                UnzipFile(targetdir + "da-DK\\datapageplus.chm", targetdir + "onlinehelp\\da-DK\\");
            }
        }

        private void RemoveOnlinehelpForWebDPP()
        {
            string targetPath = Context.Parameters["TARGETDIR"].ToString();

            // This is the parent of all the culture folders that InstallOnlineHelpForWebDPP fills,
            // so deleting it recursively removes every extracted help set at once.
            string onLineHelpDirectory = targetPath + "onlinehelp";
            try
            {
                if (Directory.Exists(onLineHelpDirectory))
                {
                    // Any failure here, such as a locked file, is swallowed so that the uninstall
                    // is not blocked.
                    Directory.Delete(onLineHelpDirectory, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Recursion to find the virtual path by AppRoot value .
        /// </summary>
        /// <param name="child"></param>
        /// <param name="approot"></param>
        /// <returns></returns>
        private string Traval(System.DirectoryServices.DirectoryEntry child, string approot)
        {
            string path = string.Empty;
            if (child.Properties.Count > 0)
            {
                foreach (string propName in child.Properties.PropertyNames)
                {
                    // Only the properties of this entry are checked, with no descent into its
                    // children; a match needs a non-null AppRoot whose text equals approot,
                    // ignoring case.
                    if (child.Properties[propName].Value != null &&
                        propName.Equals("AppRoot", StringComparison.CurrentCultureIgnoreCase) &&
                        approot.Equals(child.Properties[propName].Value.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Path holds the physical folder of the matched virtual directory, and it
                        // is what the callers use as the target folder.
                        path = child.Properties["Path"].Value.ToString();
                        return path;
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Get IIS Virutal Path By Application Root
        /// </summary>
        /// <param name="approot"></param>
        /// <returns></returns>
        private string FindIISPath(string approot)
        {
            string path = string.Empty;
            // Enumerates the IIS metabase through ADSI, going two levels deep: web servers first,
            // then their virtual directories.
            string iisPath = "IIS://localhost/w3svc";
            System.DirectoryServices.DirectoryEntry iisKey = new System.DirectoryServices.DirectoryEntry(iisPath);
            foreach (System.DirectoryServices.DirectoryEntry child in iisKey.Children)
            {
                if (child.SchemaClassName == "IIsWebServer")
                {
                    foreach (System.DirectoryServices.DirectoryEntry subchild in child.Children)
                    {
                        // Only virtual directories are checked; the first one whose AppRoot
                        // matches wins, and an empty string is returned if none does.
                        if (subchild.SchemaClassName == "IIsWebVirtualDir")
                        {
                            path = Traval(subchild, approot);
                            if (!string.IsNullOrEmpty(path))
                            {
                                break;
                            }
                        }
                    }
                }
                // Stops the outer loop as well once a match has been found in the inner loop.
                if (!string.IsNullOrEmpty(path))
                {
                    break;
                }
            }
            return path;
        }

        private void CreateStartPage()
        {
            // Reads the same three parameters as RemoveStartPage; an empty site or virtual
            // directory name ends the method before IIS is queried.
            string targetPath = Context.Parameters["TARGETDIR"].ToString();
            string virtualName = Context.Parameters["TARGETVDIR"].ToString();
            string siteName = Context.Parameters["TARGETSITE"].ToString();

            //-- If site or virtual directory is empty, do not generate Start Page.
            if (string.IsNullOrEmpty(siteName) || string.IsNullOrEmpty(virtualName))
            {
                return;
            }

            // For example, a TARGETSITE of X gives X/ROOT, which has to equal the AppRoot of a
            // virtual directory, ignoring case.
            string rootName = siteName + "/ROOT";

            string virtualPath = FindIISPath(rootName);
            if (string.IsNullOrEmpty(virtualPath))
            {
                return;
            }
            // The physical path comes back with no trailing separator, so one is added before file
            // names are appended.
            virtualPath = virtualPath + "/";
            try
            {
                if (File.Exists(targetPath + "webreporter.html"))
                {
                    StreamReader sr = new StreamReader(targetPath + "webreporter.html");
                    string oldUrl = string.Empty;
                    // Only the first line of the template is read and carried over; any further
                    // lines are not written to the new file.
                    oldUrl = sr.ReadLine();
                    sr.Close();
                    if (!string.IsNullOrEmpty(oldUrl))
                    {
                        string index = "dpbrowser.xbap";
                        string filestr = oldUrl.Insert(oldUrl.LastIndexOf(index), virtualName + "/");
                        // FileMode.Create overwrites any existing start page in the IIS folder.
                        FileStream fsWrite = new FileStream(virtualPath + "webreporter.html", FileMode.Create);
                        StreamWriter swWrite = new StreamWriter(fsWrite);
                        swWrite.WriteLine(filestr);
                        swWrite.Flush();
                        swWrite.Close();
                    }
                }
                if (File.Exists(targetPath + "ci.exe"))
                {
                    // File.Copy without overwrite throws if the target already exists; the catch
                    // then ends the method, so clean.vbs is not copied either.
                    File.Copy(targetPath + "ci.exe", virtualPath + "ci.exe");
                }
                if (File.Exists(targetPath + "clean.vbs"))
                {
                    File.Copy(targetPath + "clean.vbs", virtualPath + "clean.vbs");
                }
            }
            catch (Exception)
            {
            }
        }

        private void RemoveStartPage()
        {
            // Locates the IIS folder in the same way as CreateStartPage and deletes the three
            // files that method can create, each one only if it is present.
            string targetPath = Context.Parameters["TARGETDIR"].ToString();
            string virtualName = Context.Parameters["TARGETVDIR"].ToString();
            string siteName = Context.Parameters["TARGETSITE"].ToString();

            //-- if site or virtual directory is empty, do not remove Start Page.
            if (string.IsNullOrEmpty(siteName) || string.IsNullOrEmpty(virtualName))
            {
                return;
            }

            string rootName = siteName + "/ROOT";
            string virtualPath = FindIISPath(rootName);
            if (string.IsNullOrEmpty(virtualPath))
            {
                return;
            }

            virtualPath = virtualPath + "/";
            try
            {
                if (File.Exists(virtualPath + "webreporter.html"))
                {
                    File.Delete(virtualPath + "webreporter.html");
                }
                if (File.Exists(virtualPath + "ci.exe"))
                {
                    File.Delete(virtualPath + "ci.exe");
                }
                if (File.Exists(virtualPath + "clean.vbs"))
                {
                    File.Delete(virtualPath + "clean.vbs");
                }
            }
            catch (Exception)
            {
            }
        }

        #region SQL installation
        /// <summary>
        /// Offers to install SQL Server Express when the demo database is selected and Express is
        /// missing, then tries to enable TCP on the installed instance.
        /// </summary>
        private void InstallSQLServer()
        {
            string demodatabaseisselected = Context.Parameters["DEMODATABASEISSELECTED"];

            // DEMODATABASEISSELECTED must be exactly "1"; a missing parameter is treated as not
            // selected.
            if (demodatabaseisselected == "1" && !DPDatabaseOption.SQLExpressIsInstalled())
            {
                string strPromot = DPApplication.GetAppResource("strInstallSQL");
                string caption = DPApplication.GetAppResource("strInstallSQLCaption");
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(strPromot, caption, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question))
                {
                    string strPromot3;
                    string caption3;

                    // Keeps trying until Express is detected; each failed attempt shows Abort,
                    // Retry and Ignore buttons.
                    while (!DPDatabaseOption.SQLExpressIsInstalled())
                    {
                        if (!TryInstallSQLExpress() || !DPDatabaseOption.SQLExpressIsInstalled())
                        {
                            strPromot3 = "Failed to install SQLExpress.";
                            caption3 = "Install SQLExpress Failed";
                            System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(strPromot3, caption3, System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore,
                                System.Windows.Forms.MessageBoxIcon.Error);
                            // Ignore leaves the loop but still goes on to the TCP step, Abort
                            // leaves the method, and Retry runs the loop again.
                            if (dr == System.Windows.Forms.DialogResult.Ignore)
                            {
                                break;
                            }
                            else if (dr == System.Windows.Forms.DialogResult.Abort)
                            {
                                return;
                            }
                        }
                    }
                }
            }

            // TCP support is enabled only on an installed instance that does not already support
            // it.
            if (DPDatabaseOption.SQLExpressIsInstalled())
            {
                if (!DPDatabaseOption.SQLExpressIsSupportingTCPProtocol())
                {
                    DPDatabaseOption.TryToEnableSQLExpressTCPSupport();
                }
            }

            string strFailed = DPApplication.GetAppResource("strFailed");
            ExceptionHandler.ShowErrorMessageBox(strFailed);
        }

        /// <summary>
        /// Starts the matching batch installer through cmd.exe when SQLSRVEXP is "1" and Express is
        /// not installed; it does not wait for the batch to finish.
        /// </summary>
        private void InstallSQLServerExpress()
        {
            string targetPath = Context.Parameters["TARGETDIR"].ToString();
            string agreedinstallSQL = Context.Parameters["SQLSRVEXP"].ToString();

            if (agreedinstallSQL.Equals("1"))
            {
                if (!DPDatabaseOption.SQLExpressIsInstalled())
                {
                    string strInstallSQLBat = "InstallSQEXPR_X86.bat";
                    if (Is64BitSystem())
                    {
                        strInstallSQLBat = "InstallSQEXPR_X64.bat";
                    }
                    // Collapses doubled backslashes so that the batch path is well formed when
                    // TARGETDIR contains them.
                    targetPath = targetPath.Replace("\\\\", "\\");
                    string pathToInstallBat = targetPath + @"SqlExpress2008\" + strInstallSQLBat;
                    if (File.Exists(pathToInstallBat))
                    {
                        Process pro = new Process();
                        pro.StartInfo.FileName = "cmd.exe";
                        // The path is quoted so that folders containing spaces are passed as one
                        // argument, and /c closes the shell when the batch ends.
                        pro.StartInfo.Arguments = "/c \"" + pathToInstallBat + "\"";
                        pro.Start();
                    }
                    else
                    {
                        MessageBox.Show((string.Format("{0} is NOT exists.", pathToInstallBat)));
                    }
                }
            }

        }

        private void CloseDpDeskTopProcess()
        {
            string dpDeskTop = "DpDeskTop";
            string reportViewerName = "DPReportViewer";
            CloseProcess(dpDeskTop);
            CloseProcess(reportViewerName);
        }

        /// <summary>
        /// Matches the exact process name without its extension and kills every instance found.
        /// </summary>
        private void CloseProcess(string ProcessName)
        {
            Process[] currentProcesses = Process.GetProcessesByName(ProcessName);
            try
            {
                foreach (Process p in currentProcesses)
                {
                    p.Kill();
                }
            }
            catch (System.NullReferenceException)
            {
                MessageBox.Show("No instances of Notepad running.");
            }
        }

        /// <summary>
        /// Matches on a case-insensitive substring, so the name DpDesk would also match DpDeskTop;
        /// it returns true at the first hit.
        /// </summary>
        private bool FindProcess(string ProcessName)
        {
            Process[] AllProcesses = Process.GetProcesses();
            string FindedProcessName = string.Empty;
            foreach (Process p in AllProcesses)
            {
                if (p.ProcessName.IndexOf(ProcessName, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the exact text "64" counts as 64-bit, and an empty result from a failed query is
        /// treated as 32-bit.
        /// </summary>
        private bool Is64BitSystem()
        {
            string number = Distinguish64or32System();
            if (string.IsNullOrEmpty(number))
            {
                return false;
            }
            else
            {
                if (!number.Equals("64"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        private string Distinguish64or32System()
        {
            try
            {
                string result = string.Empty;
                ConnectionOptions oConn = new ConnectionOptions();
                // Queries WMI on the local machine for the address width of the processor.
                ManagementScope oMs = new ManagementScope("\\\\localhost", oConn);
                //get actionType of operation system
                ObjectQuery oQuery = new ObjectQuery("select AddressWidth from Win32_Processor");
                //execute query
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection oReturnCollection = oSearcher.Get();
                //there is always one turn
                foreach (ManagementObject oReturn in oReturnCollection)
                {
                    // With more than one processor the value of the last one enumerated is kept.
                    result = oReturn["AddressWidth"].ToString();
                }
                return result;
            }
            catch (Exception)
            {
                // Any WMI failure yields an empty string, which Is64BitSystem turns into false.
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks for the Express setup executable that matches the system bitness, asks the user to
        /// find it if needed, runs a quiet install and reports whether Express is now detected.
        /// </summary>
        private bool TryInstallSQLExpress()
        {
            #region Locate SQLEXPR32_x86_ENU.EXE

            string demodatabasename = Context.Parameters["OriginalDatabase"];
            // OriginalDatabase is reduced to its folder with a trailing backslash, and the
            // installer is then looked for in that folder's SqlExpress2008 subfolder.
            if (demodatabasename != "")
            {
                demodatabasename = Path.GetDirectoryName(demodatabasename) + "\\";
            }

            string installerFileName = "SQLEXPR32_x86_ENU.EXE";
            if (Is64BitSystem())
            {
                installerFileName = "SQLEXPR_x64_ENU.EXE";
            }

            // The Windows system folder is the fallback location and is used when no database
            // folder exists.
            string sqlExpressInstallerFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), installerFileName);
            if (demodatabasename != "" && Directory.Exists(demodatabasename))
            {
                sqlExpressInstallerFilePath = demodatabasename + @"SqlExpress2008\" + installerFileName;
            }
            #endregion

            if (!File.Exists(sqlExpressInstallerFilePath))
            {
                // The dialog is filtered to the expected file name; Cancel returns false, which
                // the retry loop in InstallSQLServer treats as a failed attempt.
                OpenFileDialog dlg = new OpenFileDialog();
                try
                {
                    dlg.FileName = sqlExpressInstallerFilePath;
                }
                catch (Exception)
                {
                }
                dlg.Filter = "SQLExpress Installer (" + installerFileName + ")|" + installerFileName;

                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                sqlExpressInstallerFilePath = dlg.FileName;
            }
            // The arguments set up an unattended install of a named SQLEXPRESS instance with TCP
            // and named pipes enabled and SQL authentication turned on.
            string args = @"/q /hideconsole /action=Install"
                        + @" /features=SQL /instancename=SQLEXPRESS /enableranu=1 /sqlsvcaccount=""NT Authority\Network Service"" /AddCurrentUserAsSqlAdmin /skiprules=RebootRequiredCheck"
                        + @" /TCPENABLED=1 /NPENABLED=1 /SECURITYMODE=""SQL"" /SAPWD=""<SA_PASSWORD>"" /SQLSYSADMINACCOUNTS=""BUILTIN\ADMINISTRATORS"" /AGTSVCACCOUNT=""NT AUTHORITY\LOCAL SYSTEM"" /SQLCOLLATION=SQL_Latin1_General_Cp1_CI_AS";

            //apply to SQLEXPR_x64_ENU.EXE and SQLEXPR32_x86_ENU.EXE
            //install sql server express
            Process process = Process.Start(sqlExpressInstallerFilePath, args);
            // Blocks until setup exits, so the detection call that follows sees the final state.
            process.WaitForExit();
            return DPDatabaseOption.SQLExpressIsInstalled();
        }
        #endregion

        /// <summary>
        /// Follows the standard dispose pattern: the components container is released only during
        /// an explicit dispose, and the base installer is always disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
