/*
 * Edits the Cpk and Ppk capability thresholds and three boolean options held in
 * SPCCalculationParameters.Current.CapabilityThresholdParams. The constructor calls RefreshDlg,
 * which copies the stored values into the bound properties and the controls. Save and OK first
 * write the dialog's state back through SetValue. Default resets the stored values and then reads
 * them again. Preset radio buttons set a threshold to 4, 5 or 6 divided by 3, rounded to six
 * decimals, and if the window closes without DialogResult true the parameter set's Cancel is
 * called.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    ///  阀值
    /// </summary>
    public partial class CapabilityThreshold : Window, System.ComponentModel.INotifyPropertyChanged
    {
        #region Members
        /// <summary>
        /// Sigma counts behind the preset buttons; each preset threshold is the count divided by 3,
        /// e.g. 4/3 ≈ 1.333333.
        /// </summary>
        private const double SIGMA4 = 4d;
        private const double SIGMA5 = 5d;
        private const double SIGMA6 = 6d;
        /// <summary>
        /// Tolerance RefreshDlg uses to match a stored threshold to a preset value.
        /// </summary>
        private const double EPSILON = 1e-06;

        /// <summary>
        /// Holds double.MaxValue only until the constructor's RefreshDlg loads the stored
        /// threshold.
        /// </summary>
        private double _cpkCapability = double.MaxValue;
        private double _ppkCapability = double.MaxValue;

        /// <summary>
        /// Stays null until the constructor builds it after RefreshDlg, so change events raised
        /// during InitializeComponent and RefreshDlg reach Elements_Changed while it is null and
        /// are ignored.
        /// </summary>
        private DialogButtonsStatusManager _buttonManager = null;
        #endregion

        #region Constructors
        /// <summary>
        ///  默认构造函数
        /// </summary>
        public CapabilityThreshold()
        {
            try
            {
                InitializeComponent();
                // Runs before the button manager exists, so the control changes it makes do not
                // activate the buttons.
                this.RefreshDlg();
                _buttonManager = new DialogButtonsStatusManager(new DialogButtonsStatusManager.DialogButton[] 
                {
                    new DialogButtonsStatusManager.DialogButton(btnSave, DialogButtonsStatusManager.FunctionName.Save),
                    new DialogButtonsStatusManager.DialogButton(btnDefault, DialogButtonsStatusManager.FunctionName.Default),
                    new DialogButtonsStatusManager.DialogButton(btnOK, DialogButtonsStatusManager.FunctionName.OK)
                });

                // 页面关闭后，如果未提交数据，取消变更
                this.Closed += (sender, e) =>
                {
                    // DialogResult is null when the window is closed any other way, and only
                    // btnOK_Click sets it true, so every other close, including one after Save,
                    // calls Cancel.
                    if (!(this.DialogResult ?? false))
                    {
                        SPCCalculationParameters.Current.CapabilityThresholdParams.Cancel();
                    }
                };
            }
            catch (Exception ex)
            {
                // Any failure while building the dialog is passed to
                // ExceptionHandler.ThrowException.
                ExceptionHandler.ThrowException(ex);
            }
        }
        #endregion

        #region Events
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void SendPropertyChanged(string propertyName)
        {
            // The check skips raising the event when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even of an equal value, so
        /// anything bound to it updates.
        /// </summary>
        public double CpkCapability
        {
            get
            {
                return _cpkCapability;
            }
            set
            {
                _cpkCapability = value;
                this.SendPropertyChanged("CpkCapability");
            }
        }
        public double PpkCapability
        {
            get
            {
                return _ppkCapability;
            }
            set
            {
                _ppkCapability = value;
                this.SendPropertyChanged("PpkCapability");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        ///  刷新页面显示
        /// </summary>
        private void RefreshDlg()
        {
            // Formatting with "f6" and parsing back rounds the stored value to six decimals, e.g.
            // 1.3333333333 becomes 1.333333, the same rounding the preset handlers apply.
            this.CpkCapability = double.Parse(SPCCalculationParameters.Current.CapabilityThresholdParams.RegCpkCapability.BindingValue.ToString("f6"));
            this.PpkCapability = double.Parse(SPCCalculationParameters.Current.CapabilityThresholdParams.RegPpkCapability.BindingValue.ToString("f6"));

            // 精度 1e-06
            if (Math.Abs(this.CpkCapability - SIGMA4 / 3) < EPSILON)
            {
                // A stored 1.333333 differs from 4/3 by about 3.3e-7, which is below EPSILON, so
                // the 4-sigma preset is checked; a value matching no preset leaves the three
                // buttons as they are.
                btnCpk4Sigma.IsChecked = true;
            }
            else if (Math.Abs(this.CpkCapability - SIGMA5 / 3) < EPSILON)
            {
                btnCpk5Sigma.IsChecked = true;
            }
            else if (Math.Abs(this.CpkCapability - SIGMA6 / 3) < EPSILON)
            {
                btnCpk6Sigma.IsChecked = true;
            }

            // Ppk is matched against the presets the same way, independently of Cpk.
            if (Math.Abs(this.PpkCapability - SIGMA4 / 3) < EPSILON)
            {
                btnPpk4Sigma.IsChecked = true;
            }
            else if (Math.Abs(this.PpkCapability - SIGMA5 / 3) < EPSILON)
            {
                btnPpk5Sigma.IsChecked = true;
            }
            else if (Math.Abs(this.PpkCapability - SIGMA6 / 3) < EPSILON)
            {
                btnPpk6Sigma.IsChecked = true;
            }

            // IsChecked is nullable, but the stored booleans are assigned directly, so the
            // checkboxes always start checked or unchecked.
            this.CheckBoxAlwaysCalcuCapability.IsChecked = SPCCalculationParameters.Current.CapabilityThresholdParams.RegIsCalcuCapabilityOutCtrl.BindingValue;
            this.CheckBoxCalcuCpPpOneSided.IsChecked = SPCCalculationParameters.Current.CapabilityThresholdParams.RegIsCalcuCpPpOneSided.BindingValue;

            // Exactly one of the two standard-deviation radio buttons is checked; SetValue reads
            // back only the estimated one, so false means sample.
            if (SPCCalculationParameters.Current.CapabilityThresholdParams.RegIsUseEstimatedStdDev.BindingValue)
            {
                this.RadioBtnUseEstimatedStdDev.IsChecked = true;
            }
            else
            {
                this.RadioBtnUseSampleStdDev.IsChecked = true;
            }
        }

        /// <summary>
        ///  保存参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The manager is told Save was pressed before the values are written.
            this._buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Save);

            // SetValue must run before Save, or the stored parameters would be saved without the
            // dialog's current edits.
            this.SetValue();
            SPCCalculationParameters.Current.CapabilityThresholdParams.Save();
        }

        /// <summary>
        ///  恢复默认设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            this._buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Default);

            // Default changes only the stored values; RefreshDlg is needed afterwards to show them
            // in the dialog.
            SPCCalculationParameters.Current.CapabilityThresholdParams.Default();
            this.RefreshDlg();
        }

        /// <summary>
        ///  提交更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this._buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.OK);

            this.SetValue();
            // Setting DialogResult to true closes a dialog shown with ShowDialog, and it also
            // keeps the Closed handler from calling Cancel after Submit.
            SPCCalculationParameters.Current.CapabilityThresholdParams.Submit();

            this.DialogResult = true;
        }

        /// <summary>
        ///  给变量赋值
        /// </summary>
        private void SetValue()
        {
            SPCCalculationParameters.Current.CapabilityThresholdParams.RegCpkCapability.BindingValue = this.CpkCapability;
            SPCCalculationParameters.Current.CapabilityThresholdParams.RegPpkCapability.BindingValue = this.PpkCapability;

            // An indeterminate (null) IsChecked is stored as false.
            SPCCalculationParameters.Current.CapabilityThresholdParams.RegIsCalcuCapabilityOutCtrl.BindingValue = this.CheckBoxAlwaysCalcuCapability.IsChecked ?? false;
            SPCCalculationParameters.Current.CapabilityThresholdParams.RegIsCalcuCpPpOneSided.BindingValue = this.CheckBoxCalcuCpPpOneSided.IsChecked ?? false;
            SPCCalculationParameters.Current.CapabilityThresholdParams.RegIsUseEstimatedStdDev.BindingValue = this.RadioBtnUseEstimatedStdDev.IsChecked ?? false;
        }

        /// <summary>
        ///  单击Cpk 常用阀值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCpkSigma_Checked(object sender, RoutedEventArgs e)
        {
            // If the sender is none of the three buttons, capability stays double.MaxValue and the
            // threshold becomes a third of it.
            double capability = double.MaxValue;
            // The sender is identified by comparing its hash code with each preset button's hash
            // code, both converted to strings.
            if (string.Compare(sender.GetHashCode().ToString(), this.btnCpk4Sigma.GetHashCode().ToString(), true) == 0)
            {
                capability = SIGMA4;
            }
            else if (string.Compare(sender.GetHashCode().ToString(), this.btnCpk5Sigma.GetHashCode().ToString(), true) == 0)
            {
                capability = SIGMA5;
            }
            else if (string.Compare(sender.GetHashCode().ToString(), this.btnCpk6Sigma.GetHashCode().ToString(), true) == 0)
            {
                capability = SIGMA6;
            }

            // E.g. the 5-sigma preset gives 5/3 → "1.666667" → 1.666667, which lies within EPSILON
            // of 5/3 so RefreshDlg checks the same preset on reload.
            this.CpkCapability = double.Parse((capability / 3).ToString("f6"));
        }

        /// <summary>
        ///  单击Ppk 常用阀值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPpkSigma_Checked(object sender, RoutedEventArgs e)
        {
            // Unlike the Cpk handler, this one identifies the sender by control name and does
            // nothing when the sender is not a RadioButton.
            RadioButton radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                double capability = double.MaxValue;
                // These strings must equal the preset buttons' names; a renamed button falls
                // through and leaves capability at double.MaxValue.
                switch (radioButton.Name)
                {
                    case "btnPpk4Sigma":
                        capability = SIGMA4;
                        break;
                    case "btnPpk5Sigma":
                        capability = SIGMA5;
                        break;
                    case "btnPpk6Sigma":
                        capability = SIGMA6;
                        break;
                }

                this.PpkCapability = double.Parse((capability / 3).ToString("f6"));
            }
        }

        /// <summary>
        ///  输入阀值时，清除常用阀值的选中状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CpkThresholdTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the text box unchecks all Cpk presets, so a typed value is never shown
            // beside a checked preset.
            this.btnCpk4Sigma.IsChecked = false;
            this.btnCpk5Sigma.IsChecked = false;
            this.btnCpk6Sigma.IsChecked = false;
        }

        /// <summary>
        ///  输入阀值时，清除常用阀值的选中状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PpkThresholdTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.btnPpk4Sigma.IsChecked = false;
            this.btnPpk5Sigma.IsChecked = false;
            this.btnPpk6Sigma.IsChecked = false;
        }

        /// <summary>
        ///  参数变更后，刷新状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text edit activates the dialog buttons through Elements_Changed.
            this.Elements_Changed();
        }

        /// <summary>
        ///  参数变更后，刷新状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_GotFocus(object sender, RoutedEventArgs e)
        {
            this.Elements_Changed();
        }

        /// <summary>
        ///  参数变更后，刷新状态
        /// </summary>
        private void Elements_Changed()
        {
            // The null check covers events raised before the constructor has created the manager.
            if (_buttonManager != null)
            {
                this._buttonManager.Activate();
            }
        }
        #endregion
    }
}
