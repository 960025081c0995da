/*
 * A WPF dialog for editing category access for a set of users. It builds a root tree view model
 * from the supplied users and the top-level categories sorted by name, and binds it as the
 * DataContext. Checkbox clicks hand the bound category to the model to update selection state. OK
 * makes the model submit its changes, commits the shared data context with a log entry and closes
 * the dialog with a true result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace DBHandler
{
    /// <summary>
    /// Interaction logic for CategorySelectionDialog.xaml
    /// </summary>
    public partial class CategorySelectionDialog
    {
        readonly List<User> _users = new List<User>();
        /// <summary>
        /// Comes from the shared manager's current context, and btnOK_Click commits pending changes
        /// and writes the log entry on this same instance.
        /// </summary>
        DataPageDataContext DB = DataPageDataContextManager.Default.CurrentDataContext;
        private readonly RootCategoryTreeViewModel _rootTreeViewModel;

        public CategorySelectionDialog(IEnumerable<User> users)
        {
            InitializeComponent();
            _users.AddRange(users);
            _rootTreeViewModel = new RootCategoryTreeViewModel(_users, DB.GetTopLevelCategories().OrderBy(p => p.Name));
            DataContext = _rootTreeViewModel;
        }

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                // The as-cast yields null when the clicked box is not bound to a
                // CategoryViewModel, and that null is passed on unchanged.
                _rootTreeViewModel.AdjustSelectStatus(cb.DataContext as CategoryViewModel);
            }
        }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // SubmitDB runs before the commit so that whatever it stages is included in the single
            // submit and log entry below.
            _rootTreeViewModel.SubmitDB();
            DB.SubmitChangesAndAddLog("Making change to category access control", DBHandler.User.CurrentUser);
            DialogResult = true;
        }

        
    }
}
