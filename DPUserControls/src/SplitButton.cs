using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Wpf.Controls
{
    /// <summary>
    /// A button whose Click does the main action and whose Items (menu items written as its
    /// children) drop down below it on a right click.
    /// </summary>
    [ContentProperty("Items")]
    public class SplitButton : Button
    {
        public SplitButton()
        {
            ContextMenu menu = new ContextMenu();
            menu.Placement = PlacementMode.Bottom;
            this.ContextMenu = menu;
        }

        public ItemCollection Items
        {
            get { return this.ContextMenu.Items; }
        }
    }
}
