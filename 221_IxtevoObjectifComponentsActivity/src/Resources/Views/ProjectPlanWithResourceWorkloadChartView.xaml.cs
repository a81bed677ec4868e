using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using DlhSoft.Windows.Controls;
using Infragistics.Controls.Charts;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    ///     Interaktionslogik für ProjectPlanWithResourceWorkloadChartView.xaml
    /// </summary>
    /// TM 5100 - Document facade
    public partial class ProjectPlanWithResourceWorkloadChartView : ContentControl, IClosable
    {
        #region Private Fields

        private readonly XamDataChart _workloadChart;
        private readonly ExtendedGanttChartDataGrid _ganttChart;
        private ProjectPlanViewHandler _ganttChartViewHandler;
        private GanttChartItemsConverter _ganttChartItemsConverter;
        private bool _initialLoadingChart = false;

        #endregion Private Fields

        #region Public Events

        public event RoutedEventHandler RefreshChart
        {
            add => AddHandler(RefreshChartEvent, value);
            remove => RemoveHandler(RefreshChartEvent, value);
        }

        public ObservedPropertyChangedEventArgs RefreshEvent =>
            new ObservedPropertyChangedEventArgs(RefreshChartEvent, string.Empty);

        #endregion Public Events

        #region Public Constructors

        public ProjectPlanWithResourceWorkloadChartView()
        {
            InitializeComponent();
            _workloadChart = WorkloadChart;
            _ganttChart = ganttChartDataGrid;
            Loaded += ProjectPlanWithResourceWorkloadChartView_Loaded;
            RefreshChart += OnRefreshChart;
            _ganttChart.KeyDown += OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.OemPlus:
                case Key.Multiply:
                    // TM 5375 - Expand/collapse all nodes by keystroke in gantt chart
                    _ganttChartViewHandler.LoadAndExpandAllActivities(false);
                    break;
            }
        }
        #endregion Public Constructors

        #region Private Methods

        private void ProjectPlanWithResourceWorkloadChartView_Loaded(object sender, RoutedEventArgs e)
        {
            ExecuteRefreshChartContent();
            SynchronizeChartView(this);
            SetShowCriticalPathOnDemand();
        }

        private void SetShowCriticalPathOnDemand()
        {
            if (!(DataContext is ProjectPlanWithWorkloadChartViewModel projectPlanViewModel))
            {
                return;
            }

            // Copies the stored critical-path setting to the on-demand flag once the view is
            // loaded.
            projectPlanViewModel.ShowCriticalPathOnDemand = projectPlanViewModel.ShowCriticalPath;
        }

        /// <summary>
        /// Handles the RefreshChart routed event. The event args must be
        /// ObservedPropertyChangedEventArgs, because the dispatched action casts them without a
        /// check.
        /// </summary>
        public void OnRefreshChart(object sender, RoutedEventArgs e)
        {
            if (!(sender is ProjectPlanWithResourceWorkloadChartView projectPlan))
            {
                return;
            }

            // Only run this command once for each user action
            // TM 5535 - No button region in chart when doing zoom (row -grid Modification)
            if (RefreshChartCommand.IsWorking)
            {
                return;
            }

            var refreshDispatchAction = new Action(() =>
            {
                // TM 5535 - No button region in chart when doing zoom (row -grid Modification)
                // Refresh chart if needed
                if (new[] { "SelectedTimeRangeStart", "SelectedTimeRangeEnd", "CurrentMinorScaleType", "ZoomOperationRunning" }.Contains(((ObservedPropertyChangedEventArgs)e).ChangedProperty) ||
                    projectPlan.WorkloadChart.DataContext == null ||
                    !(projectPlan.WorkloadChart.DataContext is ProjectResourceWorkloadChartViewModel))
                {
                    // Only refresh if the zoom operation is completed
                    if (!projectPlan.ganttChartDataGrid.ZoomOperationRunning)
                    {
                        ExecuteRefreshChartContent();
                    }
                }
                SynchronizeChartView(projectPlan);
            });

            // Only wait if project is loading
            if (ApplicationService.IsLoadingProjectOrOrganization)
            {
                ViewModelService.ViewService.AsyncDispatch(refreshDispatchAction, null);
            }
            else
            {
                refreshDispatchAction();
            }
        }

        private void OnChartViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!(sender is ProjectResourceWorkloadChartViewModel chartViewModel))
            {
                return;
            }

            if (e.PropertyName == nameof(ProjectResourceWorkloadChartViewModel.ResourceWorkloadDataPoints))
            {
                SynchronizeChartView(this);
            }
        }

        private void OnGanttContentChanged(object sender, EventArgs e)
        {
            // Only return if the gantt chart is refreshed or expanded - i.e., gantt chart should refresh the workload chart
            if (_ganttChartItemsConverter != null && _ganttChartItemsConverter.IsRefreshing)
            {
                return;
            }

            if (RefreshChartCommand.IsWorking)
            {
                return;
            }

            ExecuteRefreshChartContent();
        }

        /// <summary>
        /// The first call creates the chart view model through a background query. Later calls
        /// update its interval and dates and run the shared refresh command.
        /// </summary>
        private void ExecuteRefreshChartContent()
        {
            // Before Loaded, the page dates and the control width are not usable yet. The Loaded
            // handler calls this method again.
            if (!IsLoaded)
            {
                return;
            }

            // Only return if already refreshing
            if (_initialLoadingChart)
            {
                return;
            }

            var chartViewModel = GetWorkloadChartViewModel(WorkloadChart);

            if (chartViewModel == null)
            {
                var projectPlanViewModel = GetProjectPlanViewModel(_ganttChart);

                if (projectPlanViewModel != null)
                {
                    // Set before the background query starts, so a second call during loading
                    // returns at the _initialLoadingChart check instead of starting another query.
                    _initialLoadingChart = true;

                    // The interval and dates are read here on the UI thread, because the
                    // background action below must not touch the Gantt control.
                    var dataPointIntervalFromGanttGridScale = GetDataPointIntervalFromGanttGridScale(_ganttChart);
                    var chartReportMinDate = GetChartReportMinDate();
                    var chartReportMaxDate = GetChartReportMaxDate();
                    var loadContentAction = new Action(() =>
                        {
                            LoadChartViewModel(projectPlanViewModel, dataPointIntervalFromGanttGridScale, chartReportMinDate, chartReportMaxDate);
                        }
                    );

                    // First awaiting query
                    loadContentAction.BeginInvoke(loadContentAction.EndInvoke, null);
                }
            }
            else
            {
                chartViewModel.DataPointInterval = GetDataPointIntervalFromGanttGridScale(_ganttChart);
                chartViewModel.ReportMinDate = GetChartReportMinDate();
                chartViewModel.ReportMaxDate = GetChartReportMaxDate();
                RefreshChartCommand.Execute(chartViewModel);
            }
        }

        private void LoadChartViewModel(ProjectPlanWithWorkloadChartViewModel projectPlanViewModel, long dataPointIntervalFromGanttGridScale, DateTime chartReportMinDate, DateTime chartReportMaxDate)
        {
            ProjectResourceWorkloadChartViewModel chartViewModel = null;
            try
            {
                chartViewModel = QueryChartViewModel(projectPlanViewModel.EntityId, dataPointIntervalFromGanttGridScale,
                    projectPlanViewModel, chartReportMinDate, chartReportMaxDate);
            }
            finally
            {
                // Without a view model, allow a later call to start the query again
                if (chartViewModel == null)
                {
                    _initialLoadingChart = false;
                }
            }

            if (chartViewModel != null)
            {
                // Runs on the UI thread through Dispatch, because it sets the chart's DataContext
                // and WindowRect after a background query.
                var loadViewContentAction = new Action(() =>
                    {
                        // Add the chart view model to the data context
                        _workloadChart.DataContext = chartViewModel;

                        // Handle event for child modifications while the view is active
                        chartViewModel.PropertyChanged -= OnChartViewModelPropertyChanged;
                        chartViewModel.PropertyChanged += OnChartViewModelPropertyChanged;
                        SynchronizeChartView(this);
                        _initialLoadingChart = false;
                    }
                );
                ViewModelService.ViewService.Dispatch(loadViewContentAction);
            }
        }

        private DateTime GetChartReportMinDate()
        {
            // Moves back to the start of the working week, so the report starts on a week
            // boundary. The loop steps back by at most six days.
            return GetFirstDayOfWeek(_ganttChart.TimelinePageStart, _ganttChart.WorkingWeekStart);
        }

        private DateTime GetChartReportMaxDate()
        {
            return GetLastDayOfWeek(_ganttChart.TimelinePageFinish, _ganttChart.WorkingWeekStart);
        }

        /// <summary>
        /// Steps back one day at a time until the weekday matches. A date already on that weekday
        /// comes back unchanged, and the time of day is kept.
        /// </summary>
        private DateTime GetFirstDayOfWeek(DateTime dateTime, DayOfWeek firstDayOfWeek)
        {
            var firstDayOfWeekDateTime = dateTime;

            while (firstDayOfWeekDateTime.DayOfWeek != firstDayOfWeek)
            {
                firstDayOfWeekDateTime = firstDayOfWeekDateTime.AddDays(-1);
            }

            return firstDayOfWeekDateTime;
        }

        private DateTime GetLastDayOfWeek(DateTime dateTime, DayOfWeek firstDayOfWeek)
        {
            // Set datetime to first day of week in Gantt chart timeline
            var lastDayOfWeek = GetFirstDayOfWeek(dateTime, firstDayOfWeek);

            // Set datetime to last day of the week
            lastDayOfWeek = lastDayOfWeek.AddDays(6);

            return lastDayOfWeek;
        }

        private void SynchronizeChartView(ProjectPlanWithResourceWorkloadChartView projectPlan)
        {
            if (!(projectPlan.DataContext is ProjectPlanWithWorkloadChartViewModel))
            {
                return;
            }

            // VisibleTimeRange is the visible timeline in the Gantt chart
            var ganttChartVisibleTimeRangeStartTicks = projectPlan._ganttChart.VisibleTimeRangeStart.Ticks;
            var ganttChartVisibleTimeRangeEndTicks = projectPlan._ganttChart.VisibleTimeRangeEnd.Ticks;

            // TM 5324 - Scale visible area of workload chart to update visible area in Gantt chart
            var chartViewModel = projectPlan.WorkloadChart.DataContext as ProjectResourceWorkloadChartViewModel;
            if (chartViewModel == null)
            {
                return;
            }

            DateTime reportMinDate;
            DateTime reportMaxDate;
            
            // Values 1 and 2 are taken as week and month intervals. The report bounds are widened
            // to whole weeks or months here so that the ratios below use the same range the chart
            // data covers.
            if (chartViewModel.DataPointInterval == 1)
            {
                // Compensate for week precision
                reportMinDate = GetFirstDayOfWeek(
                    chartViewModel.ReportMinDate,
                    _ganttChart.WorkingWeekStart);
                reportMaxDate = GetLastDayOfWeek(
                    chartViewModel.ReportMaxDate,
                    _ganttChart.WorkingWeekStart);
            }
            else if (chartViewModel.DataPointInterval == 2)
            {
                // Compensate for month precision
                reportMinDate = DateTimeUtil.GetFirstDayOfMonth(
                    chartViewModel.ReportMinDate);
                reportMaxDate = DateTimeUtil.GetLastDayOfMonth(
                    chartViewModel.ReportMaxDate);
            }
            else
            {
                // Use days as items are created per day
                reportMinDate = chartViewModel.ReportMinDate;
                reportMaxDate = chartViewModel.ReportMaxDate;
            }

            // The report range is the period from the start of the first day to the end of the last day
            var reportRangeMinTicks = reportMinDate.Date.Ticks;
            // The upper bound is 23:59:59 on the last report day, so the range covers whole days.
            // For a one-day range it is 86,399 seconds long, one second short of the full day.
            var reportRangeMaxTicks = new DateTime(reportMaxDate.Year, reportMaxDate.Month, reportMaxDate.Day, 23, 59, 59).Ticks;
            var reportRangeMinMaxTicksDifference = reportRangeMaxTicks - reportRangeMinTicks;

            // Using this formula when gantt chart view is within the workload chart view
            var width = Math.Max(
                Math.Min(((ganttChartVisibleTimeRangeEndTicks - ganttChartVisibleTimeRangeStartTicks) /
                          (double)reportRangeMinMaxTicksDifference), 1), 0);

            // The distance between the minimum value in the chart and the first visible tick in the Gantt chart
            var offsetLeft = (reportRangeMinTicks - ganttChartVisibleTimeRangeStartTicks) / (double)reportRangeMinMaxTicksDifference;

            // XamDataChart.WindowRect shows the visible range, so if left == 0 and width == 1, the entire chart is visible
            var moveLeft = offsetLeft < 0 ? Math.Abs(offsetLeft) : 0;

            // WindowRect uses fractions of the whole chart: left 0.1 with width 0.3 shows the 10%
            // to 40% part. The height stays 1, so zoom and scroll act only along the time axis.
            projectPlan._workloadChart.WindowRect = new Rect(moveLeft, 0, width, 1);
        }

        private static void RefreshWorkloadChartViewModel(ProjectResourceWorkloadChartViewModel chartViewModel)
        {
            if (chartViewModel == null)
            {
                return;
            }

            QueryChartViewModel(chartViewModel.EntityId, chartViewModel.DataPointInterval, chartViewModel.ParentViewModel,
                chartViewModel.ReportMinDate, chartViewModel.ReportMaxDate, chartViewModel);
        }

        private static ProjectResourceWorkloadChartViewModel QueryChartViewModel(EntityId projectEntityId,
            long dataPointInterval, ViewModel parentViewModel, DateTime minDate, DateTime maxDate, ProjectResourceWorkloadChartViewModel chartViewModel = null)
        {
            var queryViewModel = new QueryProjectResourceWorkloadChartViewInfoModel();
            queryViewModel.Init(projectEntityId, projectEntityId, parentViewModel);
            queryViewModel.DataPointInterval = dataPointInterval;
            queryViewModel.ReportMinDate = minDate;
            queryViewModel.ReportMaxDate = maxDate;

            // TM 5310 - Hide floating labels
            queryViewModel.ChartInstanceId = chartViewModel == null ? 0 : chartViewModel.InstanceId;

            // TM 4333 - Document facade
            var result = ViewModelService.QueryViewModel(
                "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectResourceCalculationService", "CalculateProjectResourceWorkloadChart", chartViewModel ?? (ViewModel)queryViewModel, new List<ViewModel> { queryViewModel }, new List<Filter>(), true) as ProjectResourceWorkloadChartViewModel;

            if (result != null)
            {
                result.SetParentViewModel(parentViewModel);
            }

            return result;
        }

        /// <summary>
        /// Maps the Gantt minor scale to a data point interval. Every scale other than week or
        /// month, hours included, maps to Continuous (a point a day).
        /// </summary>
        private static long GetDataPointIntervalFromGanttGridScale(ExtendedGanttChartDataGrid ganttChartDataGrid)
        {
            var dataPointInterval = DataPointInterval.Continuous;

            switch (ganttChartDataGrid.CurrentMinorScaleType)
            {
                case MinorScaleType.Weeks:
                    dataPointInterval = DataPointInterval.WeekInterval;
                    break;

                case MinorScaleType.Months:
                    dataPointInterval = DataPointInterval.MonthInterval;
                    break;
            }

            return (long)dataPointInterval;
        }

        private static ProjectPlanWithWorkloadChartViewModel GetProjectPlanViewModel(ExtendedGanttChartDataGrid ganttChartDataGrid)
        {
            return ganttChartDataGrid.DataContext as ProjectPlanWithWorkloadChartViewModel;
        }

        private static ProjectResourceWorkloadChartViewModel GetWorkloadChartViewModel(XamDataChart workloadChart)
        {
            return workloadChart.DataContext as ProjectResourceWorkloadChartViewModel;
        }

        #endregion Private Methods

        #region Public Properties

        public static AsyncBackgroundCommand<ProjectResourceWorkloadChartViewModel, bool> RefreshChartCommand => RefreshChartCommandInstance;

        #endregion Public Properties

        #region Private Members

        /// <summary>
        /// A single static command, shared by every instance of this view.
        /// </summary>
        private static AsyncBackgroundCommand<ProjectResourceWorkloadChartViewModel, bool>
            RefreshChartCommandInstance =
                new AsyncBackgroundCommand<ProjectResourceWorkloadChartViewModel, bool>(RefreshChartCommandHandler,
                    RefreshChartCommandCompleted, CanRefreshChartCommandPredicate, false);

        // Register in parent from xaml as use explicit events handlers
        public static readonly RoutedEvent RefreshChartEvent = EventManager.RegisterRoutedEvent("RefreshChart",
            RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ProjectPlanWithResourceWorkloadChartView));

        #endregion Private Members

        #region Private Methods

        private static bool RefreshChartCommandHandler(ProjectResourceWorkloadChartViewModel chartViewModel)
        {
            RefreshWorkloadChartViewModel(chartViewModel);

            // Always show new content
            return true;
        }

        private static void RefreshChartCommandCompleted(bool obj)
        {
            // Do not do anything like add new activities to the view because the event is handled async
        }

        /// <summary>
        /// Blocks a refresh while one is running. Event handlers also check IsWorking before they
        /// call Execute.
        /// </summary>
        private static bool CanRefreshChartCommandPredicate(object arg)
        {
            // Only return if the command is already running
            return !RefreshChartCommand.IsWorking;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var projectPlanViewModel = ((ContentControl)sender).DataContext as ProjectPlanWithWorkloadChartViewModel;
            if (projectPlanViewModel != null)
            {
                // TM 5428 - No child nodes in Gantt chart (gantt chart holder is not GanttChartViewHandler, its own class
                // Remove all gantt chart specific code and put in GanttChartViewHandler
                _ganttChartViewHandler = new ProjectPlanViewHandler(this, ganttChartDataGrid, projectPlanViewModel);
                _ganttChartItemsConverter = _ganttChartViewHandler.GanttChartItemsConverter;
                // A new handler is created on every DataContext change that carries a project plan
                // view model. An earlier converter keeps its AfterRefresh subscription.
                _ganttChartItemsConverter.AfterRefresh += OnGanttContentChanged;
            }
        }

        private void GanttChartDataGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            var treeView = ganttChartDataGrid.FindChild<DataTreeGrid>();
            if (treeView != null)
            {
                // There is no change notification, therefore subscribe to all headers
                foreach (var element in treeView.FindVisualChildren<DataGridColumnHeader>())
                {
                    // TM 5275 - Saving grid column widths
                    // Remove event handler first, because grid portal control not unload until switching project
                    element.SizeChanged -= OnDataGridColumnHeader_SizeChanged;
                    element.SizeChanged += OnDataGridColumnHeader_SizeChanged;
                }
            }

            // When resizing the gantt grid, notify gantt-workload chart view
            var gridSplitter = ganttChartDataGrid.FindChild<GridSplitter>();
            if (gridSplitter != null)
            {
                gridSplitter.DragCompleted -= GridSplitterOnDragCompleted;
                gridSplitter.DragCompleted += GridSplitterOnDragCompleted;
            }

            // Set grid width
            var grid = ganttChartDataGrid.FindChild<Grid>();
            if (grid != null)
            {
                var columnDefinition = grid.ColumnDefinitions.FirstOrDefault();

                if (columnDefinition != null)
                {
                    // A stored GridWidth has priority. Otherwise a third of ActualWidth is used,
                    // and if that is 0 before layout, the width is left unchanged.
                    var width = GetDefaultDataGridWidth();
                    if (width > 0)
                    {
                        columnDefinition.Width = new GridLength(width);
                    }
                }
            }
        }

        private double GetDefaultDataGridWidth()
        {
            if (DataContext is ProjectPlanWithWorkloadChartViewModel chartViewModel)
            {
                if (chartViewModel.GridWidth.HasValue)
                {
                    return chartViewModel.GridWidth.Value;
                }
            }

            // Default size is 1/3 of the actual control width
            return ActualWidth / 3;
        }

        private void GridSplitterOnDragCompleted(object sender, DragCompletedEventArgs dragCompletedEventArgs)
        {
            var gridSplitter = sender as GridSplitter;
            if (gridSplitter == null)
            {
                return;
            }

            var gridParent = gridSplitter.GetParentObject() as Grid;
            if (gridParent == null)
            {
                return;
            }

            var columnDefinition = gridParent.ColumnDefinitions.FirstOrDefault();
            if (columnDefinition == null)
            {
                return;
            }

            if (!(DataContext is ProjectPlanWithWorkloadChartViewModel chartViewModel))
            {
                return;
            }

            // Width.Value is stored without checking the unit. For a star or Auto column, this is
            // the factor and not the width in pixels.
            chartViewModel.GridWidth = columnDefinition.Width.Value;
        }

        private void GanttChartDataGrid_OnUnloaded(object sender, RoutedEventArgs e)
        {
            var treeView = ganttChartDataGrid.FindChild<DataTreeGrid>();
            if (treeView != null)
            {
                // There is no change notification, therefore subscribe to all headers
                foreach (var element in treeView.FindVisualChildren<DataGridColumnHeader>())
                {
                    // TM 5275 - Saving grid column widths
                    element.SizeChanged -= OnDataGridColumnHeader_SizeChanged;
                }
            }

            var gridSplitter = ganttChartDataGrid.FindChild<GridSplitter>();
            if (gridSplitter != null)
            {
                gridSplitter.DragCompleted -= GridSplitterOnDragCompleted;
            }
        }

        private void OnDataGridColumnHeader_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // TM 5275 - Saving grid column widths
            if (!e.WidthChanged)
            {
                return;
            }

            var element = sender as DataGridColumnHeader;
            if (element == null || element.Content == null)
            {
                return;
            }

            // Need to set on view model for later use when opening project
            // but view model widths only get updated on opening and closing
            // project, so need to set in actual column that is used by the view
            // so the actual grid width is correct as grid can be sorted at runtime.
            var gridColumnViewModel = element.Content as GridColumnViewModel;
            if (gridColumnViewModel == null)
            {
                // Try to find the view model in the grids columns by tagged key
                if (element.Content is FrameworkElement frameworkElement && frameworkElement.Tag != null)
                {
                    // The Tag string is matched against GridColumnViewModel.Key. If no column
                    // matches, no width is saved.
                    var elementKey = frameworkElement.Tag.ToString();

                    if (!(DataContext is ProjectPlanWithWorkloadChartViewModel chartViewModel))
                    {
                        return;
                    }

                    gridColumnViewModel = chartViewModel.GridColumns.FirstOrDefault(column => column.Key == elementKey);
                }
            }

            // This event is also called when the gantt view model is created, in this route the
            // grid view model does not exist yet and is looked up via the grid key in the element
            gridColumnViewModel?.SetColumnWidth(element.Column.ActualWidth);
        }

        #endregion Private Methods

        #region Private Methods

        private void GotoNowWithOffset()
        {
            var now = DateTime.Now;
            // Seconds are dropped, and now is placed at 33% of the timeline width from the left.
            ganttChartDataGrid.SetTimelinePosition(new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0),
                0.33);
        }

        private void GotoNow(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is TransparentButton))
                {
                    return;
                }

                // Avoid continuous refreshing while going to the selected activity
                var timelinePageStart = ganttChartDataGrid.TimelinePageStart;

                // Detaching the handler here avoids a refresh for each intermediate position
                // change. A single refresh follows below, and only if the page start moved.
                RefreshChart -= OnRefreshChart;
                GotoNowWithOffset();
                RefreshChart += OnRefreshChart;

                // Manually refresh the gantt chart
                if (timelinePageStart != ganttChartDataGrid.TimelinePageStart)
                {
                    ExecuteRefreshChartContent();
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void GotoSelectedActivityStart(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is TransparentButton))
                {
                    return;
                }

                // Avoid continuous refreshing while going to the selected activity
                var timelinePageStart = ganttChartDataGrid.TimelinePageStart;

                RefreshChart -= OnRefreshChart;
                _ganttChartViewHandler.SetTimelinePositionForActivity(true);
                RefreshChart += OnRefreshChart;

                // Manually refresh the gantt chart
                if (timelinePageStart != ganttChartDataGrid.TimelinePageStart)
                {
                    ExecuteRefreshChartContent();
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void GotoSelectedActivityEnd(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is TransparentButton))
                {
                    return;
                }

                // Avoid continuous refreshing while going to the selected activity
                var timelinePageStart = ganttChartDataGrid.TimelinePageStart;

                RefreshChart -= OnRefreshChart;
                _ganttChartViewHandler.SetTimelinePositionForActivity(false);
                RefreshChart += OnRefreshChart;

                // Manually refresh the gantt chart
                if (timelinePageStart != ganttChartDataGrid.TimelinePageStart)
                {
                    ExecuteRefreshChartContent();
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void GanttChartDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var ganttChartItem in e.AddedItems.OfType<GanttChartItem>())
            {
                if (!(ganttChartItem.Tag is ViewModel dataGridViewModel))
                {
                    continue;
                }

                dataGridViewModel.IsSelected = true;
            }

            foreach (var ganttChartItem in e.RemovedItems.OfType<GanttChartItem>())
            {
                if (!(ganttChartItem.Tag is ViewModel dataGridViewModel))
                {
                    continue;
                }

                dataGridViewModel.IsSelected = false;
            }

            // TM 5797 - Calendar export of selected activities
            if (sender is GanttChartDataGrid ganttChartDataGrid)
            {
                SetCalendarExportButtonIsEnabled(ganttChartDataGrid);
            }
        }

        // TM 5797 - Calendar export of selected activities
        private void SetCalendarExportButtonIsEnabled(GanttChartDataGrid ganttChartDataGrid)
        {
            // Keep track of selected entity types
            var selectedEntityTypes = new HashSet<string>();

            foreach (var ganttChartItem in ganttChartDataGrid.SelectedItems.OfType<GanttChartItem>())
            {
                if (!(ganttChartItem.Tag is ViewModel dataGridViewModel))
                {
                    continue;
                }

                if (dataGridViewModel is CreateActivityViewModel)
                {
                    continue;
                }

                // Only the last part of the entity type id after the dot is kept, so the type is
                // compared by its short name.
                selectedEntityTypes.Add(dataGridViewModel.EntityId.EntityTypeId.Split('.').LastOrDefault());
            }

            // Set button state
            if (selectedEntityTypes.Count() > 0)
            {
                // If all items are activities, then the button should be enabled
                CalendarExportButton.IsEnabled = selectedEntityTypes.All(st => st == "Activity");
            }
            else
            {
                CalendarExportButton.IsEnabled = false;
            }
        }

        #endregion Private Methods

        private void ToggleExpandAll(object sender, RoutedEventArgs e)
        {
            _ganttChartViewHandler.ToggleExpandAllActivities();
        }

        private void CalendarExport(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is FrameworkElement frameworkElement))
                {
                    return;
                }

                if (!(frameworkElement.DataContext is ViewModel documentViewModel))
                {
                    return;
                }

                IViewModelCommand viewModelCommand;
                if (documentViewModel is ProjectPlanWithWorkloadChartViewModel)
                {
                    viewModelCommand = CommandService.GetViewModelCommand("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.ProjectPlanWithWorkloadChartViewExportToCalendarCommand");
                }
                else
                {
                    return;
                }

                if (viewModelCommand.CanExecute(documentViewModel))
                {
                    viewModelCommand.Execute(documentViewModel, this);
                }

                return;
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
            finally
            {
                // Runs on success, on an early return and on an error alike, so a cursor set by
                // the command is always reset.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        #region IClosable Members

        public bool IsClosed { get; set; }

        public bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Clearing columns and items lets the grid drop its references to the view models when the
        /// view closes.
        /// </summary>
        public void Close()
        {
            ganttChartDataGrid.Columns.Clear();
            ganttChartDataGrid.Items.Clear();
        }

        #endregion IClosable Members
    }
}
