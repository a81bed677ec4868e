/*
 * Models one user row of a resource-assignment tree grid, mirroring
 * UserResourceAssignmentUserTreeViewData through CopyFromViewData and CopyToViewData. It owns
 * three child collections (per-day workloads, project users and extra child rows) and exposes its
 * scalar properties, plus a free-form value dictionary, through a string indexer. Per-day
 * workloads are also indexed in a dictionary keyed by day offset from an interval start, rebuilt
 * by FillWorkloadsPerDayViewModels: existing workloads are indexed first, then placeholder days
 * fill the gaps. FillActivityWorkingTimesPerDayViewModels pushes the same interval down to every
 * project user before filling this row's own days.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary />
    [ViewModelAttribute(typeof(UserResourceAssignmentUserTreeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic |
                              SupportedExtendedViewModelCommandKind.GenericDynamic |
                              SupportedExtendedViewModelCommandKind.Generic)]
    public class UserResourceAssignmentUserTreeViewModel
        : ValidatingViewModel
    {
        /// <summary>
        /// Keyed by the whole days between a workload's date and the interval start, so a start on
        /// day 3 and a workload on day 5 gives key 2. Values are the same instances held in
        /// _workloadsPerDay, and the whole map is rebuilt on each fill.
        /// </summary>
        private Dictionary<int, ActivityResourceWorkloadPerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityResourceWorkloadPerDayViewModel>();
        /// <summary>
        /// Built once in the constructor from the ProjectUsers wrapper, which is a live read-only
        /// view over _projectUsers.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary />
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Unlike GetObservedEntityIds, this does not filter nulls, so the array holds
            // DatabaseUserId even when it is unset.
            return new EntityId[] { DatabaseUserId };
        }

        /// <summary />
        public Dictionary<int, ActivityResourceWorkloadPerDayViewModel> ActivityWorkingTimePerDayByDate
        {
            // Returns the live dictionary, which raises no change events itself;
            // FillWorkloadsPerDayViewModels raises the property change after each rebuild instead.
            get { return _activityWorkingTimePerDayByDate; }
        }
        /// <summary />
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        /// <summary>
        /// Must run after ProjectUsers is assigned in the constructor, otherwise AddList would
        /// receive null.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
              _subElements.AddList(ProjectUsers);
        }

        private string _name;
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private Dictionary<string, object> _additionalValues;
        private readonly ViewModelCollection<ActivityResourceWorkloadPerDayViewModel> _workloadsPerDay = new ViewModelCollection<ActivityResourceWorkloadPerDayViewModel>();
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private readonly ViewModelCollection<UserResourceAssignmentProjectUserTreeViewModel> _projectUsers = new ViewModelCollection<UserResourceAssignmentProjectUserTreeViewModel>();
        private EntityId _databaseUserId;
        private DateTime _timeStamp;

        /// <summary />
        public string Name
        {
            get { return _name; }
            set
            {
                // Besides the property's own notification, "Item[]" is raised so bindings that
                // read this["Name"] through the indexer also refresh.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary />
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                // The comparison is by reference: a new dictionary with identical contents counts
                // as a change, while mutating the current dictionary in place raises nothing.
                if (!ReferenceEquals(_additionalValues, value))
                {
                    var oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary />
        public object this[string index]
        {
            get
            {
                // The dictionary is checked before any named property, so an additional value
                // stored under "Name" shadows the Name property on read.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == "StereoTypeName")
                {
                    return StereoTypeName;
                }
                if (index == "StereoTypeId")
                {
                    return StereoTypeId;
                }
                if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }
                if (index == "Name")
                {
                    return Name;
                }
                if (index == "DatabaseUserId")
                {
                    return DatabaseUserId;
                }
                if (index == "TimeStamp")
                {
                    return TimeStamp;
                }
                // Any other key yields null rather than throwing.
                return null;
            }
            set
            {
                // Known names are routed to the typed setters with a hard cast, so a value of the
                // wrong type throws InvalidCastException. "TimeStamp" is not among them: writing
                // this["TimeStamp"] stores into the dictionary, and later reads return that stored
                // value instead of the property.
                if (index == "StereoTypeName")
                {
                    StereoTypeName = (string)value;
                    return;
                }
                if (index == "StereoTypeId")
                {
                    StereoTypeId = (EntityId)value;
                    return;
                }
                if (index == "StereoTypeHierarchy")
                {
                    StereoTypeHierarchy = (string)value;
                    return;
                }
                if (index == "Name")
                {
                    Name = (string)value;
                    return;
                }
                if (index == "DatabaseUserId")
                {
                    DatabaseUserId = (EntityId)value;
                    return;
                }
                // The dictionary is created lazily here, bypassing the AdditionalValues setter, so
                // neither Validate nor an "AdditionalValues" notification runs; only "Item[]" is
                // raised.
                if (_additionalValues == null)
                {
                    _additionalValues = new Dictionary<string, object>();
                }
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary />
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            // Each read allocates a new read-only wrapper over the same underlying collection.
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        /// <summary />
        public List<ViewModel> GetTreeGridChildRows()
        {
            // Rows for the tree grid are project users followed by extra child rows; per-day
            // workloads are left out here, unlike GetChildren.
            var rows = new List<ViewModel>();
            rows.AddRange(_projectUsers.Cast<ViewModel>());
            rows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return rows;
        }

        /// <summary />
        protected override void Validate()
        {
            // Every per-property validator called here currently clears its error by passing null.
            ValidateName();
            ValidateAdditionalValues();
            ValidateProjectUsers();
            ValidateWorkloadsPerDay();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateDatabaseUserId();
            ValidateIsExpanded();
            ValidateTimeStamp();
        }

        private void ValidateFullName()
        {
            string fullNameValidationErrorMessage = null;
            SetValidationError("FullName", fullNameValidationErrorMessage);
        }

        /// <summary />
        private void ValidateAdditionalValues()
        {
            string additionalValuesValidationErrorMessage = null;
            SetValidationError("AdditionalValues", additionalValuesValidationErrorMessage);
        }

        /// <summary />
        protected override List<ViewModel> GetChildren()
        {
            // Child order is base children, then workloads, then project users, then extra rows.
            var children = base.GetChildren();
            children.AddRange(_workloadsPerDay.Cast<ViewModel>());
            children.AddRange(_projectUsers.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Dispatch is by property name; the casts throw if a child of the wrong type arrives
            // under "WorkloadsPerDay" or "ProjectUsers". The parent link is set in every branch,
            // including the base fallback.
            if (propertyName == "WorkloadsPerDay")
            {
                _workloadsPerDay.Add((ActivityResourceWorkloadPerDayViewModel)childViewModel);
            }
            else if (propertyName == "ProjectUsers")
            {
                _projectUsers.Add((UserResourceAssignmentProjectUserTreeViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Scalars are assigned through their setters, so each one triggers Validate and change
            // notifications. The collections and AdditionalValues follow, and the day index is
            // rebuilt last, once WorkloadsPerDay holds the copied items.
            var typedViewData = (UserResourceAssignmentUserTreeViewData)viewData;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            Name = typedViewData.Name;
            DatabaseUserId = typedViewData.DatabaseUserId;
            TimeStamp = typedViewData.TimeStamp;
            _workloadsPerDay.CopyFromViewDataCollection<ActivityResourceWorkloadPerDayViewData>(this, typedViewData.WorkloadsPerDay);
            _projectUsers.CopyFromViewDataCollection<UserResourceAssignmentProjectUserTreeViewData>(this, typedViewData.ProjectUsers);
            _additionalChildRows.CopyFromViewDataCollection<ViewData>(this, typedViewData.AdditionalChildRows);
            AdditionalValues = typedViewData.AdditionalValues;
            // Interval dates come only from an ancestor UserResourceAssignmentViewModel. Without
            // one the day index is cleared and stays empty, with no change notification, until
            // FillWorkloadsPerDayViewModels is called explicitly.
            var parentViewModel = ViewModelNavigationService.FindParentViewModel<UserResourceAssignmentViewModel>(this);
            if (parentViewModel != null)
            {
                FillWorkloadsPerDayViewModels(parentViewModel.IntervalStartDate, parentViewModel.IntervalEndDate);
            }
            else
            {
                _activityWorkingTimePerDayByDate.Clear();
            }
        }

        /// <summary />
        public void FillWorkloadsPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            // Order matters: indexing existing workloads first lets the creation step skip days
            // already covered. Reversing the two steps would add a placeholder for every day and
            // then re-index them all.
            UpdateWorkloadPerDayFromExistingWorkingTimes(intervalStart);

            CreateNewWorkloadViewModelsForInterval(intervalStart, intervalEnd);

            FirePropertyChanged(nameof(ActivityWorkingTimePerDayByDate));
        }

        private void CreateNewWorkloadViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
        {
            // The loop compares date parts only and includes the end day. A start at 14:00 and an
            // end at 09:00 two days later gives three iterations with keys 0, 1 and 2; an end
            // before the start gives none.
            var actualDate = intervalStart.Date;
            while (actualDate <= intervalEnd.Date)
            {
                int dayDistanceFromStart = (actualDate.Date - intervalStart.Date).Days;
                if (!_activityWorkingTimePerDayByDate.ContainsKey(dayDistanceFromStart))
                {
                    // A placeholder day has zero planned and available time and is flagged as
                    // outside the activity's interval. It goes into both _workloadsPerDay and the
                    // index, so it persists and is re-indexed by its new offset on later fills
                    // with a different start.
                    ActivityResourceWorkloadPerDayViewModel newDayWorkloadViewModel = new ActivityResourceWorkloadPerDayViewModel();
                    newDayWorkloadViewModel.InitNew(EntityId, this);
                    newDayWorkloadViewModel.Date = actualDate;
                    newDayWorkloadViewModel.TotalPlannedWorkingTime = 0;
                    newDayWorkloadViewModel.AvailableWorkingTime = 0;
                    newDayWorkloadViewModel.IsOutOfActivityStartEndInterval = true;
                    _workloadsPerDay.Add(newDayWorkloadViewModel);
                    _activityWorkingTimePerDayByDate.Add(dayDistanceFromStart, newDayWorkloadViewModel);
                }
                actualDate = actualDate.Date.AddDays(1);
            }
        }

        private void UpdateWorkloadPerDayFromExistingWorkingTimes(DateTime intervalStart)
        {
            // The index is rebuilt from scratch on each fill. Workloads dated before the start get
            // negative keys and are kept, e.g. start on day 5 and workload on day 3 gives key -2.
            // When two workloads share a date, the first one encountered wins.
            _activityWorkingTimePerDayByDate.Clear();
            foreach (var workingTimePerDay in WorkloadsPerDay)
            {
                if (!_activityWorkingTimePerDayByDate.ContainsKey((workingTimePerDay.Date.Date - intervalStart.Date).Days))
                {
                    _activityWorkingTimePerDayByDate.Add((workingTimePerDay.Date.Date - intervalStart.Date).Days, workingTimePerDay);
                }
            }
        }

        /// <summary />
        public ReadOnlyObservableCollection<UserResourceAssignmentProjectUserTreeViewModel> ProjectUsers { get; private set; }

        /// <summary />
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (UserResourceAssignmentUserTreeViewData)viewData;
            typedViewData.StereoTypeName = StereoTypeName;
            typedViewData.StereoTypeId = StereoTypeId;
            typedViewData.Name = Name;
            typedViewData.DatabaseUserId = DatabaseUserId;
            typedViewData.WorkloadsPerDay = _workloadsPerDay.GetViewDataCollection<ActivityResourceWorkloadPerDayViewData>();
            typedViewData.ProjectUsers = _projectUsers.GetViewDataCollection<UserResourceAssignmentProjectUserTreeViewData>();
            // The dictionary reference itself is assigned, so the view data and this view model
            // share one dictionary instance.
            typedViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator: the ids are read when enumerated, not when the method is called, and
            // null ids are skipped.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
        }

        /// <summary />
        public UserResourceAssignmentUserTreeViewModel()
        {
            // The read-only wrappers must exist before InitSubElements, which reads ProjectUsers.
            WorkloadsPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel>(_workloadsPerDay);
            ProjectUsers = new ReadOnlyObservableCollection<UserResourceAssignmentProjectUserTreeViewModel>(_projectUsers);
            InitSubElements();         
            ObserveChildren(_projectUsers);
        }


        internal void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            // Each project user is filled with the same interval before this row builds its own
            // day index.
            foreach (UserResourceAssignmentProjectUserTreeViewModel userResourceAssignmentProjectUserTreeViewModel in ProjectUsers)
            {
                userResourceAssignmentProjectUserTreeViewModel.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
            }
            FillWorkloadsPerDayViewModels(intervalStart, intervalEnd);
        }

        private void ValidateName()
        {
            string nameValidationErrorMessage = null;
            SetValidationError("Name", nameValidationErrorMessage);
        }
        /// <summary />
        public ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel> WorkloadsPerDay { get; private set; }

        /// <summary />
        public ActivityResourceWorkloadPerDayViewModel CreateItemInWorkloadsPerDay(bool localInitialization)
        {
            ActivityResourceWorkloadPerDayViewModel item;
            // When true, the item is created here and initialized against this row's EntityId with
            // this as parent; otherwise the framework's ViewModelService builds it. Either way it
            // is added with this as owner but is not in the day index until the next fill.
            if (localInitialization)
            {
                item = new ActivityResourceWorkloadPerDayViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ActivityResourceWorkloadPerDayViewModel>(this);
            }
            _workloadsPerDay.Add(this, item);
            return item;
        }

        /// <summary />
        public void RemoveItemFromWorkloadsPerDay(ActivityResourceWorkloadPerDayViewModel item)
        {
            // The day index is not updated, so it can still reference the removed item until
            // FillWorkloadsPerDayViewModels runs again.
            _workloadsPerDay.Remove(item);
        }
        /// <summary />
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            set
            {
                if (_stereoTypeName != value)
                {
                    var oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary />
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // The new value is always stored and validated, and "Item[]" is always raised.
                // "StereoTypeId" is raised only when the id changes ignoring version, so a
                // version-only change updates the field silently for direct bindings.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary />
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeName()
        {
            string stereoTypeNameValidationErrorMessage = null;
            SetValidationError("StereoTypeName", stereoTypeNameValidationErrorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string stereoTypeIdValidationErrorMessage = null;
            SetValidationError("StereoTypeId", stereoTypeIdValidationErrorMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string stereoTypeHierarchyValidationErrorMessage = null;
            SetValidationError("StereoTypeHierarchy", stereoTypeHierarchyValidationErrorMessage);
        }

        private void ValidateProjectUsers()
        {
            string projectUsersValidationErrorMessage = null;
            SetValidationError("ProjectUsers", projectUsersValidationErrorMessage);
        }
        /// <summary />
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            set
            {
                var oldValue = _databaseUserId;
                _databaseUserId = value;
                Validate();
                // Same notification rule as StereoTypeId: a change that differs only in version
                // does not raise "DatabaseUserId".
                if ((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        private void ValidateWorkloadsPerDay()
        {
            string workloadsPerDayValidationErrorMessage = null;
            SetValidationError("WorkloadsPerDay", workloadsPerDayValidationErrorMessage);
        }

        private void ValidateDatabaseUserId()
        {
            string databaseUserIdValidationErrorMessage = null;
            SetValidationError("DatabaseUserId", databaseUserIdValidationErrorMessage);
        }

        /// <summary />
        public bool IsExpanded { get; set; }

        private void ValidateIsExpanded()
        {
            string isExpandedValidationErrorMessage = null;
            SetValidationError("IsExpanded", isExpandedValidationErrorMessage);
        }
        /// <summary />
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            // Unlike the other setters this one skips Validate. In this class it is only assigned
            // from CopyFromViewData.
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateTimeStamp()
        {
            string timeStampValidationErrorMessage = null;
            SetValidationError("TimeStamp", timeStampValidationErrorMessage);
        }

        /// <summary />
        public UserResourceAssignmentProjectUserTreeViewModel CreateItemInProjectUsers(bool localInitialization)
        {
            // Mirrors CreateItemInWorkloadsPerDay: local initialization uses InitNew with this
            // row's EntityId, otherwise ViewModelService creates the item, which is then added
            // with this as owner.
            UserResourceAssignmentProjectUserTreeViewModel item;
            if (localInitialization)
            {
                item = new UserResourceAssignmentProjectUserTreeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<UserResourceAssignmentProjectUserTreeViewModel>(this);
            }
            _projectUsers.Add(this, item);
            return item;
        }

        /// <summary />
        public void RemoveItemFromProjectUsers(UserResourceAssignmentProjectUserTreeViewModel item)
        {
            // Removes from the backing collection; the ProjectUsers wrapper and SubElements see
            // the change through that live view.
            _projectUsers.Remove(item);
        }
    }
}
