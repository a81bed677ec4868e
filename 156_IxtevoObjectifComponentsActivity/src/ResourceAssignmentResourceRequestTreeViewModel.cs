/*
 * View model for one resource request row in a resource assignment tree grid. CopyFromViewData
 * fills it from a ResourceAssignmentResourceRequestTreeViewData: first the simple properties, then
 * the three child collections, then the extended values. It then looks for an ancestor
 * ProjectResourceActivityAssignmentViewModel and builds a per-day workload grid for that
 * ancestor's interval. The grid is a dictionary keyed by day offset from the interval start, and
 * it is built to hold the same instances as WorkloadsPerDay. RefreshWorkloads later zeroes grid
 * days that fall outside the span of the child activity resources. A string indexer lets bindings
 * read named properties or extended values by key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ResourceAssignmentResourceRequestTreeViewData))]
    public class ResourceAssignmentResourceRequestTreeViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Composite view over ActivityResources. It is created once by InitSubElements in the
        /// constructor, so it changes when the activity resource collection changes.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Keys are whole-day offsets from the interval start. For example, the start date itself
        /// is key 0, and the date two days later is key 2. Values are the same instances stored in
        /// _workloadsPerDay.
        /// </summary>
        private Dictionary<int, ActivityResourceWorkloadPerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityResourceWorkloadPerDayViewModel>();
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private Dictionary<string, object> _additionalValues;
        private string _name;
        private EntityId _resourcePoolId;
        private readonly ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel> _activityResources = new ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel>();
        private readonly ViewModelCollection<ActivityResourceWorkloadPerDayViewModel> _workloadsPerDay = new ViewModelCollection<ActivityResourceWorkloadPerDayViewModel>();
        private DateTime _timeStamp;

        #endregion

        public Dictionary<int, ActivityResourceWorkloadPerDayViewModel> ActivityWorkingTimePerDayByDate
        {
            get { return _activityWorkingTimePerDayByDate; }
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // Only a real change raises the notification, so assigning the current criterion
                // again does nothing.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.SubElementsSortCriteria);
                }
            }
        }

        /// <summary>
        /// ActivityResources must already be assigned before this runs; the constructor does so on
        /// the line above the call, otherwise AddList would be passed null.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ActivityResources);
        }

        #region Extended properties

        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // The check is by reference. A different dictionary with equal contents still
                // triggers validation and notifications, while editing the current dictionary in
                // place triggers neither.
                if (!ReferenceEquals(_additionalValues, value))
                {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.AdditionalValues);
                    // Indexer bindings read extended values and named properties through "Item[]",
                    // so they are refreshed too.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public object this[string index]
        {
            get
            {
                // Extended values are checked first, so a key such as "Name" stored in
                // AdditionalValues hides the Name property. Keys not known here return null.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else if (index == "Name")
                {
                    return Name;
                }
                else if (index == "ResourcePoolId")
                {
                    return ResourcePoolId;
                }
                else if (index == "TimeStamp")
                {
                    return TimeStamp;
                }
                return null;
            }
            set
            {
                // Writing through the indexer creates AdditionalValues when it is null. Unlike the
                // property setter, it does not validate.
                _additionalValues ??= new Dictionary<string, object>();
                // Adds the key or overwrites its existing value.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        #endregion


        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            // A new read-only wrapper is built on every get, so two reads give different objects
            // over the same underlying collection.
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        /// <summary>
        /// Rows for the tree grid are the activity resources followed by the additional rows.
        /// Workload-per-day items are left out here, unlike in GetChildren.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> res = new List<ViewModel>();
            res.AddRange(_activityResources.Cast<ViewModel>());
            res.AddRange(_additionalChildRows.Cast<ViewModel>());
            return res;
        }

        #region validation

        /// <summary>
        /// Runs every per-property validator. Each one shown passes a null error text to
        /// SetValidationError for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateAdditionalValues();
            ValidateName();
            ValidateResourcePoolId();
            ValidateActivityResources();
            ValidateWorkloadsPerDay();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateTimeStamp();
        }

        private void ValidateAdditionalValues()
        {
            string errorText = null;

            // A null error text is passed for this property, so no error is set for it.
            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.AdditionalValues, errorText);
        }

        #endregion // Validation

        #region CopyFrom/To

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the base class passes any other view data
            // type.
            var typedViewData = (ResourceAssignmentResourceRequestTreeViewData)viewData;
            #region Simple properties
            Name = typedViewData.Name;
            ResourcePoolId = typedViewData.ResourcePoolId;
            TimeStamp = typedViewData.TimeStamp;
            #endregion

            #region List properties
            _activityResources.CopyFromViewDataCollection(this, typedViewData.ActivityResources);
            _workloadsPerDay.CopyFromViewDataCollection(this, typedViewData.WorkloadsPerDay);
            // The lists are filled before AdditionalValues is assigned. That assignment runs
            // Validate, so validation sees the new child collections.
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
            #endregion

            #region Extended properties
            // The view data's dictionary is assigned directly. Later writes through the indexer
            // therefore go into that same dictionary object.
            AdditionalValues = typedViewData.AdditionalValues;
            #endregion

            // The grid is built after _workloadsPerDay has been reloaded, so its keys come from
            // the newly copied items.
            var projectResourceActivityAssignmentViewModel = ViewModelNavigationService.FindParentViewModel<ProjectResourceActivityAssignmentViewModel>(this);
            if (projectResourceActivityAssignmentViewModel != null)
            {
                FillWorkloadsPerDayViewModels(projectResourceActivityAssignmentViewModel.IntervalStartDate, projectResourceActivityAssignmentViewModel.IntervalEndDate);
            }
            else
            {
                // Without an ancestor there is no interval. The day map is emptied, while
                // _workloadsPerDay keeps the copied items.
                _activityWorkingTimePerDayByDate.Clear();
            }
        }

        /// <summary>
        /// Steps through each calendar day from start to end, both dates included, ignoring time of
        /// day. For example, a start at 10:00 on day D and an end at 08:00 on D+2 visit D, D+1 and
        /// D+2 as keys 0, 1 and 2. If the end date is before the start date, nothing is added.
        /// </summary>
        private void CreateNewWorkloadViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
        {
            var currentDay = intervalStart.Date;
            while (currentDay <= intervalEnd.Date)
            {
                int dayPosition = (currentDay.Date - intervalStart.Date).Days;
                // Days that already have a workload, such as those loaded from view data, are kept
                // as they are. Only missing days get a placeholder.
                if (!_activityWorkingTimePerDayByDate.ContainsKey(dayPosition))
                {
                    ActivityResourceWorkloadPerDayViewModel workloadPerDay = new ActivityResourceWorkloadPerDayViewModel();
                    workloadPerDay.InitNew(this.EntityId, this);
                    workloadPerDay.Date = currentDay;
                    workloadPerDay.TotalPlannedWorkingTime = 0;
                    workloadPerDay.AvailableWorkingTime = 0;
                    // New placeholders start at zero and marked as outside the activity interval.
                    // Other code has to set real values later.
                    workloadPerDay.IsOutOfActivityStartEndInterval = true;
                    _workloadsPerDay.Add(workloadPerDay);
                    // The placeholder is added to both the collection and the day map, so both
                    // stay in step.
                    _activityWorkingTimePerDayByDate.Add(dayPosition, workloadPerDay);
                }

                currentDay = currentDay.Date.AddDays(1);
            }
        }

        private void UpdateWorkloadPerDayFromExistingWorkingTimes(DateTime intervalStart)
        {
            // Keys are rebuilt relative to the new interval start. An item dated before the start
            // gets a negative key. Two items on the same date would make Dictionary.Add throw
            // ArgumentException.
            _activityWorkingTimePerDayByDate.Clear();
            foreach (var cur in WorkloadsPerDay)
            {
                _activityWorkingTimePerDayByDate.Add((cur.Date.Date - intervalStart.Date).Days, cur);
            }
        }

        public void FillWorkloadsPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            // Existing items must be mapped first. Otherwise
            // CreateNewWorkloadViewModelsForInterval would see no keys and add duplicate
            // placeholders for days that already have a workload.
            UpdateWorkloadPerDayFromExistingWorkingTimes(intervalStart);
            CreateNewWorkloadViewModelsForInterval(intervalStart, intervalEnd);
            FirePropertyChanged("ActivityWorkingTimePerDayByDate");
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ResourceAssignmentResourceRequestTreeViewData)viewData;

            // Only the child collections and the extended values are written back. Name,
            // ResourcePoolId and TimeStamp are not set on the view data here.
            typedViewData.ActivityResources = _activityResources.GetViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>();
            typedViewData.WorkloadsPerDay = _workloadsPerDay.GetViewDataCollection<ActivityResourceWorkloadPerDayViewData>();
            typedViewData.AdditionalValues = AdditionalValues;
        }

        #endregion // CopyFrom/To

        /// <summary>
        /// Yields this row's own id and then the resource pool id, each only when not null. If both
        /// are null, the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ResourcePoolId != null)
            {
                yield return ResourcePoolId;
            }
        }

        #region Members

        public ResourceAssignmentResourceRequestTreeViewModel()
        {
            // The read-only wrappers must exist before InitSubElements, which registers
            // ActivityResources with the composite list.
            ActivityResources = new ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel>(_activityResources);

            WorkloadsPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel>(_workloadsPerDay);
            InitSubElements();

            // Activity resource children are observed; workload and additional rows are not
            // registered here.
            ObserveChildren(_activityResources);
        }

        #region Name
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.Name);

                    FirePropertyChanged("Item[]");
                }
            }
        }
        #endregion // Name

        #region ResourcePoolId
        public EntityId ResourcePoolId
        {
            get
            {
                return _resourcePoolId;
            }
            internal set
            {
                // The new value is always stored. The named notification fires only for null to
                // non-null, or when the old value differs from the new one with versions ignored.
                // Moving from null to null, or changing only the version, raises no named
                // notification.
                EntityId oldvalue = _resourcePoolId;
                _resourcePoolId = value;
                if (((oldvalue == null) && (_resourcePoolId != null)) || ((oldvalue != null) && !oldvalue.EqualsIgnoreVersion(_resourcePoolId)))
                {
                    FirePropertyChanged(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.ResourcePoolId);
                }

                // "Item[]" is raised on every set, even when nothing changed.
                FirePropertyChanged("Item[]");
            }
        }
        #endregion // ResourcePoolId

        #region ActivityResources
        /// <summary>
        /// Gets a readonly collection of ResourceAssignmentActivityResourceTreeViewModel of all the children items.
        /// </summary>
        public ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel> ActivityResources
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates and initializes a new element of the ActivityResources collection.
        /// </summary>
        /// <param name="localInitialization">Indicates if the Create should be allowed offline.</param>
        public ResourceAssignmentActivityResourceTreeViewModel CreateItemInActivityResources(bool localInitialization)
        {
            ResourceAssignmentActivityResourceTreeViewModel newItem;
            // With local initialization the item is built and initialized here without a service
            // call. Otherwise it is created through ViewModelService.InitViewModel.
            if (localInitialization)
            {
                newItem = new ResourceAssignmentActivityResourceTreeViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ResourceAssignmentActivityResourceTreeViewModel>(this, 0, null);
            }

            // The item is added with this row passed in along with it. It appears in
            // ActivityResources and SubElements through the wrappers.
            _activityResources.Add(this, newItem);

            return newItem;
        }

        public void RemoveItemFromActivityResources(ResourceAssignmentActivityResourceTreeViewModel item)
        {
            _activityResources.Remove(item);
        }
        #endregion // ActivityResources

        #region ResourcePoolName

        private void ValidateResourcePoolName()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.ResourcePoolName, errorText);
        }
        #endregion // ResourcePoolName

        #region ResourcePoolId

        private void ValidateResourcePoolId()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.ResourcePoolId, errorText);
        }
        #endregion // ResourcePoolId

        #region Tree generic methods

        /// <summary>
        /// Starts from the base class children, then appends activity resources, workloads per day
        /// and additional rows, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_activityResources.Cast<ViewModel>());
            children.AddRange(_workloadsPerDay.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name decides which collection receives the child. Names that are not
            // recognized are passed to the base class.
            if (propertyName == ResourceAssignmentResourceRequestTreeViewModelPropertyNames.ActivityResources)
            {
                // The cast throws InvalidCastException if a child of another type arrives under
                // this property name.
                _activityResources.Add((ResourceAssignmentActivityResourceTreeViewModel)childViewModel);
            }
            else if (propertyName == ResourceAssignmentResourceRequestTreeViewModelPropertyNames.WorkloadsPerDay)
            {
                _workloadsPerDay.Add((ActivityResourceWorkloadPerDayViewModel)childViewModel);
            }
            else if (propertyName == ResourceAssignmentResourceRequestTreeViewModelPropertyNames.AdditionalChildRows)
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set on every branch, including the one handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region WorkloadsPerDay
        /// <summary>
        /// Gets a readonly collection of ActivityResourceWorkloadPerDayViewModel of all the children items.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel> WorkloadsPerDay
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates and initializes a new element of the WorkloadsPerDay collection.
        /// </summary>
        /// <param name="localInitialization">Indicates if the Create should be allowed offline.</param>
        public ActivityResourceWorkloadPerDayViewModel CreateItemInWorkloadsPerDay(bool localInitialization)
        {
            ActivityResourceWorkloadPerDayViewModel newItem;
            if (localInitialization)
            {
                newItem = new ActivityResourceWorkloadPerDayViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ActivityResourceWorkloadPerDayViewModel>(this, 0, null);
            }

            _workloadsPerDay.Add(this, newItem);

            return newItem;
        }

        public void RemoveItemFromWorkloadsPerDay(ActivityResourceWorkloadPerDayViewModel item)
        {
            _workloadsPerDay.Remove(item);
        }
        #endregion // WorkloadsPerDay

        #region Name

        private void ValidateName()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.Name, errorText);
        }

        #endregion // Name

        #region MISC METHODS

        /// <summary>
        /// Each activity resource fills its own per-day data first, and then this row builds its
        /// own day grid for the same interval.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            foreach (var cur in ActivityResources)
            {
                cur.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
            }

            FillWorkloadsPerDayViewModels(intervalStart, intervalEnd);
        }


        #endregion

        #region SubElements

        private void ValidateSubElementsSortCriteria()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.SubElementsSortCriteria, errorText);
        }

        #endregion // SubElements

        internal void RefreshWorkloads()
        {
            // With no activity resources, the workload collection is emptied. The day map keeps
            // its entries, each reset to zero and marked out of interval.
            if (ActivityResources.Count == 0)
            {
                _workloadsPerDay.Clear();

                foreach (var cur in _activityWorkingTimePerDayByDate)
                {
                    cur.Value.AvailableWorkingTime = 0;
                    cur.Value.TotalPlannedWorkingTime = 0;
                    cur.Value.IsOutOfActivityStartEndInterval = true;
                }
            }
            else
            {
                // The active span runs from the earliest start to the latest end over all
                // resources. For example, resources on days 3 to 5 and days 4 to 8 give a span of
                // 3 to 8, so days 2 and 9 are zeroed.
                var minStart = ActivityResources.Min(cur => cur.ActivityStartDate);
                var maxEnd = ActivityResources.Max(cur => cur.ActivityEndDate);

                foreach (var cur in _activityWorkingTimePerDayByDate)
                {
                    ActivityResourceWorkloadPerDayViewModel workload = cur.Value;
                    if (workload != null)
                    {
                        // Only the date parts are compared. Days inside the span are not touched:
                        // their times and their out-of-interval flag stay as they were.
                        if (workload.Date.Date < minStart.Date || workload.Date.Date > maxEnd.Date)
                        {
                            // Available working time is kept for days outside the span; only
                            // planned time is zeroed.
                            workload.TotalPlannedWorkingTime = 0;
                            workload.IsOutOfActivityStartEndInterval = true;
                        }
                    }
                }
            }
        }

        #region ActivityResources

        private void ValidateActivityResources()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.ActivityResources, errorText);
        }
        #endregion // ActivityResources

        #region WorkloadsPerDay

        private void ValidateWorkloadsPerDay()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.WorkloadsPerDay, errorText);
        }
        #endregion // WorkloadsPerDay


        #region IsExpanded
        /// <summary>
        /// Plain auto-property: changing it raises no property-changed notification.
        /// </summary>
        public bool IsExpanded
        {
            get;
            set;
        }
        #endregion // IsExpanded

        private void ValidateIsExpanded()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.IsExpanded, errorText);
        }


        #region TimeStamp
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            internal set
            {
                // Only a changed value raises the named notification and "Item[]", since the
                // indexer also returns TimeStamp.
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.TimeStamp);

                    FirePropertyChanged("Item[]");
                }
            }
        }
        #endregion // TimeStamp

        #region TimeStamp

        private void ValidateTimeStamp()
        {
            string errorText = null;

            SetValidationError(ResourceAssignmentResourceRequestTreeViewModelPropertyNames.TimeStamp, errorText);
        }
        #endregion // TimeStamp

        #endregion // Members
    }
}
