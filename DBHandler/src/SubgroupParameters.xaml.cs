/*
 * Dialog that edits the subgroup size and the minimum and maximum subgroup counts held in
 * SPCCalculationParameters.Current.SubgroupParams. RefreshDlg copies the stored binding values
 * into three notifying properties, and SetValue copies them back unless the minimum exceeds the
 * maximum. Save, Default and OK each report their button to the button manager. OK then submits
 * and sets DialogResult, and any close without a true DialogResult calls Cancel on the parameters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for SubgroupParameters.xaml
    /// </summary>
    public partial class SubgroupParameters : Window, System.ComponentModel.INotifyPropertyChanged
    {
        #region Proper
        /// <summary>
        /// Each setter raises PropertyChanged even when the value is unchanged, so listeners are
        /// notified on every RefreshDlg.
        /// </summary>
        private int _subgroupSize = 0;
        public int SubgroupSize
        {
            set
            {
                _subgroupSize = value;
                SendPropertyChanged("SubgroupSize");
            }
            
            get
            {
                return _subgroupSize;
            }
        }

        private int _maxSubgroups = 0;
        public int MaxSubgroups
        {
            set
            {
                _maxSubgroups = value;
                SendPropertyChanged("MaxSubgroups");
            }
            
            get
            {
                return _maxSubgroups;
            }
        }

        private int _minSubgroups = 0;
        public int MinSubgroups
        {
            set
            {
                _minSubgroups = value;
                SendPropertyChanged("MinSubgroups");
            }
            get
            {
                return _minSubgroups;
            }
        }
        #endregion

        #region SendPropertyChanged Function
        //Notify
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        private DialogButtonsStatusManager _buttonManager;

        #region Initial
        public SubgroupParameters()
        {
            InitializeComponent();
            RefreshDlg();
            _buttonManager = new DialogButtonsStatusManager(
                new DialogButtonsStatusManager.DialogButton(btnSave, DialogButtonsStatusManager.FunctionName.Save),
                new DialogButtonsStatusManager.DialogButton(btnDefault, DialogButtonsStatusManager.FunctionName.Default),
                new DialogButtonsStatusManager.DialogButton(btnOK, DialogButtonsStatusManager.FunctionName.OK));
            // DialogResult stays null when the window closes by any path other than a successful
            // OK, so Cancel runs in every case except that one.
            Closed += delegate(object sender, EventArgs e)
            {
                if (this.DialogResult != true)
                    SPCCalculationParameters.Current.SubgroupParams.Cancel();
            };
        }

        private void RefreshDlg()
        {
            SubgroupSize = SPCCalculationParameters.Current.SubgroupParams.RegSubgroupSize.BindingValue;
            MinSubgroups = SPCCalculationParameters.Current.SubgroupParams.RegMinSubgroups.BindingValue;
            MaxSubgroups = SPCCalculationParameters.Current.SubgroupParams.RegMaxSubgroups.BindingValue;
        }
        #endregion

        #region Event Function
        /// <summary>
        /// Save runs even when SetValue rejected the values; in that case it saves whatever the
        /// parameters already held.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Save);
            SetValue();
            SPCCalculationParameters.Current.SubgroupParams.Save();
        }

        /// <summary>
        /// The parameters are reset first, then RefreshDlg reloads the three properties from them.
        /// </summary>
        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.Default);
            SPCCalculationParameters.Current.SubgroupParams.Default();
            RefreshDlg();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            _buttonManager.SetStatus(DialogButtonsStatusManager.FunctionName.OK);
            SetValue();
            // With the minimum above the maximum, for example min 5 and max 3, SetValue has shown
            // the message and copied nothing, and the dialog stays open without submitting.
            if (MinSubgroups > MaxSubgroups)
                return;
            SPCCalculationParameters.Current.SubgroupParams.Submit();
            this.DialogResult = true;
        }

        private void SetValue()
        {
            // A minimum equal to the maximum is accepted. The three values are copied all together
            // or not at all.
            if (MinSubgroups > MaxSubgroups)
            {
                string strMsg = DPApplication.GetAppResource("strMinMoreThanMaxSubgroup");
                MessageBox.Show(strMsg);
                return;
            }

            SPCCalculationParameters.Current.SubgroupParams.RegSubgroupSize.BindingValue = SubgroupSize;
            SPCCalculationParameters.Current.SubgroupParams.RegMinSubgroups.BindingValue = MinSubgroups;
            SPCCalculationParameters.Current.SubgroupParams.RegMaxSubgroups.BindingValue = MaxSubgroups;
        }
        #endregion

        /// <summary>
        /// The null check covers text changes raised before the constructor assigns _buttonManager,
        /// such as any during InitializeComponent or RefreshDlg.
        /// </summary>
        private void Elements_Changed(object sender, TextChangedEventArgs e)
        {
            // New value is available, activate the save button so that the user can click it.
            if (_buttonManager != null)
            {
                _buttonManager.Activate();
            }
        }

    }
}
