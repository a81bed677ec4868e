/*
 * Keeps the time-recording grids (organization and project views) in step with a chosen date
 * interval and computes their planned and actual time totals. ViewModelAccess reaches the owning
 * view model's interval dates, selected date, grid columns and change notification only through
 * the delegates it was built with, so the static helpers never touch that view model's fields. A
 * change of interval flows through SetIntervalDates: it re-queries the data with an overlap
 * filter, rebuilds one grid column per day, fills the per-day time view models and stores the new
 * dates. Summaries walk the same tree of organizations, projects, activities and cost centers and
 * add up per-day planned and actual times.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	public static class TimeRecordingUtil
	{
		/// <summary>
		/// Hands static helpers read and write access to one time-recording view model's state.
		/// Each property forwards every get and set to the matching delegate, so nothing is cached
		/// here and each read reflects the owner's current value.
		/// </summary>
		public class ViewModelAccess
		{
			public delegate void OnFirePropertyChanged(string changedPropertyName);
			public delegate DateTime OnGetIntervalStartDate();
			public delegate void OnSetIntervalStartDate(DateTime startDate);
			public delegate DateTime OnGetIntervalEndDate();
			public delegate void OnSetIntervalEndDate(DateTime endDate);
			public delegate DateTime OnGetSelectedDate();
			public delegate void OnSetSelectedDate(DateTime selectedDate);
			public delegate Boolean OnGetIsInitialViewDataLoaded();
			public delegate void OnSetIsInitialViewDataLoaded(Boolean isInitialViewDataLoaded);
			public delegate TimeRecordingInstanceSettingsViewModel OnGetCurrentSettings();

			/// <summary>
			/// Root of the loaded tree; used as the target of filters and refreshes and as the
			/// start of summary and fill walks.
			/// </summary>
			ViewModel _contextViewModel;
			OnGetIntervalStartDate _onGetIntervalStartDate;
			OnSetIntervalStartDate _onSetIntervalStartDate;
			OnGetIntervalEndDate _onGetIntervalEndDate;
			OnSetIntervalEndDate _onSetIntervalEndDate;
			OnGetSelectedDate _onGetSelectedDate;
			OnSetSelectedDate _onSetSelectedDate;
			OnGetIsInitialViewDataLoaded _onGetIsInitialViewDataLoaded;
			OnSetIsInitialViewDataLoaded _onSetIsInitialViewDataLoaded;
			ViewModelCollection<GridColumnViewModel> _gridColumns;
			OnFirePropertyChanged _onFirePropertyChanged;
			OnGetCurrentSettings _onGetCurrentSettings;

			public ViewModelAccess
			(
				ViewModel contextViewModel
				,OnGetIntervalStartDate onGetIntervalStartDate
				,OnSetIntervalStartDate onSetIntervalStartDate
				,OnGetIntervalEndDate onGetIntervalEndDate
				,OnSetIntervalEndDate onSetIntervalEndDate
				,OnGetSelectedDate onGetSelectedDate
				,OnSetSelectedDate onSetSelectedDate
				,OnGetIsInitialViewDataLoaded onGetIsInitialViewDataLoaded
				,OnSetIsInitialViewDataLoaded onSetIsInitialViewDataLoaded
				,ViewModelCollection<GridColumnViewModel> gridColumns
				,OnFirePropertyChanged onFirePropertyChanged
				,OnGetCurrentSettings onGetCurrentSettings
			)
			{
				_contextViewModel = contextViewModel;
				_onGetIntervalStartDate = onGetIntervalStartDate;
				_onSetIntervalStartDate = onSetIntervalStartDate;
				_onGetIntervalEndDate = onGetIntervalEndDate;
				_onSetIntervalEndDate = onSetIntervalEndDate;
				_onGetSelectedDate = onGetSelectedDate;
				_onSetSelectedDate = onSetSelectedDate;
				_onGetIsInitialViewDataLoaded = onGetIsInitialViewDataLoaded;
				_onSetIsInitialViewDataLoaded = onSetIsInitialViewDataLoaded;
				_gridColumns = gridColumns;
				_onFirePropertyChanged = onFirePropertyChanged;
				// Starts unblocked; SetIntervalDates sets it only while it assigns the interval
				// properties.
				BlockIntervalSetters = false;
				_onGetCurrentSettings = onGetCurrentSettings;
			}

			public ViewModel ContextViewModel
			{
				get
				{
					return _contextViewModel;
				}
			}

			public DateTime IntervalStartDate
			{
				get
				{
					return _onGetIntervalStartDate();
				}

				set
				{
					_onSetIntervalStartDate(value);
				}
			}

			public DateTime IntervalEndDate
			{
				get
				{
					return _onGetIntervalEndDate();
				}

				set
				{
					_onSetIntervalEndDate(value);
				}
			}

			public DateTime SelectedDate
			{
				get
				{
					return _onGetSelectedDate();
				}

				set
				{
					_onSetSelectedDate(value);
				}
			}

			public Boolean IsInitialViewDataLoaded
			{
				get
				{
					return _onGetIsInitialViewDataLoaded();
				}

				set
				{
					_onSetIsInitialViewDataLoaded(value);
				}
			}

			public ViewModelCollection<GridColumnViewModel> GridColumns
			{
				get
				{
					return _gridColumns;
				}
			}

			public void FirePropertyChanged(String changedPropertyName)
			{
				_onFirePropertyChanged(changedPropertyName);
			}

			/// <summary>
			/// While true, UpdateGridColumns returns at once. SetIntervalDates sets it around its
			/// own property assignments, so any column update reached through the interval setter
			/// callbacks does nothing there.
			/// </summary>
			public bool BlockIntervalSetters { get; set; }

			/// <summary>
			/// Invokes the settings delegate on every read, so callers that read it twice get two
			/// delegate calls.
			/// </summary>
			public TimeRecordingInstanceSettingsViewModel GetCurrentSettings
			{
				get
				{
					return _onGetCurrentSettings();
				}
			}
		}

		/// <summary>
		/// Finds the nearest ViewModelAccess for any object: the object or its nearest organization
		/// time-recording ancestor is tried first, then a project one. Returns null for
		/// non-ViewModel input or when neither kind is found.
		/// </summary>
		public static ViewModelAccess GetViewModelAccess(Object o)
		{
			ViewModel vm = o as ViewModel;
			if (vm == null)
			{
				return null;
			}

			OrganizationTimeRecordingViewModel otrvm = vm.GetThisOrParentViewModelOfType<OrganizationTimeRecordingViewModel>();
			if (otrvm != null)
			{
				return otrvm.ViewModelAccess;
			}

			ProjectTimeRecordingViewModel ptrvm = vm.GetThisOrParentViewModelOfType<ProjectTimeRecordingViewModel>();
			if (ptrvm != null)
			{
				return ptrvm.ViewModelAccess;
			}

			return null;
		}

		#region Initial and manual date adjust

		/// <summary>
		/// Uses the current thread culture's first weekday; see the overload for how the day is
		/// found.
		/// </summary>
		public static DateTime GetFirstDayOfWeek(this DateTime dayInWeek)
		{
			CultureInfo currentCultureInfo = CultureInfo.CurrentCulture;
			return GetFirstDayOfWeek(dayInWeek, currentCultureInfo);
		}

		/// <summary>
		/// Steps back one day at a time from the date part until the weekday matches the culture's
		/// first day, so the loop runs at most six times. Example: a Wednesday with Monday as first
		/// weekday steps back twice to Monday; with Sunday as first weekday it steps back three
		/// times to Sunday. The time of day is dropped.
		/// </summary>
		public static DateTime GetFirstDayOfWeek(DateTime dayInWeek, CultureInfo cultureInfo)
		{
			DayOfWeek firstDayInWeek = cultureInfo.DateTimeFormat.FirstDayOfWeek;
			DateTime firstDayOfWeek = dayInWeek.Date;
			while (firstDayOfWeek.DayOfWeek != firstDayInWeek)
			{
				firstDayOfWeek = firstDayOfWeek.AddDays(-1);
			}

			return firstDayOfWeek;
		}

		/// <summary>
		/// Adds six days to the week's first day, giving a seven-day span that ends on the weekday
		/// before the culture's first day.
		/// </summary>
		public static DateTime GetLastDayOfWeek(this DateTime dayInWeek)
		{
			DateTime firstDayOfWeek = GetFirstDayOfWeek(dayInWeek);
			DateTime lastDayOfWeek = firstDayOfWeek.AddDays(6);
			return lastDayOfWeek;
		}

		/// <summary>
		/// Same results as calling GetFirstDayOfWeek and GetLastDayOfWeek, but the first-day search
		/// runs only once.
		/// </summary>
		public static void GetFirstAndLastDayOfWeek(this DateTime dayInWeek, out DateTime firstDay, out DateTime lastDay)
		{
			firstDay = GetFirstDayOfWeek(dayInWeek);
			lastDay = firstDay.AddDays(6);
		}

		/// <summary>
		/// Uses the week containing currentDate under the current culture; the initial-call flag
		/// skips the data refresh.
		/// </summary>
		static void SetInitialStartAndEndDate(ViewModelAccess viewModelAccess, DateTime currentDate)
		{
			DateTime intervalStartDate;
			DateTime intervalEndDate;
			GetFirstAndLastDayOfWeek(currentDate, out intervalStartDate, out intervalEndDate);
			SetIntervalDates(viewModelAccess, intervalStartDate, intervalEndDate, true);
		}

		/// <summary>
		/// Uses the stored interval only when settings exist and both dates have values; otherwise
		/// it falls back to the current week around today.
		/// </summary>
		public static void SetInitialStartAndEndDate(ViewModelAccess viewModelAccess, TimeRecordingInstanceSettingsViewModel settings)
		{
			if (settings == null || !settings.IntervalStartDate.HasValue || !settings.IntervalEndDate.HasValue)
			{
				SetInitialStartAndEndDate(viewModelAccess, DateTime.Now.Date);
			}
			else
			{
				SetIntervalDates(viewModelAccess, settings.IntervalStartDate.Value, settings.IntervalEndDate.Value, true);
			}
		}

		/// <summary>
		/// Public path for user-driven changes: unlike the initial setup, it always refreshes the
		/// data before updating columns.
		/// </summary>
		public static void SetIntervalDates(ViewModelAccess viewModelAccess, DateTime start, DateTime end)
		{
			SetIntervalDates(viewModelAccess, start, end, false);
		}

		/// <summary>
		/// Order matters: the refresh reloads rows for the new interval first, so that
		/// UpdateGridColumns then fills per-day values on the newly loaded rows and not the old
		/// ones. The interval properties are written last, inside the block, so setter callbacks
		/// cannot rebuild the columns a second time.
		/// </summary>
		private static void SetIntervalDates(ViewModelAccess viewModelAccess, DateTime start, DateTime end, bool isInitialCall)
		{
			// First refresh, then update
			if (!isInitialCall)
			{
				RefreshTimeRecordingViewModel(viewModelAccess, start, end);
			}

			// Runs before BlockIntervalSetters is set to true; if it were set first, this call
			// would return without doing anything.
			UpdateGridColumns(viewModelAccess, start, end);

			viewModelAccess.BlockIntervalSetters = true;
			try
			{
				viewModelAccess.IntervalStartDate = start;
				viewModelAccess.IntervalEndDate = end;

				// Carry over to settings
				if (viewModelAccess.GetCurrentSettings != null)
				{
					viewModelAccess.GetCurrentSettings.IntervalStartDate = start;
					viewModelAccess.GetCurrentSettings.IntervalEndDate = end;
				}

				// Selected date wasn't displayed earlier
				if (viewModelAccess.SelectedDate < start || viewModelAccess.SelectedDate > end)
				{
					// Today is displayed intensively
					if (DateTime.Now.Date >= start.Date && DateTime.Now.Date <= end.Date)
					{
						viewModelAccess.SelectedDate = DateTime.Now.Date;
					}
					else
					{
						viewModelAccess.SelectedDate = start;
					}
				}
			}
			finally
			{
				// Runs even when a setter throws, so later calls to UpdateGridColumns are not
				// blocked for good.
				viewModelAccess.BlockIntervalSetters = false;
			}
		}

		/// <summary>
		/// Replaces the context view model's filters with two conditions that together keep
		/// activities overlapping the interval: StartDate before the day after the end, and EndDate
		/// on or after the start. Example: for Monday through Sunday, an activity from the previous
		/// Friday to Tuesday matches, but one ending on the previous Sunday does not. Returns
		/// without doing anything when there is no context view model.
		/// </summary>
		static void RefreshTimeRecordingViewModel(ViewModelAccess viewModelAccess, DateTime intervalStart, DateTime intervalEnd)
		{
			if (viewModelAccess.ContextViewModel == null)
			{
				return;
			}

			// Bundle the filters
			viewModelAccess.ContextViewModel.ClearFilter();

			QueryCondition queryConditionStart = new QueryCondition()
			{
				PropertyName = "StartDate",
				NavigationPath = "Activity",
				PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = "<",
				Param = intervalEnd.Date.AddDays(1).ToString(CultureInfo.InvariantCulture)
			};

			// The two conditions are joined with AND, so both must hold: a test for overlap, not
			// for containment.
			queryConditionStart.CombinationOperatorToPreviousCondition = Operator.AND;

			Filter filterStart = new Filter()
			{
				ContextType = typeof(ActivityTimeRecordingViewData).FullName,
				Condition = queryConditionStart,
				CollectionName = "*"
			};

			viewModelAccess.ContextViewModel.AddFilter(filterStart);

			QueryCondition queryConditionEnd = new QueryCondition()
			{
				PropertyName = "EndDate",
				NavigationPath = "Activity",
				PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = ">=",
				Param = intervalStart.Date.ToString(CultureInfo.InvariantCulture)
			};

			queryConditionEnd.CombinationOperatorToPreviousCondition = Operator.AND;

			Filter filterEnd = new Filter()
			{
				ContextType = typeof(ActivityTimeRecordingViewData).FullName,
				Condition = queryConditionEnd,
				CollectionName = "*"
			};

			viewModelAccess.ContextViewModel.AddFilter(filterEnd);

			// Shows a wait cursor during the refresh; the finally block resets it even when the
			// refresh throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, viewModelAccess.ContextViewModel.GetType());
			try
			{
				ViewModelService.RefreshViewModel(viewModelAccess.ContextViewModel, Int32.MaxValue, false);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Dispatches on the runtime type of the context view model; any other type is left as it
		/// is. Only nodes that have children are expanded; leaves keep their IsExpanded value.
		/// </summary>
		public static void ExpandAllNodes(ViewModelAccess viewModelAccess)
		{
			if (viewModelAccess.ContextViewModel is ProjectTimeRecordingViewModel)
			{
				ProjectTimeRecordingViewModel projectTimeRecordingViewModel = (ProjectTimeRecordingViewModel)viewModelAccess.ContextViewModel;
				foreach (ActivityTimeRecordingViewModel rootActivity in projectTimeRecordingViewModel.RootCollection)
				{
					ExpandAllNodes(rootActivity);
				}
			}
			else if (viewModelAccess.ContextViewModel is OrganizationTimeRecordingViewModel)
			{
				OrganizationTimeRecordingViewModel organizationTimeRecordingViewModel = (OrganizationTimeRecordingViewModel)viewModelAccess.ContextViewModel;
				foreach (OrganizationTimeRecordingRowViewModel childOrganization in organizationTimeRecordingViewModel.RootCollection)
				{
					ExpandAllNodes(childOrganization);
				}
			}
		}

		/// <summary>
		/// An activity is expanded only if it has child activities, and the recursion then goes
		/// down into each of them.
		/// </summary>
		private static void ExpandAllNodes(ActivityTimeRecordingViewModel activity)
		{
			if (activity.ChildActivities.Count > 0)
			{
				activity.IsExpanded = true;

				foreach (ActivityTimeRecordingViewModel childActivity in activity.ChildActivities)
				{
					ExpandAllNodes(childActivity);
				}
			}
		}

		/// <summary>
		/// An organization row is expanded when it has child organizations, projects, or both; each
		/// child organization and project is then expanded in turn.
		/// </summary>
		private static void ExpandAllNodes(OrganizationTimeRecordingRowViewModel organization)
		{
			if (organization.ChildOrganizations.Count > 0)
			{
				organization.IsExpanded = true;

				foreach (OrganizationTimeRecordingRowViewModel childOrganization in organization.ChildOrganizations)
				{
					ExpandAllNodes(childOrganization);
				}
			}

			if (organization.Projects.Count > 0)
			{
				organization.IsExpanded = true;

				foreach (ProjectTimeRecordingRowViewModel project in organization.Projects)
				{
					ExpandAllNodes(project);
				}
			}
		}

		/// <summary>
		/// A project row is expanded only when it has root activities, each of which is then
		/// expanded recursively.
		/// </summary>
		private static void ExpandAllNodes(ProjectTimeRecordingRowViewModel project)
		{
			if (project.RootActivities.Count > 0)
			{
				project.IsExpanded = true;

				foreach (ActivityTimeRecordingViewModel rootActivity in project.RootActivities)
				{
					ExpandAllNodes(rootActivity);
				}
			}
		}

		/// <summary>
		/// Shifts both ends by the same span, so the interval length stays the same. A zero span
		/// returns early and avoids a needless data refresh.
		/// </summary>
		public static void MoveIntervalDatesBy(ViewModelAccess viewModelAccess, TimeSpan moveBy)
		{
			if (moveBy == TimeSpan.Zero)
			{
				return;
			}

			SetIntervalDates(viewModelAccess, viewModelAccess.IntervalStartDate.Add(moveBy), viewModelAccess.IntervalEndDate.Add(moveBy));
		}

		public static void MoveIntervalDatesBackward(ViewModelAccess viewModelAccess)
		{
			// Moves back by the interval's length plus one day. Example: a Monday–Sunday week has
			// end minus start of six days, giving minus six minus one, which is minus seven days,
			// the previous week.
			MoveIntervalDatesBy(viewModelAccess, viewModelAccess.IntervalStartDate - viewModelAccess.IntervalEndDate - TimeSpan.FromDays(1.0));
		}

		public static void MoveIntervalDatesForward(ViewModelAccess viewModelAccess)
		{
			// Mirror of the backward move: six days plus one day gives plus seven for a week
			// interval.
			MoveIntervalDatesBy(viewModelAccess, viewModelAccess.IntervalEndDate - viewModelAccess.IntervalStartDate + TimeSpan.FromDays(1.0));
		}

		#endregion

		/// <summary>
		/// Keeps exactly one grid column per day of the interval, keyed by its index from the start
		/// date, then fills the per-day time view models and raises GridColumns if any column was
		/// added, renamed or removed. Returns without doing anything while blocked, or when the end
		/// is before the start.
		/// </summary>
		public static void UpdateGridColumns(ViewModelAccess viewModelAccess, DateTime intervalStartDate, DateTime intervalEndDate)
		{
			if (viewModelAccess.BlockIntervalSetters)
			{
				return;
			}

			if (intervalEndDate < intervalStartDate)
			{
				return;
			}

			bool gridPropertyChanged = false;

			ViewModelCollection<GridColumnViewModel> gridColumns = viewModelAccess.GridColumns;

			// Counts whole days, both ends included. Example: Monday through Sunday gives six plus
			// one, which is seven columns keyed [0] to [6].
			Int32 numberOfDateColumns = (intervalEndDate.Date - intervalStartDate.Date).Days + 1;
			Int32 numberOfNewlyAddedColumns = 0;
			for (Int32 i = 0; i < numberOfDateColumns; i++)
			{
				// Keys hold the day offset and not the date, so after a move the same columns are
				// reused and only their display names change.
				string currKey = String.Format("ActivityWorkingTimePerDayByDate[{0}]", i.ToString());
				GridColumnViewModel existing = gridColumns.FirstOrDefault(vm => vm.Key == currKey);
				// Header text uses the localization service's culture, for example an abbreviated
				// weekday then day and month.
				string newDisplayName = String.Format(LocalizationService.GetCurrentCulture(), "{0:ddd, dd.MM.}", intervalStartDate.AddDays(i).Date);

				if (existing == null)
				{
					GridColumnViewModel newColumn = new GridColumnViewModel(currKey, typeof(ActivityWorkingTimePerDayViewModel).AssemblyQualifiedName, newDisplayName, false);
					newColumn.InitNew(null, viewModelAccess.ContextViewModel);
					gridColumns.Add(newColumn);
					numberOfNewlyAddedColumns = numberOfNewlyAddedColumns + 1;
					gridPropertyChanged = true;
				}
				else if (existing.DisplayName != newDisplayName)
				{
					existing.SetDisplayName(newDisplayName);
					gridPropertyChanged = true;
				}
			}

			// Removes day columns whose index is not below the new count. Example: shrinking from
			// seven days to five removes [5] and [6]. ToList copies the matches first, so the
			// collection is not changed while the query is being enumerated.
			foreach (var superfluousColumn in gridColumns.Where(gc => gc.Key.StartsWith("ActivityWorkingTimePerDayByDate") && Int32.TryParse(gc.Key.Split(new char[] { '[', ']' })[1], out Int32 dateIndex) && dateIndex >= numberOfDateColumns).ToList())
			{
				gridColumns.Remove(superfluousColumn);
				gridPropertyChanged = true;
			}

			// Once any column has been added, the whole collection is cleared and added back in
			// the same order.
			if (numberOfNewlyAddedColumns > 0)
			{
				IList<GridColumnViewModel> copiedList = gridColumns.ToList();
				gridColumns.Clear();
				foreach (GridColumnViewModel existing in copiedList)
				{
					gridColumns.Add(existing);
				}
			}

			// Runs on every unblocked call, even if no column changed, so per-day values always
			// follow the given interval.
			FillActivityWorkingTimesPerDayViewModels(viewModelAccess.ContextViewModel, intervalStartDate, intervalEndDate);

			if (gridPropertyChanged)
			{
				viewModelAccess.FirePropertyChanged("GridColumns");
			}
		}

		/// <summary>
		/// Fills per-day time view models for the given interval across the context's tree;
		/// contexts of any other type are ignored. On the organization path, each project's
		/// activities are filled with that project's current user id before the project row itself,
		/// and then every organization row is filled. On the project path, only the root activities
		/// are filled, with the view's current user id.
		/// </summary>
		private static void FillActivityWorkingTimesPerDayViewModels(ViewModel contextViewModel, DateTime intervalStart, DateTime intervalEnd)
		{
			OrganizationTimeRecordingViewModel organizationVm = contextViewModel as OrganizationTimeRecordingViewModel;
			ProjectTimeRecordingViewModel projectVm = contextViewModel as ProjectTimeRecordingViewModel;

			if (organizationVm == null && projectVm == null)
			{
				return;
			}

			if (organizationVm != null)
			{
				var projects = FindProjects(organizationVm);

				foreach (ProjectTimeRecordingRowViewModel project in projects)
				{
					foreach (ActivityTimeRecordingViewModel activity in project.RootActivities)
					{
						activity.FillActivityWorkingTimesPerDayViewModelsRecursive(intervalStart, intervalEnd, project.CurrentProjectUserId);
					}

					project.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
				}

				var organizations = FindOrganizations(organizationVm);

				foreach (var organization in organizations)
				{
					organization.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
				}
			}
			else
			{
				foreach (ActivityTimeRecordingViewModel activity in projectVm.RootCollection)
				{
					activity.FillActivityWorkingTimesPerDayViewModelsRecursive(intervalStart, intervalEnd, projectVm.CurrentProjectUserId);
				}
			}
		}

		/// <summary>
		/// Lets a single organization row fill itself with the interval of its nearest
		/// time-recording view model. Does nothing when no such ancestor or access exists.
		/// </summary>
		public static void FillActivityWorkingTimesPerDayViewModels(OrganizationTimeRecordingRowViewModel rowViewModel)
		{
			ViewModel topmostTimeRecordingViewModel = GetTopmostTimeRecordingViewModel(rowViewModel);
			if (topmostTimeRecordingViewModel == null)
			{
				return;
			}

			ViewModelAccess viewModelAccess = GetViewModelAccess(topmostTimeRecordingViewModel);
			if (viewModelAccess == null)
			{
				return;
			}

			rowViewModel.FillActivityWorkingTimesPerDayViewModels(viewModelAccess.IntervalStartDate, viewModelAccess.IntervalEndDate);
		}

		/// <summary>
		/// Same as the organization overload, for a project row.
		/// </summary>
		public static void FillActivityWorkingTimesPerDayViewModels(ProjectTimeRecordingRowViewModel rowViewModel)
		{
			ViewModel topmostTimeRecordingViewModel = GetTopmostTimeRecordingViewModel(rowViewModel);
			if (topmostTimeRecordingViewModel == null)
			{
				return;
			}

			ViewModelAccess viewModelAccess = GetViewModelAccess(topmostTimeRecordingViewModel);
			if (viewModelAccess == null)
			{
				return;
			}

			rowViewModel.FillActivityWorkingTimesPerDayViewModels(viewModelAccess.IntervalStartDate, viewModelAccess.IntervalEndDate);
		}

		/// <summary>
		/// Builds a column total over the whole tree. With forDayOnly false the range is MinValue
		/// to MaxValue, so every entry counts. With forDayOnly true, start and end are both day, so
		/// only entries whose Date is exactly equal to day, time of day included, are summed. A
		/// null access yields a hidden summary with zeros.
		/// </summary>
		public static ColumnSummary CreateColumnSummary(ViewModelAccess viewModelAccess, Boolean forDayOnly, DateTime day)
		{
			if (viewModelAccess == null)
			{
				return new ColumnSummary(Visibility.Hidden, 0.0, 0.0);
			}

			Double plannedTimeSum = 0.0;
			Double actualTimeSum = 0.0;
			DateTime startDate = forDayOnly ? day : DateTime.MinValue;
			DateTime endDate = forDayOnly ? day : DateTime.MaxValue;

			AggregateWorkingTimes(viewModelAccess.ContextViewModel, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
			// The sums are passed by position: planned first, then actual, which matches the base
			// RowSummary order.
			return new ColumnSummary(Visibility.Visible, plannedTimeSum, actualTimeSum);
		}

		/// <summary>
		/// Adds planned and actual times from contextViewModel and everything below it into the two
		/// ref totals, choosing the branch by runtime type. Activities add their own per-day
		/// entries after those of their children. Cost centers add only actual time, because their
		/// entries have no planned value. Project and organization rows only recurse. Full views
		/// recurse into their roots and cost centers. Any other type adds nothing.
		/// </summary>
		internal static void AggregateWorkingTimes(ViewModel contextViewModel, DateTime startDate, DateTime endDate, ref Double plannedTimeSum, ref Double actualTimeSum)
		{
			ActivityTimeRecordingViewModel activityTimeRecordingViewModel = contextViewModel as ActivityTimeRecordingViewModel;
			if (activityTimeRecordingViewModel != null)
			{
				foreach (ActivityTimeRecordingViewModel childActivity in activityTimeRecordingViewModel.ChildActivities)
				{
					AggregateWorkingTimes(childActivity, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
				}

				// The filter query is enumerated twice, once for each sum; both sums use the same
				// date range.
				var activityWorkingTimePerDayInRange = activityTimeRecordingViewModel.ActivityWorkingTimesPerDay.Where(a => a.Date >= startDate && a.Date <= endDate);
				plannedTimeSum += activityWorkingTimePerDayInRange.Sum(a => a.ActivityPlannedWorkingTime);
				actualTimeSum += activityWorkingTimePerDayInRange.Sum(a => a.TotalActualWorkingTime);
				return;
			}

			CostCenterTimeRecordingViewModel costCenterTimeRecordingViewModel = contextViewModel as CostCenterTimeRecordingViewModel;
			if (costCenterTimeRecordingViewModel != null)
			{
				var costCenterWorkingTimesPerDayInRange = costCenterTimeRecordingViewModel.CostCenterWorkingTimesPerDay.Where(a => a.Date >= startDate && a.Date <= endDate);
				actualTimeSum += costCenterWorkingTimesPerDayInRange.Sum(c => c.WorkingTime);
				return;
			}

			ProjectTimeRecordingRowViewModel projectTimeRecordingRowViewModel = contextViewModel as ProjectTimeRecordingRowViewModel;
			if (projectTimeRecordingRowViewModel != null)
			{
				foreach (ActivityTimeRecordingViewModel rootActivity in projectTimeRecordingRowViewModel.RootActivities)
				{
					AggregateWorkingTimes(rootActivity, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
				}

				return;
			}

			OrganizationTimeRecordingRowViewModel organizationTimeRecordingRowViewModel = contextViewModel as OrganizationTimeRecordingRowViewModel;
			if (organizationTimeRecordingRowViewModel != null)
			{
				foreach (OrganizationTimeRecordingRowViewModel childOrganization in organizationTimeRecordingRowViewModel.ChildOrganizations)
				{
					AggregateWorkingTimes(childOrganization, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
				}

				foreach (ProjectTimeRecordingRowViewModel project in organizationTimeRecordingRowViewModel.Projects)
				{
					AggregateWorkingTimes(project, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
				}

				return;
			}

			ProjectTimeRecordingViewModel projectTimeRecordingViewModel = contextViewModel as ProjectTimeRecordingViewModel;
			if (projectTimeRecordingViewModel != null)
			{
				foreach (ActivityTimeRecordingViewModel rootActivity in projectTimeRecordingViewModel.RootCollection)
				{
					AggregateWorkingTimes(rootActivity, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
				}

				foreach (CostCenterTimeRecordingViewModel costCenter in projectTimeRecordingViewModel.CostCenters)
				{
					AggregateWorkingTimes(costCenter, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
				}

				return;
			}

			OrganizationTimeRecordingViewModel organizationTimeRecordingViewModel = contextViewModel as OrganizationTimeRecordingViewModel;
			if (organizationTimeRecordingViewModel != null)
			{
				// Only the root organization is walked; its child organizations and projects are
				// reached through the organization-row branch.
				AggregateWorkingTimes(organizationTimeRecordingViewModel.RootOrganization, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);

				foreach (CostCenterTimeRecordingViewModel costCenter in organizationTimeRecordingViewModel.CostCenters)
				{
					AggregateWorkingTimes(costCenter, startDate, endDate, ref plannedTimeSum, ref actualTimeSum);
				}

				return;
			}
		}

		/// <summary>
		/// Collects the projects of every organization in the tree, using an explicit stack
		/// (depth-first) in place of recursion. Null entries are skipped. A missing root gives an
		/// empty list.
		/// </summary>
		private static List<ProjectTimeRecordingRowViewModel> FindProjects(OrganizationTimeRecordingViewModel contextViewModel)
		{
			List<ProjectTimeRecordingRowViewModel> projectList = new List<ProjectTimeRecordingRowViewModel>();

			if (contextViewModel.RootOrganization == null)
			{
				return projectList;
			}

			Stack<OrganizationTimeRecordingRowViewModel> organizationStack = new Stack<OrganizationTimeRecordingRowViewModel>();
			organizationStack.Push(contextViewModel.RootOrganization);
			while (organizationStack.Count > 0)
			{
				OrganizationTimeRecordingRowViewModel currOrg = organizationStack.Pop();
				if (currOrg != null)
				{
					foreach (OrganizationTimeRecordingRowViewModel organization in currOrg.ChildOrganizations)
					{
						organizationStack.Push(organization);
					}

					projectList.AddRange(currOrg.Projects);
				}
			}

			return projectList;
		}

		/// <summary>
		/// Collects every organization row: each row is added when its parent is popped, and the
		/// root is appended last because it has no parent in the walk. Each row reachable from the
		/// root therefore appears once, and a missing root gives an empty list.
		/// </summary>
		private static List<OrganizationTimeRecordingRowViewModel> FindOrganizations(OrganizationTimeRecordingViewModel contextViewModel)
		{
			List<OrganizationTimeRecordingRowViewModel> organizationList = new List<OrganizationTimeRecordingRowViewModel>();

			if (contextViewModel.RootOrganization == null)
			{
				return organizationList;
			}

			Stack<OrganizationTimeRecordingRowViewModel> organizationStack = new Stack<OrganizationTimeRecordingRowViewModel>();
			organizationStack.Push(contextViewModel.RootOrganization);
			while (organizationStack.Count > 0)
			{
				OrganizationTimeRecordingRowViewModel currOrg = organizationStack.Pop();
				if (currOrg != null)
				{
					foreach (OrganizationTimeRecordingRowViewModel organization in currOrg.ChildOrganizations)
					{
						organizationStack.Push(organization);
					}

					organizationList.AddRange(currOrg.ChildOrganizations);
				}
			}

			organizationList.Add(contextViewModel.RootOrganization);
			return organizationList;
		}

		/// <summary>
		/// Despite the name, returns the nearest organization or project time-recording view model:
		/// vm itself or the first such ancestor found by walking ParentViewModel. Returns null when
		/// the walk reaches the top without finding one.
		/// </summary>
		public static ViewModel GetTopmostTimeRecordingViewModel(ViewModel vm)
		{
			ViewModel current = vm;
			while (current != null && !((current is OrganizationTimeRecordingViewModel) || (current is ProjectTimeRecordingViewModel)))
			{
				current = current.ParentViewModel;
			}

			return current;
		}

		/// <summary>
		/// Raises ColumnSummaryChanged on the owning time-recording view model so bound column
		/// totals can recompute; does nothing when no owner or access is found.
		/// </summary>
		public static void FireColumnSummaryChanged(ViewModel vm)
		{
			ViewModel topmostTimeRecordingViewModel = GetTopmostTimeRecordingViewModel(vm);
			if (topmostTimeRecordingViewModel == null)
			{
				return;
			}

			ViewModelAccess viewModelAccess = GetViewModelAccess(topmostTimeRecordingViewModel);
			if (viewModelAccess == null)
			{
				return;
			}

			viewModelAccess.FirePropertyChanged("ColumnSummaryChanged");
		}

		/// <summary>
		/// Holds a bindable planned and actual total for one row, together with its visibility.
		/// Every setter raises PropertyChanged only when the value really changes.
		/// </summary>
		public class RowSummary : INotifyPropertyChanged
		{
			private Visibility _visibility;
			/// <summary>
			/// Starts true to match the default Visibility value, Visible, so the two agree before
			/// any set.
			/// </summary>
			private Boolean _isVisible = true;
			private Double _plannedWorkingTime;
			private Double _actualWorkingTime;

			/// <summary>
			/// Values go through the setters. Passing Visible leaves IsVisible true without raising
			/// an event, since Visible is the enum's default; Hidden or Collapsed sets IsVisible to
			/// false.
			/// </summary>
			public RowSummary(Visibility visibility, Double plannedWorkingTime, Double actualWorkingTime)
			{
				Visibility = visibility;
				PlannedWorkingTime = plannedWorkingTime;
				ActualWorkingTime = actualWorkingTime;
			}

			public Visibility Visibility
			{
				get
				{
					return _visibility;
				}

				set
				{
					if (_visibility != value)
					{
						_visibility = value;
						// Keeps IsVisible in step with Visibility; only Visible counts as true.
						IsVisible = (value == Visibility.Visible);
						FirePropertyChanged("Visibility");
					}
				}
			}

			public Boolean IsVisible
			{
				get
				{
					return _isVisible;
				}

				set
				{
					if (_isVisible != value)
					{
						_isVisible = value;
						FirePropertyChanged("IsVisible");
					}
				}
			}

			public Double PlannedWorkingTime
			{
				get
				{
					return _plannedWorkingTime;
				}

				set
				{
					if (_plannedWorkingTime != value)
					{
						_plannedWorkingTime = value;
						FirePropertyChanged("PlannedWorkingTime");
					}
				}
			}

			public Double ActualWorkingTime
			{
				get
				{
					return _actualWorkingTime;
				}

				set
				{
					if (_actualWorkingTime != value)
					{
						_actualWorkingTime = value;
						FirePropertyChanged("ActualWorkingTime");
					}
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;

			/// <summary>
			/// Does nothing when no handler is attached.
			/// </summary>
			protected void FirePropertyChanged(String changedPropertyName)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
				}
			}

			/// <summary>
			/// Replaces both totals with sums over the given entries; an empty sequence sets both
			/// to zero. The sequence is enumerated twice.
			/// </summary>
			public void CalculateTotalPlannedAndTotalActual(IEnumerable<ActivityWorkingTimePerDayViewModel> activityWorkingTimesPerDay)
			{
				PlannedWorkingTime = activityWorkingTimesPerDay.Sum(a => a.ActivityPlannedWorkingTime);
				ActualWorkingTime = activityWorkingTimesPerDay.Sum(a => a.TotalActualWorkingTime);
			}

			/// <summary>
			/// Sets only the actual total; the planned total keeps its previous value.
			/// </summary>
			public void CalculateTotalActual(IEnumerable<CostCenterWorkingTimePerDayViewModel> costCenterWorkingTimesPerDay)
			{
				ActualWorkingTime = costCenterWorkingTimesPerDay.Sum(cc => cc.WorkingTime);
			}
		}

		/// <summary>
		/// Differs from RowSummary only by name; values pass straight through to the base
		/// constructor by position.
		/// </summary>
		public class ColumnSummary : RowSummary
		{
			public ColumnSummary(Visibility visibility, Double totalWorkingTime, Double plannedWorkingTime)
				: base(visibility, totalWorkingTime, plannedWorkingTime)
			{
			}
		}
	}
}
