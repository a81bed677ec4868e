/*
 * Code-behind for an editable grid of activity products. The constructor attaches a
 * XamGridAdministrator to the XAML grid and gives it activity-specific delegates for value
 * converters and column data types. Each column the administrator adds is then styled by
 * ColumnsAdministratorColumnAdded. When the user resizes columns, the new widths are copied onto
 * the matching column view models of whichever supported view model is the grid's DataContext. Any
 * exception in that step is swallowed, so a failed width update is dropped without a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ActivityProductView : ContentControl
    {
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public ActivityProductView()
        {
            InitializeComponent();

            // This must follow InitializeComponent, because the generated activityProductGridView
            // field is only assigned there.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(activityProductGridView, false)
            {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType
            };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // The key is lowercased, so any casing of "name" matches. A top-level "Name" column
            // gets a 210 minimum width. The same key at level 1, or any other key, gets 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            // Every column is editable and resizable but can't be sorted or summed.
            column.IsReadOnly = false;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }

        private void ActivityProductGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {
                var grid = sender as XamGrid;
                if (grid == null)
                    return;

                IEnumerable<GridColumnViewModel> gridColumns;
                // Two view model types can back this grid. If the DataContext is neither, the
                // handler returns and no widths are stored.
                var newActivityProductViewModel = grid.DataContext as ActivityProductViewModel;
                if (newActivityProductViewModel != null)
                    gridColumns = newActivityProductViewModel.GridColumns;
                else
                {
                    var actProductWithContextVM = grid.DataContext as ActivityProductWithContextViewModel;
                    if (actProductWithContextVM != null)
                        gridColumns = actProductWithContextVM.GridColumns;
                    else
                        return;
                }
                
                foreach (var movedColumn in e.Columns)
                {               
                    var viewModelColumn = gridColumns.FirstOrDefault(c => c.Key == movedColumn.Key);
                    // This return, not a continue, also skips any remaining resized columns once
                    // one has no matching view model column.
                    if (viewModelColumn == null)
                        return;

                    // If WidthResolved has no value, Value throws and the empty catch below ends
                    // the handler.
                    viewModelColumn.SetColumnWidth(movedColumn.WidthResolved.Value);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
