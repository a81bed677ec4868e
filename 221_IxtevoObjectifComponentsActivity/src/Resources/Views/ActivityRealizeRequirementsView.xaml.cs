/*
 * Code-behind for a grid of realized requirements. The constructor hands the grid to an
 * XamGridAdministrator, which takes its value converter and column data-type delegates from
 * ActivityXamColumnsAdministratorExtension, and each column it adds is styled through the
 * ColumnAdded handler. When the user resizes columns, the new widths are written back into the
 * matching GridColumnViewModel of the DataContext, which may be either of two view-model types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ActivityRealizeRequirementsView
    {
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public ActivityRealizeRequirementsView()
        {
            InitializeComponent();
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(activityRealizeRequirementsGridView)
            {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType,
            };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // Only a top-level column keyed "name" (compared case-insensitively) gets a minimum
            // width of 210, so "Name" at level 0 gives 210, while the same key at level 1 or any
            // other key gives 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            column.IsReadOnly = false;
            column.IsResizable = true;
            // Editing and resizing stay on while sorting and summaries are turned off.
            column.IsSortable = false;
            column.IsSummable = false;
        }

        #region ColumnChanged
        private void ActivityRealizeRequirementsGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            // Any exception thrown while storing widths is caught and ignored, so widths already
            // stored stay stored and the remaining columns are skipped.
            try
            {
                var gridView = sender as XamGrid;
                if (gridView == null)
                    return;
                IEnumerable<GridColumnViewModel> gridColumns;
                // Only these two view-model types supply GridColumns; with any other DataContext
                // the resize is not recorded.
                if (gridView.DataContext is ActivityRealizeRequirementsViewModel)
                    gridColumns = ((ActivityRealizeRequirementsViewModel)gridView.DataContext).GridColumns;
                else if (gridView.DataContext is ActivityRealizeRequirementsWithContextViewModel)
                    gridColumns = ((ActivityRealizeRequirementsWithContextViewModel)gridView.DataContext).GridColumns;
                else
                    return;
                foreach (var column in e.Columns)
                {
                    // Grid columns and column view models are paired by Key.
                    var gridColumnViewModel = gridColumns.FirstOrDefault(c => c.Key == column.Key);
                    // The first resized column with no matching view model ends the whole loop,
                    // not just that column.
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
