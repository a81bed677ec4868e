/*
 * Code-behind for a requirements hierarchy grid. The constructor gives an XamGridAdministrator the
 * converter and column data-type delegates, plus RowExpanded as its row-expansion handler, and
 * each column it adds is styled through ColumnAdded. Expanding a contained-requirement row loads
 * its target requirement's children on demand under a wait cursor. Column resizes are written back
 * into the GridColumns of a RequirementsHierarchyActivityViewModel DataContext.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class RequirementsHierarchyActivityView
    {
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;
        public RequirementsHierarchyActivityView()
        {
            InitializeComponent();
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(requirementsHierarchyActivityGridView)
            {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType,
                RowExpansionHandlerDelegate = RowExpanded,
            };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }
        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // A top-level "name" column (case-insensitive) gets a minimum width of 210; every
            // other column, including "name" below level 0, gets 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            column.IsReadOnly = false;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }
        private static void RowExpanded(ViewModel rowViewModel)
        {
            // Rows of other types, rows with no target requirement, and targets whose lazy
            // children are already loaded are all left unchanged.
            if (rowViewModel is RequirementsHierarchyContainedRequirementViewModel viewModel &&
                viewModel.TargetRequirement != null && !viewModel.TargetRequirement.AreLazyChildrenLoaded)
            {
                // The using block disposes the wait cursor as soon as loading finishes or throws.
                using (new WaitCursor())
                    ViewModelService.LoadChildViewModels(viewModel, 1);
                
            }
        }
        #region ColumnChanged
        private void RequirementsHierarchyActivityGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            // Any exception is swallowed, so widths stored before the failure stay stored and
            // later ones are skipped.
            try
            {
                var gridView = sender as XamGrid;
                if (gridView == null)
                    return;
                var viewModel = gridView.DataContext as RequirementsHierarchyActivityViewModel;
                // Only this view-model type is recognised; any other DataContext leaves the resize
                // unrecorded.
                if (viewModel == null)
                    return;

                foreach (var column in e.Columns)
                {
                    var gridColumnViewModel = viewModel.GridColumns.FirstOrDefault(c => c.Key == column.Key);

                    // A resized column with no matching view model stops the loop, so later
                    // columns in the same event are not stored.
                    if (gridColumnViewModel == null)
                        return;
                    gridColumnViewModel.SetColumnWidth(column.WidthResolved.Value);
                }
            }
            catch (Exception)
            {
                //ignored
            }
        }
        #endregion
    }
}
