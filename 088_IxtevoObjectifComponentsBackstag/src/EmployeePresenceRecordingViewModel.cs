/*
 * Builds a month view of one user's presence entries from its view data, adds a placeholder entry
 * for each day that has none, and computes worked, available and overtime totals. CopyFromViewData
 * drives the flow. It copies the scalars and the three child collections, marks entries that share
 * a date and sets their overtime, and then walks each day of CurrentTime's month. For each day it
 * takes the available time from an existing entry, else from a covering working-day range, else
 * from the matching user calendar. Entries, calendars and working days are held in private lists
 * exposed read-only, and each scalar property setter raises a change notification only when its
 * value changes.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using BackstageViewDatas;
    using CoreComponent.CoreViewServices;
    using EntityComponent.EntityEnums;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using UserInterfaceComponent.UiLocalization;
    using UtilsComponent.Conversion;

    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(EmployeePresenceRecordingViewData))]
    public class EmployeePresenceRecordingViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing list for the presence entries; EmployeePresences wraps it read-only, while
        /// EmployeePresencesSource hands out this list itself.
        /// </summary>
        private readonly ViewModelCollection<EmployeePresenceEntryViewModel> _employeePresences =
            new ViewModelCollection<EmployeePresenceEntryViewModel>();
        /// <summary>
        /// Display text made of a month name and a year, set through UpdateCurrentMonth.
        /// </summary>
        private string _currentMonth;
        private readonly ViewModelCollection<EmployeePresenceUserCalendarViewModel> _calendars =
            new ViewModelCollection<EmployeePresenceUserCalendarViewModel>();

        private readonly ViewModelCollection<EmployeePresenceUserWorkingDayViewModel> _workingDays =
            new ViewModelCollection<EmployeePresenceUserWorkingDayViewModel>();


        private ObservableCompositeList _subElements;

        /// <summary>
        /// The read-only wrappers are built once over the backing lists, so bindings to them see
        /// later adds and removes without the properties being replaced.
        /// </summary>
        public EmployeePresenceRecordingViewModel()
        {
            EmployeePresences =
                new ReadOnlyObservableCollection<EmployeePresenceEntryViewModel>(
                    _employeePresences);
            Calendars =
                new ReadOnlyObservableCollection<EmployeePresenceUserCalendarViewModel>(
                    _calendars);
            WorkingDays =
                new ReadOnlyObservableCollection<EmployeePresenceUserWorkingDayViewModel>(
                    _workingDays);
            InitSubElements();
        }

        /// <summary>
        /// Runs every per-property check; each one passes a null error text to SetValidationError
        /// under its own property name.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateCalendars();
            this.ValidateEmployeePresences();
            this.ValidateCurrentMonth();
            this.ValidateCurrentTime();
            this.ValidateTotalOvertimeForCurrentMonth();
            this.ValidateWorkingDays();
            this.ValidateAvailableWorkingTimeSummary();
            this.ValidateActualWorkingTimeSummary();
            this.ValidateDatabaseUserFullName();
            this.ValidateIsReadOnly();
        }

        private void ValidateCalendars()
        {
            string errorText = null;

            this.SetValidationError("Calendars", errorText);
        }

        private void ValidateEmployeePresences()
        {
            string errorText = null;

            this.SetValidationError("EmployeePresences", errorText);
        }

        /// <summary>
        /// Returns the base children followed by every entry, calendar and working-day child, so
        /// walks over the children reach all three lists.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(this._employeePresences.Cast<ViewModel>());
            children.AddRange(this._calendars.Cast<ViewModel>());
            children.AddRange(this._workingDays.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Routes a child to the backing list named by propertyName, and unknown names fall through
        /// to the base; the parent link is set afterwards in all four branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "EmployeePresences")
            {
                this._employeePresences.Add((EmployeePresenceEntryViewModel)childViewModel);
            }
            else if (propertyName == "Calendars")
            {
                this._calendars.Add((EmployeePresenceUserCalendarViewModel)childViewModel);
            }
            else if (propertyName == "WorkingDays")
            {
                this._workingDays.Add((EmployeePresenceUserWorkingDayViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The order of steps matters. The sums are taken over the entries from the view data
        /// before placeholders are added, duplicate handling sees only those entries, and the day
        /// loop then subtracts available time from the worked total.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var employeePresenceRecordingViewData = (EmployeePresenceRecordingViewData)viewData;

            this.CurrentTime = employeePresenceRecordingViewData.CurrentTime;
            this.DatabaseUserFullName = employeePresenceRecordingViewData.DatabaseUserFullName;
            this.IsReadOnly = employeePresenceRecordingViewData.IsReadOnly;

            // Each collection is filled from the view data with this view model passed as owner.
            this._employeePresences.CopyFromViewDataCollection(this,
                employeePresenceRecordingViewData.EmployeePresences);
            this._calendars.CopyFromViewDataCollection(this, employeePresenceRecordingViewData.Calendars);
            this._workingDays.CopyFromViewDataCollection(this, employeePresenceRecordingViewData.WorkingDays);
            // Worked time of all loaded entries, whatever their date.
            this.ActualWorkingTimeSummary = this._employeePresences.Sum(ep => ep.ActualWorkingTime);

            // Reset to zero so the day loop in CreateEmployeePresenceEntryViewModels can add each
            // day's available time to it.
            this.AvailableWorkingTimeSummary = 0L;
            // Starts as the time worked up to today; the day loop then subtracts each past day's
            // available time, leaving overtime to date. Example: 20h worked across two past days
            // with 8h available each gives 20 - 16 = 4h.
            this.TotalOvertimeForCurrentMonth =
                this._employeePresences.Sum(ep => ep.Date <= DateTime.Today ? ep.ActualWorkingTime : 0);

            // Any CurrentTime later than midnight today sets the total to null, and the nullable
            // subtraction in the day loop keeps it null.
            if (this.CurrentTime > DateTime.Today)
            {
                this.TotalOvertimeForCurrentMonth = null;
            }

            // Runs before any placeholders exist, so only entries that came from the view data get
            // Overtime or IsAdditionalDate set here.
            this.SetAdditionalDatesForDuplicates();
            this.CreateEmployeePresenceEntryViewModels();
            this.UpdateCurrentMonth();
        }

        /// <summary>
        /// Writes back only the three collections and CurrentTime; the summaries, IsReadOnly and
        /// DatabaseUserFullName are not copied out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var employeePresenceRecordingViewData = (EmployeePresenceRecordingViewData)viewData;

            employeePresenceRecordingViewData.EmployeePresences =
                this._employeePresences.GetViewDataCollection<EmployeePresenceEntryViewData>();
            employeePresenceRecordingViewData.Calendars =
                this._calendars.GetViewDataCollection<EmployeePresenceUserCalendarViewData>();
            employeePresenceRecordingViewData.WorkingDays =
                this._workingDays.GetViewDataCollection<EmployeePresenceUserWorkingDayViewData>();
            employeePresenceRecordingViewData.CurrentTime = CurrentTime;
        }

        /// <summary>
        /// Observes only this view model's own entity, and nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (base.EntityId != null) yield return EntityId;
        }

        /// <summary>
        /// Walks from day 1 to the last day of CurrentTime's month, starting at midnight of the
        /// first day and moving one day per pass.
        /// </summary>
        private void CreateEmployeePresenceEntryViewModels()
        {
            var currentYear = this._currentTime.Year;
            var currentMonth = this._currentTime.Month;
            var dayOfMonth = new DateTime(currentYear, currentMonth, 1);
            // A deferred query over the live list, so each Contains check also sees placeholders
            // added on earlier days.
            var existingDates = _employeePresences.Select(d => d.Date);
            // Only calendars of type UserCalendar feed the calendar fallback.
            var calendars = _calendars.Where(c => c.CalendarType == CalendarType.UserCalendar);

            for (int day = 1; day <= DateTime.DaysInMonth(currentYear, currentMonth); day++)
            {
                // A day that the working-day ranges mark as non-working gets 0 from the calendar.
                var fromCalendar =
                    IsWorkingDay(dayOfMonth) ? GetAvailableWorkingTimeFromUserCalendar(calendars, dayOfMonth) : 0;

                // RemainingAvailableWorkingTime of the first range covering the day, or null when
                // no range covers it.
                var fromWorkingDays = this.WorkingDays.FirstOrDefault(wd => wd.StartDate <= dayOfMonth && wd.EndDate >= dayOfMonth)?.RemainingAvailableWorkingTime;

                // Precedence is the existing entry's own value (the first entry for that date),
                // then the working-day range, then the calendar. Example: with no entry, no
                // covering range and a calendar giving 8h, the day gets 8h.
                var availableWorkingTime =
                    this.EmployeePresences.FirstOrDefault(ep => ep.Date == dayOfMonth)?.AvailableWorkingTime ?? fromWorkingDays ?? fromCalendar;

                // A placeholder is added only for a day with no entry; its date and times are all
                // midnight, its worked time is zero, and it is registered in ViewModelCache.
                if (!existingDates.Contains(dayOfMonth))
                {
                    var employeePresenceEntryViewModel = CreateItemInEmployeePresences(true);
                    employeePresenceEntryViewModel.Date = dayOfMonth;
                    employeePresenceEntryViewModel.TimeFrom = dayOfMonth;
                    employeePresenceEntryViewModel.TimeTo = dayOfMonth;
                    employeePresenceEntryViewModel.IsAdditionalDate = false;
                    employeePresenceEntryViewModel.ActualWorkingTime = 0;
                    employeePresenceEntryViewModel.AvailableWorkingTime = availableWorkingTime;
                    ViewModelCache.CacheViewModel(employeePresenceEntryViewModel);
                }

                // Only days up to today reduce the overtime total, while future days still count
                // toward AvailableWorkingTimeSummary.
                if (dayOfMonth <= DateTime.Today)
                {
                    this.TotalOvertimeForCurrentMonth -= availableWorkingTime;
                }

                AvailableWorkingTimeSummary += availableWorkingTime;
                dayOfMonth = dayOfMonth.AddDays(1);
            }

            /*Sortieren der Anwesenheits-Neueinträge nach ihren Datum und Anfangszeit*/
            _employeePresences.Sort(d => d.TimeFrom);
        }

        /// <summary>
        /// Uses the first calendar whose validity range contains the date; a missing ValidFromDate
        /// or ValidToDate leaves that side of the range open.
        /// </summary>
        public static long GetAvailableWorkingTimeFromUserCalendar(IEnumerable<EmployeePresenceUserCalendarViewModel> calendars, DateTime date)
        {
            EmployeePresenceUserCalendarViewModel calendar = null;

            foreach (var exisitingCalendar in calendars)
            {
                DateTime validFrom = exisitingCalendar.ValidFromDate.HasValue ? exisitingCalendar.ValidFromDate.Value : DateTime.MinValue;
                DateTime validTo = exisitingCalendar.ValidToDate.HasValue ? exisitingCalendar.ValidToDate.Value : DateTime.MaxValue;

                if (validFrom <= date && date <= validTo)
                {
                    calendar = exisitingCalendar;
                    break;
                }
            }
            // Returns 0 when no calendar covers the date or when its working weekdays lack the
            // date's weekday. Weekdays are compared by name, so the Weekday member names must
            // match the DayOfWeek names.
            if (calendar == null || !calendar.WorkingWeekdays.Select(ww => ww.Weekday).Any(weekday => weekday.ToString() == date.DayOfWeek.ToString()))
            {
                return 0L;
            }

            // Negative calendar time is clamped to zero, then converted by TickCalculator with
            // TimeUnit.Day and a fixed tick constant, and the result is cast to long.
            return (long)TickCalculator.ConvertTicksInTimeUnit(Math.Max(0L, calendar.AvailableWorkingTime), TimeUnit.Day,
                288000000000L);
        }

        /// <summary>
        /// Treats a day as working when there are no working-day ranges or none of them covers it;
        /// otherwise the first covering range decides through its WorkingKind.
        /// </summary>
        public bool IsWorkingDay(DateTime dayOfMonth)
        {
            if (this._workingDays.Count == 0)
            {
                return true;
            }

            var workingDay = this._workingDays.FirstOrDefault(wd => wd.StartDate <= dayOfMonth && wd.EndDate >= dayOfMonth);

            if (workingDay == null)
            {
                return true;
            }

            return workingDay.WorkingKind == WorkingKind.Working;
        }

        /// <summary>
        /// For a date with one entry, Overtime is worked minus available time. For a date with
        /// several entries, they are ordered by TimeFrom, the last one carries the whole day's
        /// overtime, and each one except the earliest is flagged IsAdditionalDate. Example: an
        /// 08:00 entry with 4h worked and a 13:00 entry with 3h worked, with 8h available on the
        /// first, gives the 13:00 entry an overtime of -1h and flags it.
        /// </summary>
        private void SetAdditionalDatesForDuplicates()
        {

            // Deferred; the grouping is evaluated only when the loop further down enumerates it.
            var duplicatedDates = this._employeePresences.GroupBy(x => x.Date).Where(g => g.Count() > 1);
            foreach (var date in this._employeePresences.GroupBy(x => x.Date).Where(g => g.Count() == 1))
            {
                var employeePresence = this._employeePresences.FirstOrDefault(x => x.Date == date.Key);
                if (employeePresence != null)
                {
                    employeePresence.Overtime = employeePresence.ActualWorkingTime - employeePresence.AvailableWorkingTime;
                }
            }

            foreach (var duplicatedDate in duplicatedDates)
            {
                // Ordering by start time puts the earliest entry first, which both the overtime
                // calculation and the removal below depend on.
                var temp = this._employeePresences.Where(x => x.Date == duplicatedDate.Key).OrderBy(e => e.TimeFrom)
                    .ToList();

                var lastEmployeePresenceOfDuplicatedDate = temp.LastOrDefault();

                if (lastEmployeePresenceOfDuplicatedDate == null) return;

                lastEmployeePresenceOfDuplicatedDate.Overtime = CalculateOverTimeOfSameDate(temp);

                temp.RemoveAt(0); // We remove the first item because we don't want to set the property IsAdditionalDate to true.


                foreach (var tempItem in temp)
                {
                    tempItem.IsAdditionalDate = true;
                }
            }
        }

        /// <summary>
        /// Sums worked time over all the entries but subtracts only the first entry's available
        /// time, which the caller has ordered by TimeFrom. A day with no worked time yields 0
        /// instead of a negative value: 0 worked against 8h available gives 0, not -8h.
        /// </summary>
        public static long CalculateOverTimeOfSameDate(List<EmployeePresenceEntryViewModel> employeePresencesOfDate)
        {
            if (employeePresencesOfDate.Count == 0)
            {
                return 0L;
            }
            var actualWorkingTimeSummary = employeePresencesOfDate.Sum(ep => ep.ActualWorkingTime);
            var overtimeSummary = employeePresencesOfDate.First().AvailableWorkingTime;

            var overtime = actualWorkingTimeSummary - overtimeSummary;

            if (actualWorkingTimeSummary == 0)
            {
                return 0L;
            }

            return overtime;
        }

        /// <summary>
        /// Hands the reload to EmployeePresenceHelper.RefreshView; executeAsync is not passed on.
        /// </summary>
        public override void Refresh(bool executeAsync)
        {
            EmployeePresenceHelper.RefreshView(this);
        }

        #region Properties

        public ReadOnlyObservableCollection<EmployeePresenceEntryViewModel> EmployeePresences { get; private set; }

        /// <summary>
        /// With localInitialization set, the item is created here and initialized with this entity
        /// id and this parent; otherwise ViewModelService builds it. In both cases it is appended
        /// to the backing list with this view model as owner.
        /// </summary>
        public EmployeePresenceEntryViewModel CreateItemInEmployeePresences(bool localInitialization)
        {
            EmployeePresenceEntryViewModel item;
            if (localInitialization)
            {
                item = new EmployeePresenceEntryViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<EmployeePresenceEntryViewModel>(this);
            }

            this._employeePresences.Add(this, item);
            return item;
        }

        public string CurrentMonth
        {
            get { return this._currentMonth; }
            set
            {
                // The new value is stored before Validate runs, so the checks see it, and
                // listeners are notified only after validation.
                if (this._currentMonth != value)
                {
                    var oldValue = this._currentMonth;
                    this._currentMonth = value;
                    this.Validate();
                    FirePropertyChanged(nameof(CurrentMonth));
                }
            }
        }

        public ReadOnlyObservableCollection<EmployeePresenceUserCalendarViewModel> Calendars { get; private set; }

        /// <summary>
        /// Same creation rule as for entries: built locally with InitNew, or through
        /// ViewModelService, then appended with this as owner.
        /// </summary>
        public EmployeePresenceUserCalendarViewModel CreateItemInCalendars(bool localInitialization)
        {
            EmployeePresenceUserCalendarViewModel item;
            if (localInitialization)
            {
                item = new EmployeePresenceUserCalendarViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<EmployeePresenceUserCalendarViewModel>(this);
            }

            this._calendars.Add(this, item);
            return item;
        }

        public void RemoveItemFromCalendars(EmployeePresenceUserCalendarViewModel item)
        {
            this._calendars.Remove(item);
        }

        /// <summary>
        /// Returns the writable backing list itself, unlike the read-only EmployeePresences.
        /// </summary>
        public ObservableCollection<EmployeePresenceEntryViewModel> EmployeePresencesSource =>
            this._employeePresences;

        public string Name => LocalizationManager.Instance.LocalizeString("EmployeePresencesView_Headline_EmployeePresences");

        public ObservableCompositeList SubElements
        {
            get { return this._subElements; }
        }

        /// <summary>
        /// The composite holds only the entry list; calendars and working days are not part of
        /// SubElements.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();
            subElements.AddList(this.EmployeePresences);
            this._subElements = subElements;
        }

        private long _actualWorkingTimeSummary;

        public long ActualWorkingTimeSummary
        {
            get { return this._actualWorkingTimeSummary; }
            set
            {
                if (this._actualWorkingTimeSummary != value)
                {
                    var oldValue = this._actualWorkingTimeSummary;
                    this._actualWorkingTimeSummary = value;
                    this.Validate();
                    FirePropertyChanged(nameof(ActualWorkingTimeSummary));
                }
            }
        }


        private DateTime _currentTime;

        /// <summary>
        /// Picks the month that the day loop fills and that CurrentMonth names.
        /// </summary>
        public DateTime CurrentTime
        {
            get { return this._currentTime; }
            set
            {
                if (this._currentTime != value)
                {
                    var oldValue = this._currentTime;
                    this._currentTime = value;
                    this.Validate();
                    FirePropertyChanged(nameof(CurrentTime));
                }
            }
        }

        private long? _totalOvertimeForCurrentMonth;

        /// <summary>
        /// Unlike the other summary setters, this one does not revalidate before notifying.
        /// </summary>
        public long? TotalOvertimeForCurrentMonth
        {
            get { return this._totalOvertimeForCurrentMonth; }
            set
            {
                if (this._totalOvertimeForCurrentMonth != value)
                {
                    var oldValue = this._totalOvertimeForCurrentMonth;
                    this._totalOvertimeForCurrentMonth = value;
                    FirePropertyChanged(nameof(TotalOvertimeForCurrentMonth));
                }
            }
        }

        private void ValidateCurrentTime()
        {
            string errorText = null;

            this.SetValidationError("CurrentTime", errorText);
        }

        public void RemoveItemFromEmployeePresences(EmployeePresenceEntryViewModel item)
        {
            this._employeePresences.Remove(item);
        }

        private void ValidateCurrentMonth()
        {
            string errorText = null;

            this.SetValidationError("CurrentMonth", errorText);
        }

        private void ValidateTotalOvertimeForCurrentMonth()
        {
            string errorText = null;

            this.SetValidationError("TotalOvertimeForCurrentMonth", errorText);
        }

        public ReadOnlyObservableCollection<EmployeePresenceUserWorkingDayViewModel> WorkingDays
        {
            get; private set;
        }

        /// <summary>
        /// Same creation rule as for entries and calendars, appending to the working-day list.
        /// </summary>
        public EmployeePresenceUserWorkingDayViewModel CreateItemInWorkingDays(bool localInitialization)
        {
            EmployeePresenceUserWorkingDayViewModel item;
            if (localInitialization)
            {
                item = new EmployeePresenceUserWorkingDayViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<EmployeePresenceUserWorkingDayViewModel>(this);
            }

            this._workingDays.Add(this, item);
            return item;
        }

        public void RemoveItemFromWorkingDays(EmployeePresenceUserWorkingDayViewModel item)
        {
            this._workingDays.Remove(item);
        }

        private void ValidateWorkingDays()
        {
            string errorText = null;

            this.SetValidationError("WorkingDays", errorText);
        }

        private long _availableWorkingTimeSummary;

        public long AvailableWorkingTimeSummary
        {
            get { return this._availableWorkingTimeSummary; }
            set
            {
                if (this._availableWorkingTimeSummary != value)
                {
                    var oldValue = this._availableWorkingTimeSummary;
                    this._availableWorkingTimeSummary = value;
                    this.Validate();
                    FirePropertyChanged(nameof(AvailableWorkingTimeSummary));
                }
            }
        }



        private void ValidateActualWorkingTimeSummary()
        {
            string errorText = null;

            this.SetValidationError("ActualWorkingTimeSummary", errorText);
        }

        private void ValidateAvailableWorkingTimeSummary()
        {
            string errorText = null;

            this.SetValidationError("AvailableWorkingTimeSummary", errorText);
        }

        private string _databaseUserFullName;

        /// <summary>
        /// The setter is internal; it raises a notification but does not revalidate.
        /// </summary>
        public string DatabaseUserFullName
        {
            get { return this._databaseUserFullName; }
            internal set
            {
                if (this._databaseUserFullName != value)
                {
                    this._databaseUserFullName = value;

                    FirePropertyChanged(nameof(DatabaseUserFullName));
                }
            }
        }



        private void ValidateDatabaseUserFullName()
        {
            string errorText = null;

            this.SetValidationError("DatabaseUserFullName", errorText);
        }

        private bool _isReadOnly;

        public bool IsReadOnly
        {
            get { return this._isReadOnly; }
            set
            {
                if (this._isReadOnly != value)
                {
                    var oldValue = this._isReadOnly;
                    this._isReadOnly = value;
                    this.Validate();
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }



        private void ValidateIsReadOnly()
        {
            string errorText = null;

            this.SetValidationError("IsReadOnly", errorText);
        }


        /// <summary>
        /// Built from the current culture's month name for CurrentTime's month, a space and the
        /// year; assigning it revalidates and notifies only when the text changes.
        /// </summary>
        public void UpdateCurrentMonth()
        {
            CurrentMonth = LocalizationManager.Instance.CurrentCulture.DateTimeFormat.GetMonthName(CurrentTime.Month) + " " + CurrentTime.Year.ToString();
        }
        #endregion


    }
}
