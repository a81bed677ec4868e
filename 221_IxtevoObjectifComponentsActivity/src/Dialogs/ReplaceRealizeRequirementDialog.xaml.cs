/*
 * Code-behind for a dialog with a requirement tree whose columns are configured through a
 * XamGridAdministrator as each column is added.
 */
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class ReplaceRealizeRequirementDialog : Window
    {
        private XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public ReplaceRealizeRequirementDialog()
        {
            InitializeComponent();
            // RequirementTree exists only after InitializeComponent, so the administrator has to
            // be built afterwards.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(RequirementTree, false);
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Keys are compared lowercased, so "Name" and "name" match; level 0 is the top level, and
        /// every other column, including all deeper-level ones, gets a minimum width of 40.
        /// </summary>
        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            if (level == 0 && column.Key.ToLower() == "name")
            {
                column.MinimumWidth = 210;
            }

            else if (level == 0 && column.Key.ToLower() == "currentstatename")
            {
                column.MinimumWidth = 150;
            }

            else
            {
                column.MinimumWidth = 40;
            }

            // Unlike the widths, the read-only rule applies to name columns at every level.
            if (column.Key.ToLower() == "name")
            {
                column.IsReadOnly = true;
            }

            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsFixable = false;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }
    }
}
