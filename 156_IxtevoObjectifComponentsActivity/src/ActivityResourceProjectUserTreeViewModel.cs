/*
 * Holds one row of an activity's resource tree grid: a project user, project group, resource pool
 * or resource request, with its planned and remaining working times, planned costs and child rows.
 * CopyFromViewData loads it from ActivityResourceProjectUserTreeViewData. It copies scalar values
 * through setters that also raise "Item[]" so indexer bindings refresh, rebuilds the child
 * collections, and then derives the display name. When a parent ActivityProjectUserViewModel is
 * found, it builds a map of per-day working time rows keyed by day offset within that parent's
 * interval, adding zero rows for days that have none. The string indexer serves AdditionalValues
 * first and then the fixed properties, and AddChild and GetChildren keep the child rows attached
 * to this row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Bound to ActivityResourceProjectUserTreeViewData, which CopyFromViewData casts its argument
    /// to; passing another view data type throws InvalidCastException there.
    /// </summary>
    [ViewModel(typeof(ActivityResourceProjectUserTreeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ActivityResourceProjectUserTreeViewModel : ViewModel
    {
        /// <summary>
        /// Backing fields for the bindable properties below; CopyFromViewData fills them through
        /// the setters rather than directly, so each change raises notifications.
        /// </summary>
        private TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
        private long _totalPlannedWorkingTime;
        private TimeUnit _remainingWorkingTimeUnit;
        private long _remainingWorkingTime;
        private long _plannedWorkingTimeOnFirstDay;
        private long _plannedWorkingTimeOnLastDay;
        private string _projectGroupName;
        private EntityId _projectGroupId;
        private EntityId _projectUserId;
        private ActivityResourceProjectUserDetailViewModel _projectUser;
        private string _resourcePoolName;
        private EntityId _resourcePoolId;
        private EntityId _resourceRequestId;
        private DateTime? _resourceRequestDateFrom;
        private DateTime? _resourceRequestDateTo;
        private string _projectName;
        private EntityId _projectId;
        private string _name;
        private DateTime _timeStamp;
        private double _totalInternalPersonalPlannedCosts;
        private double _totalExternalPersonalPlannedCosts;

        public ActivityResourceProjectUserTreeViewModel()
        {
            // Field initializers run before this body, so the two private collections declared
            // further down already exist when they are wrapped here; the read-only views reflect
            // later adds and removes on them.
            ActivityResourceWorkingTimes = new ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel>(_activityResourceWorkingTimes);
            ActivityResourceWorkingTimesPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkingTimePerDayViewModel>(_activityResourceWorkingTimesPerDay);
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                // Every scalar setter follows this pattern: an equal value is ignored, and a new
                // one raises both the named property and "Item[]", because the indexer below also
                // exposes this value and would otherwise show a stale value.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public TimeUnit PlannedWorkingTimeUnit
        {
            get { return _plannedWorkingTimeUnit; }
            internal set
            {
                if (_plannedWorkingTimeUnit != value)
                {
                    _plannedWorkingTimeUnit = value;
                    FirePropertyChanged(nameof(PlannedWorkingTimeUnit));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long PlannedWorkingTime
        {
            get { return _plannedWorkingTime; }
            internal set
            {
                if (_plannedWorkingTime != value)
                {
                    _plannedWorkingTime = value;
                    FirePropertyChanged(nameof(PlannedWorkingTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long TotalPlannedWorkingTime
        {
            get { return _totalPlannedWorkingTime; }
            internal set
            {
                if (_totalPlannedWorkingTime != value)
                {
                    _totalPlannedWorkingTime = value;
                    FirePropertyChanged(nameof(TotalPlannedWorkingTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public TimeUnit RemainingWorkingTimeUnit
        {
            get { return _remainingWorkingTimeUnit; }
            internal set
            {
                if (_remainingWorkingTimeUnit != value)
                {
                    _remainingWorkingTimeUnit = value;
                    FirePropertyChanged(nameof(RemainingWorkingTimeUnit));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long RemainingWorkingTime
        {
            get { return _remainingWorkingTime; }
            internal set
            {
                if (_remainingWorkingTime != value)
                {
                    _remainingWorkingTime = value;
                    FirePropertyChanged(nameof(RemainingWorkingTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long PlannedWorkingTimeOnFirstDay
        {
            get { return _plannedWorkingTimeOnFirstDay; }
            internal set
            {
                if (_plannedWorkingTimeOnFirstDay != value)
                {
                    _plannedWorkingTimeOnFirstDay = value;
                    FirePropertyChanged(nameof(PlannedWorkingTimeOnFirstDay));
                    FirePropertyChanged("Item[]");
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
                    FirePropertyChanged(nameof(PlannedWorkingTimeOnLastDay));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string ProjectGroupName
        {
            get { return _projectGroupName; }
            internal set
            {
                if (_projectGroupName != value)
                {
                    _projectGroupName = value;
                    FirePropertyChanged(nameof(ProjectGroupName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public EntityId ProjectGroupId
        {
            get { return _projectGroupId; }
            internal set
            {
                // EntityId setters always store the new value but raise the named notification
                // only when the identity changes, ignoring version. For example, null to an id
                // raises it, while the same id with a newer version stays silent. "Item[]" is
                // raised in every case.
                EntityId oldValue = _projectGroupId;
                _projectGroupId = value;
                if (oldValue == null && _projectGroupId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectGroupId))
                {
                    FirePropertyChanged(nameof(ProjectGroupId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Working time recording rows, filled by AddChild for the ActivityResourceWorkingTimes
        /// property and by CopyFromViewData from the view data collection.
        /// </summary>
        private readonly ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel> _activityResourceWorkingTimes = new ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel>();
        public ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel> ActivityResourceWorkingTimes { get; private set; }

        /// <summary>
        /// Extra child rows of any view model type; they are the only rows that
        /// GetTreeGridChildRows returns.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
    
        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues 
        {
         get 
         {  
            return _additionalValues;
         }
         private set
         {
             // The check is by reference, so replacing entries inside the same dictionary raises
             // no notification; only assigning a different dictionary does.
             if (_additionalValues != value)
             {
               _additionalValues = value;
               FirePropertyChanged(nameof(AdditionalValues));
               FirePropertyChanged("Item[]");
             }
         }
        }

        /// <summary>
        /// Lookup order matters. A key in AdditionalValues shadows a fixed property of the same
        /// name, so an extra value named "Name" is returned instead of Name. Value types such as
        /// long, double and TimeUnit come back boxed.
        /// </summary>
        public object this[string index]
        {
            get 
            {
               // When AdditionalValues is set, a null index makes Dictionary.ContainsKey throw
               // ArgumentNullException; when it is null, a null index matches none of the names
               // below and yields null.
               if (_additionalValues != null && _additionalValues.ContainsKey(index))
               {
                 return _additionalValues[index];
               }

               if (index == nameof(PlannedWorkingTimeUnit))
               {
                 return PlannedWorkingTimeUnit;
               }

               if (index == nameof(PlannedWorkingTime))
               {
                 return PlannedWorkingTime;
               }

               if (index == nameof(TotalPlannedWorkingTime))
               {
                 return TotalPlannedWorkingTime;
               }

               if (index == nameof(RemainingWorkingTimeUnit))
               {
                 return RemainingWorkingTimeUnit;
               }

               if (index == nameof(RemainingWorkingTime))
               {
                 return RemainingWorkingTime;
               }

               if (index == nameof(PlannedWorkingTimeOnFirstDay))
               {
                 return PlannedWorkingTimeOnFirstDay;
               }

               if (index == nameof(PlannedWorkingTimeOnLastDay))
               {
                 return PlannedWorkingTimeOnLastDay;
               }

               if (index == nameof(ProjectGroupName))
               {
                 return ProjectGroupName;
               }

               if (index == nameof(ProjectGroupId))
               {
                 return ProjectGroupId;
               }

               if (index == nameof(ResourcePoolName))
               {
                 return ResourcePoolName;
               }

               if (index == nameof(ResourcePoolId))
               {
                 return ResourcePoolId;
               }

               if (index == nameof(ProjectName))
               {
                 return ProjectName;
               }

               if (index == nameof(ProjectId))
               {
                 return ProjectId;
               }

               if (index == nameof(ResourceRequestDateFrom))
               {
                 return ResourceRequestDateFrom;
               }

               if (index == nameof(ResourceRequestDateTo))
               {
                 return ResourceRequestDateTo;
               }

               if (index == nameof(ResourceRequestId))
               {
                 return ResourceRequestId;
               }

               if (index == nameof(Name))
               {
                 return Name;
               }

               if (index == nameof(TimeStamp))
               {
                 return TimeStamp;
               }

               if (index == nameof(TotalInternalPersonalPlannedCosts))
               {
                 return TotalInternalPersonalPlannedCosts;
               }

               if (index == nameof(TotalExternalPersonalPlannedCosts))
               {
                 return TotalExternalPersonalPlannedCosts;
               }

               // An unknown key returns null rather than throwing, so a binding to a misspelled
               // column shows an empty cell.
               return null;
            }
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
          {
            // Each read builds a new wrapper over the same underlying collection, so two reads
            // hold the same items but are different objects.
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
          }

        protected override List<ViewModel> GetChildren()
        {
          // Children are listed in a fixed order: base children, working time recordings, per-day
          // rows, the project user detail, then additional rows.
          var children = base.GetChildren();
          children.AddRange(_activityResourceWorkingTimes.Cast<ViewModel>());
          children.AddRange(_activityResourceWorkingTimesPerDay.Cast<ViewModel>());
          children.Add(_projectUser);
          children.AddRange(_additionalChildRows.Cast<ViewModel>());
          return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes the child by the property name it was loaded under. A child whose type
            // doesn't match its property makes the cast throw InvalidCastException.
            if (propertyName == nameof(ActivityResourceWorkingTimes))
            {
                _activityResourceWorkingTimes.Add((ActivityResourceWorkingTimeRecordingViewModel)childViewModel);
            }
            else if (propertyName == nameof(ActivityResourceWorkingTimesPerDay))
            {
                _activityResourceWorkingTimesPerDay.Add((ActivityResourceWorkingTimePerDayViewModel)childViewModel);
            }
            else if (propertyName == nameof(ProjectUser))
            {
                // Assigned to the field directly, so unlike the ProjectUser setter no ProjectUser
                // notification is raised here; the parent link is still set below.
                _projectUser = (ActivityResourceProjectUserDetailViewModel)childViewModel;
            }
            else if (propertyName == nameof(AdditionalChildRows))
            {
              _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every branch, including children handed to the base class, so each added
            // child points back to this row.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The steps here run in a set order. Scalars come first, then the child collections,
            // then ProjectUser, because UpdateName reads ProjectUser and the three names. The
            // per-day map is rebuilt last because it indexes the per-day rows just copied.
            ActivityResourceProjectUserTreeViewData source = (ActivityResourceProjectUserTreeViewData)viewData;

            PlannedWorkingTimeUnit = source.PlannedWorkingTimeUnit;
            PlannedWorkingTime = source.PlannedWorkingTime;
            TotalPlannedWorkingTime = source.TotalPlannedWorkingTime;
            RemainingWorkingTimeUnit = source.RemainingWorkingTimeUnit;
            RemainingWorkingTime = source.RemainingWorkingTime;
            PlannedWorkingTimeOnFirstDay = source.PlannedWorkingTimeOnFirstDay;
            PlannedWorkingTimeOnLastDay = source.PlannedWorkingTimeOnLastDay;
            ProjectGroupName = source.ProjectGroupName;
            // The four EntityId assignments go through setters that compare ignoring version and
            // always raise "Item[]".
            ProjectGroupId = source.ProjectGroupId;
            ResourcePoolName = source.ResourcePoolName;
            ResourcePoolId = source.ResourcePoolId;
            ProjectName = source.ProjectName;
            ProjectId = source.ProjectId;
            ResourceRequestDateFrom = source.ResourceRequestDateFrom;
            ResourceRequestDateTo = source.ResourceRequestDateTo;
            ResourceRequestId = source.ResourceRequestId;
            Name = source.Name;
            TimeStamp = source.TimeStamp;
            TotalInternalPersonalPlannedCosts = source.TotalInternalPersonalPlannedCosts;
            TotalExternalPersonalPlannedCosts = source.TotalExternalPersonalPlannedCosts;

            _activityResourceWorkingTimes.CopyFromViewDataCollection(this, source.ActivityResourceWorkingTimes);
            _activityResourceWorkingTimesPerDay.CopyFromViewDataCollection(this, source.ActivityResourceWorkingTimesPerDay);
            // Obtained through ViewModelFactory.GetOrCreate and parented by the setter; a missing
            // ProjectUser in the view data clears it to null.
            ProjectUser = source.ProjectUser != null ? ViewModelFactory.GetOrCreate<ActivityResourceProjectUserDetailViewModel>(this, source.ProjectUser) : null;
            _additionalChildRows.CopyFromViewDataCollection(this, source.AdditionalChildRows);

            // Taken over by reference from the view data, so the indexer reads that same
            // dictionary.
            AdditionalValues = source.AdditionalValues; 

            // Runs after ProjectUser and the name fields are set, otherwise it would derive the
            // name from the previous values.
            UpdateName();
            // The interval for the per-day map comes from the nearest ActivityProjectUserViewModel
            // ancestor.
            ActivityProjectUserViewModel parentProjectUserViewModel = ViewModelNavigationService.FindParentViewModel<ActivityProjectUserViewModel>(this);

            if (parentProjectUserViewModel != null)
            {
                FillActivityWorkingTimesPerDayViewModels(parentProjectUserViewModel.IntervalStartDate, parentProjectUserViewModel.IntervalEndDate);
            }
            else
            {
                // Without that ancestor only the day map is emptied; the per-day rows copied above
                // stay in their collection.
                _activityWorkingTimePerDayByDate.Clear();
            }
        }

        /// <summary>
        /// Walks every calendar day from intervalStart.Date to intervalEnd.Date inclusive, and
        /// times of day are dropped. For example, a start on the 3rd at 14:00 and an end on the 5th
        /// at 09:00 give offsets 0, 1 and 2. An end before the start adds nothing. It reads
        /// ParentViewModel.EntityId, so the row must already have a parent.
        /// </summary>
        private void CreateNewWorkingTimeViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
        {
            DateTime loopDateTime = intervalStart.Date;

            while (loopDateTime <= intervalEnd.Date)
            {
                // The key is the whole-day distance from the interval start, not the date itself,
                // so it matches the keys made by UpdateWorkingTimesPerDayFromExistingWorkingTimes
                // only when both use the same intervalStart.
                var daySequence = (loopDateTime.Date - intervalStart.Date).Days;

                // Days that already have a row are left as they are; only gaps receive a new zero
                // row.
                if (!_activityWorkingTimePerDayByDate.ContainsKey(daySequence))
                {
                    var newViewModel = new ActivityResourceWorkingTimePerDayViewModel();
                    newViewModel.InitNew(EntityId, this);
                    newViewModel.ActivityId = ParentViewModel.EntityId;
                    newViewModel.ActivityResourceId = EntityId;
                    newViewModel.Date = loopDateTime;
                    newViewModel.PlannedWorkingTime = 0;
                    newViewModel.TotalActualWorkingTime = 0;
                    // Padding rows carry zero planned and actual time and are flagged
                    // IsOutOfActivityStartEndInterval to set them apart from rows that came from
                    // the view data.
                    newViewModel.IsOutOfActivityStartEndInterval = true;

                    // Added to both the collection and the map, so the grid shows the row and
                    // later lookups by offset find it.
                    _activityResourceWorkingTimesPerDay.Add(newViewModel);
                    _activityWorkingTimePerDayByDate.Add(daySequence, newViewModel);
                }

                loopDateTime = loopDateTime.Date.AddDays(1);
            }
        }

        private void UpdateWorkingTimesPerDayFromExistingWorkingTimes(DateTime intervalStart)
        {
            // The map is rebuilt from scratch each time, so entries keyed to an earlier interval
            // start don't survive.
            _activityWorkingTimePerDayByDate.Clear();

            foreach (var viewModel in _activityResourceWorkingTimesPerDay)
            {
                // A row dated before the interval start gets a negative key. Two rows on the same
                // calendar date make Dictionary.Add throw ArgumentException.
                _activityWorkingTimePerDayByDate.Add((viewModel.Date.Date - intervalStart.Date).Days, viewModel);
            }
        }

        /// <summary>
        /// Can be called again when the parent interval changes. Existing rows are indexed first so
        /// that only missing days are padded, and a repeat call with the same interval adds no
        /// rows. The map itself raises no change events, so the notification is raised explicitly.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            UpdateWorkingTimesPerDayFromExistingWorkingTimes(intervalStart);
            CreateNewWorkingTimeViewModelsForInterval(intervalStart, intervalEnd);
            FirePropertyChanged(nameof(ActivityWorkingTimePerDayByDate));
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the ids that are set, in this order: own id, project group, resource
            // pool, resource request, project.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ProjectGroupId != null)
            {
                yield return ProjectGroupId;
            }

            if (ResourcePoolId != null)
            {
                yield return ResourcePoolId;
            }

            if (ResourceRequestId != null)
            {
                yield return ResourceRequestId;
            }

            if (ProjectId != null)
            {
                yield return ProjectId;
            }
        }

        /// <summary>
        /// Keys are day offsets from the intervalStart last passed to
        /// FillActivityWorkingTimesPerDayViewModels, and key 0 is that start day. The dictionary is
        /// exposed as mutable, and it announces changes only through that method.
        /// </summary>
        private readonly Dictionary<int, ActivityResourceWorkingTimePerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityResourceWorkingTimePerDayViewModel>();
        public Dictionary<int, ActivityResourceWorkingTimePerDayViewModel> ActivityWorkingTimePerDayByDate
        {
            get { return _activityWorkingTimePerDayByDate; }
        }

        private readonly ViewModelCollection<ActivityResourceWorkingTimePerDayViewModel> _activityResourceWorkingTimesPerDay = new ViewModelCollection<ActivityResourceWorkingTimePerDayViewModel>();
        public ReadOnlyObservableCollection<ActivityResourceWorkingTimePerDayViewModel> ActivityResourceWorkingTimesPerDay { get; private set; }
        public ActivityResourceWorkingTimePerDayViewModel CreateItemInActivityResourceWorkingTimesPerDay(bool localInitialization)
        {
            ActivityResourceWorkingTimePerDayViewModel viewModel;

            // With localInitialization the row is set up in place through InitNew with this row's
            // EntityId; otherwise ViewModelService.InitViewModel creates it.
            if (localInitialization)
            {
                viewModel = new ActivityResourceWorkingTimePerDayViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ActivityResourceWorkingTimePerDayViewModel>(this);
            }

            // The new row goes into the collection only; it appears in
            // ActivityWorkingTimePerDayByDate after the next fill.
            _activityResourceWorkingTimesPerDay.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromActivityResourceWorkingTimesPerDay(ActivityResourceWorkingTimePerDayViewModel item)
        {
            // Only the collection changes, so the day map keeps the removed row until the next
            // fill or CopyFromViewData.
            _activityResourceWorkingTimesPerDay.Remove(item);
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            // Returns a new list holding only the additional rows; working time and per-day rows
            // are not tree grid children. Changing the list leaves the underlying collection
            // unchanged.
            var rows = new List<ViewModel>();
            rows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return rows;
        }

        public EntityId ProjectUserId
        {
            get { return _projectUserId; }
            private set
            {
                if (_projectUserId != value)
                {
                    _projectUserId = value;
                    FirePropertyChanged(nameof(ProjectUserId));
                }
            }
        }

        public ActivityResourceProjectUserDetailViewModel ProjectUser
        {
            get { return _projectUser; }
            private set
            {
                // Compared by reference. A non-null detail gets this row as its parent before the
                // notification is raised.
                if (_projectUser != value)
                {
                    _projectUser = value;
                    if (_projectUser != null)
                    {
                        _projectUser.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(ProjectUser));
                }
            }
        }

        public string ResourcePoolName
        {
            get { return _resourcePoolName; }
            internal set
            {
                if (_resourcePoolName != value)
                {
                    _resourcePoolName = value;
                    FirePropertyChanged(nameof(ResourcePoolName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public EntityId ResourcePoolId
        {
            get { return _resourcePoolId; }
            internal set
            {
                EntityId oldValue = _resourcePoolId;
                _resourcePoolId = value;
                if (oldValue == null && _resourcePoolId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_resourcePoolId))
                {
                    FirePropertyChanged(nameof(ResourcePoolId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        public EntityId ResourceRequestId
        {
            get { return _resourceRequestId; }
            internal set
            {
                EntityId oldValue = _resourceRequestId;
                _resourceRequestId = value;
                if (oldValue == null && _resourceRequestId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_resourceRequestId))
                {
                    FirePropertyChanged(nameof(ResourceRequestId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        public DateTime? ResourceRequestDateFrom
        {
            get { return _resourceRequestDateFrom; }
            internal set
            {
                if (_resourceRequestDateFrom != value)
                {
                    _resourceRequestDateFrom = value;
                    FirePropertyChanged(nameof(ResourceRequestDateFrom));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public DateTime? ResourceRequestDateTo
        {
            get { return _resourceRequestDateTo; }
            internal set
            {
                if (_resourceRequestDateTo != value)
                {
                    _resourceRequestDateTo = value;
                    FirePropertyChanged(nameof(ResourceRequestDateTo));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public string ProjectName
        {
            get { return _projectName; }
            internal set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    FirePropertyChanged(nameof(ProjectName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public EntityId ProjectId
        {
            get { return _projectId; }
            internal set
            {
                EntityId oldValue = _projectId;
                _projectId = value;
                if (oldValue == null && _projectId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId))
                {
                    FirePropertyChanged(nameof(ProjectId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        private void UpdateName()
        {
            // The name is chosen by priority: the project user's full name, then the project group
            // name, then the resource pool name. For example, with no project user, an empty group
            // name and a pool named "Pool A", the result is "Pool A".
            string name = string.Empty;

            if (ProjectUser != null && !string.IsNullOrEmpty(ProjectUser.DatabaseUserFullName))
            {
                name = ProjectUser.DatabaseUserFullName;
            }
            else if (!string.IsNullOrEmpty(ProjectGroupName))
            {
                name = ProjectGroupName;
            }
            else if (!string.IsNullOrEmpty(ResourcePoolName))
            {
                name = ResourcePoolName;
            }
            else if (!string.IsNullOrEmpty(ProjectName))
            {
                // A row with only a project name shows a localized unspecified-resource text, not
                // the project name itself.
                name = LocalizationService.Localize("ActivityResourceProjectUserTreeViewModel_UnspecifiedResource");
            }
            else
            {
                // When no name source is filled at all, a localized empty-resource text is used.
                name = LocalizationService.Localize("ActivityResourceProjectUserTreeViewModel_ResourceName_Empty");
            }

            Name = name;
            // Raised again because the Name setter stays silent when the computed name equals the
            // current one.
            FirePropertyChanged(nameof(Name));
        }

        public override bool IsAutoRefreshDisabled
        {
            // Both refresh kinds return true unconditionally for this row type, with no dependence
            // on its state.
            get { return true; }
        }

        public override bool IsManualRefreshDisabled
        {
            get { return true; }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // The context holds at most one id, the project user's UserId; rows for groups, pools
            // or requests yield nothing.
            if (ProjectUser != null && ProjectUser.UserId != null)
            {
                yield return ProjectUser.UserId;
            }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged(nameof(TimeStamp));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public double TotalInternalPersonalPlannedCosts
        {
            get { return _totalInternalPersonalPlannedCosts; }
            internal set
            {
                // Compared with !=, so any change in the double raises notifications; a NaN value
                // raises them on every assignment, since NaN never equals itself.
                if (_totalInternalPersonalPlannedCosts != value)
                {
                    _totalInternalPersonalPlannedCosts = value;
                    FirePropertyChanged(nameof(TotalInternalPersonalPlannedCosts));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public double TotalExternalPersonalPlannedCosts
        {
            get { return _totalExternalPersonalPlannedCosts; }
            internal set
            {
                if (_totalExternalPersonalPlannedCosts != value)
                {
                    _totalExternalPersonalPlannedCosts = value;
                    FirePropertyChanged(nameof(TotalExternalPersonalPlannedCosts));
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }
   
}
