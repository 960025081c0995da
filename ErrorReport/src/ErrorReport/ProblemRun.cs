/*
 * Entry point that uses a named mutex to check for an earlier running instance and asks the user
 * before starting another. It then creates the application, stores the first argument, if any, and
 * runs the error-report window. Any exception is passed to the exception handler. The error
 * message box is shown once the application stops or fails.
 */
using System;
using System.Linq;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Net.DalbeTor.SOLLETIX.Datapage.ErrorReport;
using System.Threading;
using System.Diagnostics;

namespace ErrorReport
{
    public class ProblemRun
    {
        /// <summary>
        /// Kept in a static field so the mutex object stays reachable for as long as the process
        /// runs.
        /// </summary>
        private static Mutex _processInstanceMutex;
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                bool createdNew;
                // The mutex is named after the process name, so createdNew is false when another
                // process already holds that name.
                _processInstanceMutex = new Mutex(true, Process.GetCurrentProcess().ProcessName, out createdNew);

                if (!createdNew)
                {
                    if (MessageBoxResult.Yes != MessageBox.Show("A previous instance is running. Do you wish to launch a new instance?", "Previous Instance", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No))
                    {
                        Environment.Exit(1);
                        return;
                    }
                }


                Application LoadApp = new App();
                if (args.Count() > 0)
                    LoadApp.Properties["ApplicationType"] = args[0];
                // The application keeps running until Shutdown is called explicitly, which the
                // window's cancel and closing handlers do.
                LoadApp.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                LoadApp.StartupUri = new System.Uri("ErrorReport.xaml", UriKind.RelativeOrAbsolute);
                LoadApp.Run();

            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            // This runs after Run returns and also after a caught exception.
            ExceptionHandler.ShowErrorMessageBox();

        }
    }
}
