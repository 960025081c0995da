using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DBHandler
{
    /// <summary>
    /// One check box of the category access tree. A box is checked when every given user may open
    /// the category. A user reaches a subcategory only through its parent, so checking a box also
    /// checks its parents, and a box's change is passed to all its subcategories.
    /// </summary>
    public class CategoryViewModel : INotifyPropertyChanged
    {
        private readonly ReadOnlyCollection<CategoryViewModel> _children;
        private readonly IEnumerable<User> _users;
        private readonly Category _category;
        private CategoryViewModel _parent;
        private bool _isSelected;

        public CategoryViewModel(IEnumerable<User> users, Category category)
        {
            _users = users;
            _category = category;
            _isSelected = users.All(u => u.CanAccessAllCategories || u.User_Categories.Any(p => p.Category == category));
            _children = new ReadOnlyCollection<CategoryViewModel>(
                (from p in category.Categories.OrderBy(p => p.Name)
                 select new CategoryViewModel(users, p) { _parent = this }).ToList());
        }

        public ReadOnlyCollection<CategoryViewModel> Children { get { return _children; } }

        public string Name { get { return _category.Name; } }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    SendPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// True when this box and every box below it are checked.
        /// </summary>
        public bool IsSelectedAll
        {
            get { return IsSelected && Children.All(p => p.IsSelectedAll); }
        }

        /// <summary>
        /// Passes the clicked box's state down to every subcategory; a checked box also checks all
        /// its parents.
        /// </summary>
        public void AdjustSelectStatus(CategoryViewModel clickedObj)
        {
            foreach (CategoryViewModel child in Children)
            {
                child.IsSelected = clickedObj.IsSelected;
                child.AdjustSelectStatus(clickedObj);
            }
            if (this == clickedObj && clickedObj.IsSelected)
            {
                for (CategoryViewModel p = _parent; p != null; p = p._parent)
                {
                    p.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Queues a User_Category row per user for this category when checked, then for the
        /// subcategories; nothing is written until the context's SubmitChanges.
        /// </summary>
        public void SubmitDB()
        {
            if (IsSelected)
            {
                DataPageDataContext DB = DataPageDataContextManager.Default.CurrentDataContext;
                foreach (User u in _users)
                {
                    User_Category ucategory = new User_Category();
                    ucategory.User = u;
                    ucategory.Category = _category;
                    DB.User_Categories.InsertOnSubmit(ucategory);
                }
            }
            foreach (CategoryViewModel c in Children)
            {
                c.SubmitDB();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
