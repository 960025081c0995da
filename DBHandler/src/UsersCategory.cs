/*
 * Wraps a Category together with an observable list of the users linked to it through
 * User_Categories, leaving out any user whose Code is "Administrator". The list is filled once, in
 * the constructor. Setting Category later raises a notification but does not rebuild Users.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DBHandler
{
    public class UsersCategory : INotifyPropertyChanged
    {
        public UsersCategory(Category category)
        {
            _category = category;
            _users.Clear();
            // The category and each link's User must be non-null, because both are dereferenced. A
            // user linked by several rows is added once per row.
            var users = category.User_Categories.Where(p => p.User.Code != "Administrator").Select(p => p.User);
            foreach (var user in users)
            {
                _users.Add(user);
            }
        }

        private ObservableCollection<User> _users = new ObservableCollection<User>();

        private Category _category;

        #region Properties

        /// <summary>
        /// Always returns the same collection instance, so bound views see later adds and removes
        /// without a property notification.
        /// </summary>
        public ObservableCollection<User> Users
        {
            get
            {
                return _users;
            }
        }

        public Category Category
        {
            get
            {
                return _category;
            }
            // Raises PropertyChanged even when the same category is assigned again.
            set
            {
                _category = value;

                SendPropertyChanged("Category");
            }
        }

        #endregion Properties

        #region Edit ObservableObject

        public event PropertyChangedEventHandler PropertyChanged;

        private void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Edit ObservableObject
    }
}
