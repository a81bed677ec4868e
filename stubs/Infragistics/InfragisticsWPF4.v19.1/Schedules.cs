// Stand-in for Infragistics' schedule controls (namespaces Infragistics.Controls.Schedules and
// .Primitives): the data connector base that the project's connector derives from, the activities,
// resources and calendars it hands out, the data manager that asks it for activities and passes edits to
// it, and the Outlook calendar view as a plain ItemsControl of the manager's activities. No calendar
// rendering engine is rebuilt. Written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Infragistics
{
    /// <summary>Property change data for a nullable value type.</summary>
    public class NullableRoutedPropertyChangedEventArgs<T> : RoutedEventArgs where T : struct
    {
        public NullableRoutedPropertyChangedEventArgs(T? oldValue, T? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T? OldValue { get; }
        public T? NewValue { get; }
    }
}

namespace Infragistics.Controls.Schedules
{
    public enum ActivityType { Appointment, Journal, Task }
    public enum ActivityFeature { Recurrence, Reminder, ReminderInfo, TimeZoneNeutrality, CanChangeOwningResource, CanChangeOwningCalendar, ConferencingInfo, Variance }
    public enum ActivityOperation { Add, Edit, Remove }
    public enum EditableActivityProperty { Start, End, Subject, Description, Location, Categories }
    public enum OutlookCalendarViewMode { DayViewDay, DayViewWorkWeek, DayViewWeek, ScheduleViewDay, ScheduleViewWorkWeek, ScheduleViewWeek, Month }
    public enum XamOutlookCalendarViewCommand { DayView, WorkWeekView, FullWeekView, MonthView, ScheduleView }

    [Flags]
    public enum ActivityQueryRequestedDataFlags { None = 0, Activities = 1, HasNextActivity = 2, HasPreviousActivity = 4, NextActivity = 8, PreviousActivity = 16 }

    /// <summary>A span of time from Start to End.</summary>
    public struct DateRange
    {
        public DateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public bool Contains(DateTime time) => time >= Start && time < End;
        public bool IntersectsWith(DateRange other) => Start < other.End && other.Start < End;
    }

    /// <summary>Names a time zone.</summary>
    public class TimeZoneToken
    {
        internal TimeZoneToken(TimeZoneInfo timeZone)
        {
            TimeZone = timeZone;
        }

        public string Id => TimeZone.Id;
        public TimeZoneInfo TimeZone { get; }
    }

    /// <summary>The time zones a connector knows: the system's.</summary>
    public class TimeZoneInfoProvider
    {
        public string LocalTimeZoneIdResolved => TimeZoneInfo.Local.Id;

        public TimeZoneToken GetTimeZoneToken(string id) =>
            new TimeZoneToken(string.IsNullOrEmpty(id) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(id));
    }

    /// <summary>A person or thing that owns calendars.</summary>
    public class Resource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ObservableCollection<ResourceCalendar> Calendars { get; } = new ObservableCollection<ResourceCalendar>();
    }

    /// <summary>The resources a connector offers.</summary>
    public class ResourceCollection : ReadOnlyObservableCollection<Resource>
    {
        public ResourceCollection(ObservableCollection<Resource> resources) : base(resources) { }
    }

    /// <summary>One calendar of a resource.</summary>
    public class ResourceCalendar
    {
        public ResourceCalendar(Resource owningResource)
        {
            OwningResource = owningResource;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public Resource OwningResource { get; }
    }

    /// <summary>The calendars shown side by side, and the one selected.</summary>
    public class CalendarGroup
    {
        public ObservableCollection<ResourceCalendar> Calendars { get; } = new ObservableCollection<ResourceCalendar>();
        public ResourceCalendar SelectedCalendar { get; set; }
    }

    /// <summary>A named colour that activities are marked with.</summary>
    public class ActivityCategory
    {
        public string CategoryName { get; set; }
        public Color? Color { get; set; }
        public object DataItem { get; set; }
    }

    /// <summary>Something in a calendar between Start and End, with the data item behind it.</summary>
    public abstract class ActivityBase : System.ComponentModel.INotifyPropertyChanged
    {
        private DateTime start;
        private DateTime end;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public abstract ActivityType ActivityType { get; }
        public string Id { get; set; }
        public object DataItem { get; set; }
        /// <summary>
        /// Only Start and End raise PropertyChanged in this stub. Subject, Description and the
        /// other properties change silently, unlike Infragistics' activities, which notify changes
        /// to all their properties.
        /// </summary>
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Categories { get; set; }
        public Resource OwningResource { get; set; }
        public ResourceCalendar OwningCalendar { get; set; }
        public bool IsTimeZoneNeutral { get; set; }
        public bool IsVisible { get; set; } = true;

        public DateTime Start
        {
            get => start;
            set { start = value; OnPropertyChanged(nameof(Start)); }
        }

        public DateTime End
        {
            get => end;
            set { end = value; OnPropertyChanged(nameof(End)); }
        }

        protected void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    public class Appointment : ActivityBase
    {
        public override ActivityType ActivityType => ActivityType.Appointment;
    }

    /// <summary>An error to show for an operation.</summary>
    public class DataErrorInfo
    {
        public DataErrorInfo(string message)
        {
            Message = message;
        }

        public DataErrorInfo(Exception exception)
        {
            Exception = exception;
            Message = exception?.Message;
        }

        public string Message { get; }
        public Exception Exception { get; }
        public override string ToString() => Message;
    }

    /// <summary>The outcome of an operation: complete or not, and its error.</summary>
    public abstract class OperationResult
    {
        public bool IsComplete { get; protected set; }
        public DataErrorInfo Error { get; protected set; }
    }

    public class ActivityOperationResult : OperationResult
    {
        public ActivityOperationResult(ActivityBase activity) : this(activity, false) { }

        public ActivityOperationResult(ActivityBase activity, bool markAsComplete)
        {
            Activity = activity;
            IsComplete = markAsComplete;
        }

        public ActivityOperationResult(ActivityBase activity, DataErrorInfo error, bool markAsComplete) : this(activity, markAsComplete)
        {
            Error = error;
        }

        public ActivityBase Activity { get; }
    }

    public class CancelOperationResult : OperationResult
    {
        public CancelOperationResult(OperationResult operation)
        {
            Operation = operation;
            IsComplete = true;
        }

        public OperationResult Operation { get; }
    }

    /// <summary>What a view asks a connector for: the information wanted, over the ranges and calendars.</summary>
    public class ActivityQuery
    {
        public ActivityQuery(ActivityTypes activityTypes, ActivityQueryRequestedDataFlags requestedInformation, IEnumerable<DateRange> dateRanges, IEnumerable<ResourceCalendar> calendars)
        {
            ActivityTypesToQuery = activityTypes;
            RequestedInformation = requestedInformation;
            DateRanges = dateRanges?.ToList() ?? new List<DateRange>();
            Calendars = calendars?.ToList() ?? new List<ResourceCalendar>();
        }

        public ActivityTypes ActivityTypesToQuery { get; }
        public ActivityQueryRequestedDataFlags RequestedInformation { get; }
        public IList<DateRange> DateRanges { get; }
        public IList<ResourceCalendar> Calendars { get; }
    }

    [Flags]
    public enum ActivityTypes { None = 0, Appointment = 1, Journal = 2, Task = 4, All = 7 }

    /// <summary>The answer to an activity query.</summary>
    public class ActivityQueryResult : OperationResult
    {
        public ActivityQueryResult(ActivityQuery query)
        {
            Query = query;
        }

        public ActivityQuery Query { get; }
        public IList<ActivityBase> Activities { get; private set; } = new List<ActivityBase>();
        public ActivityBase NextActivity { get; private set; }
        public ActivityBase PreviousActivity { get; private set; }
        public bool? HasNextActivity { get; private set; }
        public bool? HasPreviousActivity { get; private set; }

        /// <summary>Fills in the result; the flags say which of the values are given.</summary>
        public void InitializeResult(ActivityQueryRequestedDataFlags information, IEnumerable<ActivityBase> activities, ActivityBase nextActivity,
            ActivityBase previousActivity, bool? hasNextActivity, bool? hasPreviousActivity, DataErrorInfo error, bool markAsComplete)
        {
            if ((information & ActivityQueryRequestedDataFlags.Activities) != 0) Activities = activities?.ToList() ?? new List<ActivityBase>();
            NextActivity = nextActivity;
            PreviousActivity = previousActivity;
            HasNextActivity = hasNextActivity;
            HasPreviousActivity = hasPreviousActivity;
            Error = error;
            IsComplete = markAsComplete;
        }
    }

    /// <summary>Gets reminders for a calendar.</summary>
    public class ReminderSubscriber
    {
    }

    /// <summary>Where a data manager's activities come from: it answers queries and carries out edits.</summary>
    public abstract class ScheduleDataConnectorBase : Control
    {
        private TimeZoneInfoProvider timeZoneInfoProvider;

        public TimeZoneInfoProvider TimeZoneInfoProviderResolved => timeZoneInfoProvider ?? (timeZoneInfoProvider = new TimeZoneInfoProvider());

        public abstract ResourceCollection ResourceItems { get; }

        protected internal abstract bool AreActivitiesSupported(ActivityType activityType);
        protected internal abstract CancelOperationResult CancelPendingOperation(OperationResult operation);
        protected internal abstract ActivityBase CreateNew(ActivityType activityType, out DataErrorInfo errorInfo);
        protected internal abstract ActivityQueryResult GetActivities(ActivityQuery query);
        protected internal abstract bool IsActivityFeatureSupported(ActivityType activityType, ActivityFeature activityFeature, ResourceCalendar calendar);
        protected internal abstract bool IsActivityOperationSupported(ActivityType activityType, ActivityOperation activityOperation, ResourceCalendar calendar);
        protected internal abstract ActivityOperationResult Remove(ActivityBase activity);
        protected internal abstract void SubscribeToReminders(ResourceCalendar calendar, ReminderSubscriber subscriber, out DataErrorInfo error);
        protected internal abstract void UnsubscribeFromReminders(ResourceCalendar calendar, ReminderSubscriber subscriber);

        /// <summary>Starts an edit of the activity; the base allows it where the operation is supported.</summary>
        protected internal virtual bool BeginEdit(ActivityBase activity, out DataErrorInfo errorInfo)
        {
            errorInfo = null;
            return activity != null && IsActivityOperationSupported(activity.ActivityType, ActivityOperation.Edit, activity.OwningCalendar);
        }

        /// <summary>Ends an edit without keeping it; the base has nothing to undo.</summary>
        protected internal virtual bool CancelEdit(ActivityBase activity, out DataErrorInfo errorInfo)
        {
            errorInfo = null;
            return activity != null;
        }

        /// <summary>Ends an edit and keeps it; the base reports it complete.</summary>
        protected internal virtual ActivityOperationResult EndEdit(ActivityBase activity, bool force) => new ActivityOperationResult(activity, true);

        /// <summary>Whether the activity's property may be edited: where the edit operation is supported.</summary>
        protected internal virtual bool IsActivityEditingAllowed(ActivityBase activity, EditableActivityProperty property) =>
            activity != null && IsActivityOperationSupported(activity.ActivityType, ActivityOperation.Edit, activity.OwningCalendar);

        /// <summary>Prepares the copy of an activity that an edit works on; the base keeps it as it is.</summary>
        protected internal virtual void InitializeEditCopy(ActivityBase editCopy)
        {
        }

        /// <summary>The categories the activity is marked with; the base has none.</summary>
        protected internal virtual IEnumerable<ActivityCategory> ResolveActivityCategories(ActivityBase activity) => Enumerable.Empty<ActivityCategory>();
    }

    /// <summary>Connects the views to a data connector: it queries activities and passes edits on.</summary>
    public class XamScheduleDataManager : DependencyObject
    {
        public static readonly DependencyProperty DataConnectorProperty = DependencyProperty.Register(
            nameof(DataConnector), typeof(ScheduleDataConnectorBase), typeof(XamScheduleDataManager),
            new PropertyMetadata(null, (d, e) => ((XamScheduleDataManager)d).RefreshDisplay()));

        public ScheduleDataConnectorBase DataConnector
        {
            get => (ScheduleDataConnectorBase)GetValue(DataConnectorProperty);
            set => SetValue(DataConnectorProperty, value);
        }

        public ObservableCollection<CalendarGroup> CalendarGroups { get; } = new ObservableCollection<CalendarGroup>();
        public string CurrentUserId { get; set; }

        /// <summary>
        /// This stub never raises ActivitiesDragging, ActivitiesDragged or ActivityResizing,
        /// because its view has no dragging or resizing. Infragistics' views raise these events
        /// while a user drags or resizes activities.
        /// </summary>
        public event EventHandler<ActivitiesDraggingEventArgs> ActivitiesDragging;
        public event EventHandler<ActivitiesDraggedEventArgs> ActivitiesDragged;
        public event EventHandler<ActivityResizingEventArgs> ActivityResizing;
        public event EventHandler<ActivityDialogDisplayingEventArgs> ActivityDialogDisplaying;
        public event EventHandler<ActivityRecurrenceDialogDisplayingEventArgs> ActivityRecurrenceDialogDisplaying;

        internal event EventHandler DisplayRefreshed;

        /// <summary>Makes the views ask the connector for their activities again.</summary>
        public void RefreshDisplay() => DisplayRefreshed?.Invoke(this, EventArgs.Empty);

        /// <summary>The connector's activities in the range, for the calendars of the groups.</summary>
        public IList<ActivityBase> GetActivities(DateRange range)
        {
            var connector = DataConnector;
            if (connector == null) return new List<ActivityBase>();
            var calendars = CalendarGroups.SelectMany(g => g.Calendars).Where(c => c != null).Distinct().ToList();
            var result = connector.GetActivities(new ActivityQuery(ActivityTypes.All, ActivityQueryRequestedDataFlags.Activities, new[] { range }, calendars));
            return result?.Activities.Where(a => a.IsVisible && range.IntersectsWith(new DateRange(a.Start, a.End))).ToList() ?? new List<ActivityBase>();
        }

        /// <summary>Removes the activity through the connector.</summary>
        public ActivityOperationResult Remove(ActivityBase activity) => DataConnector?.Remove(activity);

        /// <summary>Asks whether the activity's dialog may show (ActivityDialogDisplaying); true when no handler cancels.</summary>
        public bool DisplayActivityDialog(ActivityBase activity)
        {
            // This stub only raises the displaying events and returns whether a handler cancelled.
            // It never opens a dialog, unlike Infragistics, which shows the activity's dialog when
            // it is not cancelled.
            var e = new ActivityDialogDisplayingEventArgs(activity);
            ActivityDialogDisplaying?.Invoke(this, e);
            if (e.Cancel) return false;
            if (activity != null && activity.Start != activity.End)
            {
                var recurrence = new ActivityRecurrenceDialogDisplayingEventArgs(activity);
                ActivityRecurrenceDialogDisplaying?.Invoke(this, recurrence);
            }
            return true;
        }
    }

    /// <summary>A calendar view in Outlook's style: a plain list of the data manager's activities in the shown range.
    /// A double click asks for the activity's dialog (ActivityDialogDisplaying); Delete removes the selected activities.</summary>
    public class XamOutlookCalendarView : ListBox
    {
        /// <summary>
        /// In this stub the view is a ListBox that lists, as plain items, the manager's activities
        /// that overlap the visible range. Infragistics' XamOutlookCalendarView draws activities in
        /// day, week, schedule and month layouts.
        /// </summary>
        public static readonly DependencyProperty DataManagerProperty = DependencyProperty.Register(
            nameof(DataManager), typeof(XamScheduleDataManager), typeof(XamOutlookCalendarView), new PropertyMetadata(null, OnDataManagerChanged));
        public static readonly DependencyProperty CurrentViewModeProperty = DependencyProperty.Register(
            nameof(CurrentViewMode), typeof(OutlookCalendarViewMode), typeof(XamOutlookCalendarView),
            new PropertyMetadata(OutlookCalendarViewMode.Month, (d, e) => ((XamOutlookCalendarView)d).Reload()));
        public static readonly DependencyProperty SelectedTimeRangeProperty = DependencyProperty.Register(
            nameof(SelectedTimeRange), typeof(DateRange?), typeof(XamOutlookCalendarView), new PropertyMetadata(null, OnSelectedTimeRangeChanged));

        public XamOutlookCalendarView()
        {
            SelectionMode = SelectionMode.Extended;
            SelectedActivities = new ObservableCollection<ActivityBase>();
            SelectedActivities.CollectionChanged += (s, e) => SelectedActivitiesChanged?.Invoke(this, new SelectedActivitiesChangedEventArgs());
            SelectionChanged += (s, e) =>
            {
                foreach (var removed in e.RemovedItems.OfType<ActivityBase>()) SelectedActivities.Remove(removed);
                foreach (var added in e.AddedItems.OfType<ActivityBase>().Where(a => !SelectedActivities.Contains(a))) SelectedActivities.Add(added);
            };
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (SelectedItem is ActivityBase activity) DataManager?.DisplayActivityDialog(activity);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || e.Key != Key.Delete || DataManager == null) return;
            foreach (var activity in SelectedActivities.ToList()) DataManager.Remove(activity);
            DataManager.RefreshDisplay();
            e.Handled = true;
        }

        public XamScheduleDataManager DataManager
        {
            get => (XamScheduleDataManager)GetValue(DataManagerProperty);
            set => SetValue(DataManagerProperty, value);
        }

        public OutlookCalendarViewMode CurrentViewMode
        {
            get => (OutlookCalendarViewMode)GetValue(CurrentViewModeProperty);
            set => SetValue(CurrentViewModeProperty, value);
        }

        public DateRange? SelectedTimeRange
        {
            get => (DateRange?)GetValue(SelectedTimeRangeProperty);
            set => SetValue(SelectedTimeRangeProperty, value);
        }

        public ObservableCollection<ActivityBase> SelectedActivities { get; }

        public event EventHandler<CurrentViewModeChangingEventArgs> CurrentViewModeChanging;
        public event EventHandler<NullableRoutedPropertyChangedEventArgs<DateRange>> SelectedTimeRangeChanged;
        public event EventHandler<SelectedActivitiesChangedEventArgs> SelectedActivitiesChanged;
        public event EventHandler<ScheduleHeaderClickEventArgs> DayHeaderClick;
        public event EventHandler<ScheduleHeaderClickEventArgs> WeekHeaderClick;

        /// <summary>Switches the view mode, unless a CurrentViewModeChanging handler cancels.</summary>
        internal bool ChangeViewMode(OutlookCalendarViewMode mode)
        {
            if (mode == CurrentViewMode) return true;
            var e = new CurrentViewModeChangingEventArgs(CurrentViewMode, mode);
            CurrentViewModeChanging?.Invoke(this, e);
            if (e.Cancel) return false;
            CurrentViewMode = mode;
            return true;
        }

        internal void OnHeaderClick(DateRange range, bool isWeekHeader)
        {
            var e = new ScheduleHeaderClickEventArgs(range);
            (isWeekHeader ? WeekHeaderClick : DayHeaderClick)?.Invoke(this, e);
        }

        /// <summary>The range the view shows: the selected range, else the day, week or month around today.</summary>
        private DateRange VisibleRange()
        {
            var day = (SelectedTimeRange?.Start ?? DateTime.Today).Date;
            switch (CurrentViewMode)
            {
                case OutlookCalendarViewMode.DayViewDay:
                case OutlookCalendarViewMode.ScheduleViewDay:
                    return new DateRange(day, day.AddDays(1));
                case OutlookCalendarViewMode.Month:
                    var first = new DateTime(day.Year, day.Month, 1);
                    return new DateRange(first, first.AddMonths(1));
                default:
                    var monday = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
                    return new DateRange(monday, monday.AddDays(7));
            }
        }

        private void Reload()
        {
            ItemsSource = DataManager?.GetActivities(VisibleRange()) ?? new List<ActivityBase>();
            foreach (var gone in SelectedActivities.Where(a => !Items.Contains(a)).ToList()) SelectedActivities.Remove(gone);
        }

        private static void OnDataManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (XamOutlookCalendarView)d;
            if (e.OldValue is XamScheduleDataManager oldManager) oldManager.DisplayRefreshed -= view.OnDisplayRefreshed;
            if (e.NewValue is XamScheduleDataManager newManager) newManager.DisplayRefreshed += view.OnDisplayRefreshed;
            view.Reload();
        }

        private void OnDisplayRefreshed(object sender, EventArgs e) => Reload();

        private static void OnSelectedTimeRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (XamOutlookCalendarView)d;
            view.SelectedTimeRangeChanged?.Invoke(view, new NullableRoutedPropertyChangedEventArgs<DateRange>((DateRange?)e.OldValue, (DateRange?)e.NewValue));
            view.Reload();
        }
    }

    /// <summary>Runs one of the view commands on its target view.</summary>
    public class XamOutlookCalendarViewCommandSource
    {
        public XamOutlookCalendarViewCommand CommandType { get; set; }
        public XamOutlookCalendarView Target { get; set; }

        /// <summary>The command of the command type; executed on a view (or the target) it switches the view mode.</summary>
        public ICommand Command => new ViewCommand(this);

        private sealed class ViewCommand : ICommand
        {
            private readonly XamOutlookCalendarViewCommandSource source;

            public ViewCommand(XamOutlookCalendarViewCommandSource source)
            {
                this.source = source;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter) => (parameter as XamOutlookCalendarView ?? source.Target) != null;

            public void Execute(object parameter)
            {
                var view = parameter as XamOutlookCalendarView ?? source.Target;
                if (view == null) return;
                switch (source.CommandType)
                {
                    case XamOutlookCalendarViewCommand.DayView: view.ChangeViewMode(OutlookCalendarViewMode.DayViewDay); break;
                    case XamOutlookCalendarViewCommand.WorkWeekView: view.ChangeViewMode(OutlookCalendarViewMode.DayViewWorkWeek); break;
                    case XamOutlookCalendarViewCommand.FullWeekView: view.ChangeViewMode(OutlookCalendarViewMode.DayViewWeek); break;
                    case XamOutlookCalendarViewCommand.MonthView: view.ChangeViewMode(OutlookCalendarViewMode.Month); break;
                    case XamOutlookCalendarViewCommand.ScheduleView: view.ChangeViewMode(OutlookCalendarViewMode.ScheduleViewWeek); break;
                }
            }
        }
    }

    /// <summary>A month calendar to pick dates: a plain WPF calendar.</summary>
    public class XamDateNavigator : System.Windows.Controls.Calendar
    {
        /// <summary>
        /// DataManager is stored here but never read, so this navigator is a plain WPF Calendar.
        /// Infragistics' navigator takes its dates and activity information from the data manager.
        /// </summary>
        public static readonly DependencyProperty DataManagerProperty = DependencyProperty.Register(
            nameof(DataManager), typeof(XamScheduleDataManager), typeof(XamDateNavigator));

        public XamScheduleDataManager DataManager
        {
            get => (XamScheduleDataManager)GetValue(DataManagerProperty);
            set => SetValue(DataManagerProperty, value);
        }
    }

    public class ActivitiesDraggingEventArgs : EventArgs
    {
        public ActivitiesDraggingEventArgs(IList<ActivityBase> activities) { Activities = new ReadOnlyCollection<ActivityBase>(activities); }
        public ReadOnlyCollection<ActivityBase> Activities { get; }
        public bool Cancel { get; set; }
    }

    public class ActivitiesDraggedEventArgs : EventArgs
    {
        public ActivitiesDraggedEventArgs(IList<ActivityBase> activities) { Activities = new ReadOnlyCollection<ActivityBase>(activities); }
        public ReadOnlyCollection<ActivityBase> Activities { get; }
    }

    public class ActivityResizingEventArgs : EventArgs
    {
        public ActivityResizingEventArgs(ActivityBase activity) { Activity = activity; }
        public ActivityBase Activity { get; }
        public bool Cancel { get; set; }
    }

    public class ActivityDialogDisplayingEventArgs : EventArgs
    {
        public ActivityDialogDisplayingEventArgs(ActivityBase activity) { Activity = activity; }
        public ActivityBase Activity { get; }
        public bool Cancel { get; set; }
    }

    public class ActivityRecurrenceDialogDisplayingEventArgs : EventArgs
    {
        public ActivityRecurrenceDialogDisplayingEventArgs(ActivityBase activity) { Activity = activity; }
        public ActivityBase Activity { get; }
        public bool Cancel { get; set; }
    }

    public class CurrentViewModeChangingEventArgs : EventArgs
    {
        public CurrentViewModeChangingEventArgs(OutlookCalendarViewMode oldValue, OutlookCalendarViewMode newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public OutlookCalendarViewMode OldValue { get; }
        public OutlookCalendarViewMode NewValue { get; }
        public bool Cancel { get; set; }
    }

    public class SelectedActivitiesChangedEventArgs : EventArgs
    {
    }

    public class ScheduleHeaderClickEventArgs : EventArgs
    {
        public ScheduleHeaderClickEventArgs(DateRange dateRange) { DateRange = dateRange; }
        public DateRange DateRange { get; }
    }
}

namespace Infragistics.Controls.Schedules.Primitives
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}
