/*
 * Turns an unhandled exception on the WPF dispatcher into a crash report and keeps the application
 * running. After Initialize attaches the handler, each such exception goes to
 * ExceptionHandler.ThrowException. The desktop area up to the main window's bottom-right corner is
 * saved as ErrorScreen.bmp, and ErrorReport.exe is started with the application type as its
 * argument. Default holds one shared instance, and Initialize needs Application.Current to exist.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public class CrashReportMsgEvent
    {

        private static CrashReportMsgEvent _default = new CrashReportMsgEvent();
        public static CrashReportMsgEvent Default
        {
            get
            {
                return _default;
            }
        }

        public void Initialize()
        {
            // Each call adds another subscription, so calling Initialize twice would run the whole
            // report twice for each exception.
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
        }

        void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ExceptionHandler.ThrowException(e.Exception);
            ExceptionProcess();
            // Marking the exception handled stops WPF from shutting the application down after the
            // report.
            e.Handled = true;
        }

        private void ExceptionProcess()
        {
            // The screenshot is written before the report process starts, so the file is already
            // in place when that process runs.
            CreateErrImage();
            StartErrorReportExe();
        }

        private void CreateErrImage()
        {
            if (Application.Current.MainWindow != null)
            {
                try
                {
                    int rwidth = (int)Application.Current.MainWindow.ActualWidth;
                    int rheight = (int)Application.Current.MainWindow.ActualHeight;
                    // The screen position of the window's bottom-right corner becomes the width
                    // and height of a capture that starts at the desktop origin. For example, a
                    // window 800 by 600 at screen point (100, 50) gives (900, 650), so a 900 by
                    // 650 image is taken.
                    Point pt = Application.Current.MainWindow.PointToScreen(new Point(rwidth, rheight));

                    // Returning here keeps a negative size from reaching the bitmap.
                    if (pt.X < 0 || pt.Y < 0) return;//窗口在屏幕左上角，不做捕获显示
                    System.Drawing.Bitmap bts = ScreenCopy.GetWndScreen(pt.X, pt.Y);
                    string filename = DPApplication.AppDataDirectory + "\\ErrorScreen.bmp";
                    // The file name is fixed, so each crash overwrites the previous image. Any
                    // failure in capturing or saving is swallowed, and the report goes on without
                    // the image.
                    bts.Save(filename, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                catch (Exception)
                { 
                
                }
            } 
        }

        private void StartErrorReportExe()
        {
            ProcessStartInfo p = new ProcessStartInfo();
            p.FileName = "ErrorReport.exe";
            string AppType = DPApplication.ApplicationType.ToString();

            p.Arguments = AppType;

            try
            {
                // A failure to start the process, for example when ErrorReport.exe is not found,
                // is swallowed.
                Process.Start(p);
            }
            catch (Exception)
            {
            }
        }
        private void KillExistErreorReport()
        {
            // Kills every running process named ErrorReport, whatever started it.
            Process[] plist = Process.GetProcessesByName("ErrorReport");
            if (plist.Count() != 0)
            {
                foreach (Process i in plist)
                {
                    i.Kill();
                }
            }
        }
    }
}
