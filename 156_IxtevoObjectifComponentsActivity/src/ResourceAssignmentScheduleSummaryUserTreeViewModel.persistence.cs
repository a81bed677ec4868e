/*
 * Holds the second half of the user-row view-model: the backing fields, the change-notifying
 * properties, and the management of its three child collections. The child collections can be
 * created locally or through ViewModelService, and AddChild routes incoming children by property
 * name. Per-day workload rows are tracked twice, once in the WorkloadsPerDay collection and once
 * in a map keyed by day offset from the interval start. RefreshWorkloads and the fill methods keep
 * the two in step. Setters call Validate and raise both their own property name and "Item[]" so
 * indexer bindings refresh.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// View-model for <see cref="ResourceAssignmentProjectUserTreeViewData"/>
    /// </summary>
    public partial class ResourceAssignmentProjectUserTreeViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Maps a day offset (days after the interval start) to that day's workload row.
        /// FillWorkloadsPerDayViewModels rebuilds it, and CopyFromViewData clears it when no
        /// assignment ancestor exists. Removing a workload row does not remove its entry here.
        /// </summary>
        private readonly Dictionary<int, ActivityResourceWorkloadPerDayViewModel>
            _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityResourceWorkloadPerDayViewModel>();

        private TreeViewSortCriteria _subElementsSortCriteria = (TreeViewSortCriteria) 1;

        /// <summary>
        /// Holds rows of any ViewModel type. They are included in GetChildren and
        /// GetTreeGridChildRows, and only CopyFromViewData and AddChild fill the collection.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        private string _name;

        private EntityId _databaseUserId;

        private bool _userIsDisabled;

        private EntityId _userId;

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                // The setter neither validates nor fires when the value is unchanged, which
                // differs from UserId and DatabaseUserId.
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged(nameof(Name));

                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Exposes the live, mutable map. A change notification fires only when
        /// FillWorkloadsPerDayViewModels runs, not on each individual change to the map.
        /// </summary>
        public Dictionary<int, ActivityResourceWorkloadPerDayViewModel> ActivityWorkingTimePerDayByDate =>
            _activityWorkingTimePerDayByDate;

        private readonly ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel> _activityResources =
            new ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel>();

        public ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel> ActivityResources { get; private set; }

        /// <summary>
        /// Creates a new <see cref="ResourceAssignmentActivityResourceTreeViewModel"/> instance in <see cref="ActivityResources"/>.
        /// </summary>
        public ResourceAssignmentActivityResourceTreeViewModel CreateItemInActivityResources(bool localInitialization)
        {
            ResourceAssignmentActivityResourceTreeViewModel newItem;
            // Local initialization creates the row directly and initializes it with this row's
            // EntityId and this view-model as owner. Otherwise ViewModelService creates and
            // initializes it.
            if (localInitialization)
            {
                newItem = new ResourceAssignmentActivityResourceTreeViewModel();
                newItem.InitNew(EntityId,
                    this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ResourceAssignmentActivityResourceTreeViewModel>(this, 0, null);
            }

            _activityResources.Add(this,
                newItem);

            return newItem;
        }

        /// <summary>
        /// Removes the specified <paramref name="item"/> from <see cref="ActivityResources"/>.
        /// </summary>
        public void RemoveItemFromActivityResources(ResourceAssignmentActivityResourceTreeViewModel item)
        {
            // If the collection reports this as a Remove change, the constructor's handler runs
            // RefreshWorkloads.
            _activityResources.Remove(item);
        }

        /// <summary>
        /// Gets all children of this <see cref="ViewModel"/>.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // The order is fixed: base children, then activity resources, then workloads, then
            // additional rows.
            var children = base.GetChildren();

            children.AddRange(_activityResources.Cast<ViewModel>());

            children.AddRange(_workloadsPerDay.Cast<ViewModel>());

            children.AddRange(_additionalChildRows);


            return children;
        }
        

        /// <summary>
        /// Adds the specified <paramref name="childViewModel"/> to the view-model collection identified by <paramref name="propertyName"/>.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel,
            string propertyName)
        {
            // Routes the child by property name, and any name not matched here goes to the base
            // class. The cast throws if the child's type does not fit the named collection.
            switch (propertyName)
            {
                case nameof(ActivityResources):
                    _activityResources.Add((ResourceAssignmentActivityResourceTreeViewModel)childViewModel);
                    break;

                case nameof(WorkloadsPerDay):
                    _workloadsPerDay.Add((ActivityResourceWorkloadPerDayViewModel)childViewModel);
                    break;

                case nameof(AdditionalChildRows):
                    _additionalChildRows.Add(childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel,
                        propertyName);
                    break;
            }

            // Runs after every branch, including the base-class one, so each added child gets this
            // view-model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        private readonly ViewModelCollection<ActivityResourceWorkloadPerDayViewModel> _workloadsPerDay =
            new ViewModelCollection<ActivityResourceWorkloadPerDayViewModel>();

        public ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel> WorkloadsPerDay { get; private set; }

        /// <summary>
        /// Creates a new <see cref="ActivityResourceWorkloadPerDayViewModel"/> instance in <see cref="WorkloadsPerDay"/>.
        /// </summary>
        public ActivityResourceWorkloadPerDayViewModel CreateItemInWorkloadsPerDay(bool localInitialization)
        {
            ActivityResourceWorkloadPerDayViewModel newItem;
            if (localInitialization)
            {
                newItem = new ActivityResourceWorkloadPerDayViewModel();
                newItem.InitNew(EntityId,
                    this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ActivityResourceWorkloadPerDayViewModel>(this, 0, null);
            }

            // The new item is added here and also returned, so callers need not add it again.
            _workloadsPerDay.Add(this,
                newItem);

            return newItem;
        }

        /// <summary>
        /// Removes the specified <paramref name="item"/> from <see cref="WorkloadsPerDay"/>.
        /// </summary>
        public void RemoveItemFromWorkloadsPerDay(ActivityResourceWorkloadPerDayViewModel item)
        {
            // The day map keeps pointing at a removed row until the next fill rebuilds it.
            _workloadsPerDay.Remove(item);
        }

        /// <summary>
        /// Validates the <see cref="Name" />.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            SetValidationError(nameof(Name), validationError);
        }

        /// <summary>
        /// Fills set of <see cref="ActivityResourceWorkloadPerDayViewModel"/> for specified period.
        /// </summary>
        /// <param name="intervalStart">Start of interval.</param>
        /// <param name="intervalEnd">End of interval.</param>
        public void FillActivityWorkingTimesPerDayViewModels(System.DateTime intervalStart, System.DateTime intervalEnd)
        {
            // Each activity resource fills its own days first, and only then does this row rebuild
            // its own per-day workloads for the same interval.
            foreach (var activityResource in ActivityResources)
                activityResource.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);

            FillWorkloadsPerDayViewModels(intervalStart, intervalEnd);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;

            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        /// <summary>
        /// With no activity resources, the workload list is emptied but the map keeps its rows, now
        /// zeroed and flagged, so the map can hold rows absent from WorkloadsPerDay. Otherwise only
        /// days outside the earliest start to latest end get zero planned time and the flag. Days
        /// inside that range are left as they are, and AvailableWorkingTime is kept.
        /// </summary>
        internal void RefreshWorkloads()
        {
            if (ActivityResources.Count == 0)
            {
                _workloadsPerDay.Clear();

                foreach (var workloadItem in _activityWorkingTimePerDayByDate)
                {
                    workloadItem.Value.AvailableWorkingTime = 0;
                    workloadItem.Value.TotalPlannedWorkingTime = 0;
                    workloadItem.Value.IsOutOfActivityStartEndInterval = true;
                }

                return;
            }

            // The empty case has already returned, so Min and Max here always see at least one
            // row. For example, resources spanning the 5th to the 8th and the 10th to the 12th
            // give a range of the 5th to the 12th, so the 9th is not flagged.
            var minActivityStartDate = ActivityResources.Min(cur => cur.ActivityStartDate);
            var maxActivityEndDate = ActivityResources.Max(cur => cur.ActivityEndDate);

            // Null map entries are skipped, and only the date part is compared, so time-of-day
            // never moves a row in or out of the range.
            foreach (var workloadItem in _activityWorkingTimePerDayByDate.Where(workloadItem =>
                workloadItem.Value != null && (workloadItem.Value.Date.Date < minActivityStartDate.Date ||
                                               workloadItem.Value.Date.Date > maxActivityEndDate.Date)))
            {
                workloadItem.Value.TotalPlannedWorkingTime = 0;
                workloadItem.Value.IsOutOfActivityStartEndInterval = true;
            }
        }

        /// <summary>
        /// Gets or sets the database user id of the user to which this <see cref="ResourceAssignmentProjectUserTreeViewData"/> belongs.
        /// </summary>
        public EntityId DatabaseUserId
        {
            get => _databaseUserId;
            set
            {
                // Always stores the value, validates and raises "Item[]", even when the value is
                // unchanged. The DatabaseUserId notification fires only when the id differs
                // ignoring version, so an id that changes only in version updates silently.
                var oldValue = _databaseUserId;
                _databaseUserId = value;

                Validate();

                if ((oldValue == null && _databaseUserId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged(nameof(DatabaseUserId));
                }

                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Validates the <see cref="DatabaseUserId" />.
        /// </summary>
        private void ValidateDatabaseUserId()
        {
            string validationError = null;

            SetValidationError(nameof(DatabaseUserId), validationError);
        }

        /// <summary>
        /// Validates the <see cref="UserIsDisabled" />.
        /// </summary>
        private void ValidateUserIsDisabled()
        {
            string validationError = null;

            SetValidationError(nameof(UserIsDisabled), validationError);
        }

        /// <summary>
        /// Validates the <see cref="UserId" />.
        /// </summary>
        private void ValidateUserId()
        {
            string validationError = null;

            SetValidationError(nameof(UserId), validationError);
        }

        /// <summary>
        /// whether the corresponding user is disabled
        /// </summary>
        public bool UserIsDisabled
        {
            get => _userIsDisabled;
            set
            {
                // The setter validates and notifies only on a real change.
                if (_userIsDisabled != value)
                {
                    var oldValue = _userIsDisabled;
                    _userIsDisabled = value;

                    Validate();

                    FirePropertyChanged(nameof(UserIsDisabled));

                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The UserId that corresponds with the related assigned activity resources
        /// </summary>
        public EntityId UserId
        {
            get => _userId;
            set
            {
                // Follows the same pattern as DatabaseUserId: the value is always stored and
                // validated, and the UserId notification is skipped when only the version differs.
                var oldValue = _userId;
                _userId = value;

                Validate();

                if ((oldValue == null && _userId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged(nameof(UserId));
                }

                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Validates the <see cref="ActivityResources" />.
        /// </summary>
        private void ValidateActivityResources()
        {
            string validationError = null;

            SetValidationError(nameof(ActivityResources), validationError);
        }

        /// <summary>
        /// Validates the <see cref="WorkloadsPerDay" />.
        /// </summary>
        private void ValidateWorkloadsPerDay()
        {
            string validationError = null;

            SetValidationError(nameof(WorkloadsPerDay), validationError);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is expanded or not in TreeView.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Validates the <see cref="IsExpanded" />.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string validationError = null;

            SetValidationError(nameof(IsExpanded), validationError);
        }

        /// <summary>
        /// Only UserId is yielded here, whereas GetObservedEntityIds also yields EntityId and
        /// DatabaseUserId.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (UserId != null)
                yield return UserId;
        }

        private DateTime _timeStamp;

        /// <summary>
        /// Gets or sets the TimeStamp of the <see cref="ResourceAssignmentProjectUserTreeViewData"/>.
        /// </summary>
        public DateTime TimeStamp 
        { 
            get => _timeStamp;
            internal set
            {
                // The setter is internal and fires only on change. Unlike the id setters, it does
                // not call Validate.
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged(nameof(TimeStamp));

                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validates the <see cref="TimeStamp" />.
        /// </summary>
        private void ValidateTimeStamp()
        {
            string validationError = null;

            SetValidationError(nameof(TimeStamp), validationError);
        }
    }
}
