/*
 * Connects a project plan view model to an extended Gantt chart data grid. It builds the Gantt
 * items through a GanttChartItemsConverter, restores expansion and timeline settings, and writes
 * grid events back into the activity view models. Cell edits pass through OnCellEditEnding and
 * OnCurrentCellChanged, which collect edited column keys in EditedColumns and may set
 * MustSchedule; OnRowEditEnding then hands the collected columns to an ActivityChangedHandler on
 * the dispatcher at background priority. Bar drags and expansion changes on Gantt items are
 * written back to the activities, and the converter's HandleItemChangedEvents flag is switched off
 * while children are loaded or many items are expanded at once. The constructor does all setup,
 * and Clear releases the converter, filter and column helpers and drops the references to the grid
 * and the view.
 */
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.RiaFramework.RiaXamlView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public class ProjectPlanViewHandler
    {
        /// <summary>
        /// Created in InitializeGanttChartDataGrid before its early return, so it is set even when
        /// the grid gets no items; Clear nulls it.
        /// </summary>
        private GanttChartItemsConverter _ganttChartItemsConverter;
        /// <summary>
        /// Only created when the view has a grid filter and the converter exists; stays null
        /// otherwise, and Clear tolerates that.
        /// </summary>
        private GanttChartGridAutoFilter _ganttChartGridAutoFilter;
        /// <summary>
        /// Null unless InitAutoSearch found at least one text-like column; SearchNextItem returns
        /// false while it is null.
        /// </summary>
        private GanttChartGridAutoSearch _ganttChartGridAutoSearch;

        /// <summary>
        /// Element whose Dispatcher queues the deferred row commit in OnRowEditEnding; it is also
        /// passed to the unbound columns administrator.
        /// </summary>
        private FrameworkElement _containerElement;

        /// <summary>
        /// The scheduling-relevant columns. Each member maps through SchedulingColumnProperties to
        /// the column key that OnCellEditEnding stores in EditedColumns.
        /// </summary>
        private enum SchedulingColumn
        {
            Workload = 1,
            WorkloadUnit = 2,
            Duration = 3,
            DurationUnit = 4,
            StartDate = 5,
            EndDate = 6,
            PercentageDone = 7
        }

        /// <summary>
        /// Property names that double as grid column keys; GetSchedulingColumnProperty adds a
        /// "CurrentActivity." prefix to them when IsDiffView is true.
        /// </summary>
        private readonly IDictionary<SchedulingColumn, string> SchedulingColumnProperties = new Dictionary<SchedulingColumn, string>
        {
            {SchedulingColumn.Workload, "Workload"},
            {SchedulingColumn.WorkloadUnit, "WorkloadUnit"},
            {SchedulingColumn.Duration, "Duration"},
            {SchedulingColumn.DurationUnit, "DurationUnit"},
            {SchedulingColumn.StartDate, "StartDate"},
            {SchedulingColumn.EndDate, "EndDate"},
            {SchedulingColumn.PercentageDone, "PercentageDone"}
        };

        private ExtendedGanttChartDataGrid _ganttChartDataGrid;

        private IProjectPlanView _projectPlanView;

        /// <summary>
        /// Builds the unbound grid columns from the view's column view models using the Gantt cell
        /// template and style selectors; Clear releases it.
        /// </summary>
        private UnboundColumnsAdministrator _unboundColumnsAdministrator;

        /// <summary>
        /// Sets the field values and EditedColumns before initialization, because
        /// InitializeGanttChartDataGrid reads _projectPlanView and _ganttChartDataGrid and hooks
        /// edit handlers that use EditedColumns.
        /// </summary>
        public ProjectPlanViewHandler(FrameworkElement containerElement, ExtendedGanttChartDataGrid ganttChartDataGrid, IProjectPlanView dataContext)
        {
            _projectPlanView = dataContext;
            _ganttChartDataGrid = ganttChartDataGrid;
            _containerElement = containerElement;
            EditedColumns = new HashSet<string>();
            MustSchedule = false;
            InitializeGanttChartDataGrid(_projectPlanView.GridColumns,
                _projectPlanView.SchedulingPrecision,
                _projectPlanView.CurrentGanttViewSettings,
                "CurrentGanttViewSettings");
        }

        public GanttChartItemsConverter GanttChartItemsConverter
        {
            get { return _ganttChartItemsConverter; }
        }

        /// <summary>
        /// Order matters here: saved expansion states are applied to the view models before the
        /// converter builds its items, and InitTimeline computes a fallback timeline page before
        /// any saved settings are checked. With no top-level activities, only an
        /// OrganizationPlanViewModel goes on to get items, event handlers, filter and search; any
        /// other view returns right after the timeline is set.
        /// </summary>
        private void InitializeGanttChartDataGrid(ReadOnlyObservableCollection<GridColumnViewModel> gridColumns, SchedulingPrecision schedulingPrecision,
            GanttViewSettingsModel settingsViewModel, string settingsViewModelBindingPath)
        {
            DateTime timelinePageStart, timelinePageFinish;
            // Lazy query over SubElements; it is enumerated again by every method it is passed to,
            // so each sees the current sub-elements.
            var activityViews = _projectPlanView.SubElements.OfType<IActivityView>();

            SetInitialExpandedActivities(activityViews, settingsViewModel);

            _ganttChartItemsConverter = new GanttChartItemsConverter(_projectPlanView);
            InitTimeline(activityViews, out timelinePageStart, out timelinePageFinish);

            if (activityViews.Any() == false && _projectPlanView is OrganizationPlanViewModel == false)
            {
                return;
            }

            _ganttChartDataGrid.Items = _ganttChartItemsConverter.GanttChartItems;

            // Created only after Items is assigned, so the unbound columns are added to a grid
            // that already holds the converter's items.
            _unboundColumnsAdministrator = new UnboundColumnsAdministrator(gridColumns, _ganttChartDataGrid.Columns, GanttChartCellEditorDataTemplateSelector.Instance,
                GanttChartCellReadOnlyDataTemplateSelector.Instance, GanttCellStyleSelector.Instance, _containerElement);
            _ganttChartDataGrid.CreatingDependencyLine += OnCreatingDependencyLine;
            _ganttChartDataGrid.BeginningEdit += _ganttChartDataGrid_BeginningEdit;
            _ganttChartDataGrid.RowEditEnding += OnRowEditEnding;
            _ganttChartDataGrid.CellEditEnding += OnCellEditEnding;
            _ganttChartDataGrid.CurrentCellChanged += OnCurrentCellChanged;
            _ganttChartDataGrid.ItemPropertyChanged += OnGanttChartItemPropertyChanged;
            _ganttChartDataGrid.LoadingRow += OnLoadingRow;
            _ganttChartDataGrid.UnloadingRow += OnUnloadingRow;
            _ganttChartDataGrid.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;
            _ganttChartDataGrid.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;

            InitAutoFilter();
            InitAutoSearch();

            // In a print context the layout work in OnLoaded is tied to TemplateApplied instead of
            // Loaded.
            if (GanttChartPrintExtension.GetIsPrintContext(_ganttChartDataGrid))
            {
                _ganttChartDataGrid.TemplateApplied += OnLoaded;
            }
            else
            {
                _ganttChartDataGrid.Loaded += OnLoaded;
            }

            if (settingsViewModel != null)
            {
                // The saved values are copied out before the bindings are set. Attaching a
                // OneWayToSource binding can push the control's current value into the settings
                // and overwrite them, so the copies are written back afterwards.
                var visibleTimeRangeStart = settingsViewModel.VisibleTimeRangeStart;
                var selectedTimeRangeStart = settingsViewModel.SelectedTimeRangeStart;
                var selectedTimeRangeEnd = settingsViewModel.SelectedTimeRangeEnd;
                var minorScaleType = settingsViewModel.MinorScaleType;
                var hourWidth = settingsViewModel.HourWidth;

                SetControlSettingBinding(_projectPlanView.AsViewModel, DlhSoft.Windows.Controls.GanttChartDataGrid.TimelinePageStartProperty,
                    string.Format("{0}.SelectedTimeRangeStart", settingsViewModelBindingPath));
                SetControlSettingBinding(_projectPlanView.AsViewModel, DlhSoft.Windows.Controls.GanttChartDataGrid.TimelinePageFinishProperty,
                    string.Format("{0}.SelectedTimeRangeEnd", settingsViewModelBindingPath));
                SetControlSettingBinding(_projectPlanView.AsViewModel, DlhSoft.Windows.Controls.GanttChartDataGrid.DisplayedTimeProperty,
                    string.Format("{0}.VisibleTimeRangeStart", settingsViewModelBindingPath));
                SetControlSettingBinding(_projectPlanView.AsViewModel, ExtendedGanttChartDataGrid.CurrentMinorScaleTypeProperty,
                    string.Format("{0}.MinorScaleType", settingsViewModelBindingPath));
                SetControlSettingBinding(_projectPlanView.AsViewModel, DlhSoft.Windows.Controls.GanttChartDataGrid.HourWidthProperty,
                    string.Format("{0}.HourWidth", settingsViewModelBindingPath));

                settingsViewModel.HourWidth = hourWidth;
                settingsViewModel.MinorScaleType = minorScaleType;
                settingsViewModel.VisibleTimeRangeStart = visibleTimeRangeStart;
                settingsViewModel.SelectedTimeRangeStart = selectedTimeRangeStart;
                settingsViewModel.SelectedTimeRangeEnd = selectedTimeRangeEnd;

                // The saved time range is used only when all three saved values are present, the
                // saved start lies less than 365 days before now and the saved end lies less than
                // 365 days after now. For example, a start saved 400 days ago fails the check, and
                // the page computed by InitTimeline is applied instead.
                if (selectedTimeRangeStart.HasValue && selectedTimeRangeEnd.HasValue && visibleTimeRangeStart.HasValue &&
                    DateTime.Now.Subtract(selectedTimeRangeStart.Value) < TimeSpan.FromDays(365) &&
                    DateTime.Now.Add(TimeSpan.FromDays(365)) > selectedTimeRangeEnd.Value)
                {
                    _ganttChartDataGrid.TimelinePageStart = selectedTimeRangeStart.Value;
                    _ganttChartDataGrid.TimelinePageFinish = selectedTimeRangeEnd.Value;

                    // The saved scale type value is cast to the control's MinorScaleType enum, so
                    // the two enums must keep matching values.
                    _ganttChartDataGrid.InitialScaleType = (MinorScaleType)minorScaleType;
                    _ganttChartDataGrid.InitialVisibleTimelineStartDate = visibleTimeRangeStart.Value;
                    _ganttChartDataGrid.InitialHourWidth = hourWidth;
                }
                else
                {
                    _ganttChartDataGrid.TimelinePageStart = timelinePageStart;
                    _ganttChartDataGrid.TimelinePageFinish = timelinePageFinish;
                }
            }

            // GetUpdateScaleInterval maps the plan's scheduling precision to one day or one hour,
            // and to TimeSpan.Zero for any other precision.
            _ganttChartDataGrid.UpdateScaleInterval = GetUpdateScaleInterval(schedulingPrecision);
            _ganttChartDataGrid.AreMilestonesFinishTimes = true;
        }

        private void InitAutoFilter()
        {
            // Needs the view, its grid filter and the converter; if any one is missing, no auto
            // filter is created.
            if (_projectPlanView == null || _projectPlanView.GridFilter == null || _ganttChartItemsConverter == null)
            {
                return;
            }

            _ganttChartGridAutoFilter = new GanttChartGridAutoFilter(_ganttChartItemsConverter, _projectPlanView.GridFilter);
        }

        /// <summary>
        /// The row is unsubscribed before it is subscribed again, so a row that is loaded more than
        /// once still raises only one double-click handler.
        /// </summary>
        private void OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e != null && e.Row != null)
            {
                e.Row.MouseLeftButtonDown -= Row_MouseLeftButtonDown;
                e.Row.MouseLeftButtonDown += Row_MouseLeftButtonDown;

                var ganttChartItem = e.Row.DataContext as GanttChartItem;

                if (ganttChartItem != null)
                {
                    _ganttChartItemsConverter.UpdateItemPropertiesAfterLoaded(ganttChartItem);
                }
            }
        }

        private void OnUnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e != null && e.Row != null)
            {
                e.Row.MouseLeftButtonDown -= Row_MouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Runs the item's default command only on the second click of a double click. The cursor
        /// override is always reset, but Handled is set only when the command returns without
        /// throwing.
        /// </summary>
        private void Row_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Perform default command on double mouse click
            if (e.ClickCount != 2)
            {
                return;
            }
            var dataGridRow = sender as DataGridRow;
            if (dataGridRow == null)
            {
                return;
            }
            var ganttChartItem = dataGridRow.DataContext as GanttChartItem;
            if (ganttChartItem == null)
            {
                return;
            }
            var viewModel = ganttChartItem.Tag as ViewModel;
            if (viewModel == null)
            {
                return;
            }
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.None, _projectPlanView.GetType());
                // The last three arguments pass whether redirection modifier keys are held,
                // followed by false and false.
                viewModel.ExecuteDefaultCommand(_projectPlanView.AsViewModel, ClientKind.Any, Keyboard.Modifiers.AreRedirectionKeysPressed(), false, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Flattens the nested expansion settings into one list and applies it from the root
        /// activities down. Any exception is reported to ErrorProvider and not rethrown, so bad
        /// settings never stop the grid from being set up.
        /// </summary>
        private void SetInitialExpandedActivities(IEnumerable<IActivityView> rootActivityViews, GanttViewSettingsModel ganttViewSettingsViewModel)
        {
            try
            {
                if (ganttViewSettingsViewModel == null)
                {
                    return;
                }

                var flatExpandedHierarchy = GanttViewExpandedActivityHierachySettings.GetHierarchyAsFlatList(ganttViewSettingsViewModel.ExpandedActivitiesSettings);
                SetInitialExpandedActivities(rootActivityViews, flatExpandedHierarchy);
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
            }
        }

        /// <summary>
        /// Only activities whose lazy children are already loaded and that have children are
        /// considered. The method recurses only into activities it expands, so a saved expanded
        /// activity under a collapsed parent stays collapsed.
        /// </summary>
        private void SetInitialExpandedActivities(IEnumerable<IActivityView> activityViews, List<GanttViewExpandedActivitySettings> flatExpandedHierarchy)
        {
            if (activityViews == null || flatExpandedHierarchy == null)
            {
                return;
            }

            foreach (var activityViewModel in activityViews)
            {
                if (activityViewModel.AreLazyChildrenLoaded == false || !activityViewModel.HasLazyLoadedChildren)
                {
                    continue;
                }

                // Activities running today and activities expanded in the saved settings are expanded initially (i.e. after opening the project plan)
                if (IsTodayActivity(activityViewModel) || IsActivityExpandedFromSettings(flatExpandedHierarchy, activityViewModel))
                {
                    // A project root also gets its available stereotypes initialized, with true
                    // passed, before it is expanded.
                    var projectRoot = activityViewModel as ProjectRootViewModel;
                    if (projectRoot != null)
                    {
                        projectRoot.TryInitAvailableStereoTypes(true);
                    }

                    activityViewModel.IsExpanded = true;
                    SetInitialExpandedActivities(activityViewModel.ChildActivities, flatExpandedHierarchy);
                }
            }

        }

        /// <summary>
        /// Both dates must be set, and only their date parts are compared, with both ends included.
        /// An activity that starts and ends today therefore counts, while one with no end date
        /// never does.
        /// </summary>
        private bool IsTodayActivity(IActivityView activityView)
        {
            if (activityView == null)
            {
                return false;
            }

            var today = DateTime.Today;
            if (activityView.StartDate.HasValue && activityView.EndDate.HasValue && activityView.StartDate.Value.Date <= today.Date &&
                activityView.EndDate.Value.Date >= today.Date)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches on the string form of the activity's Uuid against the Uuid strings in the
        /// flattened settings list; a null activity is never matched.
        /// </summary>
        private static bool IsActivityExpandedFromSettings(IEnumerable<GanttViewExpandedActivitySettings> flatExpandedHierarchy, IActivityView activityView)
        {
            if (activityView == null)
            {
                return false;
            }

            var activityViewUuid = activityView.Uuid.ToString();
            return flatExpandedHierarchy.Any(cur => cur.Uuid == activityViewUuid);
        }

        /// <summary>
        /// Expansion changes are always passed on. Start, Finish and Completion changes are written
        /// back to the activity only while the converter is not refreshing and the enclosing grid
        /// reports an active drag thumb role, so values the converter itself sets on the items are
        /// not copied back.
        /// </summary>
        private void OnGanttChartItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var ganttChartItem = sender as GanttChartItem;
            if (ganttChartItem == null)
            {
                return;
            }
            var activityView = ganttChartItem.Tag as IActivityView;
            if (e.PropertyName == "IsExpanded")
            {
                OnGanttChartItemExpansionChanged(ganttChartItem, activityView);
            }
            else if (activityView != null && !_ganttChartItemsConverter.IsRefreshing)
            {
                var ganttChartDataGrid = UiHelper.TryFindParent<ExtendedGanttChartDataGrid>(ganttChartItem.GanttChartView);
                if (ganttChartDataGrid == null || ganttChartDataGrid.CurrentDragTaskThumbRole == null)
                {
                    return;
                }
                
                switch (e.PropertyName)
                {
                    case "Start":
                        // Dragging the completion thumb can also raise a Start change, so
                        // Completion is reset from the activity's PercentageDone to keep the bar
                        // showing the model value.
                        activityView.StartDate = ganttChartItem.Start;
                        if (ganttChartDataGrid.CurrentDragTaskThumbRole == DragTaskThumbRole.Complete)
                        {
                            ganttChartItem.Completion = _ganttChartItemsConverter.PercentageDoneToCompletion(activityView.PercentageDone);
                        }
                        break;
                    case "Finish":
                        // When the whole bar is moved, Completion is reset from the activity's
                        // PercentageDone in the same way.
                        activityView.EndDate = ganttChartItem.Finish;
                        if (ganttChartDataGrid.CurrentDragTaskThumbRole == DragTaskThumbRole.Move)
                        {
                            ganttChartItem.Completion = _ganttChartItemsConverter.PercentageDoneToCompletion(activityView.PercentageDone);
                        }
                        break;
                    case "Completion":
                        // Avoid double call of "SimpleActivityViewModel.PercentageDone"
                        if (activityView == _ganttChartItemsConverter.TimingChangingActivity &&
                            ganttChartDataGrid.CurrentDragTaskThumbRole == DragTaskThumbRole.Complete) 
                        {
                            activityView.PercentageDone = _ganttChartItemsConverter.CompletionToPercentageDone(ganttChartItem.Completion);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Always copies the item's expansion state to the activity. On an expand, while change
        /// events are handled, it loads the children lazily and rebuilds the item's children only
        /// when a load actually ran. Both converter flags are restored in finally, so a failed load
        /// does not leave change handling switched off.
        /// </summary>
        private void OnGanttChartItemExpansionChanged(GanttChartItem ganttChartItem, IActivityView activityView)
        {
            if (activityView == null)
            {
                return;
            }

            activityView.IsExpanded = ganttChartItem.IsExpanded;

            if (_ganttChartItemsConverter.HandleItemChangedEvents && ganttChartItem.IsExpanded)
            {
                try
                {
                    // Switching item change handling off keeps the child items created by the
                    // refresh from being treated as user changes and running this path again.
                    _ganttChartItemsConverter.HandleItemChangedEvents = false;
                    _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = true;
                    if (LoadChildViewModels(ganttChartItem.Tag as IActivityView))
                    {
                            _ganttChartItemsConverter.RefreshGanttChartItemChildren(ganttChartItem);
                    }
                }
                catch (Exception e)
                {
                    ErrorProvider.Instance.AddError(e);
                }
                finally
                {
                    _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = false;
                    _ganttChartItemsConverter.HandleItemChangedEvents = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when a load was run, which tells the caller to rebuild the Gantt
        /// children. A shallow call on already loaded children does nothing and returns false; a
        /// deep call (loadSubChildren true) always reloads down to depth int.MaxValue. The plan's
        /// sub-elements are re-sorted when the plan supports sorting, so new children appear in the
        /// grid's sort order.
        /// </summary>
        private bool LoadChildViewModels(IActivityView activityViewModel, bool loadSubChildren = false)
        {
            if (activityViewModel == null)
            {
                return false;
            }
            if (activityViewModel.AreLazyChildrenLoaded && loadSubChildren == false)
            {
                return false;
            }

            using (new WaitCursor())
            {
                //set AvailableStereotypes here, because the creation of data is done over another stack. Wa can not deliver any data to the view at the moment of creation
                var projectRoot = activityViewModel as ProjectRootViewModel;
                if (projectRoot != null)
                {
                    projectRoot.TryInitAvailableStereoTypes(false);
                }

                if (loadSubChildren)
                {
                    ViewModelService.LoadChildViewModels(activityViewModel.AsViewModel, int.MaxValue, false);
                }
                else // on first expand of an activity we only need to load next children to show the expand icon in gantt chart
                {
                    ViewModelService.LoadChildViewModels(activityViewModel.AsViewModel, 0, false);
                }

                var sortableTreeGridView = activityViewModel.ProjectPlanView as ISortableTreeGridView;
                if (sortableTreeGridView != null)
                {
                    TreeQueryViewModelHelper.SortSubElements(sortableTreeGridView);
                }
            }

            return true;
        }

        /// <summary>
        /// Offers only text-like columns, sorted by display name, for auto search, and preselects
        /// the "Name" column when one is present. With no such column, search stays disabled and
        /// _ganttChartGridAutoSearch stays null.
        /// </summary>
        private void InitAutoSearch()
        {
            var gridFilterViewModel = _projectPlanView.GridFilter;
            if (gridFilterViewModel == null)
            {
                return;
            }
            var gridColumns = (from f in gridFilterViewModel.ColumnFilters
                               where
                                   f.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Text ||
                                   f.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.LocalizableString ||
                                   f.GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.MultilingualStringDescription
                               orderby f.GridColumn.DisplayName
                               select f.GridColumn).ToList();
            if (!gridColumns.Any())
            {
                return;
            }
            _ganttChartDataGrid.AutoSearchAvailableTextColumns = gridColumns;
            if (gridColumns.Any(c => c.Key == "Name"))
            {
                _ganttChartDataGrid.AutoSearchSelectedTextColumn = "Name";
            }
            _ganttChartDataGrid.IsAutoSearchEnabled = true;

            _ganttChartGridAutoSearch = new GanttChartGridAutoSearch(_ganttChartDataGrid, _ganttChartItemsConverter);
        }

        /// <summary>
        /// Picks a one-year timeline page. It starts on the first day of the month before the
        /// earliest top-level start date, or of the month before the current month when no activity
        /// has both kinds of date. For example, an earliest start in March gives a page start on 1
        /// February. If the latest end still lies ahead and the current month is June, the start
        /// moves forward to 1 May. The finish is always one year after the start.
        /// </summary>
        private void InitTimeline(IEnumerable<IActivityView> topMostActivities, out DateTime timelinePageStartDateTime, out DateTime timelinePageFinishDateTime)
        {
            // Null activities and activities without a start (or end) date are skipped, so the
            // minimum and maximum below never see a missing value.
            var startDates = from activity in topMostActivities
                where activity != null && activity.StartDate.HasValue
                select activity.StartDate.Value;
            var endDates = from activity in topMostActivities
                where activity != null && activity.EndDate.HasValue
                select activity.EndDate.Value;

            DateTime timelinesEarliestTime, timelinesLatestTime;
            if (!startDates.Any() || !endDates.Any())
            {
                timelinesEarliestTime = DateTime.Now;
                timelinesLatestTime = DateTime.Now;
            }
            else
            {
                timelinesEarliestTime = startDates.Min();
                timelinesLatestTime = endDates.Max();
            }

            var firstDayOfTimelinesEarliestMonth = new DateTime(timelinesEarliestTime.Year, timelinesEarliestTime.Month, 1);
            timelinePageStartDateTime = firstDayOfTimelinesEarliestMonth.AddMonths(-1);

            // Wenn das Enddatum in der Vergangenheit liegt dann reicht es einen DIR-Zeitstrahl von einem Jahr als Anzeige zu wählen
            if (DateTime.Now < timelinesLatestTime)
            {
                // Ticks are compared so the later of the two month starts is kept; this only moves
                // the page start forward, never back.
                timelinePageStartDateTime =
                    new DateTime(Math.Max(timelinePageStartDateTime.Ticks, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1).Ticks));
            }

            timelinePageFinishDateTime = (timelinePageStartDateTime).AddYears(1);

            _ganttChartDataGrid.TimelinePageStart = timelinePageStartDateTime;
            _ganttChartDataGrid.TimelinePageFinish = timelinePageFinishDateTime;

            // Working and visible day are set to span the whole day, so bars and the timeline are
            // not clipped to working hours.
            _ganttChartDataGrid.WorkingDayStart = DlhSoft.Windows.Data.TimeOfDay.MinValue;
            _ganttChartDataGrid.WorkingDayFinish = DlhSoft.Windows.Data.TimeOfDay.MaxValue;
            _ganttChartDataGrid.VisibleDayStart = DlhSoft.Windows.Data.TimeOfDay.MinValue;
            _ganttChartDataGrid.VisibleDayFinish = DlhSoft.Windows.Data.TimeOfDay.MaxValue;
        }

        /// <summary>
        /// Releases the converter from the grid and clears the filter and column helpers, then
        /// drops every reference. After this, the null-checked members such as the two
        /// editor-closing handlers and SearchNextItem do nothing.
        /// </summary>
        internal void Clear()
        {
            if (_ganttChartItemsConverter != null)
            {
                _ganttChartItemsConverter.Clear(_ganttChartDataGrid);
                _ganttChartItemsConverter = null;
            }

            if (_ganttChartGridAutoFilter != null)
            {
                _ganttChartGridAutoFilter.Clear();
                _ganttChartGridAutoFilter = null;
            }

            if (_unboundColumnsAdministrator != null)
            {
                _unboundColumnsAdministrator.Clear();
                _unboundColumnsAdministrator = null;
            }

            _ganttChartGridAutoSearch = null;
            _containerElement = null;
            _ganttChartDataGrid = null;
            _projectPlanView = null;
        }

        /// <summary>
        /// Cancels the edit for a project root without a single root activity id, for an entity
        /// without write access, and for the filter row and the inline create row. Otherwise it
        /// marks the grid as editing, a mark that OnCellEditEnding removes again.
        /// </summary>
        private void _ganttChartDataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            try
            {
                var taskItem = e.Row.Item as DataTreeGridItem;
                if (taskItem != null)
                {
                    var viewModel = taskItem.Tag as ViewModel;
                    if (viewModel != null)
                    {
                        var projectRootViewModel = viewModel as ProjectRootViewModel;
                        if (projectRootViewModel != null && projectRootViewModel.SingleRootActivityId == null ||
                            viewModel.EntityId != null && viewModel.EntityId.HasWriteAccessKind() == false)
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (viewModel is GridFilterViewModel || viewModel is CreateActivityViewModel)
						{
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                CustomizedViewTypeKeyDownExtension.SetIsEditing(_ganttChartDataGrid, true);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// OneWayToSource means the control writes into the view model's settings and never reads
        /// them back, so the saved settings only reach the control through the explicit assignments
        /// in InitializeGanttChartDataGrid.
        /// </summary>
        private void SetControlSettingBinding(ViewModel projectPlanViewModel, DependencyProperty property, string name)
        {
            var binding = new Binding(name);
            binding.Source = projectPlanViewModel;
            binding.Mode = BindingMode.OneWayToSource;
            _ganttChartDataGrid.SetBinding(property, binding);
        }

        /// <summary>
        /// Runs the layout step only once the grid has loaded or its template is applied, because
        /// SetGanttAreaVisibility needs the parent grid and its actual width.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            try
            {
                SetGanttAreaVisibility();
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        public void ExpandAllLoadedActivities()
        {
            try
            {
                _ganttChartItemsConverter.ExpandAllLoadedActivities();
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Looks only at top-level items that have children. If all of them are expanded it
        /// collapses everything; otherwise it loads and expands everything. With no such items, All
        /// returns true and the collapse branch runs.
        /// </summary>
        public void ToggleExpandAllActivities()
        {
            var activityItemsWithChildren = _ganttChartItemsConverter.GanttChartItems.Where(i => i.Indentation == 0 && !i.IsLeaf);
            var isExpandAllButtonClicked = activityItemsWithChildren.All(i => i.IsExpanded);
            if (isExpandAllButtonClicked)
            {
                CollapseAllActivities();
            }
            else
            {
                LoadAndExpandAllActivities(true);
            }
        }

        /// <summary>
        /// Change handling is switched off so that collapsing items does not start lazy loads; the
        /// expansion state still reaches each activity through OnGanttChartItemExpansionChanged.
        /// </summary>
        private void CollapseAllActivities()
        {
            try
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                foreach (var item in _ganttChartItemsConverter.GanttChartItems.Where(i => i.IsExpanded && i.HasChildren))
                {
                    item.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
            }
        }

        /// <summary>
        /// Has two modes. With a selection and ignoreSelectedItem false, only the selected branch
        /// is deep-loaded and expanded, and batched grid updates are used only when
        /// UseGridBeginUpdateItemsForExpansion says so. With ignoreSelectedItem true, every root
        /// branch is handled inside one batch update. With no selection and ignoreSelectedItem
        /// false, only the converter flags are toggled.
        /// </summary>
        public void LoadAndExpandAllActivities(bool ignoreSelectedItem = false)
        {
            // Records whether BeginUpdateItems ran, so that finally calls EndUpdateItems only to
            // match it.
            var gridUpdateGuard = false;
            try
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = true;
                var selectedItem = _ganttChartDataGrid.SelectedValue as GanttChartItem;
                if (selectedItem != null && !ignoreSelectedItem)
                {
                    LoadAndExpandAllChildActivities(selectedItem);
                    if (UseGridBeginUpdateItemsForExpansion(selectedItem))
                    {
                        _ganttChartDataGrid.BeginUpdateItems();
                        gridUpdateGuard = true;
                    }

                    _ganttChartItemsConverter.RefreshGanttChartItemChildren(selectedItem);
                }
                else if (ignoreSelectedItem)
                {
                    //if forced by toggle expansion state button  
                    _ganttChartDataGrid.BeginUpdateItems();
                    gridUpdateGuard = true;

                    // The roots are copied into a list first, because refreshing children changes
                    // the converter's item collection during the loop.
                    foreach (var ganttChartItem in _ganttChartItemsConverter.GetRootGanttChartItems().ToList())
                    {
                        LoadAndExpandAllChildActivities(ganttChartItem);
                        _ganttChartItemsConverter.RefreshGanttChartItemChildren(ganttChartItem);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                _ganttChartItemsConverter.OnlyRegisterChangesForModifiedPredecessorItem = false;
                if (gridUpdateGuard)
                {
                    _ganttChartDataGrid.EndUpdateItems();
                }
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
            }
        }

        /// <summary>
        /// Decides from the number of descendant activities. For example, 8 gives false and 40
        /// gives true. For 11 to 30 the answer depends on the displayed item count: 20 descendants
        /// with 250 items gives true, and 20 with 150 items gives false.
        /// </summary>
        private bool UseGridBeginUpdateItemsForExpansion(GanttChartItem selectedGanttChartItem)
        {
            var activityView = selectedGanttChartItem.Tag as IActivityView;
            if (activityView != null)
            {
                var subElementsCount = GetSubElementsCount(activityView);
                if (subElementsCount <= 10L) // few child records
                {
                    return false;
                }
                if (subElementsCount > 30L) // many child records
                {
                    return true;
                }
                if (_ganttChartItemsConverter.GanttChartItems.Count > 200) // many displayed ganttchart items
                {
                    return true;
                }
            }
            return false;
        }

        private long GetSubElementsCount(IActivityView activityView)
        {
            // Counts the activities produced by WithChildren, starting from the direct child
            // activities and using each activity's SubElements to reach the next level.
            return activityView.SubElements.OfType<IActivityView>().WithChildren(a => a.SubElements.OfType<IActivityView>()).Count();
        }

        private void LoadAndExpandAllChildActivities(GanttChartItem ganttChartItem)
        {
            var currentActivityViewModel = ganttChartItem.Tag as IActivityView;
            if (currentActivityViewModel != null)
            {
                LoadChildViewModels(currentActivityViewModel, true);
                SetExpandedForAllLoadedChildActivities(currentActivityViewModel);
            }
        }

        /// <summary>
        /// Expands an activity and recurses into its children only when its children are loaded and
        /// it has at least one sub-element, so the recursion stops at unloaded branches and at
        /// leaves.
        /// </summary>
        private void SetExpandedForAllLoadedChildActivities(IActivityView currentActivityViewModel)
        {
            if (currentActivityViewModel.AreLazyChildrenLoaded && currentActivityViewModel.SubElements.Count > 0)
            {
                currentActivityViewModel.IsExpanded = true;
                foreach (var child in currentActivityViewModel.ChildActivities)
                {
                    SetExpandedForAllLoadedChildActivities(child);
                }
            }
        }

        /// <summary>
        /// Deep-loads every top-level activity and then rebuilds all Gantt items at once inside a
        /// single batch update, with change handling switched off while loading.
        /// </summary>
        public void LoadAllActivities()
        {
            try
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                _ganttChartDataGrid.BeginUpdateItems();
                var topMostActivities = _projectPlanView.SubElements.OfType<IActivityView>().ToList();
                foreach (var topMostActivityView in topMostActivities)
                {
                    LoadChildViewModels(topMostActivityView, true);
                }
                _ganttChartItemsConverter.RefreshGanttChart();
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                _ganttChartDataGrid.EndUpdateItems();
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
            }
        }

        #region Scheduling

        /// <summary>
        /// Key of the column the current cell was in before the latest cell change;
        /// IsValueWithUnitEdited compares it with the next column.
        /// </summary>
        private string CurrentColumnHeader { get; set; }
        /// <summary>
        /// Keys of the columns edited since the last processing step. OnCellEditEnding adds to it,
        /// the Process methods clear it, and OnRowEditEnding replaces it with a new set.
        /// </summary>
        private ISet<string> EditedColumns { get; set; }
        /// <summary>
        /// Set by the Process methods from their handler's result, with the last one to run
        /// deciding. It is read when the deferred row commit runs and reset to false after a
        /// successful commit.
        /// </summary>
        private bool MustSchedule { get; set; }
        private bool IsDiffView { get; set; }

        /// <summary>
        /// For example, Workload gives "Workload", or "CurrentActivity.Workload" when IsDiffView is
        /// true.
        /// </summary>
        private string GetSchedulingColumnProperty(SchedulingColumn key)
        {
            return (IsDiffView ? "CurrentActivity." : "") + SchedulingColumnProperties[key];
        }

        private TimeSpan GetUpdateScaleInterval(SchedulingPrecision schedulingPrecision)
        {
            TimeSpan updateScaleInterval = TimeSpan.Zero;
            switch (schedulingPrecision)
            {
                case SchedulingPrecision.DayPrecision:
                    updateScaleInterval = new TimeSpan(1, 0, 0, 0);
                    break;
                case SchedulingPrecision.TickPrecision:
                    updateScaleInterval = new TimeSpan(0, 1, 0, 0);
                    break;
            }
            return updateScaleInterval;
        }

        /// <summary>
        /// Records the edited column's key, taken from a ContentControl header's Tag or from a
        /// GridColumnViewModel header. Enum columns and the duration, start, end and workload tick
        /// columns commit the row right away through OnRowEditEnding, without waiting for the row
        /// to end. On cancel or Escape, a property change is raised for the column key on the
        /// ActivityViewModel, so the cell shows the model value again.
        /// </summary>
        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs args)
        {
            CustomizedViewTypeKeyDownExtension.SetIsEditing(_ganttChartDataGrid, false);
            try
            {
                string editedUserDefinedColumnKey = string.Empty;
                var header = args.Column.Header as ContentControl;
                if (header != null)
                {
                    editedUserDefinedColumnKey = header.Tag.ToString();
                }
                else
                {
                    var gcvm = args.Column.Header as GridColumnViewModel;
                    if (gcvm != null)
                    {
                        editedUserDefinedColumnKey = gcvm.Key;
                    }
                }
                if (!string.IsNullOrWhiteSpace(editedUserDefinedColumnKey))
                {
                    EditedColumns.Add(editedUserDefinedColumnKey);
                    var gridColumn = GetGridColumnByKey(_ganttChartDataGrid.DataTreeGrid, editedUserDefinedColumnKey);
                    if (gridColumn != null && gridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Enum)
                    {
                        OnRowEditEnding(args.Row);
                    }
                    else if (gridColumn != null)
                    {
                        if (editedUserDefinedColumnKey == "DurationInTicks" || editedUserDefinedColumnKey == "StartDate" || editedUserDefinedColumnKey == "EndDate" || editedUserDefinedColumnKey == "WorkloadInResourceTicks")
                        {
                            OnRowEditEnding(args.Row);
                        }
                    }
                }


                if (args.EditAction == DataGridEditAction.Cancel || Keyboard.IsKeyDown(Key.Escape))
                {
                    var taskItem = ((ExtendedGanttChartDataGrid)sender).CurrentCell.Item as GanttChartItem;
                    if (taskItem != null)
                    {

                        var viewModel = taskItem.Tag as ActivityViewModel;

                        if (viewModel != null)
                        {
                            viewModel.NotifyPropertyChanged(editedUserDefinedColumnKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// True when the edited column set holds that scheduling column's key, with the diff-view
        /// prefix applied.
        /// </summary>
        private bool HasColumnChanged(SchedulingColumn schedulingColumn)
        {
            return EditedColumns.Contains(GetSchedulingColumnProperty(schedulingColumn));
        }

        /// <summary>
        /// Checks if only value with unit has changed on the last column change.
        /// </summary>
        /// <param name="nextDataGridColumnHeader">Next column that will have the focus.</param>
        /// <param name="value">Value column like Workload.</param>
        /// <param name="unit">Unit column like WorkloadUnit.</param>
        /// <returns>True if only value with unit has changed.</returns>
        private bool IsValueWithUnitEdited(string nextDataGridColumnHeader, SchedulingColumn value, SchedulingColumn unit)
        {
            // For example, with CurrentColumnHeader "Workload", moving to "StartDate" gives true.
            // Moving to "WorkloadUnit" gives false, so the value and its unit are processed
            // together only after focus leaves both columns.
            return nextDataGridColumnHeader != GetSchedulingColumnProperty(value) &&
                nextDataGridColumnHeader != GetSchedulingColumnProperty(unit) &&
                (CurrentColumnHeader == GetSchedulingColumnProperty(value) || CurrentColumnHeader == GetSchedulingColumnProperty(unit));
        }

        /// <summary>
        /// Resolves successor and predecessor view models; a missing one throws and is reported
        /// through the outer catch. The dependency type is set to finish-to-start whether or not
        /// CreatePredecessor succeeds. On failure both activities are refreshed with their loaded
        /// children before the exception is rethrown and reported.
        /// </summary>
        private void OnCreatingDependencyLine(object sender, CreatingDependencyLineEventArgs e)
        {
            try
            {
                var successor = GetEditedActivityViewModel(e.GanttChartItem);
                if (successor == null)
                {
                    throw new NullReferenceException();
                }

                var predecessor = GetEditedActivityViewModel(e.PredecessorItem.Item);
                if (predecessor == null)
                {
                    throw new NullReferenceException();
                }

                try
                {
                    new ControlFlowCreatedHandler().CreatePredecessor(successor, predecessor);
                    e.PredecessorItem.DependencyType = DependencyType.FinishStart;
                }
                catch (Exception)
                {
                    e.PredecessorItem.DependencyType = DependencyType.FinishStart;
                    // Workaround since the Gantt Chart control tries to create dependency
                    // line by itself.
                    ViewModelService.RefreshViewModelsWithAllLoadedChildren(new ViewModel[] { (ViewModel)predecessor, (ViewModel)successor }, true);
                    throw;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        private void OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            OnRowEditEnding(e.Row);
        }

        /// <summary>
        /// Collects the grid columns for the edited keys, then starts a new EditedColumns set
        /// before queuing the commit. Edits made before the queued call runs therefore go to the
        /// next commit, while the queued call uses the column list captured here. Program
        /// activities are refused with an error and nothing is queued.
        /// </summary>
        void OnRowEditEnding(DataGridRow row)
        {
            try
            {
                var taskItem = row.Item as DataTreeGridItem;
                if (taskItem == null)
                {
                    return;
                }
                var activityViewModel = GetEditedActivityViewModel(taskItem);

                if (activityViewModel == null)
                {
                    return;
                }
                if (activityViewModel.IsProgramActivity)
                {
                    ErrorProvider.Instance.AddError(new Exception("QueryComponent_Exceptions_NoUpdateActivityReference"));
                    return;
                }

                var editedUserDefinedColumns = new List<GridColumnViewModel>();
                var grid = taskItem.DataTreeGrid;
                foreach (var userDefinedColumn in EditedColumns)
                {
                    var column = GetGridColumnByKey(grid, userDefinedColumn);
                    if (column != null)
                    {
                        editedUserDefinedColumns.Add(column);
                    }
                }
                EditedColumns = new HashSet<string>();
                // Runs later at Background priority, so the grid finishes its own edit handling
                // first. On failure the error is reported and the activity is reloaded at depth 0
                // to throw away the rejected values; MustSchedule is then left as it was.
                _containerElement.Dispatcher.BeginInvoke(new DispatcherOperationCallback((param) =>
                {
                    try
                    {
                        var changeActivityHandler = new ActivityChangedHandler();

                        if (MustSchedule)
                        {
                            changeActivityHandler.ChangeActivityAndSchedule(activityViewModel, editedUserDefinedColumns);
                        }
                        else
                        {
                            changeActivityHandler.ChangeActivity(activityViewModel, editedUserDefinedColumns);
                        }

                        MustSchedule = false;
                    }
                    catch (Exception ex)
                    {
                        ErrorProvider.Instance.AddError(ex);
                        try
                        {
                            ViewModelService.RefreshViewModel(activityViewModel as ViewModel, 0, false);
                        }
                        catch (Exception exception)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                    return null;
                }), DispatcherPriority.Background, new object[] { null });
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Returns the view model of the first unbound column whose key matches, or null if no
        /// column matches or the column has no view model.
        /// </summary>
        private GridColumnViewModel GetGridColumnByKey(DataTreeGrid dataTreeGrid, string columnKey)
        {
            var ugc = (from c in dataTreeGrid.Columns.OfType<DataGridUnboundColumn>()
                       where c.ColumnViewModel != null && c.ColumnViewModel.Key == columnKey
                       select c).FirstOrDefault();
            return ugc == null ? null : ugc.ColumnViewModel;
        }

        /// <summary>
        /// The handler's result decides whether the later row commit also schedules; clearing
        /// EditedColumns means that commit no longer lists the processed columns.
        /// </summary>
        private void ProcessEndDate(IActivityView activityViewModel)
        {
            var endDateChanged = new ActivityEndDateChangedHandler();
            MustSchedule = endDateChanged.ChangeActivityEndDate(activityViewModel);

            EditedColumns.Clear();
        }

        private void ProcessStartDate(IActivityView activityViewModel)
        {
            var startDateChanged = new ActivityStartDateChangedHandler();
            MustSchedule = startDateChanged.ChangeActivityStartDate(activityViewModel);

            EditedColumns.Clear();
        }

        private void ProcessWorkload(IActivityView activityViewModel)
        {
            var workloadChanged = new ActivityWorkloadChangedHandler();
            MustSchedule = workloadChanged.ChangeActivityWorkload(activityViewModel);

            EditedColumns.Clear();
        }

        private void ProcessDuration(IActivityView activityViewModel)
        {
            var durationChanged = new ActivityDurationChangedHandler();
            MustSchedule = durationChanged.ChangeActivityDuration(activityViewModel);

            EditedColumns.Clear();
        }

        /// <summary>
        /// The checks run in order: a plain activity view model, then the current activity of an
        /// editable difference row, then a project root. Any other tag, including a read-only
        /// difference row, gives null, and callers then skip the row.
        /// </summary>
        public IActivityView GetEditedActivityViewModel(DataTreeGridItem dataTreeGridItem)
        {
            if (dataTreeGridItem.Tag is ActivityViewModel)
            {
                return dataTreeGridItem.Tag as ActivityViewModel;
            }
            if (dataTreeGridItem.Tag is ActivityDifferenceViewModel)
            {
                var diff = (ActivityDifferenceViewModel)dataTreeGridItem.Tag;
                if (diff.IsEditable)
                {
                    return diff.CurrentActivity;
                }
            }
            if (dataTreeGridItem.Tag is ProjectRootViewModel)
            {
                return dataTreeGridItem.Tag as ProjectRootViewModel;
            }
            return null;
        }

        /// <summary>
        /// When edits are pending, this handles each completed edit once the current cell moves.
        /// Workload and duration are processed when focus leaves their value and unit pair, and
        /// start and end dates as soon as they appear in EditedColumns. Each Process call clears
        /// EditedColumns, so once one step has run the later HasColumnChanged checks see an empty
        /// set. The early returns for a missing item or activity skip the update of
        /// CurrentColumnHeader at the end.
        /// </summary>
        private void OnCurrentCellChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                var dataGrid = sender as GanttChartDataGrid;
                if (dataGrid == null)
                {
                    return;
                }
                var dataGridColumn = dataGrid.CurrentColumn;
                if (dataGridColumn == null)
                {
                    return;
                }
                // Stays empty for any other header type, and an empty key never matches a
                // scheduling column.
                var nextDataGridColumnHeader = string.Empty;
                if (dataGridColumn.Header is ContentControl)
                {
                    nextDataGridColumnHeader = ((ContentControl)dataGridColumn.Header).Tag.ToString();
                }
                else if (dataGridColumn.Header is GridColumnViewModel)
                {
                    nextDataGridColumnHeader = ((GridColumnViewModel)dataGridColumn.Header).Key;
                }

                if (EditedColumns.Count > 0)
                {
                    var taskItem = dataGrid.CurrentCell.Item as GanttChartItem;

                    if (taskItem == null)
                    {
                        return;
                    }

                    var activityViewModel = GetEditedActivityViewModel(taskItem);

                    if (activityViewModel == null)
                    {
                        return;
                    }

                    if (IsValueWithUnitEdited(nextDataGridColumnHeader, SchedulingColumn.Workload, SchedulingColumn.WorkloadUnit))
                    {
                        ProcessWorkload(activityViewModel);
                    }

                    if (IsValueWithUnitEdited(nextDataGridColumnHeader, SchedulingColumn.Duration, SchedulingColumn.DurationUnit))
                    {
                        ProcessDuration(activityViewModel);
                    }

                    if (HasColumnChanged(SchedulingColumn.StartDate))
                    {
                        ProcessStartDate(activityViewModel);
                    }

                    if (HasColumnChanged(SchedulingColumn.EndDate))
                    {
                        ProcessEndDate(activityViewModel);
                    }

                }

                CurrentColumnHeader = nextDataGridColumnHeader;
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        #endregion

        /// <summary>
        /// Scrolls the timeline to the selected item's start (with 0.0 as the second argument) or
        /// finish (with 0.66). Without a selection it uses the earliest start and latest finish of
        /// the roots whose start and finish are both set.
        /// </summary>
        public void SetTimelinePositionForActivity(bool useStartOfActivity)
        {
            DateTime itemTimeStart;
            DateTime itemTimeFinish;

            var taskItem = _ganttChartDataGrid.SelectedValue as GanttChartItem;
            if (taskItem == null)
            {
                // With no selection, the span covers all roots that have dates. If no root has
                // dates, the timeline is left where it is.
                var activeProject = _ganttChartDataGrid.GetRoots().Where((GanttChartItem item) => item.Start != DateTime.MinValue && item.Finish != DateTime.MinValue);
                if (!activeProject.Any())
                {
                    return;
                }
                itemTimeStart = activeProject.Min((GanttChartItem item) => item.Start);
                itemTimeFinish = activeProject.Max((GanttChartItem item) => item.Finish);
            }
            else
            {
                // The selection is skipped only when both of its times are unset; an item with
                // only one unset time is still positioned.
                if (taskItem.Start == DateTime.MinValue && taskItem.Finish == DateTime.MinValue)
                {
                    return;
                }

                itemTimeStart = taskItem.Start;
                itemTimeFinish = taskItem.Finish;
            }

            if (useStartOfActivity)
            {
                _ganttChartDataGrid.SetTimelinePosition(itemTimeStart, 0.0);
            }
            else
            {
                _ganttChartDataGrid.SetTimelinePosition(itemTimeFinish, 0.66);
            }
        }

        /// <summary>
        /// Uses the width stored on the view when there is one, otherwise one third of the grid's
        /// actual width; for example, 1200 gives 400.
        /// </summary>
        private double GetDefaultDataGridWidth()
        {
            if (_projectPlanView != null)
            {
                if (_projectPlanView.GridWidth.HasValue)
                {
                    return _projectPlanView.GridWidth.Value;
                }
            }

            return _ganttChartDataGrid.ActualWidth/3;
        }

        /// <summary>
        /// Hiding gives the first column of the parent layout grid its full actual width and
        /// collapses the splitter; showing restores the default data grid width. It does nothing
        /// when the grid, its data context, the Gantt view, the parent grid or its first column is
        /// missing.
        /// </summary>
        public void SetGanttAreaVisibilityToCollapsed(bool hideGanttArea)
        {
            if (_ganttChartDataGrid == null || _ganttChartDataGrid.DataContext == null || _ganttChartDataGrid.GanttChartView == null)
            {
                return;
            }

            var parentGrid = UiHelper.GetParentObject(_ganttChartDataGrid.GanttChartView) as Grid;
            if (parentGrid == null)
            {
                return;
            }
            var firstColumn = parentGrid.ColumnDefinitions.FirstOrDefault();
            if (firstColumn == null)
            {
                return;
            }

            var gridSplitter = UiHelper.FindChild<GridSplitter>(parentGrid);
            if (gridSplitter != null)
            {
                gridSplitter.Visibility = hideGanttArea ? Visibility.Collapsed : Visibility.Visible;
            }
            firstColumn.Width = hideGanttArea ? new GridLength(parentGrid.ActualWidth) : new GridLength(GetDefaultDataGridWidth());

            // This must be done here since the width does not settle before the Visiblity is set.
            _ganttChartDataGrid.GanttChartView.Visibility = hideGanttArea ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Applies the hidden-or-shown state stored in the current Gantt view settings when the
        /// grid loads; missing settings mean the Gantt area is shown. The width is applied only
        /// when it is positive, because the actual width can still be zero before layout.
        /// </summary>
        private void SetGanttAreaVisibility()
        {
            if (_ganttChartDataGrid == null || _ganttChartDataGrid.DataContext == null || _ganttChartDataGrid.GanttChartView == null)
            {
                return;
            }

            var parentGrid = UiHelper.GetParentObject(_ganttChartDataGrid.GanttChartView) as Grid;
            if (parentGrid == null)
            {
                return;
            }
            var firstColumn = parentGrid.ColumnDefinitions.FirstOrDefault();
            if (firstColumn == null)
            {
                return;
            }

            var gridSplitter = UiHelper.FindChild<GridSplitter>(parentGrid);

            var ganttViewSettingsModel = _projectPlanView.CurrentGanttViewSettings;
            var hideGanttArea = ganttViewSettingsModel != null && ganttViewSettingsModel.IsGanttAreaHidden;
            var dataGridWidth = hideGanttArea ? parentGrid.ActualWidth : GetDefaultDataGridWidth();
            if (dataGridWidth > 0)
            {
                firstColumn.Width = new GridLength(dataGridWidth);
            }

            // This must be done here since the width does not settle before the Visiblity is set.
            _ganttChartDataGrid.GanttChartView.Visibility = hideGanttArea ? Visibility.Collapsed : Visibility.Visible;
            if (gridSplitter != null)
            {
                gridSplitter.Visibility = hideGanttArea ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Loads the input and output ports for the selected activity into
        /// CurrentActivityWithPorts. It returns early when there is no selection, when the button
        /// is hidden by the view, when the ports control is found but not visible, or when the
        /// settings hide input and output.
        /// </summary>
        public void SetActivityWithPorts()
        {
            if (_ganttChartDataGrid == null || _ganttChartDataGrid.DataContext == null || _projectPlanView == null || _ganttChartDataGrid.SelectedValue == null)
            {
                return;
            }
            if (_projectPlanView.HideInputOutputButton)
            {
                return;
            }

            // The ports control is looked up by name inside the enclosing ContentControl; if it is
            // not found, a query still runs for an activity, but its result is never assigned.
            var contentControl = UiHelper.TryFindParent<ContentControl>(_ganttChartDataGrid);
            ActivityWithPorts activityWithPorts = null;
            if (contentControl != null)
            {
                // WFSOCAF-2483: Wir brauchen hier den angezeigten activityWithPorts Control (von Ribbon oder vom SpecifiedCommandsBar) -> wir müssen den View durchsuchen
                activityWithPorts = UiHelper.FindVisualChildByName<ActivityWithPorts>(contentControl, "activityWithPorts");
            }
			if (activityWithPorts != null && activityWithPorts.Visibility != Visibility.Visible)
            {
                return;
            }

            if (_projectPlanView.CurrentGanttViewSettings != null && _projectPlanView.CurrentGanttViewSettings.IsInputOutputVisible == false)
            {
                return;
            }

            var taskItem = _ganttChartDataGrid.SelectedValue as GanttChartItem;
            if (taskItem != null)
            {
                var activityViewModel = taskItem.Tag as ActivityViewModel;
                if (activityViewModel != null)
                {
                    const string modelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityWithPortsService";
                    const string operationId = "QueryActivityWithPorts";

                    // The service call runs on a background task so the UI is not blocked; errors
                    // are reported and then rethrown inside that task.
                    new System.Threading.Tasks.Task(() =>
                    {
                        try
                        {
                            var result = ViewModelService.ExecuteOperation(modelServiceId, operationId, activityViewModel, activityViewModel) as ActivityWithPortsViewModel;
                            if (result != null && activityWithPorts != null)
                            {
                                result.ContextViewModel = _projectPlanView as ViewModel;
                                _projectPlanView.CurrentActivityWithPorts = result;
                            }
                        }
                        catch (Exception exception)
                        {
                            ErrorProvider.Instance.AddError(exception);
                            throw;
                        }
                    }).Start();
                    return;
                }
            }

            // Reached when the selection is not an ActivityViewModel; the shown ports are then
            // cleared.
            if (activityWithPorts != null)
            {
                _projectPlanView.CurrentActivityWithPorts = null;
            }
        }

        public bool SearchNextItem(bool searchFromBegin)
        {
            return _ganttChartGridAutoSearch != null && _ganttChartGridAutoSearch.SearchNextItem(searchFromBegin);
        }

        /// <summary>
        /// Computes the due date from the current Gantt settings, applies it as the plan's activity
        /// filter, and reloads the plan and its Gantt items.
        /// </summary>
        public void FilterByDueDate()
        {
            if (_projectPlanView == null)
            {
                return;
            }

            var dueDate = _projectPlanView.CurrentGanttViewSettings.FilterDueDate.GetCalculatedFilterDate();
            ProjectPlanViewModelUtil.InitProjectPlanActivityDueDateFilter(_projectPlanView.AsViewModel, dueDate);
            RefreshView();
        }

        /// <summary>
        /// Item change events are suppressed while the plan reloads, then the Gantt items are
        /// rebuilt in one pass. The cursor override and the event flag are restored in finally, so
        /// an exception does not leave them changed.
        /// </summary>
        private void RefreshView()
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.None, GetType());
            try
            {
                _ganttChartItemsConverter.HandleItemChangedEvents = false;
                ProjectPlanViewModelUtil.RefreshProjectPlan(_projectPlanView.AsViewModel);
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
                _ganttChartItemsConverter.RefreshGanttChart();
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
                _ganttChartItemsConverter.HandleItemChangedEvents = true;
            }
        }

        /// <summary>
        /// Adds an activity from an inline create row. It walks from the sender's Gantt item
        /// through its CreateActivityViewModel to the parent activity's plan, returning quietly if
        /// any link is missing. Handled is set only after the properties pass validation, which
        /// receives the negation of exitSilentlyWhenPropertiesNotSet, so invalid input leaves the
        /// event to continue.
        /// </summary>
        public static void InlineCreateActivity(object sender, RoutedEventArgs e, bool exitSilentlyWhenPropertiesNotSet)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            var dataCtx = frameworkElement.DataContext as GanttChartItem;
            if (dataCtx == null)
            {
                return;
            }

            var createActivityViewModel = dataCtx.Tag as CreateActivityViewModel;
            if (createActivityViewModel == null)
            {
                return;
            }

            var parentActivityView = createActivityViewModel.ParentViewModel as IActivityView;
            if (parentActivityView == null)
            {
                return;
            }
            var plan = parentActivityView.ProjectPlanView;
            if (plan == null)
            {
                return;
            }

            if (!ProjectPlanViewModelUtil.AreInlineActivityPropertiesValid(createActivityViewModel, !exitSilentlyWhenPropertiesNotSet))
            {
                return;
            }

            e.Handled = true;

            ProjectPlanViewModelUtil.TryAddInlineActivity(createActivityViewModel, plan);
        }

        /// <summary>
        /// Lets the grid close an open cell editor when focus leaves it; the null-conditional call
        /// does nothing after Clear.
        /// </summary>
        private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _ganttChartDataGrid?.CloseEditorOnPreviewLostKeyboardFocus(sender, e);
        }

        /// <summary>
        /// Lets the grid close an open cell editor on a mouse press elsewhere; it also does nothing
        /// once Clear has run.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ganttChartDataGrid?.CloseEditorOnPreviewMouseLeftButtonDown(sender, e);
        }
    }
}
