/*
 * A tool box: categories (tabs) of items, each tab an ITab with its own items and sub-categories.
 */
namespace Melmeto.Common.UI
{
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    public class Toolbox : UserControl
    {
        private readonly TabCollection categories = new TabCollection();
        private readonly ItemCollection items = new ItemCollection();

        public TabCollection Categories
        {
            get { return categories; }
        }

        public ItemCollection Items
        {
            get { return items; }
        }

        /// <summary>
        /// The items of a tab.
        /// </summary>
        public class ItemCollection : Collection<object>
        {
        }

        /// <summary>
        /// The tabs of a tool box or of a tab.
        /// </summary>
        public class TabCollection : Collection<ITab>
        {
        }
    }
}
