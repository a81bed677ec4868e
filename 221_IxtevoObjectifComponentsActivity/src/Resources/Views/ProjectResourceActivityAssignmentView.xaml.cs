/*
 * Code-behind for a grid where planned working time per activity, resource and day is edited while
 * an interval of dates is paged through. Buttons shift the view model's interval by its own length
 * or reset it to the current week. A grid administrator builds the editable columns. When a cell
 * leaves edit mode with a changed value, a project plan service is asked whether the activity has
 * fixed resources. If so, a calculation mode comes from a dialog or a remembered decision. The
 * working time is then recorded through a time recording service, and user-resized column widths
 * are written back to column view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ProjectResourceActivityAssignmentView
    {
        #region Properties

        /// <summary>
        /// Service and operation names passed to ViewModelService.ExecuteOperation by both
        /// recording calls in GridCellExitingEditMode.
        /// </summary>
        protected string TimeRecordingModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.TimeRecordingService";

        protected string RecordWorkingTimeOperationId => "RecordActivityResourceWorkingTime";

        #endregion

        /// <summary>
        /// Builds the columns of projectResourceActivityAssignmentGridView, taking value converters
        /// and data types from ActivityXamColumnsAdministratorExtension.
        /// </summary>
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public ProjectResourceActivityAssignmentView()
        {
            // Subscribed before InitializeComponent, so a data context set while the XAML loads
            // also passes through the reset handler.
            DataContextChanged += ProjectResourceActivityAssignmentView_DataContextChanged;
            InitializeComponent();

            // The named grid is assigned by InitializeComponent, so the administrator can only be
            // created after that call.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(projectResourceActivityAssignmentGridView) {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType
            };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        /// <summary>
        /// Moves the interval back by its own length plus one day, so its size is kept.
        /// </summary>
        private void TimeRangeBackward(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ProjectResourceActivityAssignmentViewModel;

            if (viewModel == null)
            {
                return;
            }

            // Example: start Monday 00:00 and end Sunday 00:00 are 6 days apart; adding one day
            // gives 7, so the interval becomes the previous Monday to Sunday. The added day counts
            // the end date as part of the interval.
            var delta = viewModel.IntervalEndDate - viewModel.IntervalStartDate + TimeSpan.FromDays(1);
            viewModel.SetIntervalDates(viewModel.IntervalStartDate.Subtract(delta), viewModel.IntervalEndDate.Subtract(delta));
        }

        private void GoToCurrentWeek(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ProjectResourceActivityAssignmentViewModel;

            if (viewModel == null)
            {
                return;
            }

            DateTime startDate, endDate;
            // Today's date, without its time of day, decides the week whose first and last days
            // TimeRecordingUtil writes into the out values.
            TimeRecordingUtil.GetFirstAndLastDayOfWeek(DateTime.Now.Date, out startDate, out endDate);
            viewModel.SetIntervalDates(startDate, endDate);
        }

        /// <summary>
        /// Adds the same delta that TimeRangeBackward subtracts, so a Monday to Sunday week moves
        /// to the next one.
        /// </summary>
        private void TimeRangeForward(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ProjectResourceActivityAssignmentViewModel;

            if (viewModel == null)
            {
                return;
            }

            var delta = viewModel.IntervalEndDate - viewModel.IntervalStartDate + TimeSpan.FromDays(1);
            viewModel.SetIntervalDates(viewModel.IntervalStartDate.Add(delta), viewModel.IntervalEndDate.Add(delta));
        }

        private void ProjectResourceActivityAssignmentView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A newly attached view model starts without a remembered calculation-mode decision,
            // so the first changed cell on a fixed-resource activity shows the dialog.
            if (e.NewValue is ProjectResourceActivityAssignmentViewModel viewModel)
            {
                viewModel.RememberCalculationModeDecision = false;
            }
        }

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            // Example: key "Name" or "NAME" on level 0 gets 210; the same key on level 1, or any
            // other key, gets 40. Cells stay editable, while sorting and summing are turned off.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsReadOnly = false;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }

        private void GridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            // While the grid is hidden, the editor is left as it is and is neither finished nor
            // canceled.
            if (sender is XamGrid grid && !grid.IsVisible)
            {
                return;
            }

            // Only cells hosting a PlannedWorkingtimeEditor are handled.
            var editor = UiHelper.FindChild<PlannedWorkingtimeEditor>(e.Editor);

            if (editor == null)
            {
                return;
            }

            // Declared outside the try so the access-rights handler can refresh around it. It is
            // still null if the error comes before the cell value is read.
            ActivityResourceWorkingTimePerDayViewModel viewModel = null;

            try
            {
                if (!e.EditingCanceled)
                {
                    viewModel = e.Cell.Value as ActivityResourceWorkingTimePerDayViewModel;

                    if (viewModel == null)
                    {
                        return;
                    }

                    // The editor value is read before edit mode is finished and then compared with
                    // the view model's current value. Equal values end the handler without any
                    // service call.
                    var newValue = editor.DisplayValue;

                    editor.FinishEditMode();

                    var hasChanged = viewModel.PlannedWorkingTime != newValue;

                    if (!hasChanged)
                    {
                        return;
                    }

                    const string serviceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";
                    const string operationId = "HasActivityFixedResources";
                    var activityContext = new ActivityViewModel();
                    activityContext.Init(viewModel.ActivityId);
                    // Asks the project plan service, using an activity view model built from the
                    // cell's ActivityId, whether the activity has fixed resources. A calculation
                    // mode is needed only in that case.
                    var result = (ResultViewModel)ViewModelService.ExecuteOperation(serviceId, operationId, activityContext, activityContext);

                    if (result.BooleanResult)
                    {
                        var resourceCalculationModeViewModel = (ProjectResourceActivityAssignmentViewModel)DataContext;

                        var calculationModeDialogModel = new ActivityCalculationModeDialogModel();

                        calculationModeDialogModel.InitNew();

                        // A saved decision replaces the dialog, and its fixed-workload flag is
                        // copied into the fresh dialog model.
                        if (resourceCalculationModeViewModel.RememberCalculationModeDecision)
                        {
                            calculationModeDialogModel.IsFixedWorkload = resourceCalculationModeViewModel.CalculationModeDecisionIsFixedWorkload;
                        }
                        else
                        {
                            // On confirm, the chosen mode is stored on the view model. It is
                            // remembered for later edits only if SaveDecision is set.
                            var saveChanges = ViewModelService.ViewService.ShowDialog(calculationModeDialogModel, activityContext);

                            if (saveChanges)
                            {
                                resourceCalculationModeViewModel.CalculationModeDecisionIsFixedWorkload = calculationModeDialogModel.IsFixedWorkload;

                                if (calculationModeDialogModel.SaveDecision)
                                {
                                    resourceCalculationModeViewModel.RememberCalculationModeDecision = true;
                                }
                            }
                            else
                            {
                                // If the dialog is dismissed, the new value is put into the cell's
                                // view model and the handler ends without recording or refreshing.
                                viewModel.PlannedWorkingTime = newValue;
                                return;
                            }
                        }

                        // The dialog model is passed along with the working time view model, so
                        // the operation receives the chosen calculation mode.
                        ViewModelService.ExecuteOperation(TimeRecordingModelServiceId, RecordWorkingTimeOperationId, viewModel, new List<ViewModel> { viewModel, calculationModeDialogModel }, new List<ViewModel>());
                    }
                    else
                    {
                        // Without fixed resources, only the working time view model is passed.
                        ViewModelService.ExecuteOperation(TimeRecordingModelServiceId, RecordWorkingTimeOperationId, viewModel, new List<ActivityResourceWorkingTimePerDayViewModel> { viewModel }, new List<ViewModel>());
                    }

                    // After either recording call, the view model two levels above the day cell is
                    // refreshed.
                    ViewModelService.RefreshViewModel(viewModel.ParentViewModel.ParentViewModel);
                }
                else
                {
                    // A canceled edit is handed back to the editor without touching the view
                    // model.
                    editor.CancelEditMode();
                }
            }
            catch (InsufficientAccessRightsException exception)
            {
                // Access errors are reported and then the context is refreshed. Other exceptions
                // are only reported, without a refresh.
                ErrorProvider.Instance.AddError(exception);
                RefreshContext(viewModel);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(new GeneralError(exception, exception.Message));
            }
        }

        /// <summary>
        /// Refreshes the grandparent of the given view model and does nothing on null. Any
        /// exception from the refresh is swallowed, so only the error already reported remains.
        /// </summary>
        private void RefreshContext(ActivityResourceWorkingTimePerDayViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return;
            }

            try
            {
                ViewModelService.RefreshViewModel(contextViewModel.ParentViewModel.ParentViewModel);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Writes each resized column's resolved width to the column view model with the same key.
        /// The loop stops at the first column with no match. Any exception, such as from a null
        /// WidthResolved, is swallowed.
        /// </summary>
        private void ProjectResourceActivityAssignmentGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {
                if (!(sender is XamGrid grid))
                {
                    return;
                }

                if (!(grid.DataContext is ProjectResourceActivityAssignmentViewModel viewModel))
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
    }
}
