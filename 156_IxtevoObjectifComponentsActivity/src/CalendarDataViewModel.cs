/*
 * Holds one calendar's editable values (a time unit, an amount of available working time and an
 * optional validity date range), its child working-weekday view models, and a string-keyed indexer
 * over both the named properties and a dictionary of extra values. Each property setter acts only
 * on a real change: it stores the value, re-runs Validate over every field, then raises
 * notifications for the property and for the indexer. CopyFromViewData fills the model from a
 * CalendarDataViewData through those same setters, and CopyToViewData writes the values back. New
 * weekday children come from CreateItemInWorkingWeekdays or AddChild, and both attach this model
 * as their parent.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The attribute links this class to CalendarDataViewData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(CalendarDataViewData))]
    public class CalendarDataViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The mutable store behind WorkingWeekdays; it changes only through
        /// CreateItemInWorkingWeekdays, RemoveItemFromWorkingWeekdays, AddChild and
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<CalendarWorkingWeekdayViewModel> _workingWeekdays = new ViewModelCollection<CalendarWorkingWeekdayViewModel>();
        public CalendarDataViewModel()
        {
            // The read-only wrapper is a live view of _workingWeekdays, so binders see every add
            // and remove without the property being reassigned.
            WorkingWeekdays = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CalendarWorkingWeekdayViewModel>(_workingWeekdays);
            ObserveChildren<CalendarWorkingWeekdayViewModel>(_workingWeekdays);
        }

        private TimeUnit _availableWorkingTimeUnit;

        public TimeUnit AvailableWorkingTimeUnit
        {
            get
            {
                return _availableWorkingTimeUnit;
            }
            set
            {
                // Assigning the current value again does nothing, so it triggers no validation
                // pass and no notification.
                if (_availableWorkingTimeUnit != value)
                {
                    TimeUnit _availableWorkingTimeUnitOldValue = _availableWorkingTimeUnit;
                    _availableWorkingTimeUnit = value;
                    // Validation runs before the notifications, so handlers reacting to the change
                    // already see the errors recomputed for the new value.
                    Validate();
                    FirePropertyChanged(nameof(AvailableWorkingTimeUnit));
                    // "Item[]" is the name bindings use for the indexer; it is raised because the
                    // indexer also returns this property, so a binding to
                    // ["AvailableWorkingTimeUnit"] refreshes as well.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private long _availableWorkingTime;

        public long AvailableWorkingTime
        {
            get
            {
                return _availableWorkingTime;
            }
            set
            {
                if (_availableWorkingTime != value)
                {
                    long _availableWorkingTimeOldValue = _availableWorkingTime;
                    _availableWorkingTime = value;
                    Validate();
                    FirePropertyChanged(nameof(AvailableWorkingTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private DateTime? _validFromDate;

        public DateTime? ValidFromDate
        {
            get
            {
                return _validFromDate;
            }
            set
            {
                // The lifted == on DateTime? treats two nulls as equal and null against a date as
                // different, so clearing the date or setting it from null both count as changes.
                if (!(_validFromDate == value))
                {
                    DateTime? _validFromDateOldValue = _validFromDate;
                    _validFromDate = value;
                    Validate();
                    FirePropertyChanged(nameof(ValidFromDate));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private DateTime? _validToDate;

        public DateTime? ValidToDate
        {
            get
            {
                return _validToDate;
            }
            set
            {
                if (!(_validToDate == value))
                {
                    DateTime? _validToDateOldValue = _validToDate;
                    _validToDate = value;
                    Validate();
                    FirePropertyChanged(nameof(ValidToDate));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<CalendarWorkingWeekdayViewModel> WorkingWeekdays { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and InitNew gives it this model's
        /// EntityId and this model as parent; otherwise ViewModelService creates it. Either way it
        /// is added with this model as owner and returned for the caller to fill in.
        /// </summary>
        public CalendarWorkingWeekdayViewModel CreateItemInWorkingWeekdays(bool localInitialization)
        {
            CalendarWorkingWeekdayViewModel item;
            if (localInitialization)
            {
                item = new CalendarWorkingWeekdayViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CalendarWorkingWeekdayViewModel>(this, 0);
            }
            _workingWeekdays.Add(this, item);
            return item;
        }

        public void RemoveItemFromWorkingWeekdays(CalendarWorkingWeekdayViewModel item)
        {
            _workingWeekdays.Remove(item);
        }

        /// <summary>
        /// Stays null until CopyFromViewData assigns it, because the setter is private and no other
        /// code creates a dictionary.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> _additionalValues;

        public System.Collections.Generic.Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // The comparison is by reference, so assigning the same dictionary instance after
                // changing its contents raises no notification.
                if (!object.ReferenceEquals(_additionalValues, value))
                {
                    System.Collections.Generic.Dictionary<string, object> _additionalValuesOldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The dictionary is checked first, so an extra value stored under a key such as
        /// "ValidToDate" hides the real property. A key that is neither in the dictionary nor a
        /// known property name returns null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == nameof(AvailableWorkingTimeUnit))
                {
                    return AvailableWorkingTimeUnit;
                }
                else if (index == nameof(AvailableWorkingTime))
                {
                    return AvailableWorkingTime;
                }
                else if (index == nameof(ValidFromDate))
                {
                    return ValidFromDate;
                }
                else if (index == nameof(ValidToDate))
                {
                    return ValidToDate;
                }
                return null;
            }
            // Known names are routed through the typed setters, so they validate and notify as
            // usual. The casts unbox directly, so a boxed int for AvailableWorkingTime, or null
            // for either value-type property, throws instead of converting.
            set
            {
                if (index == nameof(AvailableWorkingTimeUnit))
                {
                    AvailableWorkingTimeUnit = (TimeUnit)value;
                    return;
                }
                else if (index == nameof(AvailableWorkingTime))
                {
                    AvailableWorkingTime = (long)value;
                    return;
                }
                else if (index == nameof(ValidFromDate))
                {
                    ValidFromDate = (DateTime?)value;
                    return;
                }
                else if (index == nameof(ValidToDate))
                {
                    ValidToDate = (DateTime?)value;
                    return;
                }
                // Any other key is written into the dictionary without running Validate, and this
                // needs AdditionalValues to have been assigned first.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Called by every setter, so each single change re-checks all six groups in this order.
        /// </summary>
        protected override void Validate()
        {
            ValidateAvailableWorkingTimeUnit();
            ValidateAvailableWorkingTime();
            ValidateValidFromDate();
            ValidateValidToDate();
            ValidateWorkingWeekdays();
            ValidateAdditionalValues();
        }

        /// <summary>
        /// Passing a null error clears any earlier error recorded under this property name.
        /// </summary>
        private void ValidateAvailableWorkingTimeUnit()
        {
            string error = null;
            SetValidationError(nameof(AvailableWorkingTimeUnit), error);
        }

        private void ValidateAvailableWorkingTime()
        {
            string error = null;
            SetValidationError(nameof(AvailableWorkingTime), error);
        }

        private void ValidateValidFromDate()
        {
            string error = null;
            SetValidationError(nameof(ValidFromDate), error);
        }

        private void ValidateValidToDate()
        {
            string error = null;
            SetValidationError(nameof(ValidToDate), error);
        }

        private void ValidateAdditionalValues()
        {
            string error = null;
            SetValidationError(nameof(AdditionalValues), error);
        }

        /// <summary>
        /// The base class's children come first, followed by the weekday items in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_workingWeekdays);
            return result;
        }

        /// <summary>
        /// The property name decides the target collection: "WorkingWeekdays" goes to the weekday
        /// list and any other name goes to the base class. The parent link is set after either
        /// branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "WorkingWeekdays":
                    _workingWeekdays.Add((CalendarWorkingWeekdayViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar values go through the setters, so each one that differs runs a full validation
        /// pass and raises its own notifications. AdditionalValues is assigned last, and it shares
        /// the view data's dictionary instance rather than copying it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CalendarDataViewData data = (CalendarDataViewData)viewData;
            AvailableWorkingTimeUnit = data.AvailableWorkingTimeUnit;
            AvailableWorkingTime = data.AvailableWorkingTime;
            ValidFromDate = data.ValidFromDate;
            ValidToDate = data.ValidToDate;
            _workingWeekdays.CopyFromViewDataCollection<CalendarWorkingWeekdayViewData>(this, data.WorkingWeekdays);
            AdditionalValues = data.AdditionalValues;
        }

        /// <summary>
        /// The weekday view data is rebuilt from the current children. The dictionary is handed
        /// back by reference.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CalendarDataViewData data = (CalendarDataViewData)viewData;
            data.AvailableWorkingTimeUnit = AvailableWorkingTimeUnit;
            data.AvailableWorkingTime = AvailableWorkingTime;
            data.ValidFromDate = ValidFromDate;
            data.ValidToDate = ValidToDate;
            data.WorkingWeekdays = _workingWeekdays.GetViewDataCollection<CalendarWorkingWeekdayViewData>();
            data.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields nothing when EntityId is null, otherwise yields exactly this model's own id.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// The string literal has to match the name the validation error is looked up by,
        /// "WorkingWeekdays".
        /// </summary>
        private void ValidateWorkingWeekdays()
        {
            string error = null;
            SetValidationError("WorkingWeekdays", error);
        }
    }
}
