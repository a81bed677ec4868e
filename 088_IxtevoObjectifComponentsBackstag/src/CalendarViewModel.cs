/*
 * Edits one availability calendar: the date range it is valid for, its calendar type, an available
 * working time stored as ticks, and one child view model for each weekday. The view data is loaded
 * through the property setters, so each value runs Validate as it arrives. FillTimeIntervals then
 * makes sure every Weekday value has a child. Child changes raise PropertyChanged for
 * WorkingWeekdays and ErrorMessage, and ErrorMessage rebuilds its text from this object, its
 * weekdays and the sibling calendars under the same parent. SelfAndChildrenAreValid combines the
 * same checks into one flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CalendarViewData))]
    public class CalendarViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing list for WorkingWeekdays; the public property only exposes a read-only wrapper
        /// around it.
        /// </summary>
        private readonly ViewModelCollection<WorkingWeekdayViewModel> _workingWeekdays = new ViewModelCollection<WorkingWeekdayViewModel>();

        private DateTime? _validFromDate;
        private DateTime? _validToDate;
        private CalendarType _calendarType;

        /// <summary>
        /// Choices for the unit picker, built once per instance; the localized labels are resolved
        /// when the view model is constructed.
        /// </summary>
        private readonly ObservableCollection<KeyValuePair<TimeUnit, string>> _durationTimeUnits = new ObservableCollection<KeyValuePair<TimeUnit, string>>
        {
            new KeyValuePair<TimeUnit, string>(TimeUnit.Minute, LocalizationService.Localize("AvailabilityEditor_DurationUnit_Minutes").ToString()),
            new KeyValuePair<TimeUnit, string>(TimeUnit.Hour, LocalizationService.Localize("AvailabilityEditor_DurationUnit_Hours").ToString())
        };

        private TimeUnit _availableWorkingTimeUnit;
        /// <summary>
        /// Stored in ticks; AvailableWorkingTimeConvertedToTimeUnit shows it in the unit chosen by
        /// _availableWorkingTimeUnit.
        /// </summary>
        private long _availableWorkingTime;

        #endregion

        public CalendarViewModel()
        {
            WorkingWeekdays = new ReadOnlyObservableCollection<WorkingWeekdayViewModel>(_workingWeekdays);

            // When a child's Weekday changes, the read-only wrapper is rebuilt and WorkingWeekdays
            // is re-announced, so bindings that sort or filter by weekday refresh.
            _workingWeekdays.Observe(this, () =>
            {
                WorkingWeekdays = new ReadOnlyObservableCollection<WorkingWeekdayViewModel>(_workingWeekdays);
                FirePropertyChanged(nameof(WorkingWeekdays));
            }, nameof(WorkingWeekdayViewModel.Weekday));
            // ErrorMessage depends on each child's validity and selection, so it is re-announced
            // whenever either one changes.
            _workingWeekdays.Observe(this, () => FirePropertyChanged(nameof(ErrorMessage)), nameof(IsValid), nameof(IsSelected));
            ObserveChildren(_workingWeekdays);
        }

        public DateTime? ValidFromDate
        {
            get => _validFromDate;
            set
            {
                if (_validFromDate != value)
                {
                    var oldValue = _validFromDate;
                    _validFromDate = value;
                    // Validation runs before the change notification, so listeners already see the
                    // updated errors.
                    Validate();
                    FirePropertyChanged(nameof(ValidFromDate));
                }
            }
        }

        public DateTime? ValidToDate
        {
            get => _validToDate;
            set
            {
                if (_validToDate != value)
                {
                    var oldValue = _validToDate;
                    _validToDate = value;
                    // Changing the end date also re-runs the start-date check, because both checks
                    // compare the same pair of dates.
                    Validate();
                    FirePropertyChanged(nameof(ValidToDate));
                }
            }
        }

        public ReadOnlyObservableCollection<WorkingWeekdayViewModel> WorkingWeekdays { get; private set; }

        /// <summary>
        /// With true, the item is created and initialized here with this calendar's EntityId and
        /// this as parent; with false, the view model service builds it. Both paths register the
        /// item in the backing list.
        /// </summary>
        public WorkingWeekdayViewModel CreateItemInWorkingWeekdays(bool localInitialization)
        {
            WorkingWeekdayViewModel item;
            if (localInitialization)
            {
                item = new WorkingWeekdayViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<WorkingWeekdayViewModel>(this);
            }
            _workingWeekdays.Add(this, item);
            return item;
        }

        public void RemoveItemFromWorkingWeekdays(WorkingWeekdayViewModel item)
        {
            _workingWeekdays.Remove(item);
        }

        /// <summary>
        /// Runs every field check on each change, so an error on one date is also cleared when the
        /// other date changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateValidFromDate();
            ValidateValidToDate();
            ValidateWorkingWeekdays();
            ValidateCalendarType();
            ValidateAvailableWorkingTimeUnit();
            ValidateAvailableWorkingTime();
            ValidateAvailableWorkingTimeConvertedToTimeUnit();
        }

        /// <summary>
        /// Flags the start date only when both dates are set and the start is later, for example 10
        /// March to 5 March. Equal dates pass, and a missing date on either side clears the error.
        /// </summary>
        private void ValidateValidFromDate()
        {
            string message = null;

            if (_validFromDate.HasValue && _validToDate.HasValue)
            {
                if (_validFromDate.Value.CompareTo(_validToDate) > 0)
                {
                    message = LocalizationService.Localize("UserHourlyRates_Validation_Error").ToString();

                    SetValidationError(nameof(ValidFromDate), message);

                    FirePropertyChanged(nameof(ErrorMessage));
                 
                }
            }
            
            // Applies the result in every case; when message is still null, this clears an error
            // left from an earlier call.
            SetValidationError(nameof(ValidFromDate), message);
        }

        /// <summary>
        /// Holds the same rule as ValidateValidFromDate, so the error appears on both date fields
        /// at once.
        /// </summary>
        private void ValidateValidToDate()
        {
            string message = null;

            if (_validFromDate.HasValue && _validToDate.HasValue)
            {
                if (_validFromDate.Value.CompareTo(_validToDate) > 0)
                {
                    message = LocalizationService.Localize("UserHourlyRates_Validation_Error").ToString();
                    SetValidationError(nameof(ValidToDate), message);
                    FirePropertyChanged(nameof(ErrorMessage));
                }
            }

            SetValidationError(nameof(ValidToDate), message);
        }

        /// <summary>
        /// Adds the weekday children to the base list, so framework-wide walks over children also
        /// reach the weekdays.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_workingWeekdays.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes a child supplied by the framework into the matching collection by property name.
        /// The parent link is set afterwards in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(WorkingWeekdays):
                    _workingWeekdays.Add((WorkingWeekdayViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the setters, so each step validates. ValidFromDate is compared with the
        /// old end date until ValidToDate is assigned and validates both again.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var calendarViewData = (CalendarViewData)viewData;
            CalendarType = calendarViewData.CalendarType;
            ValidFromDate = calendarViewData.ValidFromDate;
            ValidToDate = calendarViewData.ValidToDate;
            AvailableWorkingTimeUnit = calendarViewData.AvailableWorkingTimeUnit;
            AvailableWorkingTime = calendarViewData.AvailableWorkingTime;
            _workingWeekdays.CopyFromViewDataCollection(this, calendarViewData.WorkingWeekdays);
            // Runs after the weekdays are copied, so loaded days are kept and marked selected, and
            // only missing days are created.
            FillTimeIntervals();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var calendarViewData = (CalendarViewData)viewData;
            calendarViewData.CalendarType = CalendarType;
            calendarViewData.ValidFromDate = ValidFromDate;
            calendarViewData.ValidToDate = ValidToDate;
            calendarViewData.AvailableWorkingTimeUnit = AvailableWorkingTimeUnit;
            calendarViewData.AvailableWorkingTime = AvailableWorkingTime;
            calendarViewData.WorkingWeekdays = _workingWeekdays.GetViewDataCollection<WorkingWeekdayViewData>();
        }

        /// <summary>
        /// Yields nothing for an entity that has no id yet, so a new calendar observes no entity.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Walks every value of the Weekday enum, so afterwards the collection holds one child per
        /// weekday unless some already carried duplicates.
        /// </summary>
        public void FillTimeIntervals()
        {
            foreach (Weekday weekday in Enum.GetValues(typeof(Weekday)))
            {
                UpdateOrCreateWorkingWeekDay(weekday);
            }
        }

        private void UpdateOrCreateWorkingWeekDay(Weekday weekday)
        {
            // Looks the day up through the public wrapper, which reflects the backing list.
            WorkingWeekdayViewModel viewModel = WorkingWeekdays.FirstOrDefault(ww => ww.Weekday == weekday);

            if (viewModel == null)
            {
                // A new day gets one default time interval, so it never starts without an
                // interval.
                viewModel = CreateItemInWorkingWeekdays(true);
                viewModel.Weekday = weekday;
                viewModel.CreateItemInWorkingDayTimeIntervals(true);
            }
            else
            {
                // A day that already exists is switched back on instead of being replaced, so its
                // intervals are kept.
                viewModel.IsSelected = true;
            }
        }

        public void RemoveUnselectedWorkingWeekdays()
        {
            // The items to remove are collected first, because removing from _workingWeekdays
            // while its Where query is being enumerated would alter the collection during
            // iteration.
            IList<WorkingWeekdayViewModel> weekdaysToRemove = new List<WorkingWeekdayViewModel>();

            foreach (var workingWeekday in _workingWeekdays.Where(wwd => wwd.IsSelected == false))
            {
                weekdaysToRemove.Add(workingWeekday);
            }

            foreach (var workingWeekday in weekdaysToRemove)
            {
                RemoveItemFromWorkingWeekdays(workingWeekday);
            }
        }

        public ObservableCollection<KeyValuePair<TimeUnit, string>> DurationTimeUnits => _durationTimeUnits;

        /// <summary>
        /// True only when this calendar passes its own field checks, at least one weekday is
        /// selected, and no weekday reports itself invalid. Under a parent, its intervals must also
        /// pass AvailabilityHelper against all sibling calendars. A calendar without a parent skips
        /// that cross-calendar check.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (base.IsValid)
                {
                    if (WorkingWeekdays.Any(wwd => wwd.IsSelected))
                    {
                        if (WorkingWeekdays.Any(wwd => wwd.SelfAndChildrenAreValid == false) == false)
                        {
                            return ParentViewModel == null || AvailabilityHelper.AvailabilityIntervalsAreValid(this, ParentViewModel.GetChildren<CalendarViewModel>());
                        }
                    }
                }

                return false;
            }
        }

        public override bool IsValid
        {
            get
            {  
                // Pushes the dialog validation state before reading the result, so every IsValid
                // read sees current errors.
                PropagateDialogValidation();

                return base.IsValid;
            }
        }

        /// <summary>
        /// For a project calendar an empty start date reads as the project start; for other
        /// calendar types a generic undefined-date text is shown.
        /// </summary>
        public string UndefinedValidFromDateCaption => CalendarType == CalendarType.ProjectCalendar ? LocalizationService.Localize("AvailabilityEditor_UndefinedDate_ProjectStart").ToString() : LocalizationService.Localize("AvailabilityEditor_UndefinedDate").ToString();
        
        /// <summary>
        /// Has no rule; any CalendarType error is cleared on each validation.
        /// </summary>
        private void ValidateCalendarType()
        {
            string errorMessage = null;
            SetValidationError(nameof(CalendarType), errorMessage);
        }

        public string UndefinedValidToDateCaption => CalendarType == CalendarType.ProjectCalendar ? LocalizationService.Localize("AvailabilityEditor_UndefinedDate_ProjectEnd").ToString() : LocalizationService.Localize("AvailabilityEditor_UndefinedDate").ToString();

        public CalendarType CalendarType
        {
            get => _calendarType;
            set
            {
                if (_calendarType != value)
                {
                    var oldValue = _calendarType;
                    _calendarType = value;
                    Validate();
                    FirePropertyChanged(nameof(CalendarType));
                }
            }
        }

        /// <summary>
        /// Changing the unit leaves the stored ticks unchanged, so the converted value is
        /// re-announced: the same duration is now shown in the other unit.
        /// </summary>
        public TimeUnit AvailableWorkingTimeUnit
        {
            get => _availableWorkingTimeUnit;
            set
            {
                if (_availableWorkingTimeUnit != value)
                {
                    var oldValue = _availableWorkingTimeUnit;
                    _availableWorkingTimeUnit = value;
                    FirePropertyChanged(nameof(AvailableWorkingTimeConvertedToTimeUnit));
                    Validate();
                    FirePropertyChanged(nameof(AvailableWorkingTimeUnit));
                }
            }
        }

        public long AvailableWorkingTime
        {
            get => _availableWorkingTime;
            set
            {
                if (_availableWorkingTime != value)
                {
                    var oldValue = _availableWorkingTime;
                    _availableWorkingTime = value;
                    FirePropertyChanged(nameof(AvailableWorkingTimeConvertedToTimeUnit));
                    Validate();
                    FirePropertyChanged(nameof(AvailableWorkingTime));
                }
            }
        }

        /// <summary>
        /// Converts between the stored ticks and the selected unit with TickCalculator. The setter
        /// writes the field directly, without the equality check used by AvailableWorkingTime, so
        /// it always raises both notifications and then validates.
        /// </summary>
        public double AvailableWorkingTimeConvertedToTimeUnit
        {
            get => TickCalculator.ConvertTicksInTimeUnit(AvailableWorkingTime, AvailableWorkingTimeUnit);
            set
            {
                _availableWorkingTime = TickCalculator.Calculate(value, AvailableWorkingTimeUnit);
                FirePropertyChanged(nameof(AvailableWorkingTimeConvertedToTimeUnit));
                FirePropertyChanged(nameof(AvailableWorkingTime));
                Validate();
            }
        }

        private void ValidateAvailableWorkingTimeUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(AvailableWorkingTimeUnit), errorMessage);
        }

        private void ValidateAvailableWorkingTime()
        {
            string errorMessage = null;
            SetValidationError(nameof(AvailableWorkingTime), errorMessage);
        }

        /// <summary>
        /// Accepts only a tick count from 0 to 864000000000 inclusive; any value outside that range
        /// gets the localized error on the converted-value property that the user edits.
        /// </summary>
        private void ValidateAvailableWorkingTimeConvertedToTimeUnit()
        {
            string errorMessage = null;

            //Data validation:
            if (_availableWorkingTime < 0 || _availableWorkingTime > 864000000000L)
            {
                errorMessage = LocalizationService.Localize("AvailabilityEditor_Validation_ErrAvailableWorkingTime");
            }

            SetValidationError(nameof(AvailableWorkingTimeConvertedToTimeUnit), errorMessage);
        }
        
        #region Validations

        /// <summary>
        /// Has no rule; per-day problems are reported through ErrorMessage and
        /// SelfAndChildrenAreValid instead.
        /// </summary>
        private void ValidateWorkingWeekdays()
        {
            string errorMessage = null;
            SetValidationError(nameof(WorkingWeekdays), errorMessage);
        }

        /// <summary>
        /// Lets child view models in this namespace ask for the banner text to refresh.
        /// </summary>
        internal void UpdateErrorMessage()
        {
            FirePropertyChanged(nameof(ErrorMessage));
        }

        /// <summary>
        /// Builds one comma-separated banner from up to three parts, in a fixed order: overlap with
        /// sibling calendars, field or interval errors, and no selected weekday. For example, an
        /// overlap together with no selected day gives the overlap text, ", " and the no-weekday
        /// text. It returns null instead of an empty string when there is nothing to report.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                var intervalOverlapError = ParentViewModel != null && AvailabilityHelper.AvailabilityIntervalsAreValid(this, ParentViewModel.GetChildren<CalendarViewModel>()) == false;
                var generalValidationError = base.IsValid == false;
                // Despite its name, this is true when some weekday has overlapping intervals or
                // holds an interval that is not valid.
                var weekDayTimeIntervalsAreValid = WorkingWeekdays.Any(day => day.TimeIntervalsAreValid == false
                                                                              || day.WorkingDayTimeIntervals.Any(time => !time.SelfAndChildrenAreValid));

                var noWorkingWeekdays = WorkingWeekdays.Any(day => day.IsSelected) == false;

                var errorBuilder = new System.Text.StringBuilder();

                if (intervalOverlapError)
                {
                    errorBuilder.Append(LocalizationService.Localize("AvailabilityEditor_Overlap_Error").ToString());
                }

                if (generalValidationError || weekDayTimeIntervalsAreValid)
                {
                    if (errorBuilder.Length != 0)
                    {
                        errorBuilder.Append(", ");
                    }
                    errorBuilder.Append(LocalizationService.Localize("AvailabilityEditor_Interval_Error").ToString());
                }

                if (noWorkingWeekdays)
                {
                    if (errorBuilder.Length != 0)
                    {
                        errorBuilder.Append(", ");
                    }
                    errorBuilder.Append(LocalizationService.Localize("AvailabilityEditor_NoWorkingWeekdays_Error").ToString());
                }

                return string.IsNullOrEmpty(errorBuilder.ToString()) ? null : errorBuilder.ToString();
            }
        }

        /// <summary>
        /// ErrorMessage is computed from other state, so it is kept out of property validation.
        /// </summary>
        protected override IEnumerable<string> IgnoredPropertiesForValidation => new List<string> { nameof(ErrorMessage) };
        #endregion
    }
}
