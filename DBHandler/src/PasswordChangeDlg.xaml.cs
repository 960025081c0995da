/*
 * Changes a password by comparing digests: the caller sets OldPasswordMD5 before showing the
 * dialog and reads NewPasswordMD5 after a successful OK. As the new password is typed, a strength
 * score from CryptographicStrength is written to the progress bar pgPasswd. When the box loses
 * focus, the password is validated, that score becomes a weak, middle or strong label, and the OK
 * button is enabled or disabled. OK then checks the old password and the repeated entry, and
 * requires the new password to differ from the old one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Security;
using System.Runtime.InteropServices;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for PasswordChangeDlg.xaml
    /// </summary>
    public partial class PasswordChangeDlg : Window
    {
        string _oldPasswordMD5;
        string _newPasswordMD5;
        /// <summary>
        /// The values are progress bar positions; the focus handler compares the bar against
        /// Middle, so only exactly 6 counts as middle.
        /// </summary>
        private enum CryptographicStrength
        {
            None = 0,
            Weak = 3,
            Middle = 6,
            Strong = 10
        }
        public PasswordChangeDlg()
        {
            InitializeComponent();
        }

        public string OldPasswordMD5 
        {
            get { return _oldPasswordMD5; }
            set { _oldPasswordMD5 = value; }
        }

        public string NewPasswordMD5
        {
            get { return _newPasswordMD5; }
            set { _newPasswordMD5 = value; }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each SecurePassword is copied into a BSTR and read into a managed string, and
                // the BSTR is zeroed and freed right after.
                IntPtr b1 = Marshal.SecureStringToBSTR(txtPassword.SecurePassword);
                string szPass = Marshal.PtrToStringBSTR(b1);
                Marshal.ZeroFreeBSTR(b1);
                IntPtr b2 = Marshal.SecureStringToBSTR(txtPassword2.SecurePassword);
                string szPass2 = Marshal.PtrToStringBSTR(b2);
                Marshal.ZeroFreeBSTR(b2);

                IntPtr b3 = Marshal.SecureStringToBSTR(txtOldPassword.SecurePassword);
                string szOldPass = Marshal.PtrToStringBSTR(b3);
                Marshal.ZeroFreeBSTR(b3);

                string szOldPGMD5 = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString(szOldPass));
                // The comparison ignores case, so a stored digest string in a different letter
                // case still matches.
                if (!string.Equals(szOldPGMD5, OldPasswordMD5, StringComparison.CurrentCultureIgnoreCase))
                {
                    string szMsg = DPApplication.GetAppResource("strOldPasswordIsWrong");
                    MessageBox.Show(szMsg);
                    txtOldPassword.SelectAll();
                    txtOldPassword.Focus();
                    return;
                }

                // The two new entries are compared exactly, so case matters here.
                if (szPass != szPass2)
                {
                    string szMsg = DPApplication.GetAppResource("strInputPasswordTwice");
                    MessageBox.Show(szMsg);
                    txtPassword2.SelectAll();
                    txtPassword2.Focus();
                    return;
                }
                _newPasswordMD5  = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString(szPass));
                // A new password whose digest equals the stored old digest is rejected.
                if (string.Equals(_newPasswordMD5, OldPasswordMD5, StringComparison.CurrentCultureIgnoreCase))
                {
                    string szMsg = DPApplication.GetAppResource("strInputDifferentPassword");
                    MessageBox.Show(szMsg);
                    txtPassword.SelectAll();
                    txtPassword.Focus();
                    return;
                }
                // Validation failures return early, which skips ShowErrorMessageBox below and
                // leaves the dialog open with the offending box focused.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Validity is rechecked here, and OK is enabled or disabled only in this handler. The
        /// level label reads pgPasswd.Value as last set by txtPassword_PasswordChanged.
        /// </summary>
        private void txtPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            Regex rPasswdLenth = new Regex(@"^.{6,80}$");
            Regex rPasswdAllNumbers = new Regex(@"^[0-9]+$");
            Regex rPasswdAllLetters = new Regex(@"^[A-Za-z]+$");
            dpPasswdLevel.Visibility = System.Windows.Visibility.Hidden;
            tbPasswordError.Visibility = System.Windows.Visibility.Hidden;
            // A valid password has 6 to 80 characters and is neither all digits nor all ASCII
            // letters. For example, "abc123" passes, while "abcdef" and "12345678" fail.
            if (rPasswdLenth.IsMatch(txtPassword.Password) && !rPasswdAllNumbers.IsMatch(txtPassword.Password) && !rPasswdAllLetters.IsMatch(txtPassword.Password))
            {
                txtPassword.Background = Brushes.White;
                txtPassword.BorderBrush = Brushes.Black;

                tbStrength.Visibility = System.Windows.Visibility.Visible;
                tbPasswdLevel.Visibility = System.Windows.Visibility.Visible;
                // Below 6 reads weak, above 6 reads strong and exactly 6 reads middle, matching
                // the 3, 10 and 6 set while typing.
                if (pgPasswd.Value < (double)CryptographicStrength.Middle)
                {
                    tbPasswdLevel.Text = DPApplication.GetAppResource("strCryptographicStrengthIsWeak");
                }
                else if (pgPasswd.Value > (double)CryptographicStrength.Middle)
                {
                    tbPasswdLevel.Text = DPApplication.GetAppResource("strCryptographicStrengthIsStrong");
                }
                else
                {
                    tbPasswdLevel.Text = DPApplication.GetAppResource("strCryptographicStrengthIsMiddle");
                }
                btnOk.IsEnabled = true;
            }
            else
            {
                txtPassword.Background = Brushes.Yellow;
                txtPassword.BorderBrush = Brushes.Red;
                btnOk.IsEnabled = false;
                // An invalid password also resets the bar to zero.
                pgPasswd.Value = (double)CryptographicStrength.None;
                tbStrength.Visibility = System.Windows.Visibility.Hidden;
                tbPasswdLevel.Visibility = System.Windows.Visibility.Hidden;
                tbPasswordError.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Regex rPasswdLenth = new Regex(@"^.{6,80}$");
            Regex rPasswdAllNumbers = new Regex(@"^[0-9]+$");
            Regex rPasswdAllLetters = new Regex(@"^[A-Za-z]+$");
            // rMiddle needs at least one character from the listed ranges, which skip digits and
            // letters, so it detects a symbol or a space. rLow accepts only ASCII letters and
            // digits.
            Regex rMiddle = new Regex(@"^.*[\x20-\x2F\x3A-\x40\x5B-\x60\x7B-\x7F]{1,}.*$");
            Regex rLow = new Regex(@"^[0-9A-Za-z]+$");
            Regex rNumber = new Regex(@"^.*[0-9]{1,}.*$");
            Regex rUpperCase = new Regex(@"^.*[A-Z]{1,}.*$");
            Regex rLowerCase = new Regex(@"^.*[a-z]{1,}.*$");
            tbStrength.Visibility = System.Windows.Visibility.Visible;
            tbPasswordError.Visibility = System.Windows.Visibility.Hidden;
            tbPasswdLevel.Visibility = System.Windows.Visibility.Hidden;
            dpPasswdLevel.Visibility = System.Windows.Visibility.Visible;
            // Scoring applies only to passwords that pass the same validity rule as the focus
            // handler; all others score None.
            if (rPasswdLenth.IsMatch(txtPassword.Password) && !rPasswdAllNumbers.IsMatch(txtPassword.Password) && !rPasswdAllLetters.IsMatch(txtPassword.Password))
            {
                // Strong needs a symbol, a digit, an uppercase letter and a lowercase letter, so
                // "Abc12!" gives 10. Middle needs any symbol, or all three kinds with no symbol,
                // so "abc12!" and "Abc123" give 6. Anything else is weak, so "abc123" gives 3.
                if (rMiddle.IsMatch(txtPassword.Password) && rNumber.IsMatch(txtPassword.Password) && rUpperCase.IsMatch(txtPassword.Password) && rLowerCase.IsMatch(txtPassword.Password))
                {
                    pgPasswd.Foreground = Brushes.Green;
                    pgPasswd.Value = (double)CryptographicStrength.Strong;
                }
                else if (rMiddle.IsMatch(txtPassword.Password) || (rLow.IsMatch(txtPassword.Password) && rNumber.IsMatch(txtPassword.Password) && rUpperCase.IsMatch(txtPassword.Password) && rLowerCase.IsMatch(txtPassword.Password)))
                {
                    pgPasswd.Foreground = Brushes.Blue;
                    pgPasswd.Value = (double)CryptographicStrength.Middle;
                }
                else
                {
                    pgPasswd.Foreground = Brushes.Red;
                    pgPasswd.Value = (double)CryptographicStrength.Weak;
                } 
            }
            else
            {
                pgPasswd.Value = (double)CryptographicStrength.None;
            }
        }
    }
}
