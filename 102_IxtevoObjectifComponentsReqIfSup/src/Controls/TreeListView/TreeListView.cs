/*
 * A TreeView subclass that holds a GridViewColumnCollection and a column-reorder flag as
 * dependency properties, so a style or template can lay tree rows out in grid columns. The static
 * constructor registers both properties and overrides the default style key, so WPF looks for a
 * theme style keyed by TreeListView. Each instance then gets its own empty column collection.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Controls.TreeListView
{
    public class TreeListView : TreeView
    {
        static TreeListView()
        {
            // Creates the dependency properties
            AllowsColumnReorderProperty = DependencyProperty.Register("AllowsColumnReorder",
                typeof(bool), typeof(TreeListView), new UIPropertyMetadata(null));

            ColumnsProperty = DependencyProperty.Register("Columns", typeof(GridViewColumnCollection),
                typeof(TreeListView), new UIPropertyMetadata(null));

            //Overrides the default style
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(TreeListView), new FrameworkPropertyMetadata(typeof(TreeListView)));
        }

        public TreeListView()
        {
            // Without this, Columns would read as null until a caller sets it.
            Columns = new GridViewColumnCollection();
        }

        public GridViewColumnCollection Columns
        {
            get { return (GridViewColumnCollection)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public static readonly DependencyProperty AllowsColumnReorderProperty;

        public static readonly DependencyProperty ColumnsProperty;

        public bool AllowsColumnReorder
        {
            get { return (bool)GetValue(AllowsColumnReorderProperty); }
            set
            {
                SetValue(AllowsColumnReorderProperty, value);
            }
        }
    }
}
