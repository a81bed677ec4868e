/*
 * Hosts a DlhSoft Gantt chart data grid for a project plan view model, including difference view
 * models that pair current activities with other versions, and turns cell edits, bar drags and
 * drawn dependency lines into calls on activity handlers. Each DataContext change builds a new
 * GanttChartItemsConverter, which supplies the grid's items, and then sets the timeline and
 * re-attaches the grid event handlers. Cell edits record column keys in EditedColumns. A later
 * cell change runs at most one workload, duration, start or end date handler, which sets
 * MustSchedule, and ending a row edit queues a save that schedules when that flag is set.
 * Expanding an item loads its child view models lazily, while expand-all, collapse-all and
 * reload-all suspend the converter's item change handling and may batch grid updates. Close clears
 * the converter, and both Close and Unloaded remove the view model from the factory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using DlhSoft.Windows.Controls;
using DlhSoft.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using Colors = System.Windows.Media.Colors;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for ProjectPlanGanttChartDiffView.xaml
    /// </summary>
    public partial class ProjectPlanGanttChartDiffView : IClosable
    {
        #region FIELDS

        /// <summary>
        /// Set from the DataContext and cleared once the view model has been removed from the
        /// factory, so a second Unloaded or Close does nothing further.
        /// </summary>
        private IProjectPlanView _projectPlanView;

        /// <summary>
        /// Owns the grid's items for the current project plan; it is replaced on every DataContext
        /// change after the old one has cleared the grid, and Close sets it to null.
        /// </summary>
        private GanttChartItemsConverter _ganttChartItemsConverter;

        /// <summary>
        /// Maps each scheduling column to the property name carried by grid column header keys, so
        /// keys recorded in EditedColumns can be matched against it.
        /// </summary>
        protected readonly IDictionary<SchedulingColumn, string> SchedulingColumnProperties = new Dictionary<SchedulingColumn, string>
        {
            { SchedulingColumn.Workload, "Workload" },
            { SchedulingColumn.WorkloadUnit, "WorkloadUnit" },
            { SchedulingColumn.Duration, "Duration" },
            { SchedulingColumn.DurationUnit, "DurationUnit" },
            { SchedulingColumn.StartDate, "StartDate" },
            { SchedulingColumn.EndDate, "EndDate" },
            { SchedulingColumn.PercentageDone, "PercentageDone" }
        };

        /// <summary>
        /// A single instance serves every view, turning a row's two color bindings into its
        /// background, with a transparent brush as DefaultBrush.
        /// </summary>
        private static readonly BrushOrSelectedColorConverter BrushConverter = new BrushOrSelectedColorConverter
        {
            DefaultBrush = new SolidColorBrush(Colors.Transparent)
        };

        #endregion
        #region PROPERTIES

        /// <summary>
        /// Key of the column that was current before the latest cell change; OnCurrentCellChanged
        /// compares it with the new column to tell when the user has just left a value/unit pair.
        /// </summary>
        protected string CurrentColumnHeader { get; set; }

        /// <summary>
        /// Keys of columns edited since the last processing step; any entry makes the next cell
        /// change look for scheduling work, and the Process methods and row commits reset it.
        /// </summary>
        protected ISet<string> EditedColumns { get; set; }

        /// <summary>
        /// Written by the last Process method from its handler's result, and read when the queued
        /// row commit runs, which then schedules as well as saving and resets it to false.
        /// </summary>
        protected bool MustSchedule { get; set; }

        /// <summary>
        /// Chooses whether scheduling property names are looked up under the row's current
        /// activity.
        /// </summary>
        protected bool IsDiffView { get; set; }

        #endregion
        #region CONSTRUCTORS

        public ProjectPlanGanttChartDiffView()
        {
            // InitializeComponent runs first so ganttChartDataGrid exists before any handler can
            // reach it.
            InitializeComponent();
            EditedColumns = new HashSet<string>();
            MustSchedule = false;
            KeyDown += OnKeyDown;
        }

        /// <summary>
        /// If PLUS or multiply key is pressed, expand all activities
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // OemPlus is the main keyboard plus key and Multiply the keypad asterisk; the call
            // keeps ignoreSelectedItem false, so only the selected item's subtree is expanded, and
            // nothing happens without a selection.
            if (e.Key == Key.OemPlus || e.Key == Key.Multiply)
            {
                LoadAndExpandAllActivities();
            }
        }

        #endregion
        #region METHODS

        /// <summary>
        ///     Gets the current project plan activities.
        /// </summary>
        /// <param name="projectPlanView">The project plan view.</param>
        /// <returns>
        ///     The current project plan activities of the supplied
        ///     <paramref name="projectPlanView" />.
        /// </returns>
        private List<ActivityViewModel> GetCurrentProjectPlanRootActivities(
            IProjectPlanView projectPlanView)
        {
            List<ActivityViewModel> currentActivities;
            // Gives the current side of each root difference, skipping roots with no current
            // activity, or the one activity of an activity-level difference; any other view gives
            // an empty list, which the caller treats as having no start date.
            switch (projectPlanView)
            {
                case ProjectPlanDifferenceViewModel projectPlanDifferenceViewModel:
                    currentActivities = projectPlanDifferenceViewModel.RootActivityDifferences
                        .Where(act => act.CurrentActivity != null)
                        .Select(act => act.CurrentActivity).ToList();
                    break;
                case ActivityProjectPlanDifferenceViewModel actProjectPlanDiffViewModel:
                    currentActivities = new List<ActivityViewModel>
                    {
                        actProjectPlanDiffViewModel.CurrentActivityProjectPlan.Activity
                    };
                    break;
                default:
                    currentActivities = new List<ActivityViewModel>();
                    break;
            }
            return currentActivities;
        }

        private void InitializeGanttChartDataGrid(
            IProjectPlanView projectPlanView,
            ObservableCollection<GanttChartItem> plainListItems,
            ReadOnlyObservableCollection<GridColumnViewModel> gridColumns,
            SchedulingPrecision schedulingPrecision)
        {
            ganttChartDataGrid.Items = plainListItems;

            /**
             * Use the same unbound column generator when generating columns below:
             * c.f. TreeQueryView.xaml.cs#InitializeGridColumns(...) 
             */
            var unboundColumnsAdministrator = new UnboundColumnsAdministrator(gridColumns, ganttChartDataGrid.Columns,
                CellEditorDataTemplateSelector.Instance, CellReadOnlyDataTemplateSelector.Instance,
                GanttCellStyleSelector.Instance, this);

            // This runs on every DataContext change, so each handler is removed before it is
            // added; without that, a second data context would make every edit fire its handler
            // twice. Removing a handler that is not attached does nothing.
            ganttChartDataGrid.CreatingDependencyLine -= OnCreatingDependencyLine;
            ganttChartDataGrid.BeginningEdit -= ganttChartDataGrid_BeginningEdit;
            ganttChartDataGrid.RowEditEnding -= OnRowEditEnding;
            ganttChartDataGrid.CellEditEnding -= OnCellEditEnding;
            ganttChartDataGrid.CurrentCellChanged -= OnCurrentCellChanged;
            ganttChartDataGrid.ItemPropertyChanged -= OnGanttChartItemPropertyChanged;
            ganttChartDataGrid.CreatingDependencyLine += OnCreatingDependencyLine;
            ganttChartDataGrid.BeginningEdit += ganttChartDataGrid_BeginningEdit;
            ganttChartDataGrid.RowEditEnding += OnRowEditEnding;
            ganttChartDataGrid.CellEditEnding += OnCellEditEnding;
            ganttChartDataGrid.CurrentCellChanged += OnCurrentCellChanged;
            ganttChartDataGrid.ItemPropertyChanged += OnGanttChartItemPropertyChanged;

            var rootCurrentActivities = GetCurrentProjectPlanRootActivities(projectPlanView);
            // With no current root activities the timeline is anchored on the present, since Min
            // would throw on an empty sequence.
            var minDate = rootCurrentActivities.Any()
                ? rootCurrentActivities.Min(a => a.StartDate)
                : DateTime.Now;

            // The page snaps to the first day of the earliest start's month, begins one month
            // earlier and ends a year after that anchor: an earliest start in the middle of month
            // M gives a page from the first of M-1 to the first of M one year on.
            var projectPlanPageStarted = new DateTime(minDate.Year, minDate.Month, 1);
            ganttChartDataGrid.TimelinePageStart = projectPlanPageStarted.AddMonths(-1);
            ganttChartDataGrid.TimelinePageFinish = projectPlanPageStarted.AddYears(1);
            // Working and visible hours both span the whole day, so no hours are treated as
            // nonworking or hidden from the chart.
            ganttChartDataGrid.WorkingDayStart = TimeOfDay.MinValue;
            ganttChartDataGrid.WorkingDayFinish = TimeOfDay.MaxValue;
            ganttChartDataGrid.VisibleDayStart = TimeOfDay.MinValue;
            ganttChartDataGrid.VisibleDayFinish = TimeOfDay.MaxValue;
            ganttChartDataGrid.UpdateScaleInterval = GetUpdateScaleInterval(schedulingPrecision);
            ganttChartDataGrid.AreMilestonesFinishTimes = true;
        }

        private void ganttChartDataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Paired with OnCellEditEnding, which sets the flag back to false when the cell edit
            // ends.
            CustomizedViewTypeKeyDownExtension.SetIsEditing(ganttChartDataGrid, true);
        }

        /// <summary>
        /// removes the view model from the factory when dettached. This will unblock
        /// locks on the process
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded can arrive after Close has already released the view model; the null check
            // then returns at once.
            if (_projectPlanView is null)
                return;

            // The view model is removed with the flag true; clearing the field afterwards makes
            // later Unloaded or Close calls no-ops.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(_projectPlanView.AsViewModel, true);
            _projectPlanView = null;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = ((ContentControl)sender).DataContext;
            // This view works only with an IProjectPlanView as its DataContext. A null DataContext
            // is ignored; anything else throws.
            if (viewModel == null)
                return;
            if (!(viewModel is IProjectPlanView projectPlanView))
                throw new NullReferenceException();

            _projectPlanView = projectPlanView;
            // The previous converter first removes its items from the grid, then a new one is
            // built for the new view and its items, columns and precision are loaded into the
            // grid.
            _ganttChartItemsConverter?.Clear(ganttChartDataGrid);
            _ganttChartItemsConverter = new GanttChartItemsConverter(projectPlanView);
            InitializeGanttChartDataGrid(_projectPlanView, _ganttChartItemsConverter.GanttChartItems, projectPlanView.GridColumns, projectPlanView.SchedulingPrecision);
        }

        protected string GetSchedulingColumnProperty(SchedulingColumn key)
        {
            // For example StartDate gives "StartDate", or "CurrentActivity.StartDate" when
            // IsDiffView is true; the result is compared with column header keys.
            return (IsDiffView ? "CurrentActivity." : "") + SchedulingColumnProperties[key];
        }

        protected TimeSpan GetUpdateScaleInterval(SchedulingPrecision schedulingPrecision)
        {
            // Day precision gives one day and tick precision one hour; any other precision leaves
            // this zero-length TimeSpan as the result.
            var scaleInterval = new TimeSpan();
            switch (schedulingPrecision)
            {
                case SchedulingPrecision.DayPrecision:
                    scaleInterval = new TimeSpan(1, 0, 0, 0);
                    break;
                case SchedulingPrecision.TickPrecision:
                    scaleInterval = new TimeSpan(0, 1, 0, 0);
                    break;
            }

            return scaleInterval;
        }

        protected void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs dataGridCellEditEndingEventArgs)
        {
            // The editing flag is cleared before anything else, so it is reset even when reading
            // the header then fails.
            CustomizedViewTypeKeyDownExtension.SetIsEditing(ganttChartDataGrid, false);


            try
            {
                // The key comes from the Tag of a ContentControl header or the Key of a
                // GridColumnViewModel header; any other header leaves it empty and nothing is
                // recorded. A null Tag makes ToString throw, which the catch reports.
                var columnHeader = string.Empty;
                if (dataGridCellEditEndingEventArgs.Column.Header is ContentControl) columnHeader =
                    ((ContentControl) dataGridCellEditEndingEventArgs.Column.Header).Tag.ToString();
                else if (dataGridCellEditEndingEventArgs.Column.Header is GridColumnViewModel) columnHeader =
                    ((GridColumnViewModel) dataGridCellEditEndingEventArgs.Column.Header).Key;

                // Being a set, it records a column edited twice only once; the keys are acted on
                // later, when OnCurrentCellChanged sees the current cell move.
                if (!string.IsNullOrWhiteSpace(columnHeader)) EditedColumns.Add(columnHeader);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        protected bool HasColumnChanged(SchedulingColumn schedulingColumn)
        {
            // True when the column's property name, built as in GetSchedulingColumnProperty, was
            // recorded by OnCellEditEnding since the last clear.
            return EditedColumns.Contains(GetSchedulingColumnProperty(schedulingColumn));
        }

        protected bool IsValueWithUnitEdited(string nextDataGridColumnHeader, SchedulingColumn value, SchedulingColumn unit)
        {
            var valueProperty = GetSchedulingColumnProperty(value);
            var unitProperty = GetSchedulingColumnProperty(unit);
            // True only when the user has just left the value/unit pair: the previous column was
            // the value or its unit and the new one is neither. Moving from Workload to
            // WorkloadUnit returns false, so both can be edited first; moving from WorkloadUnit to
            // StartDate returns true.
            return nextDataGridColumnHeader != valueProperty
                   && nextDataGridColumnHeader != unitProperty
                   && (CurrentColumnHeader == valueProperty || CurrentColumnHeader == unitProperty);
        }

        protected void OnCreatingDependencyLine(object sender, GanttChartView.CreatingDependencyLineEventArgs e)
        {
            try
            {
                // Both ends of the new line must resolve to activity view models that are valid
                // for control flow; otherwise a NullReferenceException goes to the outer catch,
                // which reports it and creates nothing.
                var activityViewModel =
                    (e.GanttChartItem?.Tag).GetValidActivityViewModelForControlFlow();
                if (activityViewModel == null)
                    throw new NullReferenceException();
                var predecessorViewModel =
                    (e.PredecessorItem?.Item?.Tag).GetValidActivityViewModelForControlFlow();
                if (predecessorViewModel == null)
                    throw new NullReferenceException();

                try
                {
                    // The inner try refreshes both view models and their loaded children only when
                    // creating the predecessor fails, then rethrows so the outer catch still
                    // reports the error; failed validation skips the refresh.
                    var predecessorCreatedHandler = new ControlFlowCreatedHandler();
                    predecessorCreatedHandler.CreatePredecessor(activityViewModel, predecessorViewModel);
                    // Once the predecessor exists, the new line is marked as a finish-to-start
                    // dependency.
                    e.PredecessorItem.DependencyType = DependencyType.FinishStart;
                }
                catch (Exception)
                {
                    ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] {predecessorViewModel, activityViewModel},
                            true);
                    throw;
                }
                
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        protected void OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Only DataTreeGridItem rows are committed, and GetEditedActivityViewModel also
            // filters out difference rows that are not editable.
            if (!(e.Row.Item is DataTreeGridItem dataTreeGridItem))
                return;

            var activityViewModel = GetEditedActivityViewModel(dataTreeGridItem);
            if (activityViewModel == null)
                return;
            // A new set replaces the edited column keys, so keys recorded during this row edit are
            // not processed by a later cell change.
            EditedColumns = new HashSet<string>();
            // The commit is queued at Background priority, so it runs after work already pending
            // on the dispatcher, and MustSchedule is read when it runs, not now. With the flag set
            // the handler saves and schedules; otherwise it only saves. The flag is reset only
            // when the call does not throw.
            Dispatcher.BeginInvoke(new DispatcherOperationCallback((param) =>

                {
                    try
                    {
                        var changedHandler = new ActivityChangedHandler();
                        if (MustSchedule)
                            changedHandler.ChangeActivityAndSchedule(activityViewModel);
                        else
                            changedHandler.ChangeActivity(activityViewModel);

                        MustSchedule = false;
                    }
                    catch (Exception ex)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                    

                    // DispatcherOperationCallback has to return a value; null is returned and the
                    // single null argument is not used.
                    return null;
                }), DispatcherPriority.Background, new object[] { null });
        }

        /// <summary>
        /// Each Process method stores whether its handler asks for scheduling and then clears
        /// EditedColumns, so pending edits are handled once and later checks in the same cell
        /// change find nothing.
        /// </summary>
        protected void ProcessEndDate(ActivityViewModel activityViewModel)
        {
            var endDateHandler = new ActivityEndDateChangedHandler();
            MustSchedule = endDateHandler.ChangeActivityEndDate(activityViewModel);
            EditedColumns.Clear();
        }

        protected void ProcessStartDate(ActivityViewModel activityViewModel)
        {
            // Same pattern as ProcessEndDate, with the start date handler.
            var startDateHandler = new ActivityStartDateChangedHandler();
            MustSchedule = startDateHandler.ChangeActivityStartDate(activityViewModel);
            EditedColumns.Clear();
        }

        protected void ProcessWorkload(ActivityViewModel activityViewModel)
        {
            // Same pattern, with the workload handler.
            var workloadHandler = new ActivityWorkloadChangedHandler();
            MustSchedule = workloadHandler.ChangeActivityWorkload(activityViewModel);
            EditedColumns.Clear();
        }

        protected void ProcessDuration(ActivityViewModel activityViewModel)
        {
            // Same pattern, with the duration handler.
            var durationHandler = new ActivityDurationChangedHandler();
            MustSchedule = durationHandler.ChangeActivityDuration(activityViewModel);
            EditedColumns.Clear();
        }

        public ActivityViewModel GetEditedActivityViewModel(DataTreeGridItem dataTreeGridItem)
        {
            // A plain activity tag is returned as it is; a difference tag gives its current
            // activity only when editable, and that activity may be null; anything else gives null
            // and the caller skips the edit.
            if (dataTreeGridItem.Tag is ActivityViewModel)
                return dataTreeGridItem.Tag as ActivityViewModel;

            if (dataTreeGridItem.Tag is ActivityDifferenceViewModel difference && difference.IsEditable)
                return difference.CurrentActivity;

            return null;
        }

        protected void OnCurrentCellChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                if (!(sender is GanttChartDataGrid grid)) return;

                var currentColumn = grid.CurrentColumn;
                if (currentColumn == null) return;

                // The new column's key is read the same way as in OnCellEditEnding.
                var columnHeader = string.Empty;
                if (currentColumn.Header is ContentControl)
                    columnHeader = ((ContentControl)currentColumn.Header).Tag.ToString();
                else if (currentColumn.Header is GridColumnViewModel)
                    columnHeader = ((GridColumnViewModel)currentColumn.Header).Key;

                // Work happens only when some column was edited since the last clear. The checks
                // run in order: leaving the workload pair, leaving the duration pair, start date,
                // end date. Leaving a pair triggers its handler whichever column was recorded, and
                // because every Process method clears EditedColumns, at most one handler runs per
                // cell change.
                if (EditedColumns.Count > 0)
                {
                    // The activity is taken from the row of the new current cell; rows that are
                    // not Gantt items or give no editable activity stop processing without
                    // updating CurrentColumnHeader.
                    var gridItem = grid.CurrentCell.Item as GanttChartItem;
                    if (gridItem == null)
                        return;

                    var activityViewModel = GetEditedActivityViewModel(gridItem);
                    if (activityViewModel == null)
                        return;

                    if (IsValueWithUnitEdited(columnHeader, SchedulingColumn.Workload, SchedulingColumn.WorkloadUnit))
                        ProcessWorkload(activityViewModel);

                    if (IsValueWithUnitEdited(columnHeader, SchedulingColumn.Duration, SchedulingColumn.DurationUnit))
                        ProcessDuration(activityViewModel);

                    if (HasColumnChanged(SchedulingColumn.StartDate))
                        ProcessStartDate(activityViewModel);

                    if (HasColumnChanged(SchedulingColumn.EndDate))
                        ProcessEndDate(activityViewModel);
                }

                // Recorded even when nothing was processed, so the next change compares against
                // this column.
                CurrentColumnHeader = columnHeader;
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        private void GanttChartDataGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e != null && e.Row != null)
            {
                var ganttChartItem = e.Row.DataContext as GanttChartItem;
                if (ganttChartItem != null)
                {
                    // Lets the converter finish setting up the item now that its row has been
                    // loaded.
                    _ganttChartItemsConverter.UpdateItemPropertiesAfterLoaded(ganttChartItem);
                }

                // The row background follows two colors of the row's tag, the custom color and the
                // stereotype color, combined by the shared BrushConverter with 0.3 as its
                // parameter; the bindings are one-way, so they update the background but never
                // write back.
                var multiBinding = new MultiBinding
                {
                    Mode = BindingMode.OneWay, Converter = BrushConverter, ConverterParameter = 0.3
                };
                multiBinding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("Tag.CustomColor"),
                    Mode = BindingMode.OneWay
                });
                multiBinding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("Tag.StereoTypeCustomColor"),
                    Mode = BindingMode.OneWay
                });
                BindingOperations.SetBinding(e.Row, Control.BackgroundProperty, multiBinding);
            }
        }

        private void OnGanttChartItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is GanttChartItem ganttChartItem)) return;

            var activityViewModel = ganttChartItem.Tag as IActivityView;
            // Expansion changes are always forwarded, even during a converter refresh; other
            // properties are written back only when the converter is not refreshing.
            if (e.PropertyName == "IsExpanded")
            {
                OnGanttChartItemExpansionChanged(ganttChartItem, activityViewModel);
            }
            else if (activityViewModel != null && !_ganttChartItemsConverter.IsRefreshing)
            {
                // Only difference rows with a current activity write bar changes back, and only
                // while the enclosing ExtendedGanttChartDataGrid reports a drag thumb role; with
                // no such chart or no role the change is ignored, and plain activity rows are
                // never written back here.
                if (activityViewModel is ActivityDifferenceViewModel difference)
                {
                    if (difference.CurrentActivity == null)
                        return;
                    var myGanttChart = UiHelper.TryFindParent<ExtendedGanttChartDataGrid>(ganttChartItem.GanttChartView);
                    if (myGanttChart?.CurrentDragTaskThumbRole == null)
                        return;

                    switch (e.PropertyName)
                    {
                        // A start change writes the new start date; when the left thumb is
                        // dragged, the bar's completion is recomputed from the stored
                        // PercentageDone so the resize does not change the recorded percentage.
                        case "Start":
                            activityViewModel.StartDate = ganttChartItem.Start;
                            if (myGanttChart.CurrentDragTaskThumbRole == DragTaskThumbRole.Left)
                            {
                                ganttChartItem.Completion =
                                    _ganttChartItemsConverter.PercentageDoneToCompletion(activityViewModel.PercentageDone);
                            }
                            break;
                        case "Finish":
                            // Mirrors the start case for the finish date and the right thumb.
                            activityViewModel.EndDate = ganttChartItem.Finish;
                            if (myGanttChart.CurrentDragTaskThumbRole == DragTaskThumbRole.Right)
                            {
                                ganttChartItem.Completion =
                                    _ganttChartItemsConverter.PercentageDoneToCompletion(activityViewModel.PercentageDone);
                            }
                            break;
                        case "Completion":
                            // PercentageDone is taken from the bar only while the completion thumb
                            // is dragged on the activity whose timing is changing. This stops a
                            // Completion change caused by a Start, Finish or move change from
                            // overwriting the stored percentage.
                            if (activityViewModel == _ganttChartItemsConverter.TimingChangingActivity
                                && myGanttChart.CurrentDragTaskThumbRole == DragTaskThumbRole.Completion)
                            {
                                activityViewModel.PercentageDone =
                                    _ganttChartItemsConverter.CompletionToPercentageDone(ganttChartItem.Completion);
                            }
                            break;
                    }
                }
            }
        }

        private void OnGanttChartItemExpansionChanged(GanttChartItem ganttChartItem,
            IActivityView activityView)
        {
            if (activityView == null)
                return;

            // The flag is mirrored for both expanding and collapsing, but children are loaded only
            // on expansion and only while the converter handles item changes, so code that turns
            // handling off can expand items without loading.
            activityView.IsExpanded = ganttChartItem.IsExpanded;
            if (_ganttChartItemsConverter.HandleItemChangedEvents && ganttChartItem.IsExpanded)
                try
                {
                    // Handling is off during the load and refresh so that the items they change
                    // are not handled again here; finally turns it back on even when loading
                    // throws.
                    _ganttChartItemsConverter.HandleItemChangedEvents = false;
                    var activityViewModel = ganttChartItem.Tag as IActivityView;
                    // Children are rebuilt only when LoadChildViewModels actually loaded
                    // something.
                    if (LoadChildViewModels(activityViewModel))
                        _ganttChartItemsConverter.RefreshGanttChartItemChildren(ganttChartItem);
                }
                catch (Exception exception)
                {
                    ErrorProvider.Instance.AddError(exception);
                }
                finally
                {
                    _ganttChartItemsConverter.HandleItemChangedEvents = true;
                }
        }

        private bool LoadChildViewModels(IActivityView activityViewModel, bool loadSubChildren = false)
        {
            // Returns false with no work when there is no view model, or when its children are
            // loaded and no deep load is asked for; a deep load always runs, even for loaded
            // children.
            if (activityViewModel == null || (activityViewModel.AreLazyChildrenLoaded && !loadSubChildren)) return false;

            using (new WaitCursor())
            {
                // A deep load passes int.MaxValue as the depth argument and a single-level load
                // passes 0; the wait cursor shows while loading and sorting.
                if (loadSubChildren)
                    ViewModelService.LoadChildViewModels(activityViewModel.AsViewModel, int.MaxValue, false);
                else
                    ViewModelService.LoadChildViewModels(activityViewModel.AsViewModel, 0, false);

                // After loading, sub elements are sorted again when the plan view supports
                // sorting.
                if (activityViewModel.ProjectPlanView is ISortableTreeGridView sortableTreeGridView)
                    TreeQueryViewModelHelper.SortSubElements(sortableTreeGridView);
            }
            // True tells the caller that the item's child rows must be rebuilt.
            return true;
        }

        #endregion

        #region ICLosable Members

        public bool IsClosed { get; set; }

        public bool CanClose()
        {
            // Closing is never refused.
            return true;
        }

        public void Close()
        {
            // Close first removes the converter's items from the grid and drops the converter.
            if (_ganttChartItemsConverter != null)
            {
                _ganttChartItemsConverter.Clear(ganttChartDataGrid);
                _ganttChartItemsConverter = null;
            }

            // The view model is released from the factory as on Unloaded.
            OnUnloaded(this, null);
        }

        #endregion

        private void ToggleExpandAll(object sender, RoutedEventArgs e)
        {
            // Roots are items with indentation 0, leaves excluded. When every root parent is
            // expanded, everything is collapsed; otherwise the whole tree is loaded and expanded
            // regardless of the selection. With no root parents, All returns true and the collapse
            // path runs.
            if (_ganttChartItemsConverter.GanttChartItems
                .Where(i => i.Indentation == 0 && !i.IsLeaf)
                .All(i => i.IsExpanded))
            {
                CollapseAllActivities();
            }
            else
            {
                LoadAndExpandAllActivities(true);
            }
        }

        private void CollapseAllActivities()
        {
            try
            {
                // Handling is suspended so collapsing does not load children through the expansion
                // handler, and finally restores it even after an error. Every expanded parent is
                // collapsed, at any depth, not only the roots.
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                foreach (var ganttChartItem
                    in _ganttChartItemsConverter.GanttChartItems.Where(i => i.IsExpanded && i.HasChildren))
                    ganttChartItem.IsExpanded = false;
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
            finally
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
            }
        }

        public void LoadAndExpandAllActivities(bool ignoreSelectedItem = false)
        {
            var useGridBeginUpdateItems = false;
            try
            {
                // While expanding, item change handling is off and the converter registers changes
                // only for modified predecessor items; finally resets both, and EndUpdateItems is
                // called only when BeginUpdateItems was.
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = true;
                // With a selection and ignoreSelectedItem false, only the selected subtree is
                // deep-loaded, expanded and rebuilt, batched only when
                // UseGridBeginUpdateItemsForExpansion says so. With ignoreSelectedItem true every
                // root is handled and batching is always used. With no selection and the flag
                // false nothing happens.
                if (ganttChartDataGrid.SelectedValue is GanttChartItem selectedGanttChartItem && !ignoreSelectedItem)
                {
                    LoadAndExpandAllChildActivities(selectedGanttChartItem);
                    if (UseGridBeginUpdateItemsForExpansion(selectedGanttChartItem))
                    {
                        ganttChartDataGrid.BeginUpdateItems();
                        useGridBeginUpdateItems = true;
                    }

                    _ganttChartItemsConverter.RefreshGanttChartItemChildren(selectedGanttChartItem);
                }
                else if (ignoreSelectedItem)
                {
                    ganttChartDataGrid.BeginUpdateItems();
                    useGridBeginUpdateItems = true;
                    // Roots are copied with ToList before the loop, so items added or removed by
                    // RefreshGanttChartItemChildren don't change which roots are visited.
                    foreach (var ganttChartItem in _ganttChartItemsConverter.GetRootGanttChartItems().ToList())
                    {
                        LoadAndExpandAllChildActivities(ganttChartItem);
                        _ganttChartItemsConverter.RefreshGanttChartItemChildren(ganttChartItem);
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
            finally
            {
                _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = false;
                if (useGridBeginUpdateItems) ganttChartDataGrid.EndUpdateItems();
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
            }
        }

        private void LoadAndExpandAllChildActivities(GanttChartItem ganttChartItem)
        {
            // Items whose tag is not an activity view are left as they are.
            if (ganttChartItem.Tag is IActivityView currentActivityViewModel)
            {
                LoadChildViewModels(currentActivityViewModel, true);
                SetExpandedForAllLoadedChildActivities(currentActivityViewModel);
            }
        }

        private void SetExpandedForAllLoadedChildActivities(IActivityView currentActivityViewModel)
        {
            // Only nodes whose children are loaded and which have at least one sub element are
            // marked expanded; the recursion stops at unloaded nodes and leaves, whose flags are
            // untouched.
            if (currentActivityViewModel.AreLazyChildrenLoaded)
                if (currentActivityViewModel.SubElements.Count > 0)
                {
                    currentActivityViewModel.IsExpanded = true;
                    foreach (var childElement in currentActivityViewModel.ChildActivities)
                        SetExpandedForAllLoadedChildActivities(childElement);
                }
        }

        private bool UseGridBeginUpdateItemsForExpansion(GanttChartItem selectedGanttChartItem)
        {
            if (selectedGanttChartItem.Tag is IActivityView activity)
            {
                var subElementsCount = GetSubElementsCount(activity);
                // Up to 10 descendants never batch, more than 30 always batch, and 11 to 30 batch
                // only when the grid already holds more than 200 items: 20 descendants with 250
                // items batch, with 150 they do not.
                if (subElementsCount <= 10) return false;
                if (subElementsCount > 30) return true;
                if (_ganttChartItemsConverter.GanttChartItems.Count > 200) return true;
            }

            return false;
        }

        private long GetSubElementsCount(IActivityView activityView)
        {
            // Counts the activity sub elements together with what WithChildren collects from their
            // own activity sub elements.
            return activityView.SubElements.OfType<IActivityView>().WithChildren(a => a.SubElements.OfType<IActivityView>()).Count();
        }

        #region LoadAll

        private void ReloadAll(object sender, RoutedEventArgs e)
        {
            LoadAllActivities();
        }

        public void LoadAllActivities()
        {
            try
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                ganttChartDataGrid.BeginUpdateItems();
                // Top-level activities are copied to a list and each is deep-loaded even if
                // already loaded; the whole chart is rebuilt once at the end inside one grid
                // update batch, and finally ends the batch and restores handling.
                foreach (var activityViewModel in _projectPlanView.SubElements.OfType<IActivityView>().ToList())
                {
                    LoadChildViewModels(activityViewModel, true);
                }
                _ganttChartItemsConverter.RefreshGanttChart();
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
            finally
            {
                ganttChartDataGrid.EndUpdateItems();
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
            }
        }

        #endregion

        #region ENUMS

        /// <summary>
        /// Values start at 1, and each member has an entry in SchedulingColumnProperties giving its
        /// column property name.
        /// </summary>
        protected enum SchedulingColumn
        {
            Workload = 1,
            WorkloadUnit = 2,
            Duration = 3,
            DurationUnit = 4,
            StartDate = 5,
            EndDate = 6,
            PercentageDone = 7
        }

        #endregion
    }
}
