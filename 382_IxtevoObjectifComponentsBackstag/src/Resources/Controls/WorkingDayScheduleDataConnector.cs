/*
 * Connects an Infragistics schedule control to a collection of working-day view models. Each
 * working day becomes one all-day appointment from its start date through its end date, and each
 * valid time interval of the day becomes one appointment per date in that range. Every appointment
 * lives in `_allActivities`, which `GetActivities` hands to the control whole. The ids are built
 * from the view models' `InstanceId`, so the property-change handlers can find a day's
 * appointments again. `IsInTimeIntervalEditingMode` switches which kind of appointment is visible.
 * Edits made in the control come back through `BeginEdit`, `EndEdit` and `Remove`, are written
 * into the view models, and are then saved through `ViewModelService`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics;
using Infragistics.Controls.Schedules;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    /// <summary>
    /// The control sees a single resource with a single calendar, and only appointments are
    /// supported. The three sources of change (the source collection, view-model property changes
    /// and control edits) all read and write the same `_allActivities` list.
    /// </summary>
    public class WorkingDayScheduleDataConnector : ScheduleDataConnectorBase
    {
        #region private properties

        /// <summary>
        /// This resource's first calendar is the one used as owner for every appointment this class
        /// creates itself.
        /// </summary>
        private Resource _currentUserResource;
        /// <summary>
        /// Holds the one resource built in `InitResources` and backs `_resourceItemsCollection`,
        /// which `ResourceItems` hands to the control.
        /// </summary>
        private ObservableCollection<Resource> _currentUserResourceAsCollection;

        /// <summary>
        /// Holds every day and interval appointment. A day appointment's id is the day's
        /// `InstanceId` string. An interval appointment's id is "{dayId}_{intervalId}_{dateTicks}".
        /// Each lookup by id or by `DataItem` is a linear scan of this list.
        /// </summary>
        private readonly ObservableCollection<ActivityBase> _allActivities = new ObservableCollection<ActivityBase>();
        private ResourceCollection _resourceItemsCollection;

        /// <summary>
        /// Looked up by working-type `InstanceId` in `ResolveActivityCategories`.
        /// </summary>
        private Infragistics.Collections.WeakDictionary<long, ActivityCategory> _activityCategoriesByWorkingTypeViewModelId = new Infragistics.Collections.WeakDictionary<long, ActivityCategory>(false, true);
        /// <summary>
        /// The source of working days. Its `CollectionChanged` drives adds and removes, and
        /// `GetActivities` enumerates it to make sure each day has its appointments.
        /// </summary>
        private ReadOnlyObservableCollection<WorkingDayViewModel> _workingDayViewModels;

        /// <summary>
        /// Its `IsRefreshing` and `IsChanging` flags decide whether a day added to the source
        /// collection gets its appointments at once.
        /// </summary>
        private readonly ViewModel _parentViewModel;
        /// <summary>
        /// Called when the last interval of a day is removed, and by `RemoveWorkingDayIfNotExist`.
        /// </summary>
        private readonly RemoveWorkingDay _removeWorkingDay;
        /// <summary>
        /// Called by `EndEdit` to obtain a new day for an appointment that was drawn without a data
        /// item.
        /// </summary>
        private readonly CreateWorkingDay _createWorkingDay;

        /// <summary>
        /// When true, interval appointments are shown and the day appointments they belong to are
        /// hidden. When false, it is the other way round.
        /// </summary>
        private bool _isInTimeIntervalEditingMode;
        /// <summary>
        /// When set, the next new day made in `EndEdit` takes its description, kind, type and
        /// intervals from this appointment's day. The field is then cleared.
        /// </summary>
        private ActivityBase _copiedActivity;
        /// <summary>
        /// A one-shot permission. `BeginEdit` refuses any edit unless this is true, and it resets
        /// the flag, so each drag or resize must set it again.
        /// </summary>
        private bool _isDraggingOrResizingEdit;

        #endregion

        /// <summary>
        /// A resource assigned here after construction changes which calendar new appointments use.
        /// `ResourceItems` still lists the resource built in `InitResources`.
        /// </summary>
        public Resource CurrentUserResource
        {
            get { return this._currentUserResource; }
            set { this._currentUserResource = value; }
        }

        /// <summary>
        /// A change of value walks every interval appointment. It sets each one's visibility to the
        /// new value and gives the parent day's appointment the opposite visibility. A day whose
        /// intervals have no appointments keeps the visibility it was given when its appointment
        /// was created.
        /// </summary>
        public bool IsInTimeIntervalEditingMode
        {
            get
            {
                return this._isInTimeIntervalEditingMode;
            }

            set
            {
                // Setting the same value again skips the scan completely.
                if (this._isInTimeIntervalEditingMode != value)
                {
                    this._isInTimeIntervalEditingMode = value;
                    foreach (ActivityBase activity in this._allActivities)
                    {
                        if (activity.DataItem is WorkingDayTimeIntervalViewModel)
                        {
                            activity.IsVisible = value;
                            var workingDayViewModel = ((WorkingDayTimeIntervalViewModel)activity.DataItem).ParentViewModel as WorkingDayViewModel;
                            if (workingDayViewModel != null)
                            {
                                // The day appointment is found by reference to its view model, so
                                // this costs one more scan for each interval appointment.
                                var activity2 = this._allActivities.FirstOrDefault(a => a.DataItem == workingDayViewModel);
                                if (activity2 != null)
                                {
                                    activity2.IsVisible = !value;
                                }
                            }
                        }
                    }
                }

            }
        }

        public ActivityBase CopiedActivity
        {
            get
            {
                return this._copiedActivity;
            }

            set
            {
                this._copiedActivity = value;
            }
        }

        /// <summary>
        /// Only the subscriptions are set up here. Appointments are built on demand: the first
        /// `GetActivities` call creates any that are missing.
        /// </summary>
        public WorkingDayScheduleDataConnector(ViewModel parentViewModel, ReadOnlyObservableCollection<WorkingDayViewModel> workingDayViewModels, CreateWorkingDay createWorkingDay, RemoveWorkingDay removeWorkingDay)
        {
            this._parentViewModel = parentViewModel;
            this._removeWorkingDay = removeWorkingDay;
            this._createWorkingDay = createWorkingDay;

            this._workingDayViewModels = workingDayViewModels;
            ((INotifyCollectionChanged)this._workingDayViewModels).CollectionChanged += WorkingDayScheduleDataConnectorCollectionChanged;
            Unloaded += WorkingDayScheduleDataConnectorUnloaded;

            this.InitResources();
        }

        /// <summary>
        /// Only the first item of `OldItems` or `NewItems` is read. Replace, Move and Reset actions
        /// are ignored.
        /// </summary>
        private void WorkingDayScheduleDataConnectorCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var oldWorkingDayViewModel = e.OldItems[0] as WorkingDayViewModel;
                // If the day has no appointment, `FirstOrDefault` passes null and `Remove` returns
                // at once. The interval sweep below then drops the appointments of intervals that
                // are no longer among the day's valid intervals.
                Remove(this._allActivities.FirstOrDefault(a => a.Id == GetAppointmentID(oldWorkingDayViewModel)));
                RemoveActivitiesWithDeletedTimeInterval(oldWorkingDayViewModel);
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var newWorkingDayViewModel = e.NewItems[0] as WorkingDayViewModel;
                // Outside a refresh or a change, an added day gets no appointment here.
                // `GetActivities` creates any missing ones when it next runs.
                if (this._parentViewModel.IsRefreshing || this._parentViewModel.IsChanging)
                {
                    if (!this._allActivities.Any(a => a.Id == GetAppointmentID(newWorkingDayViewModel)))
                    {
                        // The create call already ends by updating the intervals. The second call
                        // below finds every id already present and adds nothing.
                        this.CreateNewAppointmentFromWorkingDayIfNotExists(newWorkingDayViewModel, this._currentUserResource.Calendars.FirstOrDefault());
                        this.UpdateTimeIntervalAppointmentsForWorkingDay(newWorkingDayViewModel, this._currentUserResource.Calendars.FirstOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the day handler only from the days still in the source collection. Interval
        /// handlers stay attached.
        /// </summary>
        private void WorkingDayScheduleDataConnectorUnloaded(object sender, RoutedEventArgs e)
        {
            foreach (var workingDayViewModel in this._workingDayViewModels)
            {
                workingDayViewModel.PropertyChanged -= this.WorkingDayViewModelPropertyChanged;
            }
        }

        /// <summary>
        /// `CurrentUserResource` is always null when the constructor calls this. So a resource with
        /// a random Guid id and one calendar is always built here, and that calendar is what
        /// `Calendars.FirstOrDefault()` returns in the rest of the class.
        /// </summary>
        private void InitResources()
        {
            this._currentUserResourceAsCollection = new ObservableCollection<Resource>();
            this._resourceItemsCollection = new ResourceCollection(this._currentUserResourceAsCollection);

            if (this.CurrentUserResource == null)
            {
                this.CurrentUserResource = new Resource { Id = Guid.NewGuid().ToString(), Name = "" };
                var currentUserResourceCalendar = new ResourceCalendar(this.CurrentUserResource) { Id = Guid.NewGuid().ToString(), Name = "" };
                this._currentUserResource.Calendars.Add(currentUserResourceCalendar);
                this._currentUserResourceAsCollection.Add(this.CurrentUserResource);
            }
        }

        #region override methods

        /// <summary>
        /// Every other activity type is reported as unsupported to the control.
        /// </summary>
        protected override bool AreActivitiesSupported(ActivityType activityType)
        {
            return activityType == ActivityType.Appointment;
        }

        protected override CancelOperationResult CancelPendingOperation(OperationResult operation)
        {
            return new CancelOperationResult(operation);
        }

        /// <summary>
        /// Returns a time-zone-neutral appointment with no `DataItem`. `EndEdit` treats a null
        /// `DataItem` as a new day and creates the view model there. With Ctrl held, the pane's add
        /// command is skipped.
        /// </summary>
        protected override ActivityBase CreateNew(ActivityType activityType, out DataErrorInfo errorInfo)
        {
            errorInfo = null;
            var result = new Appointment { IsTimeZoneNeutral = true };

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                return result;
            }

            // Only one of the two casts can succeed, so at most one of the pane branches runs.
            var pane = this.DataContext as UserWorkingDaysViewModel;
            if (pane != null)
            {
                try
                {
                    // The pane's add command runs only when no working day is selected and no
                    // interval change is pending. A pending `IsTimeIntervalChanging` flag is
                    // consumed (reset to false) instead.
                    if (pane.GetSelectedChildren().OfType<WorkingDayViewModel>().Count() == 0 && !pane.IsTimeIntervalChanging)
                    {
                        new UserWorkingDaysViewAddAppointmentCommand().Execute(pane, this);
                    }

                    if (pane.IsTimeIntervalChanging)
                    {
                        pane.IsTimeIntervalChanging = false;
                    }
                }
                catch (Exception)
                {

                }
            }

            // Any exception from the pane command is swallowed, and the new appointment is
            // returned regardless.
            var projectPane = this.DataContext as ProjectWorkingDaysViewModel;
            if (projectPane != null)
            {
                try
                {
                    if (projectPane.GetSelectedChildren().OfType<WorkingDayViewModel>().Count() == 0 && !projectPane.IsTimeIntervalChanging)
                    {
                        new ProjectWorkingDaysViewAddAppointmentCommand().Execute(projectPane, this);
                    }

                    if (projectPane.IsTimeIntervalChanging)
                    {
                        projectPane.IsTimeIntervalChanging = false;
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Only a query whose requested data is exactly `Activities` is accepted; any other flag
        /// combination throws `ArgumentException`. The result is the whole `_allActivities` list,
        /// whatever date range or calendars the query names.
        /// </summary>
        protected override ActivityQueryResult GetActivities(ActivityQuery query)
        {
            if (query.RequestedInformation != ActivityQueryRequestedDataFlags.Activities)
            {
                throw new ArgumentException();
            }

            foreach (var workingDayViewModel in this._workingDayViewModels)
            {
                // Makes sure every day in the source collection has its day appointment and its
                // interval appointments before the list is returned.
                this.CreateNewAppointmentFromWorkingDayIfNotExists(workingDayViewModel, this._currentUserResource.Calendars.FirstOrDefault());
            }

            var result = new ActivityQueryResult(query);

            result.InitializeResult(ActivityQueryRequestedDataFlags.Activities, this._allActivities, null, null, null, null, null, true);

            return result;
        }

        /// <summary>
        /// Builds the day appointment only if its id is missing, so the `PropertyChanged`
        /// subscription is added once per day appointment. The end is exclusive: a day running from
        /// the 3rd to the 5th gets Start 3rd 00:00 and End 6th 00:00. The interval update below
        /// runs every time, even when the day appointment already existed.
        /// </summary>
        public void CreateNewAppointmentFromWorkingDayIfNotExists(WorkingDayViewModel workingDayViewModel, ResourceCalendar owningResourceCalendar)
        {
            var appointmentId = this.GetAppointmentID(workingDayViewModel);

            // add working day
            if (this._allActivities.FirstOrDefault(a => a.Id == appointmentId) == null)
            {
                workingDayViewModel.PropertyChanged += this.WorkingDayViewModelPropertyChanged;

                var newAppointment = new Appointment
                    {
                        Id = appointmentId,
                        DataItem = workingDayViewModel,
                        OwningResource = owningResourceCalendar.OwningResource,
                        OwningCalendar = owningResourceCalendar,
                        IsTimeZoneNeutral = true,
                        Start = workingDayViewModel.StartDate.Date,
                        End = workingDayViewModel.EndDate.Date.AddDays(1),
                        Subject = workingDayViewModel.ShortDescription
                    };

                // The category string is the working type's `InstanceId`.
                // `ResolveActivityCategories` turns it into a colored category.
                if (workingDayViewModel.WorkingType != null)
                {
                    newAppointment.Categories = workingDayViewModel.WorkingType.InstanceId.ToString();
                }

                this._allActivities.Add(newAppointment);
                // A new day appointment is hidden while interval editing is on, matching what the
                // mode setter does.
                newAppointment.IsVisible = !this.IsInTimeIntervalEditingMode;
            }

            // add time intervals
            this.UpdateTimeIntervalAppointmentsForWorkingDay(workingDayViewModel, owningResourceCalendar);
        }

        /// <summary>
        /// Creates one appointment for each valid interval on each date from `StartDate.Date` to
        /// `EndDate.Date`, inclusive. A day spanning three dates with two intervals yields six ids.
        /// Ids that already exist are skipped.
        /// </summary>
        private void UpdateTimeIntervalAppointmentsForWorkingDay(WorkingDayViewModel workingDayViewModel, ResourceCalendar owningResourceCalendar)
        {
            var validTimeIntervals = this.GetValidTimeIntervals(workingDayViewModel);
            foreach (var timeInterval in validTimeIntervals)
            {
                var date = workingDayViewModel.StartDate.Date;
                // If the end date is before the start date, the loop runs zero times and no
                // interval appointment is made.
                while (date <= workingDayViewModel.EndDate.Date)
                {
                    var appointmentId = this.GetAppointmentID(workingDayViewModel, timeInterval, date);

                    this.CreateNewAppointmentForTimeIntervalIfNotExists(appointmentId, date, timeInterval, owningResourceCalendar);

                    date = date.AddDays(1);
                }
            }
        }

        /// <summary>
        /// An interval counts as valid only when both its start and its end differ from
        /// `DateTime.MinValue`. The result is a snapshot list.
        /// </summary>
        private IList<WorkingDayTimeIntervalViewModel> GetValidTimeIntervals(WorkingDayViewModel workingDayViewModel)
        {
            return workingDayViewModel.WorkingDayTimeIntervals.Where(ti => ti.StartTime != DateTime.MinValue && ti.EndTime != DateTime.MinValue).ToList();
        }

        /// <summary>
        /// Only the hour and minute of the interval's times are used. Seconds are dropped, and the
        /// interval's own date is replaced by `date`.
        /// </summary>
        private void CreateNewAppointmentForTimeIntervalIfNotExists(string appointmentId, DateTime date, WorkingDayTimeIntervalViewModel timeInterval, ResourceCalendar owningResourceCalendar)
        {
            if (this._allActivities.FirstOrDefault(a => a.Id == appointmentId) == null)
            {
                timeInterval.PropertyChanged += this.TimeIntervalViewModelPropertyChanged;

                var newAppointment = new Appointment
                    {
                        Id = appointmentId,
                        DataItem = timeInterval,
                        OwningResource = owningResourceCalendar.OwningResource,
                        OwningCalendar = owningResourceCalendar,
                        IsTimeZoneNeutral = true,
                        Start = date.Date.AddHours(timeInterval.StartTime.Hour),
                    };

                newAppointment.Start = newAppointment.Start.AddMinutes(timeInterval.StartTime.Minute);

                // For example, an interval from 22:00 to 00:00 of the next day, placed on the
                // 10th, first gets End 10th 00:00. That is not after Start 10th 22:00, so the
                // check below moves End to 11th 00:00.
                newAppointment.End = date.Date.AddHours(timeInterval.EndTime.Hour);
                newAppointment.End = newAppointment.End.AddMinutes(timeInterval.EndTime.Minute);
                // An interval that ends after its start but at an earlier time of day, such as at
                // midnight, ends on the following day.
                if (newAppointment.End <= newAppointment.Start && timeInterval.EndTime > timeInterval.StartTime)
                {
                    newAppointment.End = newAppointment.End.AddDays(1);
                }
                // The interval's parent must be a `WorkingDayViewModel`; otherwise this cast
                // throws.
                var parentWorkingDay = (WorkingDayViewModel)timeInterval.ParentViewModel;
                newAppointment.Subject = parentWorkingDay.ShortDescription;

                if (parentWorkingDay.WorkingType != null)
                {
                    newAppointment.Categories = parentWorkingDay.WorkingType.InstanceId.ToString();
                }

                // An interval appointment is visible only in interval editing mode, which is the
                // opposite of its day appointment.
                newAppointment.IsVisible = this.IsInTimeIntervalEditingMode;

                this._allActivities.Add(newAppointment);
            }
        }

        /// <summary>
        /// Keeps the interval appointments whose interval is still a valid interval of the day, and
        /// removes every other interval appointment whose parent is this day. Example: a day with
        /// intervals A and B loses B, so B's appointments on every date are removed. An interval
        /// whose start or end has been reset to `DateTime.MinValue` is removed the same way.
        /// </summary>
        private void RemoveActivitiesWithDeletedTimeInterval(WorkingDayViewModel workingDayViewModel)
        {
            var timeIntervalActivitiesForSameViewModel = this._allActivities.Where(a => a.DataItem is WorkingDayTimeIntervalViewModel && ((WorkingDayTimeIntervalViewModel)a.DataItem).ParentViewModel == workingDayViewModel).ToList();

            foreach (var timeInterval in this.GetValidTimeIntervals(workingDayViewModel))
            {
                var appointmentToRemove = timeIntervalActivitiesForSameViewModel.FirstOrDefault(a => a.DataItem == timeInterval);
                if (appointmentToRemove != null)
                {
                    timeIntervalActivitiesForSameViewModel.Remove(appointmentToRemove);
                }
            }

            foreach (var activity in timeIntervalActivitiesForSameViewModel)
            {
                this._allActivities.Remove(activity);
            }
        }

        private string GetAppointmentID(WorkingDayViewModel workingDayViewModel)
        {
            return workingDayViewModel.InstanceId.ToString();
        }

        /// <summary>
        /// Adding the date's ticks gives one id per date. The underscore after the day id lets
        /// `WorkingDayViewModelPropertyChanged` match all of a day's appointments with
        /// `StartsWith(dayId + "_")` without also matching days whose ids merely begin with the
        /// same characters.
        /// </summary>
        private string GetAppointmentID(WorkingDayViewModel workingDayViewModel, WorkingDayTimeIntervalViewModel timeIntervalViewModel, DateTime date)
        {
            var workingDayId = this.GetAppointmentID(workingDayViewModel);
            return string.Format("{0}_{1}_{2}", workingDayId, timeIntervalViewModel.InstanceId, date.Date.Ticks);
        }

        /// <summary>
        /// Every feature except reminder and conferencing information is reported as supported.
        /// </summary>
        protected override bool IsActivityFeatureSupported(ActivityType activityType, ActivityFeature activityFeature, ResourceCalendar calendar)
        {
            if (activityFeature == ActivityFeature.ReminderInfo || activityFeature == ActivityFeature.ConferencingInfo)
                return false;
            return true;
        }

        protected override bool IsActivityOperationSupported(ActivityType activityType, ActivityOperation activityOperation, ResourceCalendar calendar)
        {
            return true;
        }

        /// <summary>
        /// Removes the appointments of every interval of the day, valid or not. It then picks the
        /// day appointment to remove, later matches overriding earlier ones: first an activity
        /// whose Subject equals the day's Description, then the last one whose day has the same
        /// `Id`, then the last one holding this very view model. The removal delegate is called
        /// only when one of these matches.
        /// </summary>
        public void RemoveWorkingDayIfNotExist(WorkingDayViewModel workingDayViewModel, ResourceCalendar owningResourceCalendar)
        {
            var foundActivity = this._allActivities.Where(aa => aa.Subject == workingDayViewModel.Description).FirstOrDefault();
            foreach (var timeInterval in workingDayViewModel.WorkingDayTimeIntervals)
            {
                foreach (var itemToDelete in this._allActivities.Where(a => a.DataItem == timeInterval).ToArray())
                {
                    this._allActivities.Remove(itemToDelete);
                }
            }

            foreach (var activity in this._allActivities)
            {
                var dataItem = activity.DataItem as WorkingDayViewModel;
                if (dataItem != null && dataItem.Id == workingDayViewModel.Id)
                {
                    foundActivity = activity;
                }
            }
            foreach (var activity in this._allActivities)
            {
                if (activity.DataItem == workingDayViewModel)
                {
                    foundActivity = activity;
                }
            }
            if (foundActivity != null)
            {
                this._removeWorkingDay(workingDayViewModel);
                this._allActivities.Remove(foundActivity);
            }
        }

        /// <summary>
        /// Called by the control to delete an appointment. An interval appointment removes its
        /// interval from the parent day, and the day itself goes once no interval is left. A day
        /// appointment is deleted from the data only while the Delete key is down and the user
        /// confirms. The pane checks at the end then decide whether the appointment leaves
        /// `_allActivities`.
        /// </summary>
        protected override ActivityOperationResult Remove(ActivityBase activity)
        {
            if (activity == null)
            {
                return new ActivityOperationResult(activity, false);
            }

            WorkingDayViewModel workingDay = activity.DataItem as WorkingDayViewModel;
            WorkingDayTimeIntervalViewModel timeInterval = activity.DataItem as WorkingDayTimeIntervalViewModel;
            WorkingDayTimeIntervalViewModel itemToRemove = null;

            if (timeInterval != null)
            {
                WorkingDayViewModel parent = timeInterval.ParentViewModel as WorkingDayViewModel;
                if (parent != null)
                {
                    workingDay = parent;
                }
            }

            // This branch is reached for a time-interval appointment.
            if (timeInterval != null)
            {
                itemToRemove = (WorkingDayTimeIntervalViewModel)activity.DataItem;
                // The parent must be a `WorkingDayViewModel`; otherwise this cast throws.
                workingDay = (WorkingDayViewModel)itemToRemove.ParentViewModel;
                workingDay.RemoveItemFromWorkingDayTimeIntervals(itemToRemove);

                // Removing the last interval hands the whole day to the removal delegate.
                if (workingDay.WorkingDayTimeIntervals.Count == 0)
                {
                    this._removeWorkingDay(workingDay);
                }
            }
            else
            {
                try
                {
                    ViewModel pane = this.DataContext as UserWorkingDaysViewModel;
                    if (pane == null)
                    {
                        pane = this.DataContext as ProjectWorkingDaysViewModel;
                    }

                    // When the data context is neither pane type, this returns null before any
                    // appointment is removed.
                    if (pane == null)
                    {
                        return null;
                    }

                    // The Delete key is checked as a physical key state. A removal with that key
                    // up skips the deletion and goes straight to the pane checks below.
                    if (Keyboard.IsKeyDown(Key.Delete))
                    {
                        var selectedWorkingDays = pane.GetSelectedChildren().OfType<WorkingDayViewModel>().ToList();

                        // A day that has never been saved (`EntityId` null) returns here, before
                        // any confirmation, and nothing is deleted.
                        if (workingDay.EntityId == null)
                        {
                            return new ActivityOperationResult(activity, true);
                        }

                        // More than one selected day picks the plural wording of the confirmation
                        // dialog.
                        bool MultipleSelect = selectedWorkingDays.Count() > 1;

                        if (ConfirmRemovement(MultipleSelect))
                        {
                            // Removes the day appointments of every selected day, not just the one
                            // the control passed in. Then the view models are deleted, and the
                            // pane is updated.
                            foreach (var selectedWorkingDay in selectedWorkingDays)
                            {
                                var activitiesToRemove = this._allActivities.Where(a => a.DataItem == selectedWorkingDay).ToArray();
                                foreach (var activityToRemove in activitiesToRemove)
                                {
                                    this._allActivities.Remove(activityToRemove);
                                }
                            }

                            ViewModelService.DeleteViewModels(selectedWorkingDays);
                            ViewModelService.UpdateViewModel(pane);
                        }
                        else
                        {
                            return new ActivityOperationResult(activity, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is recorded in `ErrorProvider`, and the early result is
                    // returned.
                    ErrorProvider.Instance.AddError(ex);
                    return new ActivityOperationResult(activity, true);
                }
            }

            // If the pane is in the middle of a delete, the appointment is dropped. Otherwise the
            // appointment is dropped only when its data item is no longer in the pane's
            // `WorkingDays`; if it is still there, the early result is returned and the
            // appointment stays.
            if (this.DataContext is UserWorkingDaysViewModel)
            {
                if ((this.DataContext as UserWorkingDaysViewModel).OnDelete)
                {
                    this._allActivities.Remove(activity);
                }

                else
                {
                    if (!(this.DataContext as UserWorkingDaysViewModel).WorkingDays.Contains<object>(activity.DataItem))
                    {
                        this._allActivities.Remove(activity);
                    }
                    else
                    {
                        return new ActivityOperationResult(activity, true);
                    }
                }
            }

            if (this.DataContext is ProjectWorkingDaysViewModel)
            {
                if ((this.DataContext as ProjectWorkingDaysViewModel).OnDelete)
                {
                    this._allActivities.Remove(activity);
                }

                else
                {
                    if (!(this.DataContext as ProjectWorkingDaysViewModel).WorkingDays.Contains<object>(activity.DataItem))
                    {
                        this._allActivities.Remove(activity);
                    }
                    else
                    {
                        return new ActivityOperationResult(activity, true);
                    }
                }
            }

            return new ActivityOperationResult(activity, false);
        }

        /// <summary>
        /// Chooses between the single and the multiple-selection localized question and caption,
        /// and returns the user's answer from the view service.
        /// </summary>
        protected bool ConfirmRemovement(bool MultipleSelect)
        {
            if (MultipleSelect)
            {
                if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("Calendar_Delete_Message_ConfirmQuestion_MultipleSelect").ToString(), LocalizationService.Localize("Calendar_Delete_Message_Caption_MultipleSelect").ToString(), this))
                    return true;
            }
            else if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("Calendar_Delete_Message_ConfirmQuestion").ToString(), LocalizationService.Localize("Calendar_Delete_Message_Caption").ToString(), this))
                return true;
            return false;
        }

        /// <summary>
        /// Reminders are not stored. Subscribing reports no error and does nothing.
        /// </summary>
        protected override void SubscribeToReminders(ResourceCalendar calendar, ReminderSubscriber subscriber, out DataErrorInfo error)
        {
            error = null;
        }

        protected override void UnsubscribeFromReminders(ResourceCalendar calendar, ReminderSubscriber subscriber)
        {
        }

        /// <summary>
        /// Always the collection built in `InitResources`, holding the single resource.
        /// </summary>
        public override ResourceCollection ResourceItems
        {
            get { return this._resourceItemsCollection; }
        }

        protected override bool CancelEdit(ActivityBase activity, out DataErrorInfo errorInfo)
        {
            return base.CancelEdit(activity, out errorInfo);
        }

        public bool IsDraggingOrResizingEdit
        {
            get
            {
                return this._isDraggingOrResizingEdit;
            }

            set
            {
                if (this._isDraggingOrResizingEdit != value)
                {
                    this._isDraggingOrResizingEdit = value;
                }
            }
        }

        /// <summary>
        /// The checks run in this order: the drag or resize permission is tested and consumed, an
        /// unsaved day is refused, a read-only pane is refused, and a day imported as an iCal
        /// holiday is refused with a localized error. For an interval appointment, the
        /// appointment's current start and end are copied into the interval before the base edit
        /// begins.
        /// </summary>
        protected override bool BeginEdit(ActivityBase activity, out DataErrorInfo errorInfo)
        {
            WorkingDayViewModel workingDay = activity.DataItem as WorkingDayViewModel;
            WorkingDayTimeIntervalViewModel timeInterval = null;
            errorInfo = null;

            if (!this.IsDraggingOrResizingEdit)
            {
                return false;
            }

            // The flag is reset before the remaining checks, so a refused edit still uses up the
            // permission.
            this.IsDraggingOrResizingEdit = false;

            if (workingDay != null)
            {
                if (workingDay.EntityId == null)
                {
                    return false;
                }
            }

            if (this.IsPaneReadOnly())
            {
                return false;
            }

            if (workingDay == null)
            {
                timeInterval = (WorkingDayTimeIntervalViewModel)activity.DataItem;
                workingDay = (WorkingDayViewModel)timeInterval.ParentViewModel;
            }

            if (workingDay.IsHolidayICalImport)
            {
                errorInfo = new DataErrorInfo(LocalizationService.Localize("CalendarEditor_Message_CannotEditHoliday").ToString());
                return false;
            }

            if (timeInterval != null)
            {
                // These values carry the appointment's full date and time. `EndEdit` later keeps
                // only their time of day.
                timeInterval.StartTime = activity.Start;
                timeInterval.EndTime = activity.End;
            }

            return base.BeginEdit(activity, out errorInfo);
        }

        /// <summary>
        /// The data context must be one of the two pane types; anything that is not a project pane
        /// is cast to the user pane and throws otherwise.
        /// </summary>
        private bool IsPaneReadOnly()
        {
            if (this.DataContext is ProjectWorkingDaysViewModel)
            {
                return ((ProjectWorkingDaysViewModel)this.DataContext).IsReadOnly;
            }
            return ((UserWorkingDaysViewModel)this.DataContext).IsReadOnly;
        }

        protected override bool IsActivityEditingAllowed(ActivityBase activity, EditableActivityProperty property)
        {
            return base.IsActivityEditingAllowed(activity, property);
        }

        protected override void InitializeEditCopy(ActivityBase editCopy)
        {
            base.InitializeEditCopy(editCopy);
        }

        /// <summary>
        /// Resolves the working day from the appointment: either the day itself or an interval's
        /// parent. With no data item, the appointment is a new drawing, so a non-working day is
        /// created and linked to it, and it copies `CopiedActivity` if one is set. In interval
        /// editing mode, dropping a day appointment adds a regular interval to it. The changes are
        /// then written into the view model and saved before the base edit ends.
        /// </summary>
        protected override ActivityOperationResult EndEdit(ActivityBase activity, bool force)
        {
            WorkingDayViewModel workingDay = null;
            WorkingDayTimeIntervalViewModel timeInterval = null;

            if (activity.DataItem != null)
            {
                workingDay = activity.DataItem as WorkingDayViewModel;

                if (workingDay == null)
                {
                    timeInterval = (WorkingDayTimeIntervalViewModel)activity.DataItem;
                    workingDay = (WorkingDayViewModel)timeInterval.ParentViewModel;
                }
            }

            // A null `DataItem` is an appointment created through `CreateNew` and not yet bound to
            // a day.
            bool isNewDay = workingDay == null;
            if (isNewDay)
            {
                workingDay = this._createWorkingDay();
                workingDay.WorkingKind = WorkingKind.NonWorking;
                workingDay.PropertyChanged += this.WorkingDayViewModelPropertyChanged;

                activity.DataItem = workingDay;
                activity.Id = this.GetAppointmentID(workingDay);
                // The new appointment is added directly and gets the day's id. The interval loop
                // further down then adds its interval appointments.
                this._allActivities.Add(activity);
                if (CopiedActivity != null)
                {
                    var copiedWorkingDay = (WorkingDayViewModel)CopiedActivity.DataItem;
                    workingDay.Description = copiedWorkingDay.Description;
                    workingDay.WorkingKind = copiedWorkingDay.WorkingKind;
                    workingDay.WorkingType = copiedWorkingDay.WorkingType;
                    foreach (var timeIntervalLocal in copiedWorkingDay.WorkingDayTimeIntervals)
                    {
                        // Each interval of the copied day becomes a new interval on the new day,
                        // with the same start, end and type.
                        var newTimeInterval = workingDay.CreateItemInWorkingDayTimeIntervals(true);
                        newTimeInterval.StartTime = timeIntervalLocal.StartTime;
                        newTimeInterval.EndTime = timeIntervalLocal.EndTime;
                        newTimeInterval.WorkingDayTimeIntervalType = timeIntervalLocal.WorkingDayTimeIntervalType;
                    }
                    CopiedActivity = null;
                }
            }

            bool isNewTimeInterval = false;
            // In interval editing mode, a day appointment that was drawn or moved becomes a new
            // regular interval covering the day's start and end. The day appointment is hidden, as
            // it is in that mode.
            if (timeInterval == null && this.IsInTimeIntervalEditingMode)
            {
                isNewTimeInterval = true;
                timeInterval = workingDay.CreateItemInWorkingDayTimeIntervals(true);
                timeInterval.WorkingDayTimeIntervalType = WorkingDayTimeIntervalType.RegularTimeInterval;
                activity.IsVisible = false;

                timeInterval.StartTime = workingDay.StartDate;
                timeInterval.EndTime = workingDay.EndDate;
            }

            if (timeInterval != null)
            {
                // Only the time of day comes from the dragged appointment. The date stays the
                // interval's own, and the end keeps its offset from the start's date, so an end
                // at midnight falls on the following day.
                timeInterval.StartTime = timeInterval.StartTime.Date + activity.Start.TimeOfDay;
                // For example, an interval stored as 10th 08:00 whose appointment is dragged to
                // 12th 09:00–17:30 becomes 10th 09:00 to 10th 17:30. An appointment ending at 13th
                // 00:00 gives the interval an end of 11th 00:00.
                timeInterval.EndTime = timeInterval.StartTime.Date + (activity.End - activity.Start.Date);
                if (!isNewTimeInterval)
                {
                    activity.Start = timeInterval.StartTime;
                    activity.End = timeInterval.EndTime;
                }
                else
                {
                    // The day appointment behind a new interval is reset to the day's own start
                    // and end dates.
                    activity.Start = workingDay.StartDate;
                    activity.End = workingDay.EndDate;
                }
            }
            else
            {
                // The day's end date is the appointment's exclusive end minus one day. The order
                // of the two assignments avoids an in-between state where `StartDate` is after
                // `EndDate`. Moving the 10th–12th to the 5th–7th sets Start 5 first. Moving it to
                // the 15th–17th sets End 17 first.
                if (workingDay.StartDate > activity.Start.Date)
                {
                    workingDay.StartDate = activity.Start.Date;
                    workingDay.EndDate = activity.End.Date.AddDays(-1);
                }
                else
                {
                    workingDay.EndDate = activity.End.Date.AddDays(-1);
                    workingDay.StartDate = activity.Start.Date;
                }
            }

            activity.Subject = workingDay.ShortDescription;

            if (isNewTimeInterval)
            {
                // A new interval has no per-date appointments yet, so they are created now on the
                // current calendar.
                this.UpdateTimeIntervalAppointmentsForWorkingDay(workingDay, this._currentUserResource.Calendars.FirstOrDefault());
            }

            if (isNewDay)
            {
                // A new day is inserted. An existing one is updated, with multi-user conflicts
                // handled in `TryUpdateWorkingDayViewModel`.
                ViewModelService.InsertViewModel(workingDay);
            }
            else
            {
                this.TryUpdateWorkingDayViewModel(workingDay);
            }

            // The base edit ends only after the view model has been changed and saved.
            return base.EndEdit(activity, force);
        }

        /// <summary>
        /// A concurrent delete of the day removes its appointment as well. The error is recorded in
        /// all multi-user cases, and other exceptions are recorded too.
        /// </summary>
        private void TryUpdateWorkingDayViewModel(WorkingDayViewModel workingDayViewModel)
        {
            try
            {
                ViewModelService.UpdateViewModel(workingDayViewModel);
            }
            catch (MultiUserException mue)
            {
                ErrorProvider.Instance.AddError(mue);

                if (mue.Kind == MultiUserExceptionKind.EntityDeleted)
                {
                    var failedAppointment = this._allActivities.FirstOrDefault(a => a.DataItem == workingDayViewModel);
                    if (failedAppointment != null)
                    {
                        // This goes through the `Remove` override. For a day appointment with the
                        // Delete key up, that means only the pane checks at its end.
                        this.Remove(failedAppointment);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Matches the exclusive end of a day appointment: a day ending on the 5th gives 6th 00:00.
        /// </summary>
        public static DateTime GetEndDateFromViewModelForAppointment(WorkingDayViewModel workingDayViewModel)
        {
            return workingDayViewModel.EndDate.Date.AddDays(1);
        }

        /// <summary>
        /// An interval's end is returned unchanged, including its date.
        /// </summary>
        public static DateTime GetEndDateFromViewModelForAppointment(WorkingDayTimeIntervalViewModel workingDayTimeIntervalViewModel)
        {
            return workingDayTimeIntervalViewModel.EndTime;
        }

        /// <summary>
        /// Finds the day appointment and all of its interval appointments through the id prefix,
        /// then applies the changed property to each of them. `Subject` is refreshed on every
        /// notification, including for properties not listed in the switch.
        /// </summary>
        private void WorkingDayViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var workingDayViewModel = (WorkingDayViewModel)sender;
            var workingDayId = this.GetAppointmentID(workingDayViewModel);

            foreach (var appointment in this._allActivities.Where(a => a.Id == workingDayId || a.Id.StartsWith(workingDayId + "_")).ToArray())
            {
                switch (e.PropertyName)
                {
                    case "StartDate":
                        // A date change moves only the day appointment, keeping its dates at
                        // midnight. Re-running the interval update then adds interval appointments
                        // for newly covered dates.
                        if (appointment.DataItem is WorkingDayViewModel)
                        {
                            if (appointment.Start != workingDayViewModel.StartDate)
                            {
                                appointment.Start = workingDayViewModel.StartDate.Date;
                                this.UpdateTimeIntervalAppointmentsForWorkingDay(workingDayViewModel, this._currentUserResource.Calendars.FirstOrDefault());
                            }
                        }
                        break;
                    case "EndDate":
                        if (appointment.DataItem is WorkingDayViewModel)
                        {
                            // Compared against the exclusive end, matching how the appointment was
                            // created: an `EndDate` of the 5th expects End 6th 00:00.
                            if (appointment.End != workingDayViewModel.EndDate.AddDays(1))
                            {
                                appointment.End = workingDayViewModel.EndDate.Date.AddDays(1);
                                this.UpdateTimeIntervalAppointmentsForWorkingDay(workingDayViewModel, this._currentUserResource.Calendars.FirstOrDefault());
                            }
                        }
                        break;
                    // The description is copied to every matched appointment, both the day and its
                    // intervals.
                    case "Description":
                        if (appointment.Description != workingDayViewModel.Description)
                        {
                            appointment.Description = workingDayViewModel.Description;
                        }
                        break;
                    case "WorkingType":
                        // Categories follow the working type's `InstanceId`. Clearing the type
                        // clears the category string.
                        if (workingDayViewModel.WorkingType != null)
                        {
                            if (appointment.Categories != workingDayViewModel.WorkingType.InstanceId.ToString())
                            {
                                appointment.Categories = workingDayViewModel.WorkingType.InstanceId.ToString();
                            }
                        }
                        else if (appointment.Categories != null)
                        {
                            appointment.Categories = null;
                        }
                        break;
                    // A change to the interval list is handled by dropping the appointments of
                    // intervals that are no longer valid children. New intervals are not added
                    // here.
                    case "WorkingDayTimeIntervals":
                        this.RemoveActivitiesWithDeletedTimeInterval(workingDayViewModel);
                        break;
                    default:
                        break;
                }

                appointment.Subject = workingDayViewModel.ShortDescription;
            }
        }

        /// <summary>
        /// Each appointment of the interval keeps its own date, and only the time of day changes.
        /// For example, a new `StartTime` of 09:15 moves the appointment on the 11th to 11th 09:15.
        /// A start change leaves `End` as it is.
        /// </summary>
        private void TimeIntervalViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var timeInterval = (WorkingDayTimeIntervalViewModel)sender;

            foreach (var appointment in this._allActivities.Where(a => a.DataItem == timeInterval))
            {
                switch (e.PropertyName)
                {
                    case "StartTime":
                        appointment.Start = (appointment.Start.Date + timeInterval.StartTime.TimeOfDay);
                        break;
                    case "EndTime":
                        // The end is placed on the appointment's own start date, or on the day after
                        // when the interval ends after its start but at an earlier time of day.
                        appointment.End = (appointment.Start.Date + timeInterval.EndTime.TimeOfDay);
                        if (appointment.End <= appointment.Start && timeInterval.EndTime > timeInterval.StartTime)
                        {
                            appointment.End = appointment.End.AddDays(1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// An interval appointment takes the category of its parent day. No category is returned
        /// when the data item is null, the day has no working type, or the type is the undefined
        /// one.
        /// </summary>
        protected override IEnumerable<ActivityCategory> ResolveActivityCategories(ActivityBase activity)
        {
            IList<ActivityCategory> categoriesToReturn = new List<ActivityCategory>();

            if (activity.DataItem == null)
            {
                return categoriesToReturn;
            }

            var workingDayViewModel = activity.DataItem as WorkingDayViewModel;
            if (workingDayViewModel == null)
            {
                // Any data item that is not a day must be a `WorkingDayTimeIntervalViewModel`
                // whose parent is a `WorkingDayViewModel`; otherwise these casts throw.
                workingDayViewModel = (WorkingDayViewModel)((WorkingDayTimeIntervalViewModel)activity.DataItem).ParentViewModel;
            }

            if (workingDayViewModel != null)
            {
                var workingType = workingDayViewModel.WorkingType;
                if (workingType != null && !workingType.IsUndefinedWorkingType)
                {
                    ActivityCategory activityCategory = null;
                    // On a miss, a category is built from the type's name and its `Int64` color,
                    // converted with the current UI culture.
                    if (!this._activityCategoriesByWorkingTypeViewModelId.TryGetValue(workingType.InstanceId, out activityCategory))
                    {
                        var convertedColor = (Color)Int64ToColorConverter.Instance.Convert(workingType.Color, typeof(object), null, Thread.CurrentThread.CurrentUICulture);
                        activityCategory = new ActivityCategory { CategoryName = workingType.Name, Color = convertedColor, DataItem = workingType };
                    }

                    categoriesToReturn.Add(activityCategory);
                }
            }

            return categoriesToReturn;
        }

        /// <summary>
        /// The creator of the connector supplies these delegates. They create and remove days in
        /// the view-model layer on the connector's behalf.
        /// </summary>
        public delegate WorkingDayViewModel CreateWorkingDay();
        public delegate void RemoveWorkingDay(WorkingDayViewModel workingDayViewModel);
        #endregion
    }
}
