/*
 * Code-behind for a per-user activity time grid. Buttons move the view model's date interval back,
 * forward or to the current week, and column resizes are copied to the view model's columns. When
 * a planned-working-time cell leaves edit mode, a changed value goes to the server. If the
 * activity has fixed resources, a calculation-mode dialog or a remembered decision picks how to
 * apply it first. RecordWorkingTime then saves on a background task and, on failure, refreshes the
 * row's grandparent view model. Setting an ActivityProjectUserViewModel as DataContext clears any
 * remembered calculation-mode decision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Grids;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaXamlView;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ActivityProjectUserView : ContentControl
    {
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        /// <summary>
        /// This is the service id that RecordWorkingTime sends the save to, together with
        /// RecordWorkingTimeOperationId.
        /// </summary>
        protected string TimeRecordingModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.TimeRecordingService"; }
        }
        protected string RecordWorkingTimeOperationId
        {
            get { return "RecordActivityResourceWorkingTime"; }
        }

        private void TimeRangeBackward(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ActivityProjectUserViewModel;
            if (viewModel == null)
                return;

            // The shift is the interval length counted inclusively. A Monday-to-Sunday interval
            // gives 6 days plus 1, so 7 days. The new interval is then the previous full week,
            // ending the day before the old start.
            var timeSpan = viewModel.IntervalEndDate - viewModel.IntervalStartDate + TimeSpan.FromDays(1);
            // The wait cursor covers only the SetIntervalDates call and is disposed when it
            // returns.
            using (new WaitCursor())
            {
                viewModel.SetIntervalDates(viewModel.IntervalStartDate.Subtract(timeSpan), viewModel.IntervalEndDate.Subtract(timeSpan));
            }
        }

        private void GoToCurrentWeek(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ActivityProjectUserViewModel;
            if (viewModel == null)
                return;

            DateTime firstDay;
            DateTime lastDay;
            // Week bounds come from TimeRecordingUtil for today's date, with the time of day
            // stripped.
            TimeRecordingUtil.GetFirstAndLastDayOfWeek(DateTime.Now.Date, out firstDay, out lastDay);
            using (new WaitCursor())
            {
                viewModel.SetIntervalDates(firstDay, lastDay);
            }
        }

        private void TimeRangeForward(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as ActivityProjectUserViewModel;
            if (viewModel == null)
                return;

            // This uses the same inclusive span as TimeRangeBackward, so repeated clicks step
            // through adjacent intervals with no gap or overlap.
            var timeSpan = viewModel.IntervalEndDate - viewModel.IntervalStartDate + TimeSpan.FromDays(1);
            using (new WaitCursor())
            {
                viewModel.SetIntervalDates(viewModel.IntervalStartDate.Add(timeSpan), viewModel.IntervalEndDate.Add(timeSpan));
            }
        }

        public ActivityProjectUserView()
        {
            // The handler is subscribed before InitializeComponent, so a DataContext assigned
            // while the XAML loads also triggers the reset.
            DataContextChanged += ActivityProjectUserView_DataContextChanged;

            InitializeComponent();

            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(activityProjectUserGridView, false)
            {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType
            };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
        }

        void ActivityProjectUserView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = e.NewValue as ActivityProjectUserViewModel;
            // Each new view model starts without a remembered decision, so the first
            // fixed-resource edit shows the calculation-mode dialog.
            if (vm != null)
                vm.RememberCalculationModeDecision = false;
        }

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            var columnVm = column.ColumnViewModel;
            // A column is editable only when its view model's FullTypeName equals the
            // assembly-qualified name of ActivityWorkingTimePerDayViewModel. A null
            // ColumnViewModel yields null, which doesn't match, so that column stays read-only.
            column.IsReadOnly = typeof(ActivityWorkingTimePerDayViewModel).AssemblyQualifiedName != columnVm?.FullTypeName;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;
        }

        private void ActivityProjectUserGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            // Only cells whose editor contains a PlannedWorkingtimeEditor are handled here. For
            // any other editor the grid's normal behaviour is left alone.
            var plannedWorkingTimeEditor = UiHelper.FindChild<PlannedWorkingtimeEditor>(e.Editor);
            if (plannedWorkingTimeEditor == null)
                return;
            try
            {
                if(!e.EditingCanceled)
                {
                    // The row's view model is taken from the cell value first, then from the
                    // editor's DataContext.
                    var resourceWorkingTimePerDayViewModel = e.Cell.Value as
                        ActivityResourceWorkingTimePerDayViewModel ??
                                                             plannedWorkingTimeEditor.DataContext as
                                                             ActivityResourceWorkingTimePerDayViewModel;
                    if (resourceWorkingTimePerDayViewModel == null)
                    {
                        var errorMessage = LocalizationService.Localize(
                            "ActivityProjectUserView_Exception_SavingPlannedWorkingTimeFailed");
                        // A result starting with "@" is treated as an unresolved resource key and
                        // replaced by the fixed English message.
                        if (errorMessage.StartsWith("@"))
                            errorMessage = "An error occured while saving the new planned working time. Please reload the view.";

                        ErrorProvider.Instance.AddError(new GeneralError(errorMessage, ""));
                        return;
                    }

                    // The typed value is read from the editor before FinishEditMode closes it.
                    var newPlannedWorkingTime = plannedWorkingTimeEditor.DisplayValue;
                    plannedWorkingTimeEditor.FinishEditMode();
                    // If the value is unchanged, nothing is queried or saved.
                    if(resourceWorkingTimePerDayViewModel.PlannedWorkingTime != newPlannedWorkingTime)
                    {
                        // A fresh ActivityViewModel for the row's activity serves as both the
                        // context and the input of the HasActivityFixedResources query. Its
                        // BooleanResult decides whether a calculation mode must be chosen.
                        var activityViewModel = new ActivityViewModel();
                        activityViewModel.Init(resourceWorkingTimePerDayViewModel.ActivityId, null);

                        var plannedWorkingTimeIsFix = ((ResultViewModel)(
                                   ViewModelService.ExecuteOperation
                                       ("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService",
                                           "HasActivityFixedResources",
                                           activityViewModel,
                                           activityViewModel))).
                                                                     BooleanResult;

                        if (plannedWorkingTimeIsFix)
                        {
                            var parentViewModel = (ActivityProjectUserViewModel) DataContext;
                            var activityCalculationModeDialogModel = new ActivityCalculationModeDialogModel();
                            activityCalculationModeDialogModel.InitNew(null);

                            // When a decision was saved earlier for this view model, it is reused
                            // and no dialog is shown.
                            if (parentViewModel.RememberCalculationModeDecision)
                                activityCalculationModeDialogModel.IsFixedWorkload = parentViewModel.CalculationModeDecisionIsFixedWorkload;
                            else if (ViewModelService.ViewService.ShowDialog(
                                activityCalculationModeDialogModel, activityViewModel))
                            {
                                // The choice is stored every time the dialog is confirmed. It is
                                // reused for later edits only once SaveDecision has set
                                // RememberCalculationModeDecision.
                                parentViewModel.CalculationModeDecisionIsFixedWorkload = activityCalculationModeDialogModel.IsFixedWorkload;

                                if (activityCalculationModeDialogModel.SaveDecision)
                                    parentViewModel.RememberCalculationModeDecision = true;
                            }
                            else
                            {
                                resourceWorkingTimePerDayViewModel.PlannedWorkingTime = newPlannedWorkingTime;
                                return;
                            }

                            // The dialog model is sent with the row so the save operation receives
                            // the chosen calculation mode.
                            RecordWorkingTime(resourceWorkingTimePerDayViewModel,
                                new List<ViewModel>
                                    {
                                        resourceWorkingTimePerDayViewModel,
                                        activityCalculationModeDialogModel
                                    });

                        }
                        else
                        {
                            // Without fixed resources only the row's view model is sent, with no
                            // calculation mode.
                            RecordWorkingTime(resourceWorkingTimePerDayViewModel,
                                new List<ViewModel>
                                    {
                                        resourceWorkingTimePerDayViewModel
                                    });
                        }
                    }
                }
                else
                {
                    // A cancelled edit discards the editor's input, and nothing is sent.
                    plannedWorkingTimeEditor.CancelEditMode();
                }
            }
            catch (Exception exception)
            {
                // Failures in any step, including the synchronous fixed-resource query and the
                // dialog, are reported through ErrorProvider instead of being rethrown to the
                // grid.
                ErrorProvider.Instance.AddError(new GeneralError(exception, exception.Message));
            }
        }

        /// <summary>
        /// The save runs on a task started by TaskWrapper, so the edit handler returns before the
        /// server call finishes. The output list passed to the operation is a new empty list.
        /// </summary>
        private void RecordWorkingTime(ActivityResourceWorkingTimePerDayViewModel contextViewModel, List<ViewModel> inputViewModels)
        {
            TaskWrapper.Instance.StartNew(() => 
            {
                try
                {
                    ViewModelService.ExecuteOperation(TimeRecordingModelServiceId,
                             RecordWorkingTimeOperationId,
                             contextViewModel,
                             inputViewModels,
                             new List<ViewModel>());
                }
                catch (InsufficientAccessRightsException exception)
                {
                    // Access-rights errors are reported as they are, not wrapped in a
                    // GeneralError. In every failure case the view is then reloaded so the grid
                    // shows the stored values again.
                    ErrorProvider.Instance.AddError(exception);
                    RefreshContext(contextViewModel);
                }
                catch (Exception exception)
                {
                    ErrorProvider.Instance.AddError(new GeneralError(exception, exception.Message));
                    RefreshContext(contextViewModel);
                }
            }, CancellationToken.None);
        }

        private void RefreshContext(ActivityResourceWorkingTimePerDayViewModel contextViewModel)
        {
            try
            {
                // The refresh targets the grandparent of the row view model. Any exception,
                // including a missing parent, is ignored so error handling on the background task
                // cannot itself fail.
                ViewModelService.RefreshViewModel(contextViewModel.ParentViewModel.ParentViewModel);
            }
            catch
            {
            }
        }

        private void ActivityProjectUserGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {
                var grid = sender as XamGrid;
                if (grid == null)
                    return;

                // Unlike the product view, only ActivityProjectUserViewModel is supported here.
                // Any other DataContext leaves the widths unstored.
                var v = grid.DataContext as ActivityProjectUserViewModel;
                if (v == null) 
                    return;
                var gridColumns = v.GridColumns;

                foreach (var movedColumn in e.Columns)
                {
                    var viewModelColumn = gridColumns.FirstOrDefault(c => c.Key == movedColumn.Key);
                    // Returning here also skips the remaining resized columns after the first one
                    // without a matching view model column.
                    if (viewModelColumn == null)
                        return;

                    // A WidthResolved without a value makes Value throw, and the empty catch below
                    // ends the handler.
                    viewModelColumn.SetColumnWidth(movedColumn.WidthResolved.Value);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
