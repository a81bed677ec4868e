/*
 * Holds one working-day entry: a date range, a working kind, an optional working type, a
 * description, and a list of time-interval children. A new instance counts as temporary and uses
 * the shared undefined working type as a placeholder. CopyFromViewData loads a WorkingDayViewData,
 * ensures at least one interval exists, clears the temporary flag and falls back to the
 * placeholder when no type came in. CopyToViewData drops intervals whose start or end is
 * DateTime.MinValue and sends a null type in place of the placeholder. Most setters re-run
 * Validate, where only the date check can record an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(WorkingDayViewData))]
    public class WorkingDayViewModel : ValidatingViewModel, ICloneable
    {
        private string _description;
        private WorkingKind _workingKind;
        private WorkingTypeViewModel _workingType;
        private readonly ViewModelCollection<WorkingDayTimeIntervalViewModel> _workingDayTimeIntervals = new ViewModelCollection<WorkingDayTimeIntervalViewModel>();
        /// <summary>
        /// Re-entrancy guard for SelfAndChildrenAreValid.
        /// </summary>
        private bool _isPropagatingValid;
        private DateTime _startDate;
        private DateTime _endDate;
        private bool _isHolidayICalImport;

        public WorkingDayViewModel()
        {
            WorkingDayTimeIntervals = new ReadOnlyObservableCollection<WorkingDayTimeIntervalViewModel>(_workingDayTimeIntervals);
            // Stays true until CopyFromViewData has loaded data from view data.
            IsTemporaryViewModel = true;

            // Goes through the setter, so the placeholder gets this view model as parent and
            // Validate runs.
            WorkingType = WorkingTypeViewModel.UndefinedWorkingTypeViewModelInstance;

            PropertyChanged += WorkingDayViewModelPropertyChanged;

            // A StartDate or EndDate change on any interval is surfaced as a
            // WorkingDayTimeIntervals change on this day.
            _workingDayTimeIntervals.Observe(this, () => FirePropertyChanged(nameof(WorkingDayTimeIntervals)), nameof(StartDate), nameof(EndDate));
            ObserveChildren(_workingDayTimeIntervals);
        }

        /// <summary>
        /// When WorkingType is set to null outside IsChanging and IsRefreshing, the placeholder is
        /// put back. It writes the field directly, so no further Validate or change event follows.
        /// </summary>
        private void WorkingDayViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsChanging && !IsRefreshing)
            {
                if (e.PropertyName == nameof(WorkingType) && _workingType == null)
                {
                    _workingType = WorkingTypeViewModel.UndefinedWorkingTypeViewModelInstance;
                }
            }
        }

        #region Properties

        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        public WorkingKind WorkingKind
        {
            get => _workingKind;
            set
            {
                if (_workingKind != value)
                {
                    var oldValue = _workingKind;
                    _workingKind = value;
                    // ShortDescription reads WorkingKind, so its binding is refreshed first.
                    FirePropertyChanged(nameof(ShortDescription));
                    if (WorkingType != null) 
                    {
                        // A type whose kind no longer matches is cleared; the resulting
                        // WorkingType change lets the handler above restore the placeholder,
                        // unless the view model is changing or refreshing.
                        if (WorkingType.WorkingKind != value)
                        {
                            WorkingType = null;
                        }
                    }
                    Validate();
                    FirePropertyChanged(nameof(WorkingKind));
                }
            }
        }

        public WorkingTypeViewModel WorkingType
        {
            get => _workingType;
            set
            {
                if (_workingType != value)
                {
                    _workingType = value;
                    // The new type, including the shared placeholder, gets this day as its parent.
                    _workingType?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(WorkingType));
                }
            }
        }

        public ReadOnlyObservableCollection<WorkingDayTimeIntervalViewModel> WorkingDayTimeIntervals { get; private set; }

        /// <summary>
        /// Same two creation paths as on the calendar collection: local InitNew with this day's
        /// EntityId, or ViewModelService.
        /// </summary>
        public WorkingDayTimeIntervalViewModel CreateItemInWorkingDayTimeIntervals(bool localInitialization)
        {
            WorkingDayTimeIntervalViewModel item;
            if (localInitialization)
            {
                item = new WorkingDayTimeIntervalViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<WorkingDayTimeIntervalViewModel>(this);
            }
            _workingDayTimeIntervals.Add(this, item);
            return item;
        }

        public void RemoveItemFromWorkingDayTimeIntervals(WorkingDayTimeIntervalViewModel item)
        {
            _workingDayTimeIntervals.Remove(item);
        }

        public bool SelfAndChildrenAreValid
        {
            get
            {
                //note: this code section needed like this to avoid infinite recursion
                if (_isPropagatingValid)
                    return false;

                try
                {
                    _isPropagatingValid = true;
                    // With no intervals All is true, so the result is just base.IsValid.
                    return base.IsValid && _workingDayTimeIntervals.All(m => m.SelfAndChildrenAreValid);
                }
                finally
                {
                    _isPropagatingValid = false;
                }
            }
        }

        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        #endregion

        #region Validations

        /// <summary>
        /// Every setter that calls this re-runs all eight validators, not only the one for the
        /// changed property.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateWorkingKind();
            ValidateWorkingType();
            ValidateWorkingDayTimeIntervals();
            ValidateStartDate();
            ValidateEndDate();
            ValidateIsTemporaryViewModel();
            ValidateIsHolidayICalImport();
        }

        private void ValidateDescription()
        {
            string newValidationError = null;
            SetValidationError(nameof(Description), newValidationError);
        }

        private void ValidateWorkingKind()
        {
            string newValidationError = null;
            SetValidationError(nameof(WorkingKind), newValidationError);
        }

        /// <summary>
        /// Both date validators use the same test, so an EndDate one day before StartDate puts the
        /// message on both fields. Two default dates are equal and give no error.
        /// </summary>
        private void ValidateStartDate()
        {
            string newValidationError = null;

            if (EndDate < StartDate)
            {
                newValidationError = LocalizationManager.Instance.LocalizeString("WorkingDayValidationExtension_EndBeforeStartDate");
            }
            SetValidationError(nameof(StartDate), newValidationError);
        }

        private void ValidateWorkingType()
        {
            string newValidationError = null;
            SetValidationError(nameof(WorkingType), newValidationError);
        }

        #endregion

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // The working type, placeholder included, is listed before the intervals.
            result.Add(_workingType);
            result.AddRange(_workingDayTimeIntervals);
            return result;
        }

        /// <summary>
        /// WorkingType children are stored in the field without going through the setter, so no
        /// Validate or change event runs.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(WorkingType))
            {
                _workingType = (WorkingTypeViewModel)childViewModel;
            }
            else if (propertyName == nameof(WorkingDayTimeIntervals))
            {
                _workingDayTimeIntervals.Add((WorkingDayTimeIntervalViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (WorkingDayViewData)viewData;
            // Each assignment goes through a setter that runs Validate. EndDate is set before
            // StartDate, so the date errors settle only after StartDate is assigned.
            Description = data.Description;
            WorkingKind = data.WorkingKind;
            EndDate = data.EndDate;
            StartDate = data.StartDate;
            IsHolidayICalImport = data.IsHolidayICalImport;
            // A type from view data is resolved through ViewModelFactory.GetOrCreate rather than
            // built fresh.
            WorkingType = data.WorkingType != null ? ViewModelFactory.GetOrCreate<WorkingTypeViewModel>(this, data.WorkingType) : null;
            _workingDayTimeIntervals.CopyFromViewDataCollection(this, data.WorkingDayTimeIntervals);
            // Always have a WorkingDayTimeInterval, so if none came from the backend, create one
            if (_workingDayTimeIntervals.Count == 0) 
            {
                // Runs only when the view data brought no intervals; the new one is built locally.
                CreateItemInWorkingDayTimeIntervals(true);
            }
            IsTemporaryViewModel = false;
            // Initialize every WorkingDay with UndefinedWorkingTypeViewModelInstance.
            if (WorkingType == null)
            {
                // Replaces a null type with the placeholder, which CopyToViewData later turns back
                // into null.
                WorkingType = WorkingTypeViewModel.UndefinedWorkingTypeViewModelInstance;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (WorkingDayViewData)viewData;
            data.Description = Description;
            data.WorkingKind = WorkingKind;
            data.EndDate = EndDate;
            data.StartDate = StartDate;
            data.IsHolidayICalImport = IsHolidayICalImport;
            data.WorkingType = WorkingType?.GetViewData<WorkingTypeViewData>() ?? null;
            data.WorkingDayTimeIntervals = _workingDayTimeIntervals.GetViewDataCollection<WorkingDayTimeIntervalViewData>();
            // ToList takes a snapshot first, so items can be removed from Items without changing
            // the sequence being read. An interval is left out if its start or end is
            // DateTime.MinValue.
            foreach (var item in data.WorkingDayTimeIntervals.Items.Where(ti => ti.StartTime == DateTime.MinValue || ti.EndTime == DateTime.MinValue).ToList())
            {
                data.WorkingDayTimeIntervals.Items.Remove(item);
            }
            if (WorkingType != null && WorkingType.IsUndefinedWorkingType)
            {
                data.WorkingType = null;
            }
        }

        /// <summary>
        /// Yields this day's own EntityId only, and nothing while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region WorkingDayViewData differing Properties

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                if (_startDate != value)
                {
                    var oldValue = _startDate;
                    _startDate = value;
                    Validate();
                    FirePropertyChanged(nameof(StartDate));
                }
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                if (_endDate != value)
                {
                    var oldValue = _endDate;
                    _endDate = value;
                    Validate();
                    FirePropertyChanged(nameof(EndDate));
                }
            }
        }

        private void ValidateEndDate()
        {
            string newValidationError = null;

            if (EndDate < StartDate)
            {
                newValidationError = LocalizationManager.Instance.LocalizeString("WorkingDayValidationExtension_EndBeforeStartDate");
            }
            SetValidationError(nameof(EndDate), newValidationError);
        }

        #endregion

        #region Overriden Properties

        /// <summary>
        /// Built from the localized working or non-working label, or from the type name when a real
        /// type is set. For the type named ICalHolidaysImport the Description is used instead. Each
        /// interval with valid times is appended, for example "label (08:00-12:00), (13:00-17:00)";
        /// the time format follows ToShortTimeString for the current culture.
        /// </summary>
        public string ShortDescription
        {
            get
            {
                var name = WorkingKind == WorkingKind.NonWorking ? $"{LocalizationService.Localize("WorkingDayViewModel_NonWorkingTime")}" : $"{LocalizationService.Localize("WorkingDayViewModel_WorkingTime")}";
                if (WorkingType != null && !WorkingType.IsUndefinedWorkingType)
                {
                    name = WorkingType.Name == "ICalHolidaysImport" ? Description : WorkingType.Name;
                }

                // If intervals exist but none has valid times, the name is followed only by a
                // trailing space.
                if (WorkingDayTimeIntervals.Count > 0)
                {
                    var daytimeIntervalDescription = string.Empty;
                    foreach (var dayTimeInterval in WorkingDayTimeIntervals.Where(ti => ti.HasValidTimes()))
                    {
                        if (!string.IsNullOrEmpty(daytimeIntervalDescription))
                        {
                            daytimeIntervalDescription += ", ";
                        }
                        daytimeIntervalDescription +=
                            $"({dayTimeInterval.StartTime.ToShortTimeString()}-{dayTimeInterval.EndTime.ToShortTimeString()})";
                    }
                    name = $"{name} {daytimeIntervalDescription}";
                }

                return name;
            }
        }

        #endregion
        #region ICloneable

        /// <summary>
        /// The copy is set up by InitNew(null), and the scalar fields are written directly, so no
        /// Validate or change events run. The WorkingType instance is shared, not duplicated. Each
        /// interval is rebuilt as a new local child with the same start, end and interval type.
        /// </summary>
        public object Clone()
        {
            var result = new WorkingDayViewModel();
            result.InitNew(null);
            result._startDate = _startDate;
            result._endDate = _endDate;
            result._workingKind = _workingKind;
            result._workingType = _workingType;
            result._description = _description;
            foreach (var workingDayTimeInterval in _workingDayTimeIntervals)
            {
                var newDayTimeInterval = result.CreateItemInWorkingDayTimeIntervals(true);
                newDayTimeInterval.StartTime = workingDayTimeInterval.StartTime;
                newDayTimeInterval.EndTime = workingDayTimeInterval.EndTime;
                newDayTimeInterval.WorkingDayTimeIntervalType = workingDayTimeInterval.WorkingDayTimeIntervalType;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// A plain auto-property with no change notification; set true by the constructor and false
        /// by CopyFromViewData.
        /// </summary>
        public bool IsTemporaryViewModel { get; set; }

        private void ValidateIsTemporaryViewModel()
        {
            string newValidationError = null;
            SetValidationError(nameof(IsTemporaryViewModel), newValidationError);
        }

        /// <summary>
        /// Copied to and from view data; nothing in this class reads it.
        /// </summary>
        public bool IsHolidayICalImport
        {
            get => _isHolidayICalImport;
            set
            {
                if (_isHolidayICalImport != value)
                {
                    var oldValue = _isHolidayICalImport;
                    _isHolidayICalImport = value;
                    Validate();
                    FirePropertyChanged(nameof(IsHolidayICalImport));
                }
            }
        }
        
        private void ValidateIsHolidayICalImport()
        {
            string newValidationError = null;
            SetValidationError(nameof(IsHolidayICalImport), newValidationError);
        }

        private void ValidateWorkingDayTimeIntervals()
        {
            string newValidationError = null;
            SetValidationError(nameof(WorkingDayTimeIntervals), newValidationError);
        }
    }
}
