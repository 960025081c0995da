/*
 * Edits which individual-value chart (XMR_2, XMR_3 or RX) and which subgroup chart (XBAR_R, XBAR_S
 * or XR) the shared SPCCalculationParameters.Current.ControlChartsParams uses, through two groups
 * of radio buttons. RefreshDlg copies the parameter values into the buttons, and SetValue copies
 * the checked buttons back. Save stores them without closing, OK submits them and closes with
 * DialogResult true, and Default resets the parameters and redraws the buttons. Any close other
 * than through OK calls Cancel on the parameters. Each button click first reports itself to the
 * DialogButtonsStatusManager.
 */
using System.Windows;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    public partial class ControlCharts : Window
    {
        /// <summary>
        /// Holds the Save, Default and OK buttons with their function names; Elements_Changed calls
        /// Activate on it.
        /// </summary>
        DialogButtonsStatusManager _buttonManager;

        public ControlCharts()
        {
            InitializeComponent();

            // Runs before _buttonManager is created, so any Elements_Changed raised while buttons
            // are checked here finds the field null and does not call Activate.
            RefreshDlg();

            _buttonManager = new DialogButtonsStatusManager(
                new DialogButtonsStatusManager.DialogButton[]
				{
					new DialogButtonsStatusManager.DialogButton(
						btnSave,
						DialogButtonsStatusManager.FunctionName.Save
					),
					new DialogButtonsStatusManager.DialogButton(
						btnDefault,
						DialogButtonsStatusManager.FunctionName.Default
					),
					new DialogButtonsStatusManager.DialogButton(
						btnOK,
						DialogButtonsStatusManager.FunctionName.OK
					)
				}
            );

            // DialogResult stays null unless OK set it to true, so closing through the title bar
            // or any other way ends in Cancel.
            this.Closed += (sender, e) =>
            {
                if (DialogResult != true)
                {
                    SPCCalculationParameters.Current.ControlChartsParams.Cancel();
                }
            };
        }

        private void RefreshDlg()
        {
            // A stored value that matches none of the cases falls back to checking XMR_2, just as
            // the subgroup switch below falls back to XBarR.
            switch (SPCCalculationParameters.Current.ControlChartsParams.RegIndChartType.BindingValue)
            {
                case INDChartType.XMR_2:
                    btnXMR_2.IsChecked = true;
                    break;
                case INDChartType.XMR_3:
                    btnXMR_3.IsChecked = true;
                    break;
                case INDChartType.RX:
                    btnRX.IsChecked = true;
                    break;
                default:
                    btnXMR_2.IsChecked = true;
                    break;
            }

            switch (SPCCalculationParameters.Current.ControlChartsParams.RegSubChartType.BindingValue)
            {
                case SUBChartType.XBAR_R:
                    btnXBarR.IsChecked = true;
                    break;
                case SUBChartType.XBAR_S:
                    btnXBarS.IsChecked = true;
                    break;
                case SUBChartType.XR:
                    btnXR.IsChecked = true;
                    break;
                default:
                    btnXBarR.IsChecked = true;
                    break;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Save);

            SetValue();

            SPCCalculationParameters.Current.ControlChartsParams.Save();
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Default);

            SPCCalculationParameters.Current.ControlChartsParams.Default();

            // Default changes only the parameter values; RefreshDlg then shows them, and nothing
            // is stored until Save or OK.
            RefreshDlg();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.OK);

            SetValue();

            SPCCalculationParameters.Current.ControlChartsParams.Submit();

            // Setting DialogResult on a window shown with ShowDialog closes it, and the Closed
            // handler then skips Cancel.
            this.DialogResult = true;
        }

        private void SetValue()
        {
            // The last branch of each chain takes every other case, so if neither of the first two
            // buttons is checked, RX is stored (and XR below).
            if (btnXMR_2.IsChecked == true)
            {
                SPCCalculationParameters.Current.ControlChartsParams.RegIndChartType.BindingValue = INDChartType.XMR_2;
            }
            else if (btnXMR_3.IsChecked == true)
            {
                SPCCalculationParameters.Current.ControlChartsParams.RegIndChartType.BindingValue = INDChartType.XMR_3;
            }
            else
            {
                SPCCalculationParameters.Current.ControlChartsParams.RegIndChartType.BindingValue = INDChartType.RX;
            }

            if (btnXBarR.IsChecked == true)
            {
                SPCCalculationParameters.Current.ControlChartsParams.RegSubChartType.BindingValue = SUBChartType.XBAR_R;
            }
            else if (btnXBarS.IsChecked == true)
            {
                SPCCalculationParameters.Current.ControlChartsParams.RegSubChartType.BindingValue = SUBChartType.XBAR_S;
            }
            else
            {
                SPCCalculationParameters.Current.ControlChartsParams.RegSubChartType.BindingValue = SUBChartType.XR;
            }

        }

        private void Elements_Changed(object sender, RoutedEventArgs e)
        {
            // Guards against calls that arrive before the constructor has created _buttonManager.
            if (null != _buttonManager)
            {
                _buttonManager.Activate();
            }
        }
    }

}
