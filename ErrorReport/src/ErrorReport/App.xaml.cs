/*
 * Sets up the WPF application as the error-report program through the shared helper library, and
 * reports any setup failure through the exception handler.
 */
using System;
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace ErrorReport
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            try
            {
                DPApplication.Current.Initialize(DPApplicationType.ErrorReport);
            }
            catch (Exception ex)
            {
                // The failure is handed to the handler and then shown in a message box, and
                // construction then finishes normally.
                ExceptionHandler.ThrowException(ex);
                ExceptionHandler.ShowErrorMessageBox();

            }
        }
    }
}
