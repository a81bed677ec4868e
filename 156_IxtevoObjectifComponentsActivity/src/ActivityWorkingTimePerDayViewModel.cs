/*
 * Models one day of work on an activity as a validating view model. It holds scalar totals, two
 * entity references and an owned list of time-slot child view models. Scalar setters store the
 * value, rerun the full Validate and then notify, but only when the value differs. The two
 * EntityId setters always validate, and they decide whether to notify by using
 * EqualsIgnoreVersion. Slots enter the list through CreateItemInTimeIntervals or AddChild, are
 * exposed read-only through TimeIntervals, and are included in GetChildren and in the view data
 * copy in both directions.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityWorkingTimePerDayViewData))]
    public class ActivityWorkingTimePerDayViewModel : ValidatingViewModel
    {
        private DateTime _date;

        public DateTime Date
        {
            get { return this._date; }
            set { if (_date != value) { DateTime oldValue = _date; _date = value; Validate(); FirePropertyChanged("Date"); } }
        }

        private double _totalActualWorkingTime;

        public double TotalActualWorkingTime
        {
            get { return this._totalActualWorkingTime; }
            set { if (_totalActualWorkingTime != value) { double oldValue = _totalActualWorkingTime; _totalActualWorkingTime = value; Validate(); FirePropertyChanged("TotalActualWorkingTime"); } }
        }

        private double _plannedWorkingTime;

        public double PlannedWorkingTime
        {
            get { return this._plannedWorkingTime; }
            set { if (_plannedWorkingTime != value) { double oldValue = _plannedWorkingTime; _plannedWorkingTime = value; Validate(); FirePropertyChanged("PlannedWorkingTime"); } }
        }

        private EntityId _projectUserId;

        public EntityId ProjectUserId
        {
            get { return this._projectUserId; }
            // Validate runs on every assignment, even an unchanged one. Notification fires when
            // null is replaced by an id, or when a non-null old id fails EqualsIgnoreVersion
            // against the new one. Setting null over null validates but notifies nothing.
            set { EntityId oldValue = _projectUserId; _projectUserId = value; Validate(); if ((oldValue == null && _projectUserId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId))) { FirePropertyChanged("ProjectUserId"); } }
        }

        private EntityId _activityId;

        public EntityId ActivityId
        {
            get { return this._activityId; }
            set { EntityId oldValue = _activityId; _activityId = value; Validate(); if ((oldValue == null && _activityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId))) { FirePropertyChanged("ActivityId"); } }
        }

        /// <summary>
        /// The list is readonly and created once, so the TimeIntervals wrapper built in the
        /// constructor stays bound to this same instance for the object's lifetime.
        /// </summary>
        private readonly ViewModelCollection<ActivityWorkingTimePerDayTimeIntervalViewModel> _timeIntervals = new ViewModelCollection<ActivityWorkingTimePerDayTimeIntervalViewModel>();

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityWorkingTimePerDayTimeIntervalViewModel> TimeIntervals { get; private set; }

        /// <summary>
        /// With isNew true, a new slot is built here and initialised against this
        /// day's EntityId with this as parent. Otherwise the view model service creates it. In both
        /// cases the slot is appended to the list and returned.
        /// </summary>
        public ActivityWorkingTimePerDayTimeIntervalViewModel CreateItemInTimeIntervals(bool isNew)
        {
            ActivityWorkingTimePerDayTimeIntervalViewModel newViewModel;
            if (isNew)
            {
                newViewModel = new ActivityWorkingTimePerDayTimeIntervalViewModel();
                newViewModel.InitNew(base.EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<ActivityWorkingTimePerDayTimeIntervalViewModel>(this);
            }

            // This passes the day as an extra argument to the collection's Add, unlike AddChild.
            // AddChild uses the single-argument Add and then sets the parent explicitly.
            this._timeIntervals.Add(this, newViewModel);
            return newViewModel;
        }

        public void RemoveItemFromTimeIntervals(ActivityWorkingTimePerDayTimeIntervalViewModel item)
        {
            this._timeIntervals.Remove(item);
        }

        public ActivityWorkingTimePerDayViewModel()
        {
            // The wrapper forwards the inner collection's changes to binders but offers no
            // mutators. Callers therefore change slots only through CreateItemInTimeIntervals,
            // RemoveItemFromTimeIntervals or AddChild.
            this.TimeIntervals = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityWorkingTimePerDayTimeIntervalViewModel>(_timeIntervals);
        }

        /// <summary>
        /// Twelve validators run in this fixed order on every changing assignment, including each
        /// assignment made during CopyFromViewData. As shown, each validator records a null error
        /// under its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateDate();
            ValidateTotalActualWorkingTime();
            ValidatePlannedWorkingTime();
            ValidateProjectUserId();
            ValidateActivityId();
            ValidateTimeIntervals();
            ValidateIsOutOfActivityStartEndInterval();
            ValidateDescription();
            ValidateTotalAvailability();
            ValidateActivityPlannedWorkingTime();
            ValidateHasEmployeePresence();
            ValidateEmployeePresence();
        }

        private void ValidateDate()
        {
            string error = null;
            base.SetValidationError("Date", error);
        }

        private void ValidateProjectUserId()
        {
            string error = null;
            base.SetValidationError("ProjectUserId", error);
        }

        private void ValidateActivityId()
        {
            string error = null;
            base.SetValidationError("ActivityId", error);
        }

        /// <summary>
        /// The base class's children come first, followed by every slot in list order, so the
        /// framework's walk over children reaches each time interval.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(this._timeIntervals);
            return result;
        }

        /// <summary>
        /// Only the property name "TimeIntervals" routes a child into the slot list, and the cast
        /// throws if that child is another type. Any other name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TimeIntervals")
            {
                this._timeIntervals.Add((ActivityWorkingTimePerDayTimeIntervalViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // This runs after either branch, so every child added this way gets this day as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The scalar fields and ids are assigned first, through their setters, so each change
            // that differs validates and notifies. The slot collection is synchronised last,
            // against the view data's TimeIntervals.
            var typedViewData = (ActivityWorkingTimePerDayViewData)viewData;
            this.Date = typedViewData.Date;
            this.TotalActualWorkingTime = typedViewData.TotalActualWorkingTime;
            this.PlannedWorkingTime = typedViewData.PlannedWorkingTime;
            this.ProjectUserId = typedViewData.ProjectUserId;
            this.ActivityId = typedViewData.ActivityId;
            this.Description = typedViewData.Description;
            this.TotalAvailability = typedViewData.TotalAvailability;
            this.ActivityPlannedWorkingTime = typedViewData.ActivityPlannedWorkingTime;
            this.HasEmployeePresence = typedViewData.HasEmployeePresence;
            this.EmployeePresence = typedViewData.EmployeePresence;
            _timeIntervals.CopyFromViewDataCollection<ActivityWorkingTimePerDayTimeIntervalViewData>(this, typedViewData.TimeIntervals);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ActivityWorkingTimePerDayViewData)viewData;
            typedViewData.Date = this.Date;
            typedViewData.TotalActualWorkingTime = this.TotalActualWorkingTime;
            typedViewData.PlannedWorkingTime = this.PlannedWorkingTime;
            typedViewData.ProjectUserId = this.ProjectUserId;
            typedViewData.ActivityId = this.ActivityId;
            typedViewData.Description = this.Description;
            typedViewData.TotalAvailability = this.TotalAvailability;
            typedViewData.ActivityPlannedWorkingTime = this.ActivityPlannedWorkingTime;
            typedViewData.HasEmployeePresence = this.HasEmployeePresence;
            typedViewData.EmployeePresence = this.EmployeePresence;
            // The view data's TimeIntervals is assigned whatever collection GetViewDataCollection
            // returns for the current slots.
            typedViewData.TimeIntervals = _timeIntervals.GetViewDataCollection<ActivityWorkingTimePerDayTimeIntervalViewData>();
        }

        /// <summary>
        /// Yields up to three ids in the order EntityId, ProjectUserId, ActivityId, skipping each
        /// null one. For example, with only ActivityId set, the sequence holds one id.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.ProjectUserId != null)
            {
                yield return this.ProjectUserId;
            }

            if (this.ActivityId != null)
            {
                yield return this.ActivityId;
            }
        }

        private bool _isOutOfActivityStartEndInterval;

        public bool IsOutOfActivityStartEndInterval
        {
            get { return this._isOutOfActivityStartEndInterval; }
            // Unlike the other setters, this one raises its notification without calling Validate.
            // It is also not read or written by CopyFromViewData or CopyToViewData.
            set { if (_isOutOfActivityStartEndInterval != value) { _isOutOfActivityStartEndInterval = value; FirePropertyChanged("IsOutOfActivityStartEndInterval"); } }
        }

        private void ValidateIsOutOfActivityStartEndInterval()
        {
            string error = null;
            base.SetValidationError("IsOutOfActivityStartEndInterval", error);
        }

        private string _description;

        public string Description
        {
            get { return this._description; }
            set { if (_description != value) { string oldValue = _description; _description = value; Validate(); FirePropertyChanged("Description"); } }
        }

        private void ValidateDescription()
        {
            string error = null;
            base.SetValidationError("Description", error);
        }

        private void ValidateTotalActualWorkingTime()
        {
            string error = null;
            base.SetValidationError("TotalActualWorkingTime", error);
        }

        private void ValidatePlannedWorkingTime()
        {
            string error = null;
            base.SetValidationError("PlannedWorkingTime", error);
        }

        private void ValidateTimeIntervals()
        {
            string error = null;
            base.SetValidationError("TimeIntervals", error);
        }

        private long _totalAvailability;

        public long TotalAvailability
        {
            get { return this._totalAvailability; }
            // Same compare, store, validate, notify sequence as the other scalar setters, so
            // repeating the current value does nothing.
            set { if (_totalAvailability != value) { long oldValue = _totalAvailability; _totalAvailability = value; Validate(); FirePropertyChanged("TotalAvailability"); } }
        }

        private long _activityPlannedWorkingTime;

        public long ActivityPlannedWorkingTime
        {
            get { return this._activityPlannedWorkingTime; }
            set { if (_activityPlannedWorkingTime != value) { long oldValue = _activityPlannedWorkingTime; _activityPlannedWorkingTime = value; Validate(); FirePropertyChanged("ActivityPlannedWorkingTime"); } }
        }

        private void ValidateTotalAvailability()
        {
            string error = null;
            base.SetValidationError("TotalAvailability", error);
        }

        private void ValidateActivityPlannedWorkingTime()
        {
            string error = null;
            base.SetValidationError("ActivityPlannedWorkingTime", error);
        }

        private bool _hasEmployeePresence;

        public bool HasEmployeePresence
        {
            get { return this._hasEmployeePresence; }
            set { if (_hasEmployeePresence != value) { bool oldValue = _hasEmployeePresence; _hasEmployeePresence = value; Validate(); FirePropertyChanged("HasEmployeePresence"); } }
        }

        private void ValidateHasEmployeePresence()
        {
            string error = null;
            base.SetValidationError("HasEmployeePresence", error);
        }

        private double _employeePresence;

        public double EmployeePresence
        {
            get { return this._employeePresence; }
            set { if (_employeePresence != value) { double oldValue = _employeePresence; _employeePresence = value; Validate(); FirePropertyChanged("EmployeePresence"); } }
        }

        private void ValidateEmployeePresence()
        {
            string error = null;
            base.SetValidationError("EmployeePresence", error);
        }

    }
}
