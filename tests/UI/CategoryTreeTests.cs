/*
 * Checks how ticking boxes in the category tree spreads through a small tree whose nodes are built
 * as the tree root builds them. Checking a leaf checks its ancestors but not its siblings, and
 * only a category linked to the user counts as fully selected. Unchecking a middle node clears its
 * child but leaves the root checked.
 */
using System.Collections.Generic;
using DBHandler;
using Xunit;

namespace Tests.UI
{
    public class CategoryTreeTests
    {
        [Fact]
        public void ClickedBoxIsPassedDownAndCheckingReachesTheParents()
        {
            Category a = new Category { Name = "A" };
            // Children are linked only through Category1: A holds A1 and A2, and A1 holds A1x,
            // while B stands apart.
            Category a1 = new Category { Name = "A1", Category1 = a };
            Category a1x = new Category { Name = "A1x", Category1 = a1 };
            new Category { Name = "A2", Category1 = a };
            Category b = new Category { Name = "B" };
            User user = new User { Code = "op", LevelEx = UserLevels.DataCollector };
            // Only A is linked to the user, so A alone starts checked in the next assertion.
            new User_Category { User = user, Category = a };

            // The tree's root view model needs a data context, which WPF's weak events keep from
            // being made under Mono, so the nodes are made as the root makes them.
            List<User> users = new List<User> { user };
            CategoryViewModel va = new CategoryViewModel(users, a);
            CategoryViewModel va1 = va.Children[0];
            CategoryViewModel va1x = va1.Children[0];
            Assert.Equal(new[] { true, false, false, false }, new[] { va.IsSelected, va1.IsSelected, va1x.IsSelected, va.Children[1].IsSelected });

            // A is unchecked first, so the next assertion can show that checking A1x alone brings
            // A back.
            va.IsSelected = false;
            va1x.IsSelected = true;
            va1x.AdjustSelectStatus(va1x);
            Assert.True(va.IsSelected && va1.IsSelected);
            Assert.False(va.Children[1].IsSelected);

            va.IsSelected = true;
            va.AdjustSelectStatus(va);
            Assert.True(va.IsSelectedAll);
            // B has no link to the user, so it is not fully selected.
            Assert.False(new CategoryViewModel(users, b).IsSelectedAll);

            // A stays checked after this step, so unchecking spreads down the tree but not up.
            va1.IsSelected = false;
            va1.AdjustSelectStatus(va1);
            Assert.False(va1x.IsSelected);
            Assert.True(va.IsSelected);
        }
    }
}
