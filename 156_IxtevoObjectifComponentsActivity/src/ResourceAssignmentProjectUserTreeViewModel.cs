/*
 * Backs one user row in a project resource-assignment tree, holding user fields, child
 * activity-resource rows, per-day workload rows, extra child rows and a string-keyed bag of
 * additional values. CopyFromViewData loads the fields and child collections from view data. It
 * then finds the ancestor ProjectResourceActivityAssignmentViewModel and builds per-day workload
 * rows over that ancestor's interval. CopyToViewData writes a subset of these values back.
 * Removing or resetting activity-resource rows triggers RefreshWorkloads, and the string indexer
 * exposes the fields by name for binding, checking AdditionalValues first.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ResourceAssignmentProjectUserTreeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public partial class ResourceAssignmentProjectUserTreeViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Created once by the constructor as a live composite over ActivityResources and never
        /// replaced.
        /// </summary>
        private ObservableCompositeList _subElements;

        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Set by UpdateWorkloadPerDayFromExistingWorkingTimes. CopyFromViewData clears it again
        /// only when the direct parent is the assignment view-model and that parent is not
        /// refreshing.
        /// </summary>
        private bool _parentUpdateSkipped;

        public ResourceAssignmentProjectUserTreeViewModel()
        {
            // Both read-only wrappers must exist before InitSubElements runs, because that method
            // adds the ActivityResources wrapper to the composite list.
            ActivityResources = new ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel>(_activityResources);
            WorkloadsPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel>(_workloadsPerDay);
            InitSubElements();

            // From here on, every Reset or Remove on the activity-resource collection re-evaluates
            // the per-day workloads.
            _activityResources.CollectionChanged += ActivityResources_CollectionChanged;
            ObserveChildren(_activityResources);
        }

        private void ActivityResources_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Add, Replace and Move are ignored, so adding a row never triggers RefreshWorkloads.
            // Workloads already flagged out of range stay flagged until the next fill or refresh.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset ||
                e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                RefreshWorkloads();
        }

        /// <summary>
        /// Gets or sets the sub-element sorting criteria.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria 
        { 
            get => _subElementsSortCriteria;  
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Composite list of sub elements.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// Initializes sub elements.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ActivityResources);
        }

        /// <summary>
        /// Custom dynamic values that can be contained by the view-model.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get => _additionalValues;
            private set
            {
                if (!ReferenceEquals(_additionalValues, value))
                {
                    var oldValue = _additionalValues;
                    _additionalValues = value;

                    // The comparison above is by reference, so changing entries inside the same
                    // dictionary instance never reaches this point.
                    Validate();

                    FirePropertyChanged(nameof(AdditionalValues));
                    // "Item[]" makes bindings on the indexer re-read every key, since any value
                    // may now come from the new dictionary.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public object this[string index]
        {
            get
            {
                // Dictionary entries win over the built-in fields. For example, if
                // AdditionalValues holds a "Name" key, this[ "Name" ] returns that entry and not
                // the Name property.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];

                switch (index)
                {
                    case "UserIsDisabled":
                        return UserIsDisabled;
                    case "UserId":
                        return UserId;
                    case "Name":
                        return Name;
                    case "DatabaseUserId":
                        return DatabaseUserId;
                    case "TimeStamp":
                        return TimeStamp;
                }
                // An unknown key returns null rather than throwing.
                return null;
            }
            set
            {
                // Only three keys are routed to properties. Setting "Name" or "TimeStamp"
                // therefore lands in the dictionary, and because the getter checks the dictionary
                // first, it then shadows the real property. A value of the wrong type makes these
                // casts throw, and null throws for UserIsDisabled.
                switch (index)
                {
                    case "UserIsDisabled":
                        UserIsDisabled = (bool)value;
                        return;
                    case "UserId":
                        UserId = (EntityId)value;
                        return;
                    case "DatabaseUserId":
                        DatabaseUserId = (EntityId)value;
                        return;
                }

                // Creates AdditionalValues when it is null, for example before CopyFromViewData has
                // run or when the view data carried none.
                if (_additionalValues == null)
                    _additionalValues = new Dictionary<string, object>();
                // Writes straight to the field, so unlike the AdditionalValues setter this neither
                // validates nor raises AdditionalValues; only the indexer notification fires.
                _additionalValues[index] = value;

                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Each read builds a new wrapper, but every wrapper views the same underlying collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows =>
            new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        /// <summary>
        /// Rows come back in a fixed order: activity resources first, then additional rows. Unlike
        /// GetChildren, workload rows are left out.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var children = new List<ViewModel>();
            children.AddRange(_activityResources.Cast<ViewModel>());
            children.AddRange(_additionalChildRows);
            return children;
        }

        /// <summary>
        /// Validates all members.
        /// </summary>
        protected override void Validate()
        {
            ValidateAdditionalValues();
            ValidateName();
            ValidateActivityResources();
            ValidateWorkloadsPerDay();
            ValidateSubElementsSortCriteria();
            ValidateDatabaseUserId();
            ValidateUserIsDisabled();
            ValidateUserId();
            ValidateIsExpanded();
            ValidateTimeStamp();
        }

        /// <summary>
        /// Validates the additional values.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string validationError = null;

            SetValidationError(nameof(AdditionalValues), validationError);
        }

        /// <summary>
        /// Copies all supported values from <see cref="ResourceAssignmentProjectUserTreeViewData"/>.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if handed any other ViewData type.
            var currentResourceAssignmentProjectUserTreeViewData = (ResourceAssignmentProjectUserTreeViewData) viewData;

            // Each of these setters raises its own notifications. UserId and DatabaseUserId also
            // validate and raise "Item[]" even when the value is unchanged.
            UserIsDisabled = currentResourceAssignmentProjectUserTreeViewData.UserIsDisabled;
            UserId = currentResourceAssignmentProjectUserTreeViewData.UserId;
            Name = currentResourceAssignmentProjectUserTreeViewData.Name;
            DatabaseUserId = currentResourceAssignmentProjectUserTreeViewData.DatabaseUserId;
            TimeStamp = currentResourceAssignmentProjectUserTreeViewData.TimeStamp;

            _activityResources.CopyFromViewDataCollection(this,
                ((ResourceAssignmentProjectUserTreeViewData)viewData).ActivityResources);
            _workloadsPerDay.CopyFromViewDataCollection(this,
                ((ResourceAssignmentProjectUserTreeViewData)viewData).WorkloadsPerDay);
            _additionalChildRows.CopyFromViewDataCollection(this,
                ((ResourceAssignmentProjectUserTreeViewData)viewData).AdditionalChildRows);

            // Assigned after the child collections. The view-model keeps the same dictionary
            // reference the view data returns, so entries written through the indexer change that
            // instance.
            AdditionalValues = ((ResourceAssignmentProjectUserTreeViewData)viewData).AdditionalValues;
            // Searches up the tree for the nearest ancestor of that type, which need not be the
            // direct parent. Without one, the day map is emptied, but the copied WorkloadsPerDay
            // rows remain.
            var parentAssignmentViewModel = ViewModelNavigationService.FindParentViewModel<ProjectResourceActivityAssignmentViewModel>(this);
            if (parentAssignmentViewModel != null)
                FillWorkloadsPerDayViewModels(parentAssignmentViewModel.IntervalStartDate,
                    parentAssignmentViewModel.IntervalEndDate);
            else
                _activityWorkingTimePerDayByDate.Clear();

            if (_parentUpdateSkipped && ParentViewModel is ProjectResourceActivityAssignmentViewModel && !ParentViewModel.IsRefreshing)
                _parentUpdateSkipped = false;
        }

        /// <summary>
        /// Fills gaps in the day map for every calendar day from intervalStart.Date to
        /// intervalEnd.Date inclusive. For example, with start on the 10th and end on the 12th,
        /// keys 0, 1 and 2 are checked; if key 1 already exists, only keys 0 and 2 get new zeroed
        /// rows flagged out of interval. An end date before the start date creates nothing.
        /// </summary>
        private void CreateNewWorkloadViewModelsForInterval(System.DateTime intervalStart, System.DateTime intervalEnd)
        {
            for (var initTime = intervalStart.Date; initTime <= intervalEnd.Date; initTime = initTime.Date.AddDays(1))
            {
                // The key is the day offset from the interval start, so it stays valid only while
                // the same interval start is used.
                var index = (initTime.Date - intervalStart.Date).Days;

                if (!_activityWorkingTimePerDayByDate.ContainsKey(index))
                {
                    var newWorkload = new ActivityResourceWorkloadPerDayViewModel();
                    newWorkload.InitNew(EntityId, this);
                    newWorkload.Date = initTime;
                    newWorkload.TotalPlannedWorkingTime = 0;
                    newWorkload.AvailableWorkingTime = 0;
                    newWorkload.IsOutOfActivityStartEndInterval = true;
                    _workloadsPerDay.Add(newWorkload);
                    _activityWorkingTimePerDayByDate.Add(index, newWorkload);
                }
            }
        }

        /// <summary>
        /// Rebuilds the map from the current rows. A row dated before the start gets a negative
        /// key. Two rows on the same calendar day make Dictionary.Add throw.
        /// </summary>
        private void UpdateWorkloadPerDayFromExistingWorkingTimes(System.DateTime intervalStart)
        {
            _activityWorkingTimePerDayByDate.Clear();
            foreach (var workingTimePerDay in WorkloadsPerDay)
                _activityWorkingTimePerDayByDate.Add((workingTimePerDay.Date.Date - intervalStart.Date).Days, workingTimePerDay);

            _parentUpdateSkipped = true;
        }

        public void FillWorkloadsPerDayViewModels(System.DateTime intervalStart, System.DateTime intervalEnd)
        {
            // The existing rows must be indexed first, or the next step would add duplicate rows
            // for days that already have one.
            UpdateWorkloadPerDayFromExistingWorkingTimes(intervalStart);

            CreateNewWorkloadViewModelsForInterval(intervalStart, intervalEnd);

            FirePropertyChanged(nameof(ActivityWorkingTimePerDayByDate));
        }

        /// <summary>
        /// Copies all supported values to <see cref="ResourceAssignmentProjectUserTreeViewData"/>.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the flag, the two user ids, ActivityResources, WorkloadsPerDay and
            // AdditionalValues. Name, TimeStamp and AdditionalChildRows are only read from view
            // data.
            var resourceAssignmentProjectUserTreeViewData = (ResourceAssignmentProjectUserTreeViewData) viewData;

            resourceAssignmentProjectUserTreeViewData.UserIsDisabled = UserIsDisabled;
            resourceAssignmentProjectUserTreeViewData.UserId = UserId;
            resourceAssignmentProjectUserTreeViewData.DatabaseUserId = DatabaseUserId;
            resourceAssignmentProjectUserTreeViewData.ActivityResources = _activityResources.GetViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>();
            resourceAssignmentProjectUserTreeViewData.WorkloadsPerDay = _workloadsPerDay.GetViewDataCollection<ActivityResourceWorkloadPerDayViewData>();
            resourceAssignmentProjectUserTreeViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Gets the entity ids observed by this view-model.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to three ids in a fixed order, skipping any that are null, so an all-null
            // row yields nothing.
            if (EntityId != null)
                yield return EntityId;

            if (DatabaseUserId != null)
                yield return DatabaseUserId;

            if (UserId != null)
                yield return UserId;
        }
    }
}
