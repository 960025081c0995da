namespace DBHandler
{
    using System;
    using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

    public partial class User
    {
        /// <summary>
        /// Asks for a new password when it must be changed at this logon or has expired
        /// (PasswordExpiring counted in PasswordExpiringUnit: 0 days, 1 months, 2 years). False
        /// when the user cancels.
        /// </summary>
        public bool ValidateUserLogon()
        {
            DateTime changed = PasswordChangedTime ?? DateTime.MinValue;
            int period = PasswordExpiring ?? 0;
            DateTime expiry = PasswordExpiringUnit == 0 ? changed.AddDays(period) : PasswordExpiringUnit == 2 ? changed.AddYears(period) : changed.AddMonths(period);
            if (!NeedChangePasswordNextLogon && !(NeedChangePasswordPeriodicly && expiry <= DateTime.Now))
            {
                return true;
            }
            PasswordChangeDlg dlg = new PasswordChangeDlg();
            dlg.OldPasswordMD5 = Password;
            if (DPApplication.ShowDialog(dlg) != true)
            {
                return false;
            }
            Password = dlg.NewPasswordMD5;
            PasswordChangedTime = DateTime.Now;
            NeedChangePasswordNextLogon = false;
            return true;
        }
    }
}
