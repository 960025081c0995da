/*
 * Provides a WPF window for browsing and maintaining user accounts and a department hierarchy
 * through the shared DataPageDataContext. A department tree, filled one level at a time, decides
 * which users the compact list shows. Commands switch between that list and a detail list view,
 * and whichever panel is visible is where "the selected user" is read from. Changes to users,
 * departments and memberships are queued on the context and written with SubmitChanges or
 * SubmitChangesAndAddLog. User sets can be exported to and imported from XML files, each entry
 * carrying an MD5 check value; users join departments by being dragged onto a tree node, and a
 * copied user can be pasted as the template for a new account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Linq;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;
using System.IO;

namespace DBHandler
{
    public partial class AccountManager : Window, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Delegate used only to queue InitializeAllUsers onto the window's dispatcher when it is
        /// called from another thread.
        /// </summary>
        private delegate void InitializeEvent();
        /// <summary>
        /// Backing store for PropertyChanged; it is changed only through the compare-and-swap loops
        /// in the event's add and remove accessors.
        /// </summary>
        private PropertyChangedEventHandler _propertyChangedHandler;
        /// <summary>
        /// Placeholder child added under a tree node whose children are not loaded yet, so the node
        /// shows an expander. Because it is null, Department_Expanded spots an unloaded node by a
        /// single null item.
        /// </summary>
        private object dummyNode = null;
        /// <summary>
        /// Tree node currently highlighted under a drag, remembered so its background can be reset
        /// when the pointer moves to another node or the data is dropped.
        /// </summary>
        private TreeViewItem FTreeViewItemDragOver = null;

        /// <summary>
        /// Set by a left press on a user row and cleared on release or once a drag begins;
        /// usersListBox_PreviewMouseMove starts a drag only while it is true.
        /// </summary>
        private bool FPreviewMouseLeftButtonDown = false;  //左鍵按下
        /// <summary>
        /// Press position in usersListBox coordinates, compared with the current pointer position
        /// to decide when the mouse has moved far enough to start a drag.
        /// </summary>
        private Point FPreviewMouseLeftButtonDownPosition;

        /// <summary>
        /// Only AccessComboBox_SelectionChanged sets this true and Execute_Submit clears it; it
        /// enables Submit and tells OnClosing to discard unsaved user edits.
        /// </summary>
        private bool _bUserInfoModified; //用户信息是否被修改
        /// <summary>
        /// Kept until another copy replaces it or the window closes; PasteUser is enabled whenever
        /// it is non-null.
        /// </summary>
        private User _userCopied = null;  //被复制的user

        #endregion

        #region Public Members

        /// <summary>
        /// Static routed commands owned by this window type; each does nothing here until
        /// BindingCommands attaches its handlers in the constructor.
        /// </summary>
        public static RoutedUICommand CreateAccount = new RoutedUICommand("Create a new account.", "CreateAccount", typeof(AccountManager));
        public static RoutedUICommand DisplayAllUsers = new RoutedUICommand("Display all users", "DisplayAllUsers", typeof(AccountManager));
        public static RoutedUICommand ExportAllUsers = new RoutedUICommand("Export all users", "ExportAllUsers", typeof(AccountManager));
        public static RoutedUICommand ImportUsersCmd = new RoutedUICommand("Import users", "ImportUsersCmd", typeof(AccountManager));
        public static RoutedUICommand ExportUsersCmd = new RoutedUICommand("Export users", "ExportUsersCmd", typeof(AccountManager));
        /// <summary>
        /// Its routed command name is "ViewAllUsers", not the field name, so anything that looks
        /// the command up by name must use that string.
        /// </summary>
        public static RoutedUICommand ViewDepartmentUsers = new RoutedUICommand("View All Users", "ViewAllUsers", typeof(AccountManager));
        public static RoutedUICommand NewDepartment = new RoutedUICommand("New Department", "NewDepartment", typeof(AccountManager));
        public static RoutedUICommand DeleteDepartment = new RoutedUICommand("Delete Department", "DeleteDepartment", typeof(AccountManager));
        public static RoutedUICommand EditDepartment = new RoutedUICommand("Edit Department", "EditDepartment", typeof(AccountManager));
        public static RoutedUICommand GoBack = new RoutedUICommand("Go back to list view.", "GoBack", typeof(AccountManager));
        public static RoutedUICommand GoForward = new RoutedUICommand("Go to detail view.", "GoForward", typeof(AccountManager));
        public static RoutedUICommand Submit = new RoutedUICommand("Submit changes.", "Submit", typeof(AccountManager));
        public static RoutedUICommand UnlockUser = new RoutedUICommand("Unlock user", "UnlockUser", typeof(AccountManager));
        public static RoutedUICommand ViewUsers = new RoutedUICommand("View users", "ViewUsers", typeof(AccountManager));
        public static RoutedUICommand EditUser = new RoutedUICommand("Edit user", "EditUser", typeof(AccountManager));
        public static RoutedUICommand CategoryAccessControl = new RoutedUICommand("Category access control.", "CategoryAccessControl", typeof(AccountManager));
        public static RoutedUICommand DeleteUsers = new RoutedUICommand("Delete selected users", "DeleteUsers", typeof(AccountManager));
        /// <summary>
        /// Ctrl+C and Ctrl+V are registered as input gestures, so the shortcuts copy and paste a
        /// user wherever this window's command bindings are in scope.
        /// </summary>
        public static RoutedUICommand CopyUser = new RoutedUICommand("Copy.", "CopyUser", typeof(AccountManager), new InputGestureCollection { new KeyGesture(Key.C, ModifierKeys.Control, "Ctrl+C") });
        public static RoutedUICommand PasteUser = new RoutedUICommand("Paste.", "PasteUser", typeof(AccountManager), new InputGestureCollection { new KeyGesture(Key.V, ModifierKeys.Control, "Ctrl+V") });

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change, so bound UI re-reads it each time.
        /// </summary>
        public bool IsUserInfoModified
        {
            get { return _bUserInfoModified; }
            set
            {
                _bUserInfoModified = value;
                SendPropertyChanged("IsUserInfoModified");
            }
        }

        /// <summary>
        /// Read from DataPageDataContext.Current on every access instead of being stored, so each
        /// use gets whatever that property returns at that moment.
        /// </summary>
        DataPageDataContext DB { get { return DataPageDataContext.Current; } }

        #endregion

        #region Constructor

        public AccountManager()
        {
            // InitializeComponent must run first, because the initializers below touch the named
            // tree, list box and list view that it creates.
            InitializeComponent();

            //  Initialize department tree view and users list
            //
            InitializeDepartmentTree();
            // Fills both the compact list and the detail view with every user whose Code is not
            // "Administrator".
            InitializeAllUsers();

            //  Binding commands
            //
            BindingCommands();

            // Only the title depends on the current user's level; the same commands are bound in
            // both cases.
            if (User.CurrentUserHasLevel0)
            {
                Title = DPApplication.GetAppResource("strAccountManagement");
            }
            else
            {
                Title = DPApplication.GetAppResource("strAccountViewer");
            }
        }

        /// <summary>
        /// 绑定个个命令
        /// </summary>
        private void BindingCommands()
        {
            //
            //  Binding account manager commands
            //
            this.CommandBindings.Add(new CommandBinding(CreateAccount, Execute_CreateAccount));
            this.CommandBindings.Add(new CommandBinding(DisplayAllUsers, Execute_DisplayAllUsers));
            this.CommandBindings.Add(new CommandBinding(ExportAllUsers, Execute_ExportAllUsers));
            this.CommandBindings.Add(new CommandBinding(ImportUsersCmd, Execute_ImportUsersCmd));
            this.CommandBindings.Add(new CommandBinding(ViewDepartmentUsers, Execute_ViewDepartmentUsers));
            this.CommandBindings.Add(new CommandBinding(NewDepartment, Execute_NewDepartment));
            // Commands bound with a CanExecute handler are greyed out whenever that handler sets
            // CanExecute to false; commands bound without one stay enabled.
            this.CommandBindings.Add(new CommandBinding(DeleteDepartment, Execute_DeleteDepartment, this.CanExcute_DeleteDepartment));
            this.CommandBindings.Add(new CommandBinding(EditDepartment, Execute_EditDepartment, this.CanExecute_EditDepartment));
            this.CommandBindings.Add(new CommandBinding(GoBack, Execute_GoBack, this.CanExecute_GoBack));
            this.CommandBindings.Add(new CommandBinding(GoForward, Execute_GoForward, this.CanExecute_GoForward));
            this.CommandBindings.Add(new CommandBinding(Submit, Execute_Submit, this.CanExecute_Submit));
            this.CommandBindings.Add(new CommandBinding(UnlockUser, Execute_UnlockUser));
            this.CommandBindings.Add(new CommandBinding(ViewUsers, Execute_ViewUsers));
            this.CommandBindings.Add(new CommandBinding(EditUser, Execute_EditUser));
            this.CommandBindings.Add(new CommandBinding(CategoryAccessControl, Execute_CategoryAccessControl));
            this.CommandBindings.Add(new CommandBinding(DeleteUsers, Execute_DeleteUsers));
            this.CommandBindings.Add(new CommandBinding(CopyUser, Execute_CopyUser, this.CanExecute_CopyUser));
            this.CommandBindings.Add(new CommandBinding(PasteUser, Execute_PasteUser, this.CanExecute_PasteUser));
            this.CommandBindings.Add(new CommandBinding(ExportUsersCmd, Execute_ExportUsersCmd));
        }

        #endregion

        #region Commands

        /// <summary>
        /// 注册用户，创建新账户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_CreateAccount(object sender, ExecutedRoutedEventArgs e)
        {
            // RegisterDlg with no arguments is the blank registration form; the user lists are
            // reloaded only when the dialog returns true.
            RegisterDlg dlg = new RegisterDlg();
            bool? bResult = DPApplication.ShowDialog(dlg);
            if ((bResult == true) && (bResult.HasValue == true))
            {
                InitializeAllUsers();
            }

            // ShowErrorMessageBox is called after every run, whether or not the dialog was
            // accepted.
            ExceptionHandler.ShowErrorMessageBox();
        }

        /// <summary>
        /// 显示所有用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_DisplayAllUsers(object sender, ExecutedRoutedEventArgs e)
        {
            #region 常规处理

            Mouse.OverrideCursor = Cursors.Wait;
            // A new list is built instead of handing usersListBox.Items to the detail view, so the
            // detail view gets its own collection; items that are not User are dropped by the
            // as-cast.
            List<User> userList = new List<User>();

            //  Get all users
            for (int i = 0; i < usersListBox.Items.Count; i++)
            {
                User user = usersListBox.Items[i] as User;

                if (user != null)
                {
                    userList.Add(user);
                }
            }

            //  Display user information
            UserInfoListView.ItemsSource = userList;
            // Switching panels also changes where GetSelectedUser and GetSelectedUsers read from,
            // since both test lbUsers.Visibility.
            lbUsers.Visibility = Visibility.Collapsed;
            lvUsers.Visibility = Visibility.Visible;
            Mouse.OverrideCursor = null;

            ExceptionHandler.ShowErrorMessageBox();

            #endregion
        }

        /// <summary>
        /// 导出所有用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_ExportAllUsers(object sender, ExecutedRoutedEventArgs e)
        {
            #region 常规处理

            // Exports what the compact list currently shows, either all users or one department's
            // direct members, not necessarily every user in the database.
            List<User> list = usersListBox.Items.Cast<User>().ToList();
            ExportUsers(list);

            ExceptionHandler.ShowErrorMessageBox();

            #endregion
        }

        /// <summary>
        /// 导入用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_ImportUsersCmd(object sender, ExecutedRoutedEventArgs e)
        {
            #region 常规处理

            // The wait cursor is set before the try block and reset after the catch block, so it
            // is cleared on both the normal and the exception path.
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                //  Show open file dialog
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                // Only files with the .dpusers extension are offered, the same extension
                // ExportUsers suggests when saving.
                dialog.Filter = "DatapagePlus Users Files|*.dpusers";

                //  DialogResult == OK
                bool? dialogResult = dialog.ShowDialog();
                if ((dialogResult == true) && (dialogResult.HasValue == true))
                {
                    ImportUsers(dialog.FileName);

                    //  show finish message box
                    ExceptionHandler.ShowFinishOperationMessageBox("Import Users");
                }

                // Reloaded even when the dialog is cancelled, so the list also reflects the
                // current database contents.
                InitializeAllUsers();
            }
            catch (Exception ex)
            {
                //  system error
                ExceptionHandler.ThrowException(ex);
            }

            Mouse.OverrideCursor = null;

            #endregion
        }

        /// <summary>
        /// 导出用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_ExportUsersCmd(object sender, ExecutedRoutedEventArgs e)
        {
            #region 常规处理

            // The selection comes from whichever panel is visible; an empty selection makes
            // ExportUsers return before any save dialog appears.
            List<User> userList = GetSelectedUsers().ToList();
            ExportUsers(userList);

            #endregion
        }

        /// <summary>
        /// 显示选中部门下，children user以及其children departments下user的名单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_ViewDepartmentUsers(object sender, ExecutedRoutedEventArgs e)
        {
            // Example: selecting "Sales" with a child "Sales East" lists members of both; a user
            // who belongs to both appears twice, because GetAllUsers concatenates without removing
            // duplicates.
            Department department = GetSelectedDepartment();
            if (department != null)
            {
                UserInfoListView.ItemsSource = GetAllUsers(department);
                lbUsers.Visibility = Visibility.Collapsed;
                lvUsers.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 新部门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_NewDepartment(object sender, ExecutedRoutedEventArgs e)
        {
            InputDialog dlg = new InputDialog();
            dlg.Prompt = DPApplication.GetAppResource("strPleaseInputDepartmentName");

            Department department = GetSelectedDepartment();
            if (department != null)
            {
                // The suggested name appends the selected department's sub-department count, e.g.
                // "Sales" with 2 sub-departments pre-fills "Sales2". With nothing selected the
                // text starts empty and the new department becomes top-level.
                dlg.Text = department.Name + department.SubDepartmentCount;
            }
            dlg.Title = DPApplication.GetAppResource("strNewDepartment");
            dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            //  Show dialog
            bool? bResult = DPApplication.ShowDialog(dlg, false);
            if ((bResult == true) && (bResult.HasValue == true))
            {
                // NewDepartment_Return checks the name against the siblings, inserts the
                // department and adds its tree node.
                NewDepartment_Return(dlg);
            }
        }

        /// <summary>
        /// 编辑部门信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_EditDepartment(object sender, ExecutedRoutedEventArgs e)
        {
            Department department = GetSelectedDepartment();
            if (department == null)
            {
                return;
            }

            InputDialog dlg = new InputDialog();
            dlg.Title = DPApplication.GetAppResource("strEditDepartment");
            dlg.Prompt = DPApplication.GetAppResource("strPleaseInputDepartmentName");
            // The current name is pre-filled; EditDepartment_Return writes to the database only if
            // the text was changed.
            dlg.Text = department.Name;
            dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            //  show dialog
            bool? bResult = DPApplication.ShowDialog(dlg, false);
            if ((bResult == true) && (bResult.HasValue == true))
            {
                EditDepartment_Return(dlg);
            }
        }

        /// <summary>
        /// 编辑部门是否可执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExecute_EditDepartment(object sender, CanExecuteRoutedEventArgs e)
        {
            // treeView is tested for null in case CanExecute is queried before the named element
            // is assigned.
            TreeViewItem item = null;
            if (treeView != null)
            {
                item = treeView.SelectedItem as TreeViewItem;
            }

            // Enabled exactly when some tree node is selected.
            e.CanExecute = (item == null ? false : true);
            e.Handled = true;
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_DeleteDepartment(object sender, ExecutedRoutedEventArgs e)
        {
            // The tree node is captured before the confirmation so the same node can be removed
            // from the tree after the database delete.
            TreeViewItem item = treeView.SelectedItem as TreeViewItem;
            Department department = GetSelectedDepartment();

            if (department == null)
            {
                return;
            }

            //  Delete tree view item
            String strFormat = DPApplication.GetAppResource("strDeleteDepartmentNameWarning");
            String strCaption = DPApplication.GetAppResource("strDelete");
            // The resource string is a format whose {0} receives the department name.
            String strMessageBoxText = string.Format(strFormat, department.Name);
            if (MessageBoxResult.Yes != System.Windows.MessageBox.Show(strMessageBoxText, strCaption, MessageBoxButton.YesNo))
            {
                return;
            }

            //  Delete department users, it can also be done by SQL Update statements
            //
            DB.Department_Users.DeleteAllOnSubmit(department.Department_Users);

            //  Delete Department
            //
            DB.Departments.DeleteOnSubmit(department);
            DB.SubmitChanges();

            // Only the tree node is removed here; the user list and the detail view keep whatever
            // they were showing.
            TreeViewItem parentItem = item.Parent as TreeViewItem;
            if (parentItem != null)
            {
                parentItem.Items.Remove(item);
            }
            else
            {
                treeView.Items.Remove(item);
            }
        }

        /// <summary>
        /// Delete Department 执行条件，符合false, CanExcute false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExcute_DeleteDepartment(object sender, CanExecuteRoutedEventArgs e)
        {
            TreeViewItem item = null;
            if (treeView != null)
            {
                item = treeView.SelectedItem as TreeViewItem;
            }

            // Only a selected leaf can be deleted. An unexpanded node with sub-departments still
            // holds the null placeholder, so Items.Count is 1 and deletion stays disabled; a node
            // without sub-departments has a count of 0.
            e.CanExecute = (item == null || item.Items.Count != 0) ? false : true;
            e.Handled = true;
        }

        /// <summary>
        /// 返回用户的列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_GoBack(object sender, ExecutedRoutedEventArgs e)
        {
            // Returns to the compact list; the selection helpers follow the panel that is now
            // visible.
            lbUsers.Visibility = Visibility.Visible;
            lvUsers.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 返回用户列表是否可执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExecute_GoBack(object sender, CanExecuteRoutedEventArgs e)
        {
            // Back is offered only while the detail view is the visible panel.
            e.CanExecute = (lvUsers.Visibility == Visibility.Visible);
            e.Handled = true;
        }

        /// <summary>
        /// userslist不显示，显示detail信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_GoForward(object sender, ExecutedRoutedEventArgs e)
        {
            lbUsers.Visibility = Visibility.Collapsed;
            lvUsers.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 显示detail信息是否可执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExecute_GoForward(object sender, CanExecuteRoutedEventArgs e)
        {
            // Forward is offered only from the compact list, and only when the detail view has
            // rows to show.
            e.CanExecute = (lbUsers.Visibility == Visibility.Visible && UserInfoListView.Items.Count != 0);
            e.Handled = true;
        }

        /// <summary>
        /// 应用更改（就是update changes）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_Submit(object sender, ExecutedRoutedEventArgs e)
        {
            // Writes every pending change on the shared context, including values edited through
            // the detail view's bound controls.
            DB.SubmitChanges();
            IsUserInfoModified = false;
        }

        /// <summary>
        /// 判断对象是修改过
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExecute_Submit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Submit is enabled by the modified flag alone, not by checking the context for
            // pending changes.
            e.CanExecute = IsUserInfoModified;
            e.Handled = true;
        }

        /// <summary>
        /// 解锁定用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_UnlockUser(object sender, ExecutedRoutedEventArgs e)
        {
            // Expects the command to come from a Button whose DataContext is the User row, as in a
            // per-row template; any other source is ignored.
            Button button = e.OriginalSource as Button;
            if (button != null)
            {
                User user = button.DataContext as User;
                if (user != null)
                {
                    if (MessageBox.Show(DPApplication.GetAppResource("strUnlockUser"), "Warning", MessageBoxButton.YesNo)
                        == MessageBoxResult.No)
                    {
                        return;
                    }

                    // Status goes back to Normal and the access time is set to now; the change is
                    // then passed to SubmitChangesAndAddLog with a message naming the user.
                    user.StatusEx = UserStatus.Normal;
                    user.LastAccessTime = DateTime.Now;
                    DB.SubmitChangesAndAddLog(string.Format("Unlock user {0}", user.FullName));
                }
            }
        }

        /// <summary>
        /// 显示选中userslistbox的信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_ViewUsers(object sender, ExecutedRoutedEventArgs e)
        {
            // The detail view shows only the rows selected in the compact list; an empty selection
            // gives an empty view.
            UserInfoListView.ItemsSource = usersListBox.SelectedItems.Cast<User>().ToList();
            lbUsers.Visibility = Visibility.Collapsed;
            lvUsers.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 编辑User
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_EditUser(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens RegisterDlg on the existing user with false as the second argument, where
            // Execute_PasteUser passes true; the dialog result is ignored and the lists are not
            // reloaded.
            User user = GetSelectedUser();
            if (user != null)
            {
                RegisterDlg dlg = new RegisterDlg(user, false);
                DPApplication.ShowDialog(dlg);
            }
        }

        /// <summary>
        /// 分配访问权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_CategoryAccessControl(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog receives the whole selection and is not shown when nothing is selected.
            IEnumerable<User> users = GetSelectedUsers();
            if ((users != null) && (users.Count() != 0))
            {
                //  Show CategorySelectionDialog
                CategorySelectionDialog categorySelectionDialog = new CategorySelectionDialog(users);
                DPApplication.ShowDialog(categorySelectionDialog);
            }
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_DeleteUsers(object sender, ExecutedRoutedEventArgs e)
        {
            // Copied into a list first, so the same set of users is used for the database work and
            // for trimming both lists afterwards.
            List<User> selectedUsers = GetSelectedUsers().ToList();
            if (selectedUsers.Count == 0)
            {
                return;
            }

            // 如果被选部门不为None
            Department department = GetSelectedDepartment();
            // With a department selected, the users are only removed from that department; with
            // none selected they are deleted outright. Focusing AllUsersListBox clears the tree
            // selection (AllUsersListBox_GotFocus), which switches this command to outright
            // deletion.
            if (department != null)
            {
                String strFormat = DPApplication.GetAppResource("strUserRemoveWarning");
                String strCaption = DPApplication.GetAppResource("strWarning");
                MessageBoxResult messageResult = System.Windows.MessageBox.Show(strFormat, strCaption, MessageBoxButton.YesNo
                    , MessageBoxImage.Exclamation);

                if (messageResult != MessageBoxResult.Yes)
                {
                    return;
                }

                // Deletes only this department's membership rows whose user is in the selection;
                // memberships in other departments, child departments included, stay.
                DB.Department_Users.DeleteAllOnSubmit(
                    department.Department_Users.Where(p => selectedUsers.Contains(p.User))
                    );
                DB.SubmitChangesAndAddLog(string.Format("Remove user ({0}) from department ({1})",
                    string.Join(",", selectedUsers.Select(p => p.FullName)), department.Name));
            }
            else
            {
                String strFormat = DPApplication.GetAppResource("strUserDeleteWarning");
                String strCaption = DPApplication.GetAppResource("strWarning");
                MessageBoxResult messageResult = System.Windows.MessageBox.Show(strFormat, strCaption, MessageBoxButton.YesNo
                    , MessageBoxImage.Exclamation);

                if (messageResult != MessageBoxResult.Yes)
                {
                    return;
                }

                // Each user's rights, role links, department memberships and category rows are
                // queued before the user, then submitted one user at a time, so users handled
                // before a failing submit stay deleted.
                foreach (User user in selectedUsers)
                {
                    DB.User_Rights.DeleteAllOnSubmit(user.User_Rights);
                    DB.Role_Users.DeleteAllOnSubmit(user.Role_Users);
                    DB.Department_Users.DeleteAllOnSubmit(user.Department_Users);
                    DB.User_Categories.DeleteAllOnSubmit(user.User_Categories);
                    DB.Users.DeleteOnSubmit(user);
                    DB.SubmitChangesAndAddLog("Delete User : " + user.FullName);
                }
            }

            // Remove users from list
            List<User> usersListBoxItemSource = usersListBox.Items.Cast<User>().ToList();
            selectedUsers.ForEach(p => usersListBoxItemSource.Remove(p));
            usersListBox.ItemsSource = usersListBoxItemSource;

            List<User> UserInfoListViewItemSource = UserInfoListView.Items.Cast<User>().ToList();
            selectedUsers.ForEach(p => UserInfoListViewItemSource.Remove(p));
            UserInfoListView.ItemsSource = UserInfoListViewItemSource;
        }

        /// <summary>
        /// 复制user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_CopyUser(object sender, ExecutedRoutedEventArgs e)
        {
            // Holds a reference to the selected user; CanExecute_CopyUser disables the command
            // when nothing is selected.
            _userCopied = GetSelectedUser();
        }

        private void CanExecute_CopyUser(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (GetSelectedUser() != null);
            e.Handled = true;
        }

        /// <summary>
        /// 粘贴user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Execute_PasteUser(object sender, ExecutedRoutedEventArgs e)
        {
            if (_userCopied == null)
            {
                return;
            }

            try
            {
                // The copied user is passed with true so the dialog builds a new account from it;
                // on success dlg.User is the new account.
                RegisterDlg dlg = new RegisterDlg(_userCopied, true);
                bool? bResult = DPApplication.ShowDialog(dlg);
                if ((bResult == true) && (bResult.HasValue == true))
                {
                    //  Add user to the same departments as _userCopied 
                    foreach (Department_User dpUser in _userCopied.Department_Users)
                    {
                        // One new membership row per department of the source user, e.g. a source
                        // in "Sales" and "Support" gives the new account both memberships.
                        Department_User newDpUser = new Department_User();
                        newDpUser.User = dlg.User;
                        newDpUser.Department = dpUser.Department;
                        DB.Department_Users.InsertOnSubmit(newDpUser);
                    }

                    // The same context DB returns, referred to by its class name here.
                    DataPageDataContext.Current.SubmitChanges();

                    InitializeAllUsers();
                    // Rebuilding the tree collapses every expanded node and clears the tree
                    // selection.
                    InitializeDepartmentTree();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            ExceptionHandler.ShowErrorMessageBox();
        }

        private void CanExecute_PasteUser(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste stays available for as long as a copied user is held, independent of the
            // current selection.
            e.CanExecute = (_userCopied == null ? false : true);
            e.Handled = true;
        }

        #endregion

        #region Functions

        private void InitializeAllUsers()
        {
            // CheckAccess is true only on the window's dispatcher thread; callers on any other
            // thread are re-queued onto it.
            if (this.Dispatcher.CheckAccess())
            {
                try
                {
                    // The query is deferred, so each ToList below runs it separately; the two
                    // controls get distinct lists, and removing an item from one leaves the other
                    // untouched.
                    var list = from p in DB.Users
                               where p.Code != "Administrator"
                               select p;

                    usersListBox.ItemsSource = list.ToList();
                    UserInfoListView.ItemsSource = list.ToList();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.ThrowException(ex);
                }
            }
            else
            {
                // From another thread, the caller's thread sleeps 100 ms and the reload is queued
                // asynchronously, so the lists are filled later, not by the time this returns.
                Thread.Sleep(100);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new InitializeEvent(InitializeAllUsers));
            }
        }

        /// <summary>
        /// 初始化Department树 AccountManager.xaml.cs
        /// </summary>
        private void InitializeDepartmentTree()
        {
            // The wait cursor covers the tree rebuild and is cleared at the end of this method.
            Mouse.OverrideCursor = Cursors.Wait;

            // Clear Tree view items
            treeView.Items.Clear();

            //  Get top-level departments and add them to tree view
            IEnumerable<Department> departments = DB.GetTopLevelDepartments();

            // Only top-level departments get nodes here; deeper levels are created when a node is
            // first expanded, in Department_Expanded.
            foreach (Department department in departments)
            {
                TreeViewItem item = new TreeViewItem();
                item.Header = department;
                item.Tag = department;
                item.FontWeight = FontWeights.Normal;

                // A node with sub-departments gets the null placeholder, so the expander shows
                // without loading the children.
                if (department.SubDepartmentCount > 0)
                {
                    item.Items.Add(dummyNode);
                }

                // Every node, top-level or child, gets the same handler, so loading continues one
                // level per expand.
                item.Expanded += new RoutedEventHandler(Department_Expanded);
                treeView.Items.Add(item);
            }

            Mouse.OverrideCursor = null;
        }

        private void Department_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item == null)
            {
                return;
            }

            Department department = item.Tag as Department;
            // A node is loaded once: the test matches only while the single child is the
            // placeholder. Example: a department with three children shows one null item, then
            // three nodes on first expand, and later expands change nothing.
            if (department != null && item.Items.Count == 1 && item.Items[0] == dummyNode)
            {
                item.Items.Clear();
                // Children come from the entity's Departments collection, so a sub-department
                // added to that collection before the first expand also appears.
                foreach (Department children in department.Departments)
                {
                    TreeViewItem childrenItem = new TreeViewItem();
                    childrenItem.Header = children;
                    childrenItem.Tag = children;
                    childrenItem.FontWeight = FontWeights.Normal;

                    if (children.SubDepartmentCount > 0)
                    {
                        childrenItem.Items.Add(dummyNode);
                    }
                    childrenItem.Expanded += new RoutedEventHandler(Department_Expanded);
                    item.Items.Add(childrenItem);
                }
            }
        }

        /// <summary>
        /// 获取鼠标所在用户的索引
        /// </summary>
        /// <returns></returns>
        private int GetMouseOverUserIndex()
        {
            // Walks the generated row containers; a row without a generated container yields null
            // and is skipped. Returns the index of the first row under the mouse, or -1 when there
            // is none.
            for (int i = 0; i < this.usersListBox.Items.Count; i++)
            {
                DependencyObject item = this.usersListBox.ItemContainerGenerator.ContainerFromIndex(i);
                ListBoxItem listBoxItem = item as ListBoxItem;
                if (listBoxItem != null)
                {
                    if (listBoxItem.IsMouseOver == true)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// 导出用户
        /// </summary>
        private void ExportUsers(List<User> userList)
        {
            // An empty list returns at once, with no dialog, no wait cursor and no finish message.
            if (userList.Count < 1)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                //  Show save file dialog
                System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
                saveDialog.Filter = "DatapagePlus Users Files|*.dpusers";
                saveDialog.FileName = "DatapagePlus_Users.dpusers";
                System.Windows.Forms.DialogResult dialogResult = saveDialog.ShowDialog();
                //  Exit if DialogResult != OK
                if (dialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    Mouse.OverrideCursor = null;
                    return;
                }

                //  Export users to file
                ExportUsers(userList, saveDialog.FileName);
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
            }

            // The cursor is reset after the catch block, so the wait cursor is cleared on the
            // exception path as well.
            Mouse.OverrideCursor = null;

            //  prompt user
            ExceptionHandler.ShowFinishOperationMessageBox("Export Users");
        }

        /// <summary>
        /// 导出用户到以.dpusers为结尾的文件
        /// </summary>
        /// <returns></returns>
        private bool ExportUsers(List<User> userList, String fileName)
        {
            try
            {
                XDocument xDocument;
                // An existing file is parsed through LoadXDocument and reused; the root's contents
                // are wiped below, so no user from the old file survives.
                if (System.IO.File.Exists(fileName))
                    xDocument = LoadXDocument(fileName);
                else
                    xDocument = new XDocument();

                XElement xRootElement = XMLFile.RetrieveElement(xDocument, "DatapagePlus");
                // RemoveAll clears both the attributes and the child elements of the root before
                // the new header and users are written.
                xRootElement.RemoveAll();
                // Header attributes: Version 1.0, Type "Users" (ImportUsers rejects any other
                // type), and the local export time in "yyyy-MM-dd HH:mm:ss" form.
                XMLFile.WriteAttributeValue(xRootElement, "Version", 1.0);
                XMLFile.WriteAttributeValue(xRootElement, "Type", "Users");
                XMLFile.WriteAttributeValue(xRootElement, "DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                foreach (User uer in userList)
                {
                    ExportUser(uer, xRootElement);
                }

                // Save overwrites the file; a failure goes to ThrowException and the method
                // returns false.
                xDocument.Save(fileName);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }

        /// <summary>
        /// 导出单个用户的信息
        /// </summary>
        private bool ExportUser(User user, XElement parentNode)
        {
            // One User element per account, with its fields as attributes; the Password attribute
            // holds whatever user.Password holds.
            XElement xUserNode = new XElement("User");
            XMLFile.WriteAttributeValue(xUserNode, "Code", user.Code);
            XMLFile.WriteAttributeValue(xUserNode, "Password", user.Password);
            XMLFile.WriteAttributeValue(xUserNode, "FirstName", user.FirstName);
            XMLFile.WriteAttributeValue(xUserNode, "MiddleName", user.MiddleName);
            XMLFile.WriteAttributeValue(xUserNode, "LastName", user.LastName);
            XMLFile.WriteAttributeValue(xUserNode, "Level", user.LevelEx);
            XMLFile.WriteAttributeValue(xUserNode, "EMail", user.EMail);
            // The check value is MD5 over "Code_Password_Level", e.g. Code "jdoe", Password "pw"
            // and Level 3 hash the text "jdoe_pw_3". The text uses user.Level, while the Level
            // attribute is written from LevelEx.
            string md5Text = string.Format("{0}_{1}_{2}", user.Code, user.Password, user.Level);
            XMLFile.WriteAttributeValue(xUserNode, "UUID", DPMD5.ConvertByteArrayToString(DPMD5.GetMD5HashFromString(md5Text)));

            parentNode.Add(xUserNode);
            return true;
        }

        /// <summary>
        /// 导入用户，根据为.dpusers的文件
        /// </summary>
        /// <returns></returns>
        private bool ImportUsers(string fileName)
        {
            try
            {
                XDocument dp = LoadXDocument(fileName);
                XElement rootElement = XMLFile.FindElement(dp, "DatapagePlus");
                // The root must have the element name ExportUsers writes and a Type of "Users";
                // anything else throws before any user is read, so nothing is imported.
                if (rootElement == null || XMLFile.ReadAttributeValue(rootElement, "Type") != "Users")
                    throw new Exception("Wrong file format");

                List<User> accountList = new List<User>();
                foreach (XElement element in rootElement.Elements("User"))
                {
                    User newUser = new User();
                    newUser.Code = XMLFile.ReadAttributeValue(element, "Code");
                    newUser.Password = XMLFile.ReadAttributeValue(element, "Password");
                    newUser.FirstName = XMLFile.ReadAttributeValue(element, "FirstName");
                    newUser.MiddleName = XMLFile.ReadAttributeValue(element, "MiddleName");
                    newUser.LastName = XMLFile.ReadAttributeValue(element, "LastName");
                    // Level is parsed by name into UserLevels, passing
                    // UserLevels.WaitingforApproval as the fallback argument and true as the last
                    // argument.
                    newUser.LevelEx = (UserLevels)DPApplication.ParseEnum(typeof(UserLevels),
                        XMLFile.ReadAttributeValue(element, "Level"), UserLevels.WaitingforApproval, true);
                    newUser.EMail = XMLFile.ReadAttributeValue(element, "EMail");
                    // The registration date is the import time, not a value taken from the file.
                    newUser.RegisterDate = DateTime.Now;
                    //  strong check
                    string md5Text = string.Format("{0}_{1}_{2}", newUser.Code, newUser.Password, newUser.Level);
                    // Rebuilt from the imported values with newUser.Level, so it matches only if
                    // Level reflects the LevelEx just set in the same way it did on export.
                    byte[] dbMD5 = DPMD5.GetMD5HashFromString(md5Text);
                    // A single altered entry throws before anything is inserted, so the whole file
                    // is rejected, not just that user.
                    if (DPMD5.ConvertByteArrayToString(dbMD5) != XMLFile.ReadAttributeValue(element, "UUID"))
                    {
                        throw new Exception("The file has been changed illegally");
                    }

                    //检查重复的账户
                    if (DB.Users.Count(p => p.Code == newUser.Code) == 0)
                    {
                        // Codes already in the database are skipped without notice; codes repeated
                        // inside one file are each checked only against the database, not against
                        // each other.
                        accountList.Add(newUser);
                    }
                }

                //  插入到数据库
                if (accountList.Count > 0)
                {
                    // New users are inserted and submitted together, only after the whole file has
                    // been read and checked.
                    DB.Users.InsertAllOnSubmit(accountList);
                    DB.SubmitChangesAndAddLog("Import users");
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ThrowException(ex);
                return false;
            }
        }

        /// <summary>
        /// 读取XML文件(不解析DTD和外部实体)
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static XDocument LoadXDocument(String fileName)
        {
            // DTDs are prohibited, so a file that declares one throws an XmlException; with no
            // resolver, no external resource is fetched, and whitespace-only nodes are dropped.
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            settings.IgnoreWhitespace = true;

            // The using block disposes the reader, and with it the file handle, once Load has read
            // the whole document.
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fileName, settings))
            {
                return XDocument.Load(reader);
            }
        }

        /// <summary>
        /// 获取所选department
        /// </summary>
        /// <returns></returns>
        private Department GetSelectedDepartment()
        {
            // Returns null when no node is selected or the tree does not exist yet.
            if (treeView == null)
            {
                return null;
            }

            TreeViewItem item = treeView.SelectedItem as TreeViewItem;
            if (item != null)
            {
                // Tag holds the Department entity set when the node was built; Header holds the
                // same object for display.
                return item.Tag as Department;
            }

            return null;
        }

        /// <summary>
        /// 获取所选部门下所有用户，并以list形式存储
        /// </summary>
        private List<User> GetAllUsers(Department department)
        {
            if (department == null)
            {
                return null;
            }

            // Direct members come first, then each child's members are appended recursively in
            // child order, with no de-duplication; a null department yields null.
            List<User> userList = department.Department_Users.Select(p => p.User).ToList();

            // Children are read by index from 0 to SubDepartmentCount - 1 in
            // department.Departments.
            for (int i = 0; i < department.SubDepartmentCount; i++)
            {
                List<User> subUserList = GetAllUsers(department.Departments[i]);
                if (subUserList != null)
                {
                    userList.AddRange(subUserList);
                }
            }

            return userList;
        }

        /// <summary>
        /// NewDepartment后返回
        /// </summary>
        /// <param name="dlg"></param>
        private void NewDepartment_Return(InputDialog dlg)
        {
            // A false DialogResult returns at once; the command handler calls this only after the
            // dialog returned true.
            if (dlg == null || dlg.DialogResult == false)
            {
                return;
            }

            TreeViewItem selectItem = treeView.SelectedItem as TreeViewItem;
            Department departmentSelected = GetSelectedDepartment();

            //  判断所选部门的子部门名字与输入dlg.Text是否重复
            bool bExistingName = false;
            if (departmentSelected != null)
            {
                // Under a selected department, the check runs in memory over its Departments with
                // exact, case-sensitive string equality; at top level it is a LINQ to SQL query,
                // so case handling follows the database.
                IEnumerable<Department> subDepartments = departmentSelected.Departments.Where(p => p.Name == dlg.Text);
                if (subDepartments.Count() > 0)
                {
                    bExistingName = true;
                }
            }
            else
            {
                IQueryable<Department> subDepartments = DB.Departments.Where(p => p.ParentDepartment_SID == 0 && p.Name == dlg.Text);
                if (subDepartments.Count() > 0)
                {
                    bExistingName = true;
                }
            }

            //bExistingName = true表示重复
            if (bExistingName == true)
            {
                MessageBox.Show(string.Format(DPApplication.GetAppResource("strDepartNameExist"), dlg.Text));
                return;
            }

            Department department = new Department();
            department.Name = dlg.Text;
            // A parent id of 0 marks a top-level department, the same value the top-level
            // duplicate check queries.
            department.ParentDepartment_SID = 0;

            if (departmentSelected != null)
            {
                department.ParentDepartment_SID = departmentSelected.SID;
                // The department is also added to the parent's in-memory Departments collection,
                // so later expands and counts see it before any reload.
                departmentSelected.Departments.Add(department);
            }

            DB.Departments.InsertOnSubmit(department);
            DB.SubmitChanges();

            TreeViewItem item = new TreeViewItem();
            item.Header = department;
            item.Tag = department;
            item.FontWeight = FontWeights.Normal;

            if (selectItem != null)
            {
                // Expanding a node that still holds the placeholder runs Department_Expanded,
                // which already builds a node for the new department from
                // departmentSelected.Departments; the Any check on Tag then prevents a second
                // node. A node without the placeholder loads nothing, so the new node is added
                // here.
                selectItem.IsExpanded = true;
                if (!selectItem.Items.OfType<TreeViewItem>().Any(p => p.Tag == department))
                {
                    selectItem.Items.Add(item);
                }
            }
            else
            {
                // With nothing selected, the new node is appended at the top level of the tree.
                treeView.Items.Add(item);
            }
        }

        /// <summary>
        /// EditDepartmengt后返回
        /// </summary>
        /// <param name="dlg"></param>
        private void EditDepartment_Return(InputDialog dlg)
        {
            if (dlg == null || dlg.DialogResult == false)
            {
                return;
            }

            TreeViewItem item = treeView.SelectedItem as TreeViewItem;
            Department department = GetSelectedDepartment();

            // Unchanged text, or no selected department, skips the database write.
            if (department != null && dlg.Text != department.Name)
            {
                department.Name = dlg.Text;
                DB.SubmitChanges();
                // Header is cleared and then set to the same object so the displayed name is
                // regenerated; assigning the same reference alone would not change the property.
                item.Header = null;
                item.Header = department;
                item.Tag = department;
            }
        }

        /// <summary>
        /// 获取所选用户
        /// </summary>
        /// <returns></returns>
        private User GetSelectedUser()
        {
            User user = null;
            // Follows the visible panel: the compact list when lbUsers is visible, otherwise the
            // detail view.
            if (lbUsers.Visibility == Visibility.Visible)
            {
                user = usersListBox.SelectedItem as User;
            }
            else
            {
                user = UserInfoListView.SelectedItem as User;
            }

            return user;
        }

        /// <summary>
        /// 获取所有选中的用户
        /// </summary>
        /// <returns></returns>
        private IEnumerable<User> GetSelectedUsers()
        {
            // Returns a lazy cast over the control's SelectedItems, so it reflects the selection
            // at the time it is enumerated; callers that change data first copy it with ToList.
            if (lbUsers.Visibility == Visibility.Visible)
            {
                return usersListBox.SelectedItems.Cast<User>();
            }
            else
            {
                return UserInfoListView.SelectedItems.Cast<User>();
            }
        }

        /// <summary>
        /// 重复代码块
        /// </summary>
        /// <param name="department"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        private bool FindUser(Department department, User user)
        {
            IQueryable<Department_User> dus = DB.Department_Users.Where(p => p.Department_SID == department.SID && p.User_SID == user.SID);
            if (dus.Count() < 1)
            {
                return true;
            }

            IQueryable<Department> childrenDepartments = DB.Departments.Where(p => p.ParentDepartment_SID == department.SID);
            List<Department> departmentList = childrenDepartments.ToList();

            foreach (Department dp in departmentList)
            {
                if (FindUser(dp, user))
                    return true;
            }

            return false;
        }

        #endregion

        #region Event Handler

        private void AllUsersListBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //  Clear selection of department tree view
            if (treeView != null && treeView.SelectedItem != null)
            {
                // Focusing the all-users list clears the tree selection, which also makes
                // Execute_DeleteUsers delete users instead of removing them from a department.
                TreeViewItem viewItem = treeView.SelectedItem as TreeViewItem;
                viewItem.IsSelected = false;
            }
        }

        private void AllUsersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox == null)
            {
                return;
            }

            // Acts only when the selected item is itself a ListBoxItem; it then reloads all users
            // and shows the compact list.
            ListBoxItem item = listBox.SelectedItem as ListBoxItem;
            if (item == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            InitializeAllUsers();

            Mouse.OverrideCursor = null;
            e.Handled = true;
            lbUsers.Visibility = Visibility.Visible;
            lvUsers.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Focusing the tree clears AllUsersListBox's selection, and focusing that list clears the
        /// tree's, so the two selections are kept apart through focus changes.
        /// </summary>
        private void treeView_GotFocus(object sender, RoutedEventArgs e)
        {
            //  Clear selection of users list
            AllUsersListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// 选中treeview某一级部门,能该变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Target is the element under the mouse; its TemplatedParent is a ContentPresenter
            // when the press lands on a node's header content.
            if (e.MouseDevice.Target is FrameworkElement)
            {
                FrameworkElement element = e.MouseDevice.Target as FrameworkElement;
                ContentPresenter presenter = element.TemplatedParent as ContentPresenter;
                TreeViewItem item = null;

                if (presenter != null)
                {
                    // The presenter's templated parent is normally the TreeViewItem; otherwise the
                    // container is looked up from the presenter's content through the tree's own
                    // generator.
                    item = presenter.TemplatedParent as TreeViewItem;
                    if (item == null)
                    {
                        item = treeView.ItemContainerGenerator.ContainerFromItem(presenter.Content) as TreeViewItem;
                    }
                }

                if (item != null)
                {
                    // Selecting on press lets a click anywhere on a header select its node.
                    item.IsSelected = true;
                }
                else
                {
                    item = treeView.SelectedItem as TreeViewItem;
                    if (item != null)
                    {
                        // A press outside any node clears the selection; the Header reset forces
                        // the header template to render again before deselection.
                        item.Header = null;
                        item.Header = item.Tag;
                        //  KeyWord's UI will be changed when item.IsSelected = false
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 部门名切换事件，能改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The local treeView hides the field of the same name for the rest of this handler.
            TreeView treeView = sender as TreeView;
            if (treeView == null)
            {
                return;
            }

            //  find TreeViewItem
            TreeViewItem item = treeView.SelectedItem as TreeViewItem;
            if (item == null)
            {
                return;
            }

            //  Find department via tag
            Department department = item.Tag as Department;
            if (department == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            // Shows only the department's direct members from Users_Observable;
            // ViewDepartmentUsers also includes child departments.
            usersListBox.ItemsSource = department.Users_Observable.ToList();
            Mouse.OverrideCursor = null;
            e.Handled = true;
            lbUsers.Visibility = Visibility.Visible;
            lvUsers.Visibility = Visibility.Collapsed;
        }

        private void treeView_DragOver(object sender, DragEventArgs e)
        {
            TreeViewItem item = e.Source as TreeViewItem;
            // The highlight changes only when the node under the pointer changes and the data
            // carries the user-list format; the previous node's background is reset first.
            if (item != FTreeViewItemDragOver && e.Data.GetDataPresent("RentedorUserList"))
            {
                if (FTreeViewItemDragOver != null)
                {
                    FTreeViewItemDragOver.Background = Brushes.Transparent;
                }

                FTreeViewItemDragOver = item;

                if (FTreeViewItemDragOver != null)
                {
                    FTreeViewItemDragOver.Background = Brushes.Bisque;
                }
            }

            // Copy is shown while a node is highlighted and None otherwise.
            e.Effects = FTreeViewItemDragOver == null ? DragDropEffects.None : DragDropEffects.Copy;
            e.Handled = true;
        }

        //  当可拖拽用户满足条件，添加进入对应部门的users
        private void treeView_Drop(object sender, DragEventArgs e)
        {
            //  reset treeview item which will be drop
            if (FTreeViewItemDragOver != null)
            {
                FTreeViewItemDragOver.Background = Brushes.Transparent;
            }

            //  Get drop target treeview item
            FTreeViewItemDragOver = e.Source as TreeViewItem;
            // The drop target is read again from e.Source instead of reusing the last node seen in
            // DragOver.
            if (FTreeViewItemDragOver != null && e.Data.GetDataPresent("RentedorUserList"))
            {
                //  Get Department of treeview item drop
                Department department = FTreeViewItemDragOver.Tag as Department;
                // The payload is the source ListBox itself, so the users added are the ones
                // selected in it at drop time.
                ListBox allUsersList = e.Data.GetData("RentedorUserList") as ListBox;

                if (allUsersList != null && department != null)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    //  if user not exist in department, add user to department
                    for (int i = 0; i < allUsersList.SelectedItems.Count; i++)
                    {
                        User user = allUsersList.SelectedItems[i] as User;
                        // Existing memberships are skipped, and each new one is submitted on its
                        // own; e.g. dropping three users, one already a member, inserts two rows
                        // in two submits.
                        IQueryable<Department_User> dus = DB.Department_Users.Where(p =>
                            p.Department_SID == department.SID && p.User_SID == user.SID);
                        if (dus.Count() < 1)
                        {
                            Department_User du = new Department_User();
                            du.User = user;
                            du.Department = department;
                            DB.Department_Users.InsertOnSubmit(du);
                            DB.SubmitChanges();
                        }
                    }

                    // The user list is not refreshed here; new members show up the next time the
                    // department is selected.
                    Mouse.OverrideCursor = null;
                }
            }

            // Cleared so the next drag does not start with a remembered node.
            FTreeViewItemDragOver = null;
            e.Handled = true;
        }

        /// <summary>
        /// 用户列表鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void usersListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A drag is armed only when the press lands on a row, so presses on empty space do not
            // start one.
            if (GetMouseOverUserIndex() != -1)
            {
                FPreviewMouseLeftButtonDown = true;
                FPreviewMouseLeftButtonDownPosition = e.GetPosition(this.usersListBox);
            }

            // Calls the window's base handler; e.Handled is not set, so the list box still
            // processes the press normally.
            base.OnPreviewMouseLeftButtonDown(e);
        }

        private void usersListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FPreviewMouseLeftButtonDown = false;
            base.OnPreviewMouseLeftButtonUp(e);
        }

        private void usersListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (FPreviewMouseLeftButtonDown)
            {
                if (usersListBox != null)
                {
                    if (usersListBox.SelectedItems.Count > 0)
                    {
                        Point point = e.GetPosition(this.usersListBox);
                        // A drag starts after a move of more than 5 units on either axis; e.g.
                        // from (10,10), moving to (16,10) starts it, while moving to (15,14) does
                        // not.
                        if (Math.Abs(point.X - FPreviewMouseLeftButtonDownPosition.X) > 5.0
                            || Math.Abs(point.Y - FPreviewMouseLeftButtonDownPosition.Y) > 5.0)
                        {
                            // Disarmed first so move events during the drag loop cannot start a
                            // second drag.
                            FPreviewMouseLeftButtonDown = false;

                            //  Begin drag
                            DataObject data = new DataObject();
                            data.SetData("RentedorUserList", usersListBox);
                            Mouse.Capture(usersListBox);
                            // DoDragDrop blocks until the data is dropped or the drag is
                            // cancelled; capture is released afterwards.
                            DragDrop.DoDragDrop(this.usersListBox, data, DragDropEffects.All);
                            Mouse.Capture(null);
                        }
                    }
                }
            }

            base.OnPreviewMouseMove(e);
        }

        //  双击用户时，在详细列表中只显示该用户
        private void usersListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click uses the row under the mouse, not the current selection.
            int mouseOverIndex = GetMouseOverUserIndex();

            if (mouseOverIndex != -1)
            {
                User user = usersListBox.Items[mouseOverIndex] as User;
                if (user != null)
                {
                    List<User> viewUsers = new List<User>();
                    viewUsers.Add(user);

                    //  Set item source of UserInfoListView list view
                    UserInfoListView.ItemsSource = viewUsers;
                    lbUsers.Visibility = Visibility.Collapsed;
                    lvUsers.Visibility = Visibility.Visible;
                }
            }
        }

        private void AccessComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Only changes made while the drop-down is open count, so values that data binding
            // sets when rows load do not mark the user data as modified.
            if (comboBox != null && comboBox.IsDropDownOpen == true)
            {
                IsUserInfoModified = true;
            }
        }
        #endregion

        #region OnEvent

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // If edits were left unsubmitted, every non-Administrator user is reloaded from the
            // database with OverwriteCurrentValues, discarding the pending in-memory values on the
            // shared context.
            if (IsUserInfoModified == true)
            {
                var list = from p in DB.Users
                           where p.Code != "Administrator"
                           select p;

                DB.Refresh(RefreshMode.OverwriteCurrentValues, list.ToList());
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler pcehandler;
                PropertyChangedEventHandler old;
                do
                {
                    old = _propertyChangedHandler;
                    // Combine with the current list, and swap the result in only if the field
                    // still holds that same list; if another thread changed it in between, the
                    // loop retries with the new value.
                    pcehandler = (PropertyChangedEventHandler)Delegate.Combine(old, value);
                }
                while (Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _propertyChangedHandler, pcehandler, old) != old);
            }
            remove
            {
                PropertyChangedEventHandler pcehandler;
                PropertyChangedEventHandler old;
                do
                {
                    old = _propertyChangedHandler;
                    // The same retry loop for unsubscribing, using Delegate.Remove; removing a
                    // handler that was never added leaves the list as it was.
                    pcehandler = (PropertyChangedEventHandler)Delegate.Remove(old, value);
                }
                while (Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _propertyChangedHandler, pcehandler, old) != old);
            }
        }

        private void SendPropertyChanged(String propertyName)
        {
            // With no subscribers the field is null and nothing is raised.
            if (null != _propertyChangedHandler)
            {
                _propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
