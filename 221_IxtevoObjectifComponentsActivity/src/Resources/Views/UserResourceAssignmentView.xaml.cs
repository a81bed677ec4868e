/*
 * Code-behind for a read-only grid of user resource assignments over an interval of dates. Buttons
 * move the UserResourceAssignmentViewModel's interval back or forward by its own length, or reset
 * it to the current week. A grid administrator builds the columns, and each column is shaped as it
 * is added. Widths the user resizes are written back to matching column view models.
 */
using System;
using System.Linq;
using System.Windows;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for UserResourceAssignmentView.xaml
    /// </summary>
    public partial class UserResourceAssignmentView
    {
        /// <summary>
        /// Builds the columns of XamGridView, with converters and data types from
        /// ActivityXamColumnsAdministratorExtension.
        /// </summary>
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public UserResourceAssignmentView()
        {
            InitializeComponent();

            // Created after InitializeComponent, because XamGridView is assigned by that call.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(XamGridView) {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType
            };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        private void TimeRangeBackward(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as UserResourceAssignmentViewModel;

            if (viewModel == null)
            {
                return;
            }

            // Interval length plus one day: Monday 00:00 to Sunday 00:00 is 6 days apart, so both
            // ends move 7 days earlier and a full week is kept.
            var delta = viewModel.IntervalEndDate - viewModel.IntervalStartDate + TimeSpan.FromDays(1);
            viewModel.SetIntervalDates(viewModel.IntervalStartDate.Subtract(delta), viewModel.IntervalEndDate.Subtract(delta));
        }

        private void GoToCurrentWeek(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as UserResourceAssignmentViewModel;

            if (viewModel == null)
            {
                return;
            }

            DateTime startDate, endDate;
            // Date drops the time of day before the week bounds are looked up.
            TimeRecordingUtil.GetFirstAndLastDayOfWeek(DateTime.Now.Date, out startDate, out endDate);
            viewModel.SetIntervalDates(startDate, endDate);
        }

        private void TimeRangeForward(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as UserResourceAssignmentViewModel;

            if (viewModel == null)
            {
                return;
            }

            // Adds the same delta that going back subtracts, so a week advances to the next week.
            var delta = viewModel.IntervalEndDate - viewModel.IntervalStartDate + TimeSpan.FromDays(1);
            viewModel.SetIntervalDates(viewModel.IntervalStartDate.Add(delta), viewModel.IntervalEndDate.Add(delta));
        }

        #region Event handlers

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // Key "name" in any case on level 0 gets 210 and all other columns get 40. Every
            // column here is read-only.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsReadOnly = true;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }

        /// <summary>
        /// Stores each resized column's resolved width on the column view model with the same key.
        /// The loop ends at the first unmatched key, and any exception, such as from a null
        /// WidthResolved, is swallowed.
        /// </summary>
        private void XamGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {
                if (!(sender is XamGrid grid))
                {
                    return;
                }

                if (!(grid.DataContext is UserResourceAssignmentViewModel viewModel))
                {
                    return;
                }

                foreach (var column in e.Columns)
                {
                    var gridColumnViewModel = viewModel.GridColumns.FirstOrDefault(c => c.Key == column.Key);

                    if (gridColumnViewModel == null)
                    {
                        return;
                    }

                    gridColumnViewModel.SetColumnWidth(column.WidthResolved.Value);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #endregion
    }
}
