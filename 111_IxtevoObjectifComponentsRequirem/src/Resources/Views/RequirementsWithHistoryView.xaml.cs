/*
 * Code-behind for the requirements-with-history grid view. A grid administrator wraps the XAML
 * grid and raises ColumnAdded for each column it adds, and this view applies fixed sizing and
 * editing settings to each such column. When the user resizes columns, the new widths are written
 * back to the matching column entries in the view model's GridColumns, matched by key.
 */
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Grids;
using Inf = Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Views
{
    public partial class RequirementsWithHistoryView : ContentControl
    {
        private XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public RequirementsWithHistoryView()
        {
            InitializeComponent();
            
            // The administrator needs the named grid, so it can only be created after
            // InitializeComponent has built the XAML content.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(RequirementsWithHistoryGridView, false);
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // Example: a level-0 column keyed "Name" or "NAME" gets a minimum width of 210, while
            // a "name" column at level 1 and every other column get 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsReadOnly = false;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }

        private void RequirementsWithHistoryGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {
                if (!(sender is XamGrid xamGrid)) return;
                if (!(xamGrid.DataContext is RequirementsWithHistoryViewModel recentRequirementsViewModel)) return;
                foreach (var column in e.Columns)
                {
                    // A resized grid column is matched to its view model column by exact key, and
                    // the first unmatched key ends the loop, so later columns in that event keep
                    // their old stored widths.
                    var resizedColumn = recentRequirementsViewModel.GridColumns.FirstOrDefault(c => c.Key == column.Key);
                    if (resizedColumn == null) return;
                    // The resolved width, not the requested one, is stored, and any exception
                    // raised here is caught by the empty handler.
                    resizedColumn.SetColumnWidth(column.WidthResolved.Value);
                }
            }
            catch (global::System.Exception)
            {
            }
        }
    }
}
