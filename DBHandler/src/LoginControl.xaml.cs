/*
 * Runs a WPF log-on panel. The client grid stays disabled until the first render posts Initialize
 * to the dispatcher. Initialize checks the database, fills the recent-user list from the
 * comma-separated LogInNames value and enables the grid. The log-in button runs VerifyUser, which
 * sets User.CurrentUser and remembers the code; btnLogin_Click then calls LoginAndAddRef, raises
 * OnLogin and starts the auto-lock manager. Other handlers refresh the list after registration,
 * show a Caps Lock warning, and restart or exit after a language change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using Net.DalbeTor.SOLLETIX.Datapage.DPUserControls;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;

namespace DBHandler
{
    /// <summary>
    /// UserControl of log on.
    /// </summary>
    public partial class LoginControl : UserControl, INotifyPropertyChanged
    {
        #region property changed
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the DataPage flags. Each setter below calls it only when the
        /// value actually differs, so assigning the same value again raises no event.
        /// </summary>
        public void SendPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region private Property
        /// <summary>
        /// Reads DataPageDataContext.Current on every access, and every query, command and submit
        /// in this control goes through it.
        /// </summary>
        private DataPageDataContext DB
        {
            get
            {
                return DataPageDataContext.Current;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// 登录框事件.
        /// </summary>
        public delegate void LoginEvent(Object Sender);

        /// <summary>
        /// 登录框事件.
        /// </summary>
        public event LoginEvent OnLogin;

        /// <summary>
        /// 验证User.
        /// </summary>
        public delegate bool VerifyUserEvent(User user);

        /// <summary>
        /// 验证User.
        /// </summary>
        public event VerifyUserEvent OnVerifyUser;

        #endregion

        #region DPProperty

        private bool _isShowStatusBar = true;
        /// <summary>
        /// 是否显示操作界面下面的状态栏。默认为显示，此属性可以派生。
        /// </summary>
        [System.ComponentModel.Category("DataPage"), System.ComponentModel.Description("是否显示操作界面下面的状态栏")]
        public bool IsShowStatusBar
        {
            get { return _isShowStatusBar; }
            set
            {
                if (_isShowStatusBar != value)
                {
                    _isShowStatusBar = value;
                    SendPropertyChanged("IsShowStatusBar");
                }
            }
        }

        private bool _isShowLatestUserList = true;
        /// <summary>
        /// 是否显示最近登录用户。
        /// </summary>
        [System.ComponentModel.Category("DataPage"), System.ComponentModel.Description("是否显示最近登录用户")]
        public bool IsShowLatestUserList
        {
            get { return _isShowLatestUserList; }
            set
            {
                if (_isShowLatestUserList != value)
                {
                    _isShowLatestUserList = value;
                    SendPropertyChanged("IsShowLatestUserList");
                }
            }
        }

        /// <summary>
        /// The user code is written to LogInNames after a successful log-in only when both
        /// CanRememberMe and NeedRememberMe are true.
        /// </summary>
        private bool _canRememberMe = true;
        /// <summary>
        /// 是否显示 记住我 。
        /// </summary>
        [System.ComponentModel.Category("DataPage"), System.ComponentModel.Description("是否显示记住我")]
        public bool CanRememberMe
        {
            get { return _canRememberMe; }
            set
            {
                if (_canRememberMe != value)
                {
                    _canRememberMe = value;
                    SendPropertyChanged("CanRememberMe");
                }
            }
        }

        private bool _needRememberMe = true;
        /// <summary>
        /// 是否选中 记住我 。
        /// </summary>
        [System.ComponentModel.Category("DataPage"), System.ComponentModel.Description("是否选中记住我")]
        public bool NeedRememberMe
        {
            get { return _needRememberMe; }
            set
            {
                if (_needRememberMe != value)
                {
                    _needRememberMe = value;
                    SendPropertyChanged("NeedRememberMe");
                }
            }
        }

        private bool _canRegister = true;
        /// <summary>
        ///  同时更改 UserEditor.xaml 页面，设置 CanRegister 属性时。
        /// </summary>
        [System.ComponentModel.Category("DataPage"), System.ComponentModel.Description("同时更改 UserEditor.xaml 页面")]
        public bool CanRegister
        {
            get { return _canRegister; }
            set
            {
                if (_canRegister != value)
                {
                    _canRegister = value;
                    SendPropertyChanged("CanRegister");
                }
            }
        }
       
        #endregion

        /// <summary>
        /// 记录每个用户密码输入错误的次数。
        /// </summary>
        private Dictionary<string, int> _timesOfUserWrongPassword = new Dictionary<string, int>();

        /// <summary>
        /// Set by the first OnRender, so Initialize is queued once even though rendering repeats.
        /// </summary>
        private bool _isInitialized;

        #region Constructor
        /// <summary>
        /// 初始化一个新的 LoginControl 实例。
        /// </summary>
        public LoginControl()
        {
            try
            {
                InitializeComponent();
                this.Focusable = true;
                this.Focus();
            }
            catch (Exception E)
            {
                ExceptionHandler.ThrowException(E);
            }
            // The grid stays disabled until Initialize finds the database available, so nothing
            // can be entered before then.
            gridClient.IsEnabled = false;
        }
        #endregion

        #region private Method
        private delegate void InitializeEvent();
        /// <summary>
        /// Shows a wait cursor, then checks the database. If it is reachable, Initialize fills the
        /// recent-user list, enables the grid and, when User.CurrentUser is already set, puts its
        /// code in the name box and focuses the password box. If it is not reachable, it closes the
        /// connection and queues the error texts for display.
        /// </summary>
        private void Initialize()
        {       
            Mouse.OverrideCursor = Cursors.Wait;
            if (this.Dispatcher.CheckAccess())
            {
                try
                {
                    if (DB.DatabaseIsAvailable(true))
                    {
                        //获得最近用户
                        lstLatestUser.ListBox.ItemsSource = GetLoginUser();
                        gridClient.IsEnabled = true;
                        if (User.CurrentUser != null)
                        {
                            txtUserName.Text = User.CurrentUser.Code;
                            txtPassword.Focus();
                        }
                    }
                    else
                    {
                        this.DB.Connection.Close();
                        String E = DPApplication.GetAppResource("strDBErrorSolution");
                        ExceptionHandler.SetExtraInfomation(E);
                        String E1 = DPApplication.GetAppResource("strDBErr");
                        ExceptionHandler.ShowErrorMessageBox(E1);
                    }
                }
                catch (System.Exception e)
                {
                    ExceptionHandler.ThrowException(e);
                }
                ExceptionHandler.ShowErrorMessageBox();
            }
            else
            {
                // Off the dispatcher thread it waits 100 ms and posts itself back to the
                // dispatcher rather than touching controls from this thread.
                System.Threading.Thread.Sleep(100);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new InitializeEvent(Initialize));
            }
            Mouse.OverrideCursor = null;
            ExceptionHandler.ShowErrorMessageBox();
        }

        #region Override
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Initialization is deferred to the first render and posted at Normal priority, so the
            // database check runs after the control has been drawn.
            if (!_isInitialized)
            {
                _isInitialized = true;
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new InitializeEvent(Initialize));
            }
        }
        #endregion

        /// <summary>
        /// 创建Administrator登录。如果数据库中没有，则创建一个
        /// </summary>
        private User CreateAdministratorAccount()
        {
            // Returns null if an Administrator row already exists. Otherwise it inserts one at
            // Administrator level with the hashed default password and submits at once, so the row
            // is stored before log-in continues.
            if (this.AdministratorExist())
            {
                return null;
            }
            User administrator = new User();
            administrator.Code = "Administrator";
            administrator.FirstName = "Administrator";
            // Stored in the same DPMD5 string form that VerifyUser compares the typed password
            // against.
            administrator.Password = DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString("123456"));
            administrator.Level = (int)UserLevels.Administrator;
            administrator.RegisterDate = DateTime.Now;
            this.DB.Users.InsertOnSubmit(administrator);
            this.DB.SubmitChanges();
            return administrator;
        }

        /// <summary>
        /// 搜索数据库中是否存在[Code]为 “Administrator” 的记录
        /// </summary>
        private bool AdministratorExist()
        {
            // The code is matched as the query translates it, whereas btnLogin_Click compares the
            // typed name case-insensitively before calling this.
            return (from p in DB.Users
                    where p.Code == "Administrator"
                    select p).Count() > 0;
        }

        /// <summary>
        /// 获得一个列表:注册表已经保存了用户名，这里去数据库读取每个用户.
        /// </summary>
        private List<User> GetLoginUser()
        {
            // Splits LogInNames on commas and looks up each code, keeping the first matching user
            // and skipping codes with no row. For example, "A,B,X" with no X row gives users A and
            // B in that order.
            List<User> users = new List<User>();
            try
            {
                //登录用户名
                string[] strr = DPReg.GetRegValue(null, "LogInNames").ToString().Split(',');
                foreach (string name in strr)
                {
                    var u = from p in DB.Users
                            where p.Code == name
                            select p;
                    //不为0,就把用户添加到视图中。
                    if (u.Count() > 0)
                    {
                        User user = u.First<User>();
                        users.Add(user);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while reading the value or querying returns the users collected up
                // to that point, possibly none.
                return users;
            }
            return users;
        }
        /// <summary>
        /// 验证用户,这时候还没有登录成功，不能用DataPageDataContext.Current代替this.DB
        /// </summary>
        private bool VerifyUser()
        {
            // Runs the checks in order and stops at the first failure, queuing a message and
            // returning false: unknown code, wrong password, missing level or waiting for
            // approval, the context's and then the entity's ValidateUserLogon, and the
            // OnVerifyUser handler. Only when all pass does it set the current user, stamp the
            // access time, submit with a log entry and remember the name.
            String errMsg;
            //如果用户名不在里面，报错
            if (!DB.UserCodeExist(txtUserName.Text))
            {
                errMsg = DPApplication.GetAppResource("strUserNotExist");
                ExceptionHandler.ThrowException(string.Format(errMsg, txtUserName.Text),true);
                txtUserName.SelectAll();
                txtUserName.Focus();
                return false;
            }
            //密码错误
            string sql = "Select [Password] from [User] where [Code]={0}";
            // Reads the stored hash with a parameterized query; FirstOrDefault yields null when no
            // row is returned.
            string ss = this.DB.ExecuteQuery<string>(sql, this.txtUserName.Text).FirstOrDefault<string>();
            if (ss != DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString(this.txtPassword.Password)))
            {
                int i = 0;
                // i receives the count before this attempt, or 0 for a new code. Wrong tries 1, 2
                // and 3 therefore see i = 0, 1 and 2, and the status update first runs on the
                // fourth wrong password in this session. A name equal to administrator, ignoring
                // case, never has its status changed.
                if (_timesOfUserWrongPassword.TryGetValue(txtUserName.Text, out i))
                {
                    _timesOfUserWrongPassword[txtUserName.Text] += 1;
                }
                else
                {
                    _timesOfUserWrongPassword.Add(txtUserName.Text, 1);
                }
                //如果密码错误3次，则锁定此用户
                if (i >= 3 && !string.Equals(txtUserName.Text,"administrator",StringComparison.CurrentCultureIgnoreCase))
                {
                    sql = "Update [User] set Status={0} where [Code]={1}";
                    // The status is sent as the enum's integer converted to text, and the row is
                    // matched by the code exactly as typed.
                    DB.ExecuteCommand(sql, ((int)UserStatus.ThriceWrongPassword).ToString(), txtUserName.Text);
                    ExceptionHandler.ThrowException(DPApplication.GetAppResource("strThriceWrongPassword"), true);
                }
                else
                {
                    ExceptionHandler.ThrowException(DPApplication.GetAppResource("strWrongPasswordErr"), true);
                }
                // Only the password is cleared, so the user can retry with the same name.
                txtPassword.Clear();
                txtPassword.Focus();
                return false;
            }

            //是否等级不正确
            sql = "Select [Level] from [User] where [Code]={0}";
            // A null level or a level of WaitingforApproval blocks log-in with a two-line message.
            int? lq = this.DB.ExecuteQuery<int?>(sql, this.txtUserName.Text).FirstOrDefault<int?>();
            if (lq == null || lq.Value == (int)UserLevels.WaitingforApproval)
            {
                errMsg = DPApplication.GetAppResource("strCannotLoginErr");
                errMsg = errMsg + "\n" + DPApplication.GetAppResource("strWaitForApprovalErr");
                ExceptionHandler.ThrowException(errMsg, true);
                return false;
            }
            // Failure of either ValidateUserLogon check returns false without adding a message
            // here.
            if (!DB.ValidateUserLogon(this.txtUserName.Text))
            {
                return false;
            }
            User u = (from p in this.DB.Users
                      where p.Code == this.txtUserName.Text
                      select p).FirstOrDefault<User>();
            if (u == null)
            {
                return false;
            }
            if (!u.ValidateUserLogon())
            {
                return false;
            }

            try
            {
                // A subscriber can veto log-in by returning false, and this happens before
                // CurrentUser is changed.
                if (this.OnVerifyUser != null)
                {
                    if (!this.OnVerifyUser(u))
                        return false;
                }
                User.CurrentUser = u;
                u.LastAccessTime = DateTime.Now;
                //更新[User].AccessTime时间。
                this.DB.SubmitChangesAndAddLog("User Login : " + DPApplication.ApplicationType.ToString());
                if (this.CanRememberMe && this.NeedRememberMe)
                {
                    this.SaveLoginUser(u);
                }
                // A successful log-in clears the wrong-password counts for every user code, not
                // just this one.
                this._timesOfUserWrongPassword.Clear();
            }
            catch (Exception E)
            {
                // An exception here is reported, but the method still returns true, and
                // User.CurrentUser may already be set.
                ExceptionHandler.ThrowException(E);
            }
            return true;
        }

        /// <summary>
        /// 将当前用户保存到记录
        /// </summary>
        private void SaveLoginUser(User p1)
        {
            // Adds the code to LogInNames if it is not already listed. If reading the value fails,
            // s stays empty and the value is rewritten with only this code. For example, "A,B"
            // plus C becomes "A,B,C", and "A,B" plus A is left unchanged.
            string s = string.Empty;
            try
            {
                s = DPReg.GetRegValue(null, "LogInNames").ToString();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (string.IsNullOrEmpty(s))
                {
                    s = p1.Code;
                    DPReg.SetRegValue(null, "LogInNames", s);
                }
                else
                {
                    string[] strr = s.Split(',');
                    if (!strr.Contains<string>(p1.Code))
                    {
                        s = s + "," + p1.Code;
                        DPReg.SetRegValue(null, "LogInNames", s);
                    }
                }
            }
        }
        #endregion

        #region Event handle

        /// <summary>
        /// 点击控制登录事件,密码验证
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // After a failed verification the only way on is the first-run case: the name
            // administrator in any case, the password 123456, and no Administrator row. That case
            // creates the account and makes it the current user.
            if (!VerifyUser())
            {
                //初始化2012.9.15
                if (string.Equals(txtUserName.Text, "administrator", StringComparison.CurrentCultureIgnoreCase) && string.Equals(txtPassword.Password, "123456") && !AdministratorExist())
                {
                    // Discards the errors VerifyUser queued, so they are not shown for this
                    // first-run log-in.
                    ExceptionHandler.ClearAllExceptions();
                    //创建一个管理员
                    User.CurrentUser = CreateAdministratorAccount();
                }
                else
                {
                    ExceptionHandler.ShowErrorMessageBox();
                    return;
                }
            }
            // LoginAndAddRef runs for every application type, but a false result stops the flow
            // only for DataPageOperator.
            bool isSuccess = DPApplication.Current.LoginAndAddRef();
             //如果是operator 还需要别的判断
            if (DPApplicationType.DataPageOperator == DPApplication.ApplicationType)
            {
                if (!isSuccess)
                {
                    return;
                }
            }
        
            Mouse.OverrideCursor = Cursors.Wait;
            DPApplication.PlaySounds(SoundsCategory.Startup);
            //进入检测界面
            if (OnLogin != null)
            {
                // Subscribers run while the wait cursor is shown; the cursor is reset only after
                // the auto-lock manager has started.
                OnLogin(this);
            }
            
            AutoLockSystemManager.Default.Start();
            // Clears the typed password once log-in has been handed off, so it does not stay in
            // the box.
            txtPassword.Clear();
            ExceptionHandler.ShowErrorMessageBox();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// 打开注册对话框,注册成功后，重新获得用户列表，并选中此新用户。
        /// </summary>
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new RegisterDlg();
            bool? ret = DPApplication.ShowDialog(dlg);
            // Only a confirmed dialog refreshes the list. ItemsSource is set to null first so the
            // list is rebuilt from a fresh query before dlg.User is selected and scrolled into
            // view.
            if (ret == true && ret != null)
            {
                lstLatestUser.ListBox.ItemsSource = null;
                lstLatestUser.ListBox.ItemsSource = this.GetLoginUser();
                lstLatestUser.ListBox.SelectedItem = dlg.User;
                lstLatestUser.ListBox.ScrollIntoView(lstLatestUser.ListBox.SelectedItem);
            }
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// 跳转到选择的用户 2012.9.6
        /// </summary>
        private void lstLatestUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a recent user fills the name box with its code and empties the password box.
            User user = lstLatestUser.ListBox.SelectedItem as User;
            if (user != null)
            {
                this.txtUserName.Text = user.Code;
                this.txtPassword.Password = "";
            }
        }

       
        private void txtPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the Caps Lock warning if Caps Lock is already on when the password box gains
            // focus.
            if (Keyboard.IsKeyToggled(Key.Capital))
            {
                CaplLockPopup.IsOpen = true;
            }
        }

        private void txtPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            CaplLockPopup.IsOpen = false;
        }

        private void txtPassword_KeyUp(object sender, KeyEventArgs e)
        {
            // Re-checked after every key, so toggling Caps Lock while typing shows or hides the
            // warning.
            CaplLockPopup.IsOpen = Keyboard.IsKeyToggled(Key.Capital);
        }

        private void DatabaseInfomationPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }       

        /// <summary>
        /// 执行语言的切换
        /// </summary>
        private void langSelection_Changed(object sender, SelectionChangedEventArgs e)
        {
             // The handler may run before cmbLangLst is assigned, so a missing box is ignored.
             if (this.cmbLangLst == null)
             {
                 return;
             }
            //获取语言列表中选择的语言
            AppLanguage langNew = this.cmbLangLst.SelectedItem as AppLanguage;

            // Nothing happens when nothing is selected or the selected language is already
            // current.
            if (langNew == null || langNew == DPApplication.Current.CurrentLanguage)
            {
                return;
            }


             // Turns off the exit prompt, then stores the new language key. Desktop application
             // types shut down and restart. Web-reporter types exit only after the user confirms
             // the message box. Other types only keep the stored key.
             DPApplication.NeedQueryExitProduct = false;
            //写入注册表
            DPReg.SetRegValue(null, "CurrentLanguage", langNew.Key);
            if (DPApplication.ApplicationType == DPApplicationType.DataPage || DPApplication.ApplicationType == DPApplicationType.DataPageOperator || DPApplication.ApplicationType==DPApplicationType.LinearDataPage)
            {
                Application.Current.Shutdown();
                System.Windows.Forms.Application.Restart();
            }
            else if (DPApplication.ApplicationType == DPApplicationType.DataPageWebReporter || DPApplication.ApplicationType == DPApplicationType.DataPageWebReporterDesigner)
            {
                MessageBoxEx msg = new MessageBoxEx();
                msg.Title = DPApplication.GetAppResource("strExitProdCaption");
                msg.Prompt = DPApplication.GetAppResource("strExitWebreporter");
                if (!msg.ShowDialog().GetValueOrDefault())
                {
                    return;
                }
                Environment.Exit(0);
            }
         
        }

        /// <summary>
        /// Focus always reaches the password box first. When the touch keyboard is not shown, focus
        /// then moves on to the keyboard button.
        /// </summary>
        private void Keyboard_Click(object sender, RoutedEventArgs e)
        {
            if (!TouchScreenKeyboard.IsShow)
            {
                this.txtPassword.Focus();
                this.btnKeyboard.Focus();
            }
            else 
            {
                this.txtPassword.Focus();
            }

        }

        #endregion
    }
}
