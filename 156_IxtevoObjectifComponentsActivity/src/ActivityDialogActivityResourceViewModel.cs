/*
 * Holds the editable state of one activity resource in an activity dialog: the planned working
 * time and its unit, links to a project, project group, project user and resource request, a
 * request date range, several flags, and a child list of working-time rows. CopyFromViewData loads
 * view data through the property setters, so each step reruns Validate and can raise change
 * notifications. CopyToViewData writes back only a subset of these values. Most setters store the
 * value, call Validate and then notify, while IsOverPlanned and the internal setters only notify.
 * The child rows sit in one private collection that is exposed read-only and reported to the base
 * class through GetChildren and AddChild.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityDialogActivityResourceViewData))]
    public class ActivityDialogActivityResourceViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The read-only wrapper is built over the private collection, so rows added or removed
        /// later show up in ActivityResourceWorkingTimes without a new wrapper.
        /// </summary>
        public ActivityDialogActivityResourceViewModel()
        {
            ActivityResourceWorkingTimes = new ReadOnlyObservableCollection<ActivityResourceWorkingTimeViewModel>(_activityResourceWorkingTimes);
            ObserveChildren(_activityResourceWorkingTimes);
        }

        /// <summary>
        /// Same-value assignments are ignored, so no validation pass or notification runs when a
        /// bound control writes back an unchanged unit.
        /// </summary>
        public TimeUnit PlannedWorkingTimeUnit
        {
            get { return _plannedWorkingTimeUnit; }
            set
            {
                if (_plannedWorkingTimeUnit != value)
                {
                    _ = _plannedWorkingTimeUnit; // old value
                    _plannedWorkingTimeUnit = value;
                    Validate();
                    FirePropertyChanged("PlannedWorkingTimeUnit");
                }
            }
        }

        public long PlannedWorkingTime
        {
            get { return _plannedWorkingTime; }
            set
            {
                if (_plannedWorkingTime != value)
                {
                    long oldValue = _plannedWorkingTime;
                    _plannedWorkingTime = value;
                    // The dialog is notified only for edits made outside a change or refresh
                    // cycle. If TopMostViewModel is not a FormDialogModel, the conditional access
                    // skips the call.
                    if (!IsChanging && !IsRefreshing)
                    {
                        // This is needed to retrigger validation ones as soon as the underlying value has changed. Otherwise, it would miss some (e.g. group required)
                        (TopMostViewModel as FormDialogModel)?.DataPropertyChanged("ActivityResources", oldValue, _plannedWorkingTime);
                    }
                    Validate();
                    FirePropertyChanged("PlannedWorkingTime");
                }
            }
        }

        /// <summary>
        /// The new id is always stored and validated. PropertyChanged fires only when the id really
        /// differs. From null to an id it fires; from null to null it does not. From an id to one
        /// that EqualsIgnoreVersion treats as equal, the newer instance is kept but no notification
        /// is sent.
        /// </summary>
        public EntityId ProjectGroupId
        {
            get { return _projectGroupId; }
            set
            {
                EntityId oldValue = _projectGroupId;
                _projectGroupId = value;
                Validate();
                if ((oldValue == null && _projectGroupId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectGroupId)))
                {
                    FirePropertyChanged("ProjectGroupId");
                }
            }
        }

        public ReadOnlyObservableCollection<ActivityResourceWorkingTimeViewModel> ActivityResourceWorkingTimes { get; private set; }

        /// <summary>
        /// With localInitialization true, the row is created and given this model's EntityId and
        /// this model as parent through InitNew. Otherwise the ViewModelService builds it. In both
        /// cases the row is appended and returned, so the caller can keep editing it.
        /// </summary>
        public ActivityResourceWorkingTimeViewModel CreateItemInActivityResourceWorkingTimes(bool localInitialization)
        {
            ActivityResourceWorkingTimeViewModel vm;
            if (localInitialization)
            {
                vm = new ActivityResourceWorkingTimeViewModel();
                vm.InitNew(EntityId, this);
            }
            else
            {
                vm = ViewModelService.InitViewModel<ActivityResourceWorkingTimeViewModel>(this);
            }
            // Adding the row here makes it visible in ActivityResourceWorkingTimes and includes it
            // in GetChildren and in CopyToViewData.
            _activityResourceWorkingTimes.Add(this, vm);
            return vm;
        }

        /// <summary>
        /// Removing the row also drops it from the children list and from the view data written by
        /// CopyToViewData.
        /// </summary>
        public void RemoveItemFromActivityResourceWorkingTimes(ActivityResourceWorkingTimeViewModel item)
        {
            _activityResourceWorkingTimes.Remove(item);
        }

        /// <summary>
        /// Follows the same store, validate, then notify-if-different rule as ProjectGroupId.
        /// </summary>
        public EntityId ResourceRequestId
        {
            get { return _resourceRequestId; }
            set
            {
                EntityId oldValue = _resourceRequestId;
                _resourceRequestId = value;
                Validate();
                if ((oldValue == null && _resourceRequestId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_resourceRequestId)))
                {
                    FirePropertyChanged("ResourceRequestId");
                }
            }
        }

        /// <summary>
        /// This setter does not call Validate. Its changes are also kept out of the dirty flag by
        /// _ignoredProperties.
        /// </summary>
        public bool IsOverPlanned
        {
            get
            {
                return _isOverPlanned;
            }
            set
            {
                if (_isOverPlanned != value)
                {
                    _isOverPlanned = value;
                    FirePropertyChanged("IsOverPlanned");
                }
            }
        }

        /// <summary>
        /// Every setter that calls Validate reruns every step in this list, so one property change
        /// refreshes the error entry of every listed property. Each step calls SetValidationError
        /// with a null result for its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidatePlannedWorkingTimeUnit();
            ValidatePlannedWorkingTime();
            ValidateProjectGroupId();
            ValidateActivityResourceWorkingTimes();
            ValidateResourceRequestId();
            ValidateProjectUserId();
            ValidateProjectId();
            ValidateName();
            ValidateIsPatternResource();
            ValidateIsMemberOfGroupOrResourceRequestToReplace();
            ValidateResourceRequestDateFrom();
            ValidateResourceRequestDateTo();
            ValidatePlannedWorkingTimeOnFirstDay();
            ValidatePlannedWorkingTimeOnLastDay();
            ValidateIsOverPlanned();
            ValidateIsInactive();
        }

        private void ValidatePlannedWorkingTimeUnit()
        {
            String result = null;
            SetValidationError("PlannedWorkingTimeUnit", result);
        }

        private void ValidatePlannedWorkingTime()
        {
            String result = null;
            SetValidationError("PlannedWorkingTime", result);
        }

        private void ValidateProjectGroupId()
        {
            String result = null;
            SetValidationError("ProjectGroupId", result);
        }

        private void ValidateResourceRequestId()
        {
            String result = null;
            SetValidationError("ResourceRequestId", result);
        }


        /// <summary>
        /// Keeps the base class's children and appends every working-time row, so code that walks
        /// children reaches the rows.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_activityResourceWorkingTimes.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Only the property name ActivityResourceWorkingTimes is routed into the private
        /// collection, and the cast there fails for any other view model type. All other names go
        /// to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "ActivityResourceWorkingTimes")
            {
                _activityResourceWorkingTimes.Add((ActivityResourceWorkingTimeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set on both branches, so a child added under any property name
            // can reach this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The assignment order matters because each setter calls Validate, which checks every
        /// property. Properties assigned later still hold their previous values during earlier
        /// validation passes. The PlannedWorkingTime assignment can also notify the dialog when no
        /// change or refresh cycle is active.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityDialogActivityResourceViewData vd = (ActivityDialogActivityResourceViewData)viewData;
            PlannedWorkingTimeUnit = vd.PlannedWorkingTimeUnit;
            PlannedWorkingTime = vd.PlannedWorkingTime;
            ProjectGroupId = vd.ProjectGroupId;
            ProjectUserId = vd.ProjectUserId;
            ProjectId = vd.ProjectId;
            Name = vd.Name;
            IsPatternResource = vd.IsPatternResource;
            ResourceRequestId = vd.ResourceRequestId;
            ResourceRequestDateFrom = vd.ResourceRequestDateFrom;
            ResourceRequestDateTo = vd.ResourceRequestDateTo;
            PlannedWorkingTimeOnFirstDay = vd.PlannedWorkingTimeOnFirstDay;
            PlannedWorkingTimeOnLastDay = vd.PlannedWorkingTimeOnLastDay;
            IsInactive = vd.IsInactive;
            // The rows are synchronized last, after all scalar values have been assigned.
            _activityResourceWorkingTimes.CopyFromViewDataCollection(this, vd.ActivityResourceWorkingTimes);
        }

        /// <summary>
        /// Writes back only the planned time and unit, the four linked ids and the working-time
        /// rows. Name, the dates, the flags and the per-day times only flow from view data into
        /// this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityDialogActivityResourceViewData vd = (ActivityDialogActivityResourceViewData)viewData;
            vd.PlannedWorkingTimeUnit = PlannedWorkingTimeUnit;
            vd.PlannedWorkingTime = PlannedWorkingTime;
            vd.ProjectGroupId = ProjectGroupId;
            vd.ProjectUserId = ProjectUserId;
            vd.ProjectId = ProjectId;
            vd.ResourceRequestId = ResourceRequestId;
            vd.ActivityResourceWorkingTimes = _activityResourceWorkingTimes.GetViewDataCollection<ActivityResourceWorkingTimeViewData>();
        }

        /// <summary>
        /// Follows the same store, validate, then notify-if-different rule as ProjectGroupId.
        /// </summary>
        public EntityId ProjectUserId
        {
            get { return _projectUserId; }
            set
            {
                EntityId oldValue = _projectUserId;
                _projectUserId = value;
                Validate();
                if ((oldValue == null && _projectUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId)))
                {
                    FirePropertyChanged("ProjectUserId");
                }
            }
        }

        /// <summary>
        /// Yields each non-null id in a fixed order: own EntityId, group, request, user, project.
        /// For example, with only EntityId and ProjectId set, it yields exactly those two ids, in
        /// that order.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ProjectGroupId != null)
            {
                yield return ProjectGroupId;
            }
            if (ResourceRequestId != null)
            {
                yield return ResourceRequestId;
            }
            if (ProjectUserId != null)
            {
                yield return ProjectUserId;
            }
            if (ProjectId != null)
            {
                yield return ProjectId;
            }
            yield break;
        }

        private void ValidateProjectUserId()
        {
            String result = null;
            SetValidationError("ProjectUserId", result);
        }

        /// <summary>
        /// Follows the same store, validate, then notify-if-different rule as ProjectGroupId.
        /// </summary>
        public EntityId ProjectId
        {
            get { return _projectId; }
            set
            {
                EntityId oldValue = _projectId;
                _projectId = value;
                Validate();
                if ((oldValue == null && _projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)))
                {
                    FirePropertyChanged("ProjectId");
                }
            }
        }

        private void ValidateProjectId()
        {
            String result = null;
            SetValidationError("ProjectId", result);
        }

        private void ValidateActivityResourceWorkingTimes()
        {
            string result = null;
            SetValidationError("ActivityResourceWorkingTimes", result);
        }

        /// <summary>
        /// String inequality compares values, not references, so assigning an equal string held in
        /// a different instance does nothing.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _ = _name; // oldValue
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateName()
        {
            string result = null;
            SetValidationError("Name", result);
        }

        public bool IsPatternResource
        {
            get
            {
                return _isPatternResource;
            }
            set
            {
                if (_isPatternResource != value)
                {
                    _ = _isPatternResource; // old value
                    _isPatternResource = value;
                    Validate();
                    FirePropertyChanged("IsPatternResource");
                }
            }
        }

        private void ValidateIsPatternResource()
        {
            string result = null;
            SetValidationError("IsPatternResource", result);
        }

        /// <summary>
        /// Only code in the same assembly can set this. The setter notifies on change without
        /// calling Validate.
        /// </summary>
        public bool IsMemberOfGroupOrResourceRequestToReplace
        {
            get { return _isMemberOfGroupOrResourceRequestToReplace; }
            internal set
            {
                if (_isMemberOfGroupOrResourceRequestToReplace != value)
                {
                    _isMemberOfGroupOrResourceRequestToReplace = value;
                    FirePropertyChanged("IsMemberOfGroupOrResourceRequestToReplace");
                }
            }
        }

        private void ValidateIsMemberOfGroupOrResourceRequestToReplace()
        {
            string result = null;
            SetValidationError("IsMemberOfGroupOrResourceRequestToReplace", result);
        }

        /// <summary>
        /// For nullable DateTime, null equals null and equal dates compare equal, so clearing an
        /// already empty date or reassigning the same date returns before validation.
        /// </summary>
        public DateTime? ResourceRequestDateFrom
        {
            get
            {
                return _resourceRequestDateFrom;
            }
            set
            {
                DateTime? oldValue = _resourceRequestDateFrom;
                DateTime? newValue = value;
                if (oldValue == newValue)
                {
                    return;
                }
                _ = _resourceRequestDateFrom; // oldValue
                _resourceRequestDateFrom = value;
                Validate();
                FirePropertyChanged("ResourceRequestDateFrom");
            }
        }

        public DateTime? ResourceRequestDateTo
        {
            get
            {
                return _resourceRequestDateTo;
            }
            set
            {
                DateTime? oldValue = _resourceRequestDateTo;
                DateTime? newValue = value;
                if (oldValue == newValue)
                {
                    return;
                }
                _ = _resourceRequestDateTo; // oldValue
                _resourceRequestDateTo = value;
                Validate();
                FirePropertyChanged("ResourceRequestDateTo");
            }
        }

        private void ValidateResourceRequestDateFrom()
        {
            string result = null;
            SetValidationError("ResourceRequestDateFrom", result);
        }

        private void ValidateResourceRequestDateTo()
        {
            string result = null;
            SetValidationError("ResourceRequestDateTo", result);
        }

        /// <summary>
        /// Internal and not validated. Like the last-day value, it is filled only by
        /// CopyFromViewData and assembly code, and it is never written back to view data.
        /// </summary>
        public long PlannedWorkingTimeOnFirstDay
        {
            get { return _plannedWorkingTimeOnFirstDay; }
            internal set
            {
                if (_plannedWorkingTimeOnFirstDay != value)
                {
                    _plannedWorkingTimeOnFirstDay = value;
                    FirePropertyChanged("PlannedWorkingTimeOnFirstDay");
                }
            }
        }

        public long PlannedWorkingTimeOnLastDay
        {
            get { return _plannedWorkingTimeOnLastDay; }
            internal set
            {
                if (_plannedWorkingTimeOnLastDay != value)
                {
                    _plannedWorkingTimeOnLastDay = value;
                    FirePropertyChanged("PlannedWorkingTimeOnLastDay");
                }
            }
        }

        private void ValidatePlannedWorkingTimeOnFirstDay()
        {
            string result = null;
            SetValidationError("PlannedWorkingTimeOnFirstDay", result);
        }

        private void ValidatePlannedWorkingTimeOnLastDay()
        {
            string result = null;
            SetValidationError("PlannedWorkingTimeOnLastDay", result);
        }

        private void ValidateIsOverPlanned()
        {
            string result = null;
            SetValidationError("IsOverPlanned", result);
        }

        /// <summary>
        /// Supplies IsOverPlanned to the base class's ignored-property list for the dirty flag, so
        /// flipping it does not mark the model as changed.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            get { return _ignoredProperties; }
        }

        /// <summary>
        /// Each real change reruns Validate and then notifies. Same-value assignments do nothing.
        /// </summary>
        public bool IsInactive
        {
            get
            {
                return _isInactive;
            }
            set
            {
                if (_isInactive != value)
                {
                    _ = _isInactive; // old value
                    _isInactive = value;
                    Validate();
                    FirePropertyChanged("IsInactive");
                }
            }
        }

        private void ValidateIsInactive()
        {
            string result = null;
            SetValidationError("IsInactive", result);
        }

        private TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
        private EntityId _projectGroupId;
        /// <summary>
        /// Readonly, so the wrapper built in the constructor always points at this same collection
        /// instance.
        /// </summary>
        private readonly ViewModelCollection<ActivityResourceWorkingTimeViewModel> _activityResourceWorkingTimes = new ViewModelCollection<ActivityResourceWorkingTimeViewModel>();
        private EntityId _resourceRequestId;
        private bool _isOverPlanned;
        private EntityId _projectUserId;
        private EntityId _projectId;
        private string _name;
        private bool _isPatternResource;
        private bool _isMemberOfGroupOrResourceRequestToReplace;
        private DateTime? _resourceRequestDateFrom;
        private DateTime? _resourceRequestDateTo;
        private long _plannedWorkingTimeOnFirstDay;
        private long _plannedWorkingTimeOnLastDay;
        /// <summary>
        /// Its single entry must match the name string passed in the IsOverPlanned PropertyChanged
        /// notification.
        /// </summary>
        private readonly string[] _ignoredProperties = new[] { "IsOverPlanned" };
        private bool _isInactive;
    }
}
