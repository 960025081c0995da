/*
 * Runs the WPF dialog that either registers a new user or edits an existing one, writing the
 * result through DataPageDataContext.Current. The constructors record the user to edit and the
 * mode, then Initialize builds the photo list and fills the controls. btnOk_Click validates input,
 * fills a User and submits it with a log entry. The two password handlers grade the password into
 * a strength value on pgPasswd, and txtPassword_LostFocus reads that value back to show a level
 * and enable or disable OK.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.Reflection;
namespace DBHandler
{
    /// <summary>
    /// Interaction logic for RegisterDlg.xaml
    /// </summary>
    public partial class RegisterDlg : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Strength grades, stored straight into pgPasswd.Value as numbers (0, 3, 6, 10); the
        /// lost-focus handler compares that value against Middle.
        /// </summary>
        private enum CryptographicStrength
        {
            None = 0, Weak = 3, Middle = 6, Strong =10

        };

        /// <summary>
        /// Chooses between inserting a new User and updating FEditUser; also gates the
        /// empty-password and duplicate-login checks, which apply only on create.
        /// </summary>
        private bool _isCreateNewUser = true;
        /// <summary>
        /// Photo choices for lstPhoto; index 0 is always a blank File used as the "no photo" entry
        /// and default selection.
        /// </summary>
        private List<File> _userPhotos;

        /// <summary>
        /// Re-read on every access, so all calls go to whatever context is current at that moment.
        /// </summary>
        private DataPageDataContext DB
        {
            get { return DataPageDataContext.Current; }
        }

        private User _user ;
        public User User
        {
            get { return _user; }
        }

        /// <summary>
        /// User passed to the constructor; when creating, it serves as a template whose fields
        /// prefill the form and whose LevelEx is copied.
        /// </summary>
        private User FEditUser ;
        /// <summary>
        /// Builds the photo list from the assembly's compiled WPF resources plus the photos the
        /// database returns.
        /// </summary>
        private List<File> GetAllUserPhotes()
        {
            List<File> photos = new List<File>();
            // Placeholder entry that Initialize selects when the edited user has no photo.
            photos.Add(new File());
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                // The "<assembly name>.g" resource set holds the compiled XAML and content
                // resources, where the bundled images live.
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(asm.GetName().Name + ".g", asm);
                System.Resources.ResourceSet set = rm.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true); 

                foreach (System.Collections.DictionaryEntry entry in set)
                {
                    string name = entry.Key.ToString();
                    System.IO.Stream stream = entry.Value as System.IO.Stream;
                    // Only stream entries whose key starts with Images/UserPhotos, ignoring case,
                    // count as photos.
                    if (stream != null && name.StartsWith("Images/UserPhotos", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Content hash links a bundled image to an already stored File, so the
                        // same image is not inserted twice.
                        string md5 = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromStream(stream));

                        // A stored File keeps its database identity; Initialize prepares it for
                        // display.
                        File file = DB.GetFile(md5);
                        if (file != null)
                        {
                            file.Initialize();
                        }
                        else
                        {
                            // Unsaved File built from the resource bytes; btnOk_Click inserts it
                            // only if the user picks it (SID 0).
                            file = new File();
                            file.InitializeFromStream(stream, Path.GetExtension(name));
                        }
                        photos.Add(file);
                    }
                }
                var photoes = DB.GetAllUserPhotoes();
                if (photoes != null)
                {
                    // Union uses File's own equality and drops repeats, so a stored photo already
                    // found through a resource is not listed twice when those objects compare
                    // equal.
                    photos = photos.Union(photoes).ToList();
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.ThrowException(exp);
            }
            return photos;
        }
        #region Properties	

        /// <summary>
        /// Starts as "@" so the email box shows a hint of the expected form.
        /// </summary>
        private string _EmailAddr = "@";

        public string EmailAddr
        {
            get { return _EmailAddr; }
            set
            {
                _EmailAddr = value;
                this.SendPropertyChanged("EmailAddr");
            }
        }

        /// <summary>
        /// Default expiry period of 3, used when the edited user has none stored.
        /// </summary>
        private int pwdPeriod = 3;

        public int PwdPeriod
        {
            get { return pwdPeriod; }
            set
            {
                pwdPeriod = value;
                this.SendPropertyChanged("PwdPeriod");
            }
        }
        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged = null;

        /// <summary>
        /// Raises PropertyChanged so bindings on EmailAddr and PwdPeriod refresh.
        /// </summary>
        private void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            }
        }
        #endregion

        public RegisterDlg()
            : base()
        {
            this.InitializeComponent();

            this.FEditUser = null;
            this._isCreateNewUser = true;

            Initialize();
        }


        public RegisterDlg(User user, bool isCreateNewUser)
            : base()
        {
            this.InitializeComponent();

            this.FEditUser = user;
            // Without a user there is nothing to edit, so creation is forced; with a user and
            // true, that user is only a template.
            this._isCreateNewUser = (this.FEditUser == null) ? true : isCreateNewUser;

            Initialize();
        }

        private void Initialize()
        {
            try
            {
                _userPhotos = GetAllUserPhotes();
                // Default selection is the blank placeholder unless the edited user has a photo.
                File photo = _userPhotos[0];

                Title = DPApplication.GetAppResource(_isCreateNewUser ? "strRegisterUser" : "strEditUser");

                if (FEditUser != null)
                {
                    txtLoginName.Text = FEditUser.Code;
                    // The login name is the key checked by UserCodeExist, so it can be changed
                    // only when creating.
                    txtLoginName.IsEnabled = _isCreateNewUser;

                    ckbChangePasswordNextLogon.IsChecked = FEditUser.NeedChangePasswordNextLogon;
                    ckbChangePasswordPeriodicly.IsChecked = FEditUser.NeedChangePasswordPeriodicly;

                    // Missing expiry values fall back to period 3 and unit index 1.
                    this.PwdPeriod = FEditUser.PasswordExpiring.HasValue ? FEditUser.PasswordExpiring.Value : 3;
                    cmbPasswordExpiringUnit.SelectedIndex = FEditUser.PasswordExpiringUnit.HasValue ? FEditUser.PasswordExpiringUnit.Value : 1;

                    txtFirstName.Text = FEditUser.FirstName;
                    txtMiddleName.Text = FEditUser.MiddleName;
                    txtLastName.Text = FEditUser.LastName;

                    this.EmailAddr = FEditUser.EMail;

                    // The user's photo may not be among the bundled or listed photos; it is added
                    // so the list can select it.
                    if (FEditUser.Photo != null && _userPhotos.IndexOf(FEditUser.Photo) == -1)
                    {
                        _userPhotos.Add(FEditUser.Photo);
                    }
                    if (FEditUser.Photo != null)
                    {
                        photo = FEditUser.Photo; 
                    }
                }

                lstPhoto.ItemsSource = _userPhotos;
                lstPhoto.SelectedItem = photo;
                if (lstPhoto.SelectedItem != null)
                {
                    lstPhoto.ScrollIntoView(lstPhoto.SelectedItem);
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.ThrowException(exp);
            }
            // Called after the try block whether or not the catch ran, so any error
            // ExceptionHandler has recorded is shown here.
            ExceptionHandler.ShowErrorMessageBox();
        }
        private void btnOk_Click(Object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                // Each validation failure focuses the offending control and throws a localized
                // message; the catch passes it to ExceptionHandler and DialogResult stays unset,
                // so the dialog stays open.
                if (this.txtLoginName.Text.Length == 0)
                {
                    this.txtLoginName.Focus();
                    string strEmptyName = DPApplication.GetAppResource("strInputLoginName");
                    throw new Exception(strEmptyName);
                }

                // The period text is checked only when periodic change is on; the stored value
                // comes from the PwdPeriod backing field, not the text.
                if (ckbChangePasswordPeriodicly.IsChecked == true && !StringToPosIntValidationRule.isPosNum(txtPasswordExpiring.Text))
                {
                    txtPasswordExpiring.Focus();
                    string strErrStringToPosInt = DPApplication.GetAppResource("strErrStringToPosInt");
                    throw new Exception(strErrStringToPosInt);
                }

                // Copies the SecureString into a managed string for comparison and hashing;
                // ZeroFreeBSTR clears and frees the unmanaged copy.
                IntPtr bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(this.txtPassword.SecurePassword);
                string pass1 = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(bstr);
                System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr);

                bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(this.txtPassword2.SecurePassword);
                string pass2 = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(bstr);
                System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr);

                // Mismatch clears both boxes so the user must retype both.
                if (pass1 != pass2)
                {
                    txtPassword.Clear();
                    txtPassword2.Clear();
                    txtPassword.Focus();
                    string s = DPApplication.GetAppResource("strInputPasswordTwice");
                    throw new Exception(s);
                }

                // Whitespace-only passwords are rejected only when creating; when editing, an
                // empty box means keep the current password.
                if (_isCreateNewUser && pass1.Trim().Length == 0)
                {
                    this.txtPassword.Focus();
                    string pass = DPApplication.GetAppResource("strEmptyPassword");
                    throw new Exception(pass);
                }

                if (_isCreateNewUser && DB.UserCodeExist(txtLoginName.Text))
                {
                    this.txtLoginName.SelectAll();
                    this.txtLoginName.Focus();
                    throw new Exception(string.Format(DPApplication.GetAppResource("strDuplicateLoginName"), this.txtLoginName.Text));
                }

                // Runs whenever a new password will be written: always on create, and on edit only
                // when the box is non-empty.
                if (_isCreateNewUser || pass1.Length > 0)
                {
                    if (DB.UserPasswordExist(pass1))
                    {
                        txtPassword.Clear();
                        txtPassword2.Clear();
                        txtPassword.Focus();
                        string message = DPApplication.GetAppResource("strDuplicateUserPassword");
                        throw new Exception(message);
                    }
                }
                if (_isCreateNewUser)
                {
                    _user = new User();
                    // A fresh registration waits for approval; when a template user was given, its
                    // level is kept instead.
                    _user.LevelEx = (FEditUser == null) ? UserLevels.WaitingforApproval : FEditUser.LevelEx;
                }
                else
                {
                    _user = FEditUser;
                }

                if (_isCreateNewUser)
                {
                    _user.Code = txtLoginName.Text;
                }

                // On edit with an empty box this block is skipped, so the old hash and change time
                // stay.
                if (_isCreateNewUser || pass1.Length > 0)
                {
                    // Stores the hex MD5 of the plain password via DPMD5, not the password itself.
                    _user.Password = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString(pass1));
                    _user.PasswordChangedTime = DateTime.Now;
                }

                _user.NeedChangePasswordNextLogon = ckbChangePasswordNextLogon.IsChecked == true;
                _user.NeedChangePasswordPeriodicly = ckbChangePasswordPeriodicly.IsChecked == true;

                // Expiry period and unit are written only when periodic change is checked;
                // otherwise the previous values remain on the user.
                if (ckbChangePasswordPeriodicly.IsChecked == true)
                {
                    _user.PasswordExpiring = this.pwdPeriod;
                    _user.PasswordExpiringUnit = this.cmbPasswordExpiringUnit.SelectedIndex;
                }

                _user.FirstName = txtFirstName.Text;
                _user.MiddleName = txtMiddleName.Text;
                _user.LastName = txtLastName.Text;
                _user.EMail = this.EmailAddr;

                if (_isCreateNewUser)
                {
                    _user.RegisterDate = DateTime.Now;
                }

                // The blank placeholder is also a File, so choosing it still assigns a photo
                // object.
                _user.Photo = lstPhoto.SelectedItem as File;
                // SID 0 marks a File that was built from a resource or disk file and never stored,
                // so it is queued for insert with the user.
                if (_user.Photo != null && _user.Photo.SID == 0)
                {
                    DB.Files.InsertOnSubmit(_user.Photo);
                }

                if (_isCreateNewUser)
                {
                    DB.Users.InsertOnSubmit(_user);
                    // The log entry is attributed to the signed-in user, or to the new user itself
                    // when nobody is signed in.
                    DB.SubmitChangesAndAddLog("Register User : " + _user.FullName, DBHandler.User.CurrentUser != null ? DBHandler.User.CurrentUser : _user);
                }
                else
                {
                    DB.SubmitChangesAndAddLog("Edit User : " + _user.FullName, DBHandler.User.CurrentUser != null ? DBHandler.User.CurrentUser : _user);
                }
                // Reached only when every check and the submit succeeded; this closes the dialog
                // with success.
                this.DialogResult = true;
            }
            catch (Exception exp)
            {
                ExceptionHandler.ThrowException(exp);
            }
            ExceptionHandler.ShowErrorMessageBox(Title);
        }

        private void btnCancel_Click(Object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnBrowser_Click(Object sender, RoutedEventArgs eventAgrs)
        {
            try
            {
                OpenFileDialog imgFileDlg = new OpenFileDialog();
                imgFileDlg.Filter = "Image Files(*.jpg;*.bmp;*.png;*.gif)|*.jpg;*.bmp;*.png;*.gif";
                if (imgFileDlg.ShowDialog() == true)
                {
                    string md5 = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromFile(imgFileDlg.FileName));
                    // Looks first in the current list by MD5, ignoring case, then in the database,
                    // so picking a known image reuses the existing File.
                    var result = from p in _userPhotos
                                 where md5.Equals(p.MD5, StringComparison.CurrentCultureIgnoreCase)
                                 select p;
                    File photo = result.FirstOrDefault();
                    if(photo == null)
                    {
                        // A stored File that is not yet in the list is initialized and added
                        // below.
                        photo = DB.GetFile(md5); 
                    }
                    if (photo != null)
                    {
                        if (_userPhotos.IndexOf(photo) == -1)
                        {
                            photo.Initialize();
                            _userPhotos.Add(photo);
                        }
                    }
                    else
                    {
                        photo = new File();
                        photo.InitializeFromFile(imgFileDlg.FileName);
                        _userPhotos.Add(photo);
                    }

                    // List<File> raises no change notifications, so ItemsSource is reset to make
                    // the ListBox show the added photo.
                    lstPhoto.ItemsSource = null;
                    lstPhoto.ItemsSource = _userPhotos;
                    lstPhoto.SelectedItem = photo;
                    lstPhoto.ScrollIntoView(photo);
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.ThrowException(exp);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        private void txtPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            // Base rule: 6 to 80 characters, not digits only and not ASCII letters only; "123456"
            // and "abcdef" fail, "abc123" passes.
            Regex passwordRegex = new Regex(@"^.{6,80}$");
            Regex digitRegex = new Regex(@"^[0-9]+$");
            Regex letterRegex = new Regex(@"^[A-Za-z]+$");
            dpPasswdLevel.Visibility = Visibility.Hidden;
            tbPasswordError.Visibility = Visibility.Hidden;
            // Depends on pgPasswd.Value having been set by txtPassword_PasswordChanged before
            // focus left the box.
            bool passwordMatched = passwordRegex.IsMatch(txtPassword.Password) && 
                                   !digitRegex.IsMatch(txtPassword.Password) && 
                                   !letterRegex.IsMatch(txtPassword.Password);
            if (passwordMatched)
            {
                txtPassword.Background = Brushes.White;
                txtPassword.BorderBrush = Brushes.Black;
                tbStrength.Visibility = Visibility.Visible;
                tbPasswdLevel.Visibility = Visibility.Visible;
                // Maps the grade back to text: 3 gives weak, 10 gives strong, exactly 6 gives
                // middle.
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
                return;
            }
            txtPassword.Background = Brushes.Yellow;
            txtPassword.BorderBrush = Brushes.Red;
            btnOk.IsEnabled = false;
            pgPasswd.Value = (double)CryptographicStrength.None;
            tbStrength.Visibility = Visibility.Hidden;
            tbPasswdLevel.Visibility = Visibility.Hidden;
            tbPasswordError.Visibility = Visibility.Visible;
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Regex passwordRegex = new Regex(@"^.{6,80}$");
            Regex digitRegex = new Regex(@"^[0-9]+$");
            Regex letterRegex = new Regex(@"^[A-Za-z]+$");

            // Matches at least one character in the ASCII space-and-punctuation ranges (space
            // through '/', ':' through '@', '[' through '`', '{' through DEL).
            Regex specialCharRegex = new Regex(@"^.*[\x20-\x2f\x3a-\x40\x5b-\x60\x7b-\x7f]{1,}.*$");
            Regex alphanumericOnlyRegex = new Regex(@"^[0-9A-Za-z]+$");
            Regex m_digit = new Regex(@"^.*[0-9]{1,}.*$");
            Regex m_ucLetter = new Regex(@"^.*[A-Z]{1,}.*$");
            Regex m_lcLetter = new Regex(@"^.*[a-z]{1,}.*$");
            tbStrength.Visibility = Visibility.Visible;
            tbPasswordError.Visibility = Visibility.Hidden;
            tbPasswdLevel.Visibility = Visibility.Hidden;
            dpPasswdLevel.Visibility = Visibility.Visible;
            // Same base rule as the lost-focus check; only passwords that pass it are graded.
            bool passwordMatched = passwordRegex.IsMatch(txtPassword.Password) && 
                                   !digitRegex.IsMatch(txtPassword.Password) && 
                                   !letterRegex.IsMatch(txtPassword.Password);
            if (passwordMatched)
            {
                // Strong needs a punctuation character, a digit, an uppercase and a lowercase
                // letter, for example "Abc12!".
                if ((specialCharRegex.IsMatch(txtPassword.Password)) &&
                    (m_digit.IsMatch(txtPassword.Password)) &&
                    (m_ucLetter.IsMatch(txtPassword.Password)) &&
                    (m_lcLetter.IsMatch(txtPassword.Password)))
                {
                    // Better password
                    pgPasswd.Foreground = Brushes.Green;
                    pgPasswd.Value = (int)CryptographicStrength.Strong;
                    return;
                }

                // Middle is any punctuation character without all four classes ("abc12!"), or
                // letters and digits only with digit, uppercase and lowercase ("Abc123").
                if ((specialCharRegex.IsMatch(txtPassword.Password)) ||
                    (alphanumericOnlyRegex.IsMatch(txtPassword.Password) &&
                     m_digit.IsMatch(txtPassword.Password) &&
                     m_ucLetter.IsMatch(txtPassword.Password) &&
                     m_lcLetter.IsMatch(txtPassword.Password)))
                {
                    // Good password
                    pgPasswd.Foreground = Brushes.Blue;
                    pgPasswd.Value = (int)CryptographicStrength.Middle;
                    return;
                }

                // Weak password
                pgPasswd.Foreground = Brushes.Red;
                // Anything else passing the base rule is weak, for example "abc123", which has no
                // uppercase letter.
                pgPasswd.Value = (int)CryptographicStrength.Weak;
                return;
            }
            // A failing password resets the grade to None here, but OK is disabled only when the
            // lost-focus handler runs.
            pgPasswd.Value = (int)CryptographicStrength.None;
        }
    }
}
