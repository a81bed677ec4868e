using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TreeListView
{
    /// <summary>
    /// Represents a single entry in a <see cref="TreeListView"/>.
    /// </summary>
    public class TreeListViewItem : TreeViewItem
    {
        /// <summary>
        /// Points the default style key to TreeListViewItem, so its look comes from a theme style
        /// for this type.
        /// </summary>
        static TreeListViewItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewItem),
                new FrameworkPropertyMetadata(typeof(TreeListViewItem)));
        }

        /// <summary>
        /// Gets the level of this node, relative to the parent <see cref="TreeListView"/> instance at the root.
        /// </summary>
        /// 
        /// <value>The level of the current node.</value>
        public int Level
        {
            get
            {
                // -1 means not yet computed. The level is computed on first read and then cached.
                if (_level == -1)
                {
                    // Root items are hosted by the TreeListView rather than a TreeListViewItem, so
                    // they get level 0, and each nesting adds one.
                    TreeListViewItem parent = ItemsControlFromItemContainer(this) as TreeListViewItem;
                    _level = (parent != null) ? parent.Level + 1 : 0;
                }
                return _level;
            }
        }

        /// <summary>
        /// Nested items also get TreeListViewItem containers, so the parent lookup in Level keeps
        /// working down the tree.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        #region Private Variables

        int _level = -1;

        #endregion // Private Variables
    }
}
