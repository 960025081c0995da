/*
 * Provides the error-report window, which gathers diagnostics into a zip that can be saved or
 * emailed. To build a pack, it makes a temporary folder beside the target and copies in today's
 * log, the error screenshot, a registry dump and the top-level xml files from the app data
 * directory. It then zips that folder into the target file and deletes the folder. TargetZipFolder
 * is shared state: CreateTargetZipFolder sets it, and the copy and zip steps read it, so it must
 * run first. Closing or cancelling asks for confirmation and then shuts the application down.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace Net.DalbeTor.SOLLETIX.Datapage.ErrorReport
{
    /// <summary>
    /// Interaction logic for ErrorReport.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        string ErrorProcessType = string.Empty;
        /// <summary>
        /// Assigned a new path by CreateTargetZipFolder for each pack. It stays empty until the
        /// first pack is built.
        /// </summary>
        string TargetZipFolder = string.Empty;
        string RegFileFullName = DPApplication.AppDataDirectory + "\\registry.dat";
        string ErrScreenReportFullName = DPApplication.AppDataDirectory + "\\ErrorScreen.bmp";

        public MainWindow()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {

        }

        #region btnSaveErrorReport
        /// <summary>
        /// If the save dialog is cancelled, no pack is built.
        /// </summary>
        private void btnSaveErrorReport(object sender, RoutedEventArgs e)
        {

            Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Filter = "Zip Files|*.Zip";
            saveDialog.FileName = "ErrorReport.Zip";
            if (saveDialog.ShowDialog() == true)
            {
                CreateErrorReportPack(saveDialog.FileName);
            }
        }

        /// <summary>
        /// Builds the zip in a new "Tmp_<guid>" folder next to the target file, then deletes that folder, so
        /// the folder chosen must be writable.
        /// </summary>
        private void CreateErrorReportPack(string m_ZipFile)
        {

            string CurrentFilePath = Path.GetDirectoryName(m_ZipFile);
            // The folder must exist before the copy steps, and zipping must finish before the
            // folder is deleted.
            CreateTargetZipFolder(CurrentFilePath);
            CopyLogFile2TargetZipFolder();
            CopyImage2TargetZipFolder();
            SaveRegInfo2TargetZipFolder();
            DPZip.Obj.Zip(m_ZipFile, TargetZipFolder, true);
            FolderDelete.DeleteFolder(TargetZipFolder);
        }

        private void SaveRegInfo2TargetZipFolder()
        {
            // The registry dump is written straight into the temporary folder as registry.dat, a
            // name taken from RegFileFullName. The file at RegFileFullName itself is not read
            // here.
            RegEx.SaveRegInfo2File(TargetZipFolder + "\\" + Path.GetFileName(RegFileFullName));
            // File.Copy runs without overwrite, but the folder is freshly created, so names from
            // the top level of one directory cannot clash with each other.
            Directory.GetFiles(DPApplication.AppDataDirectory, "*.xml", SearchOption.TopDirectoryOnly).ToList().ForEach(
                   f => File.Copy(f, TargetZipFolder + "\\" + Path.GetFileName(f))
                );
        }

        private void CopyImage2TargetZipFolder()
        {
            string TargetFilePath = TargetZipFolder + "\\" + Path.GetFileName(ErrScreenReportFullName);
            // When no screenshot exists, the pack is built without it.
            if (File.Exists(ErrScreenReportFullName))
            {   
                File.Copy(ErrScreenReportFullName, TargetFilePath, overwrite:true);
            }
        }

        private void CopyLogFile2TargetZipFolder()
        {
            string LogFolder = DPApplication.ForceCreateDirectory(string.Format("{0}\\log", DPApplication.AppDataDirectory));
            // Only today's log is included. Month and day are not zero-padded, so month 3 and day
            // 5 give a name ending "-3-5.log".
            string sFileName = string.Format("{0}\\{1}-{2}-{3}.log", LogFolder, DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
            if (File.Exists(sFileName))
            {
                File.Copy(sFileName, TargetZipFolder + "\\" + Path.GetFileName(sFileName), overwrite: true);
            }
        }

        private void CreateTargetZipFolder(string CurrentFilePath)
        {
            // A new, uniquely named folder is used so that no existing files are packed or deleted.
            TargetZipFolder = CurrentFilePath + "\\Tmp_" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(TargetZipFolder);

        }
        #endregion

        #region btnSendEmail
        private void btnSendEmail(object sender, RoutedEventArgs e)
        {
            var emailRecipient = new EmailRecipient();
            var oEmailEngine = new EmailEngine();
            var SendEmailConfigDialog = new SendEmailConfigDialog(oEmailEngine, emailRecipient);

            if (DPApplication.ShowDialog(SendEmailConfigDialog) == true)
            {
                // The pack goes to a fixed path in the app data directory, so every send uses the
                // same file name.
                var ThisFile = DPApplication.AppDataDirectory + "\\ErrorReport.Zip";
                CreateErrorReportPack(ThisFile);
                emailRecipient.IsRequireReportAttached = true;
                // Clearing first means this pack is the only attachment, whatever the recipient
                // object held before.
                emailRecipient.Attachments.Clear();
                emailRecipient.Attachments.Add(ThisFile);
                Datapage.HelperLib.DPEmail.SendEmail(oEmailEngine, emailRecipient);
            }


        }
        #endregion

        private void btnDetailVisibility_Clicked(object sender, RoutedEventArgs e)
        {
            // Each click switches the detail area between shown and collapsed.
            if (DetailInfo.Visibility == Visibility.Visible)
                DetailInfo.Visibility = Visibility.Collapsed;
            else
                DetailInfo.Visibility = Visibility.Visible;
               
        }

        private void btnImage_Clicked(object sender, RoutedEventArgs e)
        {
            if (File.Exists(ErrScreenReportFullName))
                System.Diagnostics.Process.Start(ErrScreenReportFullName);
        }

        private void btnLogFile_Clicked(object sender, RoutedEventArgs e)
        {
            string LogFolder = DPApplication.ForceCreateDirectory(string.Format("{0}\\log", DPApplication.AppDataDirectory));
            // This must build the same name as CopyLogFile2TargetZipFolder, so the log that opens
            // is the one that gets packed.
            string sFileName = string.Format("{0}\\{1}-{2}-{3}.log", LogFolder, DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
            if (File.Exists(sFileName))
                System.Diagnostics.Process.Start(sFileName);
        }

        private void btnRegistry_Clicked(object sender, RoutedEventArgs e)
        {
            // Nothing opens until a registry.dat exists in the app data directory; packing writes
            // its dump elsewhere.
            if (File.Exists(RegFileFullName))
                System.Diagnostics.Process.Start(RegFileFullName);
        }

        private void btnCancel_Clicked(object sender, RoutedEventArgs e)
        {
            // Only an explicit false stops the exit. True or null continue to shutdown.
            bool? Confirmation = DPApplication.ExitProduct();
            if (Confirmation == false)
                return;

            // An explicit Shutdown is required because the application uses OnExplicitShutdown.
            Application.Current.Shutdown();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool? Confirmation = DPApplication.ExitProduct();
            if (Confirmation == false)
            {
                // Setting Cancel keeps the window open when the user declines to exit.
                e.Cancel = true;
                return;
            }

            Application.Current.Shutdown();
        }
    }
}
