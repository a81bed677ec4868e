/*
 * Code-behind for a WPF user control that edits working days in an Infragistics month/day/week
 * schedule view. The constructor takes the data manager from the view defined in XAML and hooks
 * its drag and resize events. Each non-null DataContext change (project or user working-days view
 * model) installs a fresh WorkingDayScheduleDataConnector, which calls back into CreateWorkingDay
 * and RemoveWorkingDay. The remaining handlers copy schedule UI state (selection, selected range,
 * view mode, dialogs) into the view model and the connector. Any non-null DataContext that is not
 * a ProjectWorkingDaysViewModel is cast directly to UserWorkingDaysViewModel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics;
using Infragistics.Controls;
using Infragistics.Controls.Schedules;
using Infragistics.Controls.Schedules.Primitives;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for CalendarEditor.xaml
	/// </summary>
	public partial class CalendarEditor : UserControl
	{
		/// <summary>
		/// Set in the constructor and set again on every DataContext change, so handlers always
		/// read the view's current manager.
		/// </summary>
		private XamScheduleDataManager _monthViewDataManager;
		private XamDateNavigator _xamDateNavigator;
		/// <summary>
		/// Resolved once in the constructor; keeps its default value if the lookup throws.
		/// </summary>
		private readonly TimeZoneToken _currentTimeZoneToken;

		#region Dependency Properties

		/// <summary>
		/// Command slots bound from XAML; none has a change callback, and each defaults to null.
		/// </summary>
		public static DependencyProperty RemoveAppointmentCommandProperty = DependencyProperty.Register("RemoveAppointmentCommand", typeof(IViewModelCommand), typeof(CalendarEditor), new UIPropertyMetadata(null));

		public IViewModelCommand RemoveAppointmentCommand
		{
			get { return (IViewModelCommand)GetValue(RemoveAppointmentCommandProperty); }
			set { SetValue(RemoveAppointmentCommandProperty, value); }
		}

		public static DependencyProperty AddAppointmentCommandProperty = DependencyProperty.Register("AddAppointmentCommand", typeof(IViewModelCommand), typeof(CalendarEditor), new UIPropertyMetadata(null));

		public IViewModelCommand AddAppointmentCommand
		{
			get { return (IViewModelCommand)GetValue(AddAppointmentCommandProperty); }
			set { SetValue(AddAppointmentCommandProperty, value); }
		}

		public static DependencyProperty AddYearlyHolidaysCommandProperty = DependencyProperty.Register("AddYearlyHolidaysCommand", typeof(IViewModelCommand), typeof(CalendarEditor), new UIPropertyMetadata(null));

		public IViewModelCommand AddYearlyHolidaysCommand
		{
			get { return (IViewModelCommand)GetValue(AddYearlyHolidaysCommandProperty); }
			set { SetValue(AddYearlyHolidaysCommandProperty, value); }
		}

		public static readonly DependencyProperty EditAvailabilityCommandProperty = DependencyProperty.Register("EditAvailabilityCommand", typeof(IViewModelCommand), typeof(CalendarEditor), new UIPropertyMetadata(null));
		public IViewModelCommand EditAvailabilityCommand
		{
			get
			{
				return (IViewModelCommand)GetValue(EditAvailabilityCommandProperty);
			}
			set
			{
				SetValue(EditAvailabilityCommandProperty, value);
			}
		}

		/// <summary>
		/// Defaults to an empty string rather than null.
		/// </summary>
		public static readonly DependencyProperty EditAvailabilityCommandToolTipProperty = DependencyProperty.Register("EditAvailabilityCommandToolTip", typeof(string), typeof(CalendarEditor), new UIPropertyMetadata(string.Empty));
		public string EditAvailabilityCommandToolTip
		{
			get
			{
				return (string)GetValue(EditAvailabilityCommandToolTipProperty);
			}
			set
			{
				SetValue(EditAvailabilityCommandToolTipProperty, value);
			}
		}

		#endregion

		public CalendarEditor()
		{
			InitializeComponent();

			// Must run after InitializeComponent, because CalendarMonthView is created by the XAML
			// load.
			_monthViewDataManager = this.CalendarMonthView.DataManager;

			// Any exception while resolving the local time zone is swallowed, so construction
			// still succeeds.
			try
			{
				var currentTimeZoneId = _monthViewDataManager.DataConnector.TimeZoneInfoProviderResolved.LocalTimeZoneIdResolved;
				_currentTimeZoneToken = _monthViewDataManager.DataConnector.TimeZoneInfoProviderResolved.GetTimeZoneToken(currentTimeZoneId);
			}
			catch (Exception)
			{
			}

			_monthViewDataManager.ActivitiesDragging += MonthViewDataManager_ActivitiesDragging;
			_monthViewDataManager.ActivitiesDragged += MonthViewDataManager_ActivitiesDragged;
			_monthViewDataManager.ActivityResizing += MonthViewDataManager_ActivityResizing;
		}

		/// <summary>
		/// Casts the connector, so it relies on DataContextChanged having installed a
		/// WorkingDayScheduleDataConnector before any drag starts.
		/// </summary>
		private void MonthViewDataManager_ActivitiesDragging(object sender, ActivitiesDraggingEventArgs e)
		{
			var workingDayScheduleDataConnector = (WorkingDayScheduleDataConnector)_monthViewDataManager.DataConnector;
			workingDayScheduleDataConnector.IsDraggingOrResizingEdit = true;
			// Remembers the dragged activity only for a single-item drag and only if none is
			// stored yet, so the first one stays until ActivitiesDragged clears it.
			if (e.Activities.Count == 1 && workingDayScheduleDataConnector.CopiedActivity == null) workingDayScheduleDataConnector.CopiedActivity = e.Activities.First();
		}

		/// <summary>
		/// Clears the stored activity when the drag ends; IsDraggingOrResizingEdit is not reset
		/// here.
		/// </summary>
		private void MonthViewDataManager_ActivitiesDragged(object sender, ActivitiesDraggedEventArgs e)
		{
			((WorkingDayScheduleDataConnector)_monthViewDataManager.DataConnector).CopiedActivity = null;
		}

		private void MonthViewDataManager_ActivityResizing(object sender, ActivityResizingEventArgs e)
		{
			((WorkingDayScheduleDataConnector)_monthViewDataManager.DataConnector).IsDraggingOrResizingEdit = true;
		}

		/// <summary>
		/// Cancels the built-in activity dialog and opens the working day's own edit command
		/// instead, if one can be found.
		/// </summary>
		private void MonthViewDataManagerActivityDialogDisplaying(object sender, ActivityDialogDisplayingEventArgs e)
		{
			e.Cancel = true;
			var workingDayViewModel = GetWorkingDayViewModelFromDataItem(e.Activity);
			if (workingDayViewModel != null)
			{
				EditActivity(workingDayViewModel);
			}
		}

		/// <summary>
		/// DataItem is either a WorkingDayViewModel or a WorkingDayTimeIntervalViewModel whose
		/// parent is the day; a null DataItem yields null, and any other type fails the cast.
		/// </summary>
		private WorkingDayViewModel GetWorkingDayViewModelFromDataItem(ActivityBase activity)
		{
			if (activity.DataItem == null)
				return null;

			var workingDayViewModel = activity.DataItem as WorkingDayViewModel;
			if (workingDayViewModel == null) return ((WorkingDayTimeIntervalViewModel)activity.DataItem).ParentViewModel as WorkingDayViewModel;
			return workingDayViewModel;
		}

		/// <summary>
		/// Skips editing for iCal-imported holidays, for days without an EntityId, and when the
		/// pane is read-only. The edit command is looked up by its full type name. If it is
		/// missing, nothing runs but the display is still refreshed. Errors go to the error
		/// provider.
		/// </summary>
		private void EditActivity(WorkingDayViewModel workingDayViewModel)
		{
			try
			{
				if (workingDayViewModel.IsHolidayICalImport) return;

				if (workingDayViewModel.EntityId == null)
				{
					return;
				}

				if (IsPaneReadOnly())
				{
					return;
				}

				IViewModelCommand editCommand;
				workingDayViewModel.Commands.TryGetValue("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.WorkingDayViewEditCommand", out editCommand);

				if (editCommand != null)
				{
					editCommand.Execute(workingDayViewModel, this);
				}
				_monthViewDataManager.RefreshDisplay();
			}
			catch (Exception exception)
			{
				RiaViewModelService.AddErrorToErrorProvider(exception);
			}
		}

		/// <summary>
		/// Reads IsReadOnly from whichever of the two working-days view models is the DataContext.
		/// </summary>
		private bool IsPaneReadOnly()
		{
			if (DataContext is ProjectWorkingDaysViewModel)
			{
				return ((ProjectWorkingDaysViewModel)DataContext).IsReadOnly;
			}

			return ((UserWorkingDaysViewModel)DataContext).IsReadOnly;
		}

		/// <summary>
		/// Recurrence editing is suppressed entirely by cancelling the dialog.
		/// </summary>
		private void XamScheduleDataManagerActivityRecurrenceDialogDisplaying(object sender, ActivityRecurrenceDialogDisplayingEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// Rebuilds the schedule binding for the new view model. A null DataContext only refreshes
		/// the manager field. Otherwise a connector is created over the view model's WorkingDays
		/// with the create and remove callbacks. The first calendar group is then reset to hold
		/// just the connector resource's first calendar, and that calendar is selected.
		/// </summary>
		private void CalendarEditorUserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			_monthViewDataManager = this.CalendarMonthView.DataManager;
			if (DataContext == null) return;
			ReadOnlyObservableCollection<WorkingDayViewModel> workingDays;
			if (DataContext is ProjectWorkingDaysViewModel)
			{
				workingDays = ((ProjectWorkingDaysViewModel)DataContext).WorkingDays;
			}
			else
			{
				workingDays = ((UserWorkingDaysViewModel)DataContext).WorkingDays;
			}
			var workingDayScheduleDataConnector = new WorkingDayScheduleDataConnector((ViewModel)DataContext, workingDays,
				CreateWorkingDay, RemoveWorkingDay);
			_monthViewDataManager.DataConnector = workingDayScheduleDataConnector;
			// CurrentUserId must match the connector's resource so the manager shows that
			// resource's calendar as the current user's.
			_monthViewDataManager.CurrentUserId = workingDayScheduleDataConnector.CurrentUserResource.Id;
			_monthViewDataManager.CalendarGroups[0].Calendars.Clear();
			_monthViewDataManager.CalendarGroups[0].Calendars.Add(workingDayScheduleDataConnector.CurrentUserResource.Calendars.FirstOrDefault());
			_monthViewDataManager.CalendarGroups[0].SelectedCalendar = _monthViewDataManager.CalendarGroups[0].Calendars.FirstOrDefault();
			// Both branches make the same partial, non-forced refresh, whichever view model type
			// is bound.
			if(this.DataContext is UserWorkingDaysViewModel)ViewModelService.RefreshViewModel(this.DataContext as ViewModel,LoadState.Partially, false);
            if (this.DataContext is ProjectWorkingDaysViewModel) ViewModelService.RefreshViewModel(this.DataContext as ViewModel, LoadState.Partially, false);
        }

		/// <summary>
		/// Callback handed to the connector; removal is delegated to the bound view model.
		/// </summary>
		private void RemoveWorkingDay(WorkingDayViewModel workingDayViewModel)
		{
			if (DataContext is ProjectWorkingDaysViewModel)
			{
				((ProjectWorkingDaysViewModel)DataContext).RemoveItemFromWorkingDays(workingDayViewModel);
			}
			else
			{
				((UserWorkingDaysViewModel)DataContext).RemoveItemFromWorkingDays(workingDayViewModel);
			}
		}

		/// <summary>
		/// Callback the connector uses to create an item. It adds a working day with one time
		/// interval, marks it Custom, and takes its dates from the current selection. It returns
		/// null if the view model creates no day.
		/// </summary>
		private WorkingDayViewModel CreateWorkingDay()
		{
            WorkingDayViewModel workingDayViewModel = null;
			if (DataContext is ProjectWorkingDaysViewModel)
			{
				workingDayViewModel = ((ProjectWorkingDaysViewModel)DataContext).CreateItemInWorkingDays(true);
			}
			else
			{
				workingDayViewModel = ((UserWorkingDaysViewModel)DataContext).CreateItemInWorkingDays(true);
			}

			if (workingDayViewModel == null) return null;

			var workingDayTimeIntervalViewModel = workingDayViewModel.CreateItemInWorkingDayTimeIntervals(true);

			workingDayViewModel.WorkingKind = Components.EntityComponent.EntityEnums.WorkingKind.Custom;

			// With no selection, a default DateRange has MinValue ends, which sends control to the
			// tomorrow fallback below.
			var dateRange = CalendarMonthView.SelectedTimeRange ?? new DateRange();
			if (dateRange.Start != DateTime.MinValue && dateRange.End != DateTime.MinValue)
			{
				// Selections dragged backwards have Start after End, so that branch swaps them to
				// keep StartDate <= EndDate.
				if (dateRange.Start <= dateRange.End)
				{
					workingDayViewModel.StartDate = dateRange.Start.Date;
					workingDayViewModel.EndDate = dateRange.End.Date;
					// Times are copied only when both ends are off midnight. For example, 09:00 to
					// 11:30 on day D gives StartTime 09:00 and EndTime D + 11:30. A whole-day
					// selection keeps the interval's own times.
					if (dateRange.Start.TimeOfDay != TimeSpan.Zero && dateRange.End.TimeOfDay != TimeSpan.Zero)
					{
						workingDayTimeIntervalViewModel.StartTime = dateRange.Start;
						workingDayTimeIntervalViewModel.EndTime = workingDayTimeIntervalViewModel.StartTime.Date + dateRange.End.TimeOfDay;
					}
				}
				else
				{
					workingDayViewModel.StartDate = dateRange.End.Date;
					workingDayViewModel.EndDate = dateRange.Start.Date;
					if (dateRange.Start.TimeOfDay != TimeSpan.Zero && dateRange.End.TimeOfDay != TimeSpan.Zero)
					{
						workingDayTimeIntervalViewModel.StartTime = dateRange.End;
						workingDayTimeIntervalViewModel.EndTime = workingDayTimeIntervalViewModel.StartTime.Date + dateRange.Start.TimeOfDay;
					}
				}

				// A multi-day range ends at the midnight after the last day, so the end is pulled
				// back one day. For example, midnight D to midnight D+3 is stored as D to D+2. A
				// same-day range is left alone.
				if (workingDayViewModel.StartDate != workingDayViewModel.EndDate) workingDayViewModel.EndDate = workingDayViewModel.EndDate.AddDays(-1);
			}
			else
			{
				// Without a usable selection, the new day is placed on tomorrow.
				workingDayViewModel.StartDate = DateTime.Now.Date.AddDays(1);
				workingDayViewModel.EndDate = DateTime.Now.Date.AddDays(1);
			}

			return workingDayViewModel;
		}

		/// <summary>
		/// Uses e.NewValue because CurrentViewMode still holds the old mode while this event is
		/// raised.
		/// </summary>
		private void CalendarMonthViewCurrentViewModeChanging(object sender, CurrentViewModeChangingEventArgs e)
		{
			UpdateDateManagerEditingMode(e.NewValue);
		}

		/// <summary>
		/// Month view edits whole working days; every other mode switches the connector to
		/// time-interval editing.
		/// </summary>
		private void UpdateDateManagerEditingMode(OutlookCalendarViewMode newCalendarViewModel)
		{
			((WorkingDayScheduleDataConnector)_monthViewDataManager.DataConnector).IsInTimeIntervalEditingMode = (newCalendarViewModel != OutlookCalendarViewMode.Month);
		}

		/// <summary>
		/// Flags the view model that a range change is coming, runs the Infragistics day-view
		/// command, then syncs the editing mode from the resulting view mode. Exceptions are
		/// swallowed, so a failed switch leaves the view unchanged without any message.
		/// </summary>
		private void SwitchToDayView(object sender, RoutedEventArgs e)
		{
			try
			{
				if (DataContext is ProjectWorkingDaysViewModel)
				{
					(DataContext as ProjectWorkingDaysViewModel).IsTimeIntervalChanging = true;
				}

				if (DataContext is UserWorkingDaysViewModel)
				{
					(DataContext as UserWorkingDaysViewModel).IsTimeIntervalChanging = true;
				}

				var cmd = new XamOutlookCalendarViewCommandSource { CommandType = XamOutlookCalendarViewCommand.DayView, Target = CalendarMonthView };
				cmd.Command.Execute(CalendarMonthView);
				UpdateDateManagerEditingMode(CalendarMonthView.CurrentViewMode);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Same sequence as SwitchToDayView, but uses the work-week command.
		/// </summary>
		private void SwitchToWeekView(object sender, RoutedEventArgs e)
		{
			try
			{
				if (DataContext is ProjectWorkingDaysViewModel)
				{
					(DataContext as ProjectWorkingDaysViewModel).IsTimeIntervalChanging = true;
				}

				if (DataContext is UserWorkingDaysViewModel)
				{
					(DataContext as UserWorkingDaysViewModel).IsTimeIntervalChanging = true;
				}

				var cmd = new XamOutlookCalendarViewCommandSource { CommandType = XamOutlookCalendarViewCommand.WorkWeekView, Target = CalendarMonthView };
				cmd.Command.Execute(CalendarMonthView);
				UpdateDateManagerEditingMode(CalendarMonthView.CurrentViewMode);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Same sequence as SwitchToDayView, but returns to month view, which turns interval
		/// editing off.
		/// </summary>
		private void SwitchToMonthView(object sender, RoutedEventArgs e)
		{
			try
			{
				if (DataContext is ProjectWorkingDaysViewModel)
				{
					(DataContext as ProjectWorkingDaysViewModel).IsTimeIntervalChanging = true;
				}

				if (DataContext is UserWorkingDaysViewModel)
				{
					(DataContext as UserWorkingDaysViewModel).IsTimeIntervalChanging = true;
				}

				var cmd = new XamOutlookCalendarViewCommandSource { CommandType = XamOutlookCalendarViewCommand.MonthView, Target = CalendarMonthView };
				cmd.Command.Execute(CalendarMonthView);
				UpdateDateManagerEditingMode(CalendarMonthView.CurrentViewMode);
			}
			catch (Exception)
			{
			}
		}

		private void CalendarMonthView_SelectedActivitiesChanged(object sender, SelectedActivitiesChangedEventArgs e)
		{
			SelectedActivitiesAsSelectedWorkingDays();
		}

		/// <summary>
		/// Mirrors the schedule's selection into the view model. All selected children are cleared
		/// first. Then each day activity is selected, and for each interval activity its parent day
		/// is selected. Errors go to the error provider.
		/// </summary>
		private void SelectedActivitiesAsSelectedWorkingDays()
		{
			try
			{
				var selectedActivities = CalendarMonthView.SelectedActivities.Where(a => a.DataItem is WorkingDayViewModel).ToList();
				var selectedChildren = CalendarMonthView.SelectedActivities.Where(a => a.DataItem is WorkingDayTimeIntervalViewModel).ToList();
				// Either view model type is reduced to the shared ViewModel base; any other
				// DataContext stops here.
				var viewModel = this.DataContext as ProjectWorkingDaysViewModel ?? (ViewModel)(this.DataContext as UserWorkingDaysViewModel);
				if (viewModel == null) return;

				// Iterates over a copy, so clearing IsSelected does not change the sequence being
				// looped over.
				foreach (var child in viewModel.GetSelectedChildren().ToList())
				{
					child.IsSelected = false;
				}

				// The clearing above still happens, so an empty schedule selection leaves nothing
				// selected in the view model.
				if (!selectedActivities.Any() && !selectedChildren.Any()) return;

				foreach (var activity in selectedActivities.Select(a => a.DataItem))
				{
					var workingDayViewModel = activity as WorkingDayViewModel;
					if (workingDayViewModel != null)
					{
						workingDayViewModel.IsSelected = true;
					}

				}

				foreach (var child in selectedChildren.Select(a => a.DataItem as WorkingDayTimeIntervalViewModel))
				{
					var workingDayViewModel = child.ParentViewModel as WorkingDayViewModel;
					if (workingDayViewModel != null)
					{
						workingDayViewModel.IsSelected = true;
					}
				}
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.AddError(exception);
			}
		}

		/// <summary>
		/// Copies the selected range, ordered so start &lt;= end, into the view model's
		/// SelectedStartDate and SelectedEndDate.
		/// </summary>
		private void CalendarMonthView_SelectedTimeRangeChanged(object sender, NullableRoutedPropertyChangedEventArgs<DateRange> e)
		{
			if (CalendarMonthView.SelectedTimeRange.HasValue)
			{
				var startDate = new DateTime();
				var endDate = new DateTime();

				if (CalendarMonthView.SelectedTimeRange.Value.Start <= CalendarMonthView.SelectedTimeRange.Value.End)
				{
					startDate = CalendarMonthView.SelectedTimeRange.Value.Start;
					endDate = CalendarMonthView.SelectedTimeRange.Value.End;
				}
				else
				{
					startDate = CalendarMonthView.SelectedTimeRange.Value.End;
					endDate = CalendarMonthView.SelectedTimeRange.Value.Start;
				}

				if (this.DataContext is ProjectWorkingDaysViewModel)
				{
					var projectViewModel = (ProjectWorkingDaysViewModel)this.DataContext;
					projectViewModel.SelectedStartDate = startDate;
					// In month view the range end is the exclusive next midnight, so one day is
					// subtracted. For example, selecting days D through D+1 gives End = midnight
					// of D+2, which is stored as D+1. Other modes keep the end as it is.
					projectViewModel.SelectedEndDate = CalendarMonthView.CurrentViewMode == OutlookCalendarViewMode.Month
						? endDate.AddDays(-1)
						: endDate;
					return;
				}

				var userViewModel = (UserWorkingDaysViewModel)this.DataContext;
				userViewModel.SelectedStartDate = startDate;
				userViewModel.SelectedEndDate = CalendarMonthView.CurrentViewMode == OutlookCalendarViewMode.Month
					? endDate.AddDays(-1)
					: endDate;
			}
		}

		/// <summary>
		/// Re-syncs the selection and marks the event handled, so the double click does not go on
		/// to the view's own handling.
		/// </summary>
		private void CalendarMonthView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
            SelectedActivitiesAsSelectedWorkingDays();
			e.Handled = true;
		}

		/// <summary>
		/// Clicking a day header changes the visible range, so the view model is flagged just as it
		/// is for the view-switch buttons.
		/// </summary>
		private void CalendarMonthView_DayHeaderClick(object sender, ScheduleHeaderClickEventArgs e)
		{
			if (DataContext is ProjectWorkingDaysViewModel)
			{
				(DataContext as ProjectWorkingDaysViewModel).IsTimeIntervalChanging = true;
			}

			if (DataContext is UserWorkingDaysViewModel)
			{
				(DataContext as UserWorkingDaysViewModel).IsTimeIntervalChanging = true;
			}
		}

		/// <summary>
		/// Same flagging as for a day header click, applied to a week header click.
		/// </summary>
		private void CalendarMonthView_WeekHeaderClick(object sender, ScheduleHeaderClickEventArgs e)
		{
			if (DataContext is ProjectWorkingDaysViewModel)
			{
				(DataContext as ProjectWorkingDaysViewModel).IsTimeIntervalChanging = true;
			}

			if (DataContext is UserWorkingDaysViewModel)
			{
				(DataContext as UserWorkingDaysViewModel).IsTimeIntervalChanging = true;
			}
		}
	}
}
