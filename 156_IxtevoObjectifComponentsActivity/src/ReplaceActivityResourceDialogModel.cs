/*
 * Holds the state of a dialog that replaces one assigned activity resource with one or more
 * others, kept in three child collections. These hold the resources already assigned to the
 * activity, the candidate resources, and proposals the user can check and give a planned time.
 * Loading from view data fills these lists and picks the resource to replace from the assigned
 * list by the dialog's own entity id. It also builds proposals from the candidates when none were
 * loaded; InitActivityResources can instead refill candidates and proposals from an activity's
 * resources view model. Changes to a proposal's check flag, planned time or unit re-announce
 * ReplacedResourceWorkingTime, and ActivityResourceViewModelUtil applies the checked proposals.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ReplaceActivityResourceDialogData))]
    public class ReplaceActivityResourceDialogModel : ValidatingViewModel
    {
        string _activityName;
        EntityId _activityId;
        long _projectDefaultWorkingTimePerDay;
        /// <summary>
        /// The backing lists are changed only inside this class; the public properties expose them
        /// through read-only wrappers built in the constructor.
        /// </summary>
        readonly ViewModelCollection<ActivityDialogActivityResourceViewModel> _assignedActivityResources =
            new ViewModelCollection<ActivityDialogActivityResourceViewModel>();
        readonly ViewModelCollection<AvailableActivityResourceViewModel> _availableActivityResources =
            new ViewModelCollection<AvailableActivityResourceViewModel>();
        readonly ViewModelCollection<ActivityDialogActivityResourceViewModel> _selectedActivityResources =
            new ViewModelCollection<ActivityDialogActivityResourceViewModel>();
        public ReplaceActivityResourceDialogModel()
        {
            AssignedActivityResources = new ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel>(_assignedActivityResources);
            AvailableActivityResources = new ReadOnlyObservableCollection<AvailableActivityResourceViewModel>(_availableActivityResources);
            SelectedActivityResources = new ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel>(_selectedActivityResources);
            // Links changes of IsSelected, PlannedWorkingTime or PlannedWorkingTimeUnit on the
            // proposals to a change notice for ReplacedResourceWorkingTime, so a bound total
            // follows when a proposal is checked or edited.
            _selectedActivityResources.Observe(this, NotifyReplacedWorkingTime, nameof(ActivityDialogActivityResourceViewModel.IsSelected),
                nameof(ActivityDialogActivityResourceViewModel.PlannedWorkingTime), nameof(ActivityDialogActivityResourceViewModel.PlannedWorkingTimeUnit));
        }

        void NotifyReplacedWorkingTime()
        {
            FirePropertyChanged(nameof(ReplacedResourceWorkingTime));
        }

        public string ActivityName
        {
            get { return _activityName; }
            // Validation and the change notice run only when the new name differs from the stored
            // one.
            set
            {
                if (_activityName != value)
                {
                    var oldActivityName = _activityName;
                    _activityName = value;
                    Validate();
                    FirePropertyChanged(nameof(ActivityName));
                }
            }
        }

        public EntityId ActivityId
        {
            get { return _activityId; }
            // The value is always stored and validated. A change notice fires only when the id
            // goes from null to non-null, or when a non-null old id is not equal, ignoring
            // version, to the new one. A new version of the same entity raises no notice.
            set
            {
                var oldActivityId = _activityId;
                _activityId = value;
                Validate();
                if (oldActivityId == null && _activityId != null || (oldActivityId != null && !oldActivityId.EqualsIgnoreVersion(_activityId)))
                {
                    FirePropertyChanged(nameof(ActivityId));
                }
            }
        }

        public long ProjectDefaultWorkingTimePerDay
        {
            get { return _projectDefaultWorkingTimePerDay; }
            set
            {
                if (_projectDefaultWorkingTimePerDay != value)
                {
                    var oldProjectDefaultWorkingTimePerDay = _projectDefaultWorkingTimePerDay;
                    _projectDefaultWorkingTimePerDay = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectDefaultWorkingTimePerDay));
                }
            }
        }

        public ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel> AssignedActivityResources { get; private set; }

        /// <summary>
        /// With localInitialization, the item is created here and initialized with this model's
        /// EntityId and this as owner; otherwise ViewModelService builds it. In both cases it is
        /// added to the assigned list before it is returned. The create methods for the other two
        /// lists follow the same pattern.
        /// </summary>
        public ActivityDialogActivityResourceViewModel CreateItemInAssignedActivityResources(bool localInitialization)
        {
            ActivityDialogActivityResourceViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ActivityDialogActivityResourceViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ActivityDialogActivityResourceViewModel>(this, 0, default);
            }

            _assignedActivityResources.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removal is by item; the merge in ActivityResourceViewModelUtil calls this to drop a
        /// fully replaced resource when the target is a replace dialog.
        /// </summary>
        public void RemoveItemFromAssignedActivityResources(ActivityDialogActivityResourceViewModel item)
        {
            _assignedActivityResources.Remove(item);
        }

        public ReadOnlyObservableCollection<AvailableActivityResourceViewModel> AvailableActivityResources { get; private set; }

        public AvailableActivityResourceViewModel CreateItemInAvailableActivityResources(bool localInitialization)
        {
            AvailableActivityResourceViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new AvailableActivityResourceViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<AvailableActivityResourceViewModel>(this, 0, default);
            }

            _availableActivityResources.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromAvailableActivityResources(AvailableActivityResourceViewModel item)
        {
            _availableActivityResources.Remove(item);
        }

        #region Validation

        /// <summary>
        /// Runs each property validator in turn; each one passes a null error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateActivityName();
            ValidateActivityId();
            ValidateProjectDefaultWorkingTimePerDay();
            ValidateAssignedActivityResources();
            ValidateAvailableActivityResources();
            ValidateSelectedActivityResources();
            ValidateActivityResourceToReplace();
        }

        void ValidateActivityName()
        {
            string error = null;

            SetValidationError(nameof(ActivityName), error);
        }

        void ValidateActivityId()
        {
            string error = null;

            SetValidationError(nameof(ActivityId), error);
        }

        void ValidateProjectDefaultWorkingTimePerDay()
        {
            string error = null;

            SetValidationError(nameof(ProjectDefaultWorkingTimePerDay), error);
        }

        /// <summary>
        /// The children are the base children followed by the assigned, candidate and proposal
        /// items, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_assignedActivityResources.Cast<ViewModel>());
            children.AddRange(_availableActivityResources.Cast<ViewModel>());
            children.AddRange(_selectedActivityResources.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child to the list named by propertyName and falls back to the base for other
        /// names. The parent link is set in every case, including the fallback.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(AssignedActivityResources))
            {
                _assignedActivityResources.Add((ActivityDialogActivityResourceViewModel)childViewModel);
            }
            else if (propertyName == nameof(AvailableActivityResources))
            {
                _availableActivityResources.Add((AvailableActivityResourceViewModel)childViewModel);
            }
            else if (propertyName == nameof(SelectedActivityResources))
            {
                _selectedActivityResources.Add((ActivityDialogActivityResourceViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ReplaceActivityResourceDialogData replaceActivityResourceDialogData = (ReplaceActivityResourceDialogData)viewData;
            // These values are assigned through the setters, so each line runs Validate and may
            // raise a change notice.
            ActivityName = replaceActivityResourceDialogData.ActivityName;
            ActivityId = replaceActivityResourceDialogData.ActivityId;
            ProjectDefaultWorkingTimePerDay = replaceActivityResourceDialogData.ProjectDefaultWorkingTimePerDay;

            _assignedActivityResources.CopyFromViewDataCollection(this, replaceActivityResourceDialogData.AssignedActivityResources);
            _availableActivityResources.CopyFromViewDataCollection(this, replaceActivityResourceDialogData.AvailableActivityResources);
            _selectedActivityResources.CopyFromViewDataCollection(this, replaceActivityResourceDialogData.SelectedActivityResources);

            // The dialog's own EntityId identifies the assigned resource to replace, and First
            // throws InvalidOperationException when no assigned resource has that Id. It is set
            // before proposals are built because InitReplacingActivityResources,
            // GetPlannedWorkingTime and the membership check read it.
            ActivityResourceToReplace = AssignedActivityResources.First(resource => resource.EntityId.Id == replaceActivityResourceDialogData.EntityId.Id); 

            // Proposals are built only when the view data did not already carry any.
            if (_selectedActivityResources.Count == 0)
            {
                // Passing false keeps candidates that are already assigned to the activity among
                // the proposals.
                InitReplacingActivityResources(false);
            }
        }

        /// <summary>
        /// ProjectDefaultWorkingTimePerDay and ActivityResourceToReplace are not written here; on
        /// load, the latter is found again from the EntityId.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ReplaceActivityResourceDialogData replaceActivityResourceDialogData = (ReplaceActivityResourceDialogData)viewData;
            replaceActivityResourceDialogData.ActivityName = ActivityName;
            replaceActivityResourceDialogData.ActivityId = ActivityId;

            replaceActivityResourceDialogData.AssignedActivityResources = _assignedActivityResources.GetViewDataCollection<ActivityDialogActivityResourceViewData>();
            replaceActivityResourceDialogData.AvailableActivityResources = _availableActivityResources.GetViewDataCollection<AvailableActivityResourceViewData>();
            replaceActivityResourceDialogData.SelectedActivityResources = _selectedActivityResources.GetViewDataCollection<ActivityDialogActivityResourceViewData>();
        }

        /// <summary>
        /// Return list of observed entity ids. Note that only entity ids that could be obtained without querying server
        /// should be returned. You can use this method in derived class to add additional observed entity ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the sequence yields zero, one or two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ActivityId != null)
            {
                yield return ActivityId;
            }
        }

        #endregion
        public ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel> SelectedActivityResources { get; private set; }

        public ActivityDialogActivityResourceViewModel CreateItemInSelectedActivityResources(bool localInitialization)
        {
            ActivityDialogActivityResourceViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ActivityDialogActivityResourceViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ActivityDialogActivityResourceViewModel>(this, 0, default);
            }

            _selectedActivityResources.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromSelectedActivityResources(ActivityDialogActivityResourceViewModel item)
        {
            _selectedActivityResources.Remove(item);
        }

        #region method
        /// <summary>
        /// Rebuilds the candidate list from the activity's resources view model, copying each
        /// candidate and its group memberships, then rebuilds proposals from it, passing on the
        /// onlyNotAssignedResources argument.
        /// </summary>
        internal void InitActivityResources(ActivityDialogActivityResourcesViewModel activityDialogActivityResourcesViewModel, bool onlyNotAssignedResources)
        {
            // Both the candidate and proposal lists are cleared first, so repeated calls do not
            // duplicate items; the assigned list is left as it is.
            _availableActivityResources.Clear();
            _selectedActivityResources.Clear();
            foreach (var activityResource in activityDialogActivityResourcesViewModel.AvailableActivityResources)
            {
                AvailableActivityResourceViewModel newResource = CreateItemInAvailableActivityResources(true);
                newResource.AvailableWorkingTimePerDay = activityResource.AvailableWorkingTimePerDay;
                newResource.ProjectGroupId = activityResource.ProjectGroupId;
                newResource.ProjectUserId = activityResource.ProjectUserId;
                newResource.ResourceRequestId = activityResource.ResourceRequestId;
                newResource.ProjectId = activityResource.ProjectId;
                newResource.Name = activityResource.Name;
                newResource.IsPatternResource = activityResource.IsPatternResource;
                newResource.MemberOfResourceRequestIds = activityResource.MemberOfResourceRequestIds;
                // Group memberships are recreated as child items of the new candidate, each
                // carrying its own per-group available time, which GetPlannedWorkingTime reads.
                foreach(var groupMember in activityResource.MemberOfProjectGroups)
                {
                    AvailableActivityResourceProjectGroupMemberViewModel newGroupMember = newResource.CreateItemInMemberOfProjectGroups(true);
                    newGroupMember.ProjectGroupId = groupMember.ProjectGroupId;
                    newGroupMember.AvailableWorkingTimePerDay = groupMember.AvailableWorkingTimePerDay;
                }
            }

            InitReplacingActivityResources(onlyNotAssignedResources);
        }

        internal void InitReplacingActivityResources(bool onlyNotAssignedResources)
        {
            // Appends to the proposal list without clearing it. A candidate is skipped when its
            // four ids match the resource to replace, and, only when onlyNotAssignedResources is
            // true, also when it matches any assigned resource. Example: candidates A (being
            // replaced), B (assigned) and C give proposals B and C with false, and only C with
            // true.
            foreach (AvailableActivityResourceViewModel availableActivityResource in AvailableActivityResources)
            {
                if ((ActivityResourceToReplace == null || !ActivityResourceViewModelUtil.IsSameActivityResource(availableActivityResource, ActivityResourceToReplace))
                     && !(ActivityResourceViewModelUtil.IsResourceAssigned(AssignedActivityResources, availableActivityResource) && onlyNotAssignedResources))
                {
                    ActivityDialogActivityResourceViewModel newSelectedResource = CreateItemInSelectedActivityResources(true);
                    // Proposals start with a time in minutes taken from the candidate's
                    // availability; IsSelected is not set here.
                    newSelectedResource.PlannedWorkingTime = GetPlannedWorkingTime(availableActivityResource);
                    newSelectedResource.PlannedWorkingTimeUnit = TimeUnit.Minute;
                    newSelectedResource.ProjectGroupId = availableActivityResource.ProjectGroupId;
                    newSelectedResource.ProjectUserId = availableActivityResource.ProjectUserId;
                    newSelectedResource.ResourceRequestId = availableActivityResource.ResourceRequestId;
                    newSelectedResource.ProjectId = availableActivityResource.ProjectId;
                    newSelectedResource.Name = availableActivityResource.Name;
                    newSelectedResource.IsPatternResource = availableActivityResource.IsPatternResource;
                    newSelectedResource.IsMemberOfGroupOrResourceRequestToReplace = IsMemberOfGroupOrResourceRequestToReplace(availableActivityResource);
                }
            }
        }

        /// <summary>
        /// Looks for a replace dialog as the parent, or else as the top-most view model, and reads
        /// its resource to replace. When that resource has a project group and the candidate is a
        /// member of that group (ids compared ignoring version), the group-specific available time
        /// is used; otherwise the candidate's overall time is used. Example: an overall 480 with
        /// 240 in the group being replaced gives 240.
        /// </summary>
        private long GetPlannedWorkingTime(AvailableActivityResourceViewModel availableActivityResource)
        {
            ReplaceActivityResourceDialogModel dialog = ParentViewModel as ReplaceActivityResourceDialogModel ?? TopMostViewModel as ReplaceActivityResourceDialogModel;
            if (dialog != null)
            {
                // When ActivityResourceToReplace is null there is no group to replace.
                EntityId projectGroupToReplaceId = dialog.ActivityResourceToReplace?.ProjectGroupId;
                if (projectGroupToReplaceId != null && availableActivityResource.MemberOfProjectGroups != null)
                {
                    AvailableActivityResourceProjectGroupMemberViewModel member = availableActivityResource
                        .MemberOfProjectGroups.FirstOrDefault(m => m.ProjectGroupId.EqualsIgnoreVersion(projectGroupToReplaceId));
                    if (member != null)
                    {
                        return member.AvailableWorkingTimePerDay;
                    }
                }
            }

            return availableActivityResource.AvailableWorkingTimePerDay;
        }

        /// <summary>
        /// Uses the same dialog lookup and returns false when none is found. Returns true when the
        /// candidate belongs to the project group or to the resource request of the resource being
        /// replaced, each compared ignoring version. A null group or request id on that resource,
        /// or a null membership list, counts as no match.
        /// </summary>
        private bool IsMemberOfGroupOrResourceRequestToReplace(AvailableActivityResourceViewModel availableActivityResource)
        {
            ReplaceActivityResourceDialogModel dialog = ParentViewModel as ReplaceActivityResourceDialogModel ?? TopMostViewModel as ReplaceActivityResourceDialogModel;
            if (dialog == null)
            {
                return false;
            }

            EntityId projectGroupToReplace = dialog.ActivityResourceToReplace?.ProjectGroupId;
            EntityId resourceRequestToReplace = dialog.ActivityResourceToReplace?.ResourceRequestId;

            bool isMemberOfProjectGroupToReplace = false;
            if (projectGroupToReplace != null && availableActivityResource.MemberOfProjectGroups != null)
            {
                isMemberOfProjectGroupToReplace = availableActivityResource.MemberOfProjectGroups.Any(m => m.ProjectGroupId.EqualsIgnoreVersion(projectGroupToReplace));
            }

            bool isMemberOfResourceRequestToReplace = false;
            if (resourceRequestToReplace != null && availableActivityResource.MemberOfResourceRequestIds != null)
            {
                isMemberOfResourceRequestToReplace = availableActivityResource.MemberOfResourceRequestIds.Any(id => id.EqualsIgnoreVersion(resourceRequestToReplace));
            }

            return isMemberOfProjectGroupToReplace || isMemberOfResourceRequestToReplace;
        }
        #endregion

        /// <summary>
        /// Returns 0 for an empty proposal list. Otherwise it sums PlannedWorkingTime over the
        /// checked proposals without regard to unit; for example, checked 120 and 240 with an
        /// unchecked 480 give 360.
        /// </summary>
        public long ReplacedResourceWorkingTime
        {
            get
            {
                if (_selectedActivityResources.Count == 0)
                {
                    return 0;
                }

                return SelectedActivityResources
                   .Where(resource => resource.IsSelected)
                   .Sum(resource => resource.PlannedWorkingTime);
            }
        }

        /// <summary>
        /// Deferred query; each enumeration reads the current IsSelected flags again.
        /// </summary>
        public IEnumerable<ActivityDialogActivityResourceViewModel> SelectedResources()
        {
            return SelectedActivityResources.Where(resource => resource.IsSelected);
        }

        ActivityDialogActivityResourceViewModel _activityResourceToReplace;

        public ActivityDialogActivityResourceViewModel ActivityResourceToReplace
        {
            get { return _activityResourceToReplace; }
            // A change is detected by reference. Setting this does not rebuild the proposals, so
            // InitReplacingActivityResources has to run afterwards for the exclusion and the
            // group-based times to follow the new value.
            set
            {
                if (_activityResourceToReplace != value)
                {
                    var oldActivityResourceToReplace = _activityResourceToReplace;
                    _activityResourceToReplace = value;
                    Validate();
                    FirePropertyChanged(nameof(ActivityResourceToReplace));
                }
            }
        }

        void ValidateActivityResourceToReplace()
        {
            string error = null;

            SetValidationError(nameof(ActivityResourceToReplace), error);
        }

        void ValidateAssignedActivityResources()
        {
            string error = null;

            SetValidationError(nameof(AssignedActivityResources), error);
        }

        void ValidateAvailableActivityResources()
        {
            string error = null;

            SetValidationError(nameof(AvailableActivityResources), error);
        }

        void ValidateSelectedActivityResources()
        {
            string error = null;

            SetValidationError(nameof(SelectedActivityResources), error);
        }
    }
}
