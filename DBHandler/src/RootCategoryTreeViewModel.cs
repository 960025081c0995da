/*
 * Holds the root categories of a tree as CategoryViewModel nodes that all share one list of users,
 * and turns the checkbox state into User_Category rows for those users. SubmitDB replaces every
 * row of these users. If every root is fully selected, each user gets a single row with a null
 * category; otherwise each root node queues its own rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

namespace DBHandler
{
    public class RootCategoryTreeViewModel 
    {
        private readonly ReadOnlyCollection<CategoryViewModel> _children;
        private readonly List<User> _users = new List<User>();
        DataPageDataContext DB = DataPageDataContextManager.Default.CurrentDataContext;

        public RootCategoryTreeViewModel(List<User> users, IEnumerable<Category> rootCategories)
        {
            // A null user list leaves the shared list empty.
            if (users != null) { _users.AddRange(users); }
            _children = new ReadOnlyCollection<CategoryViewModel>(
                (from p in rootCategories
                 select new CategoryViewModel(_users, p)).ToList());
        }

        /// <summary>
        /// 給View使用的方法
        /// 點選TreeView時，會自動調整左邊的CheckBox， (向兒子、爸爸代表)
        /// </summary>
        public void AdjustSelectStatus(CategoryViewModel clickedObj)
        {
            if (clickedObj != null) { clickedObj.AdjustSelectStatus(clickedObj); }
        }

        public void SubmitDB()
        {
            // These calls only queue deletions and inserts on the data context; nothing reaches
            // the database until SubmitChanges is called on it.
            DB.User_Categories.DeleteAllOnSubmit(
                DB.User_Categories.Where(p => _users.Contains(p.User))
                );

            // if所有節點都被選取
            if (Children.Where(p => p.IsSelectedAll == false).Count() == 0)
            {
                // 只存第一層節點
                foreach (User u in _users)
                {
                    // This branch is also taken when there are no root nodes, because then no
                    // child counts as unselected, so each user still gets one row with a null
                    // Category.
                    User_Category ucategory = new User_Category();
                    ucategory.User = u;
                    ucategory.Category = null;
                    DB.User_Categories.InsertOnSubmit(ucategory);
                }
                return;
            }
            // 若只選取一部分的Category
            else
            {
                // 存所有子節點
                foreach (CategoryViewModel c in Children)
                {
                    c.SubmitDB();
                }
            }
        }
        public ReadOnlyCollection<CategoryViewModel> Children { get { return _children; } }
    }
}
