/*
 * Shows the entries of the IDictionary passed to the constructor in the lstKeyValues list, and
 * closes with a true dialog result when the button is clicked.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// KeyValuePairsDlg.xaml 的交互逻辑
    /// </summary>
    public partial class KeyValuePairsDlg : Window
    {
        public KeyValuePairsDlg(IDictionary datasource)
        {
            this.InitializeComponent();

            try
            {
                this.lstKeyValues.ItemsSource = datasource;
            }
            catch (Exception ex)
            {
                // A failure while binding is passed to ExceptionHandler, and the dialog is still
                // created.
                ExceptionHandler.ThrowException(ex);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window only when it was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            this.DialogResult = true;
        }
    }
}
