/*
 * Drives a scheduling dialog that holds a list of activity view models, a selected activity id, a
 * selected backlog id and a flag. Selecting an activity looks it up in the list and derives the
 * flag and default backlog from that activity's backlog children. The copy methods move all values
 * and the activity list to and from RequirementSchedulingDialogData. GetObservedEntityIds reports
 * the model's own id plus both selections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(RequirementSchedulingDialogData))]
    public class RequirementSchedulingDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing list of activities. ActivityViews wraps this same instance read-only, so changes
        /// made here reach bindings on the wrapper.
        /// </summary>
        private readonly ViewModelCollection<RequirementSchedulingDialogActivityViewModel> _activityViews =
            new ViewModelCollection<RequirementSchedulingDialogActivityViewModel>();

        private string _targetActivitySettingName;

        public string TargetActivitySettingName
        {
            get => _targetActivitySettingName;
            set
            {
                if (_targetActivitySettingName != value)
                {
                    _targetActivitySettingName = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetActivitySettingName));
                }
            }
        }

        private EntityId _selectedTargetActivityId;
        public EntityId SelectedTargetActivityId
        {
            get => _selectedTargetActivityId;
            set
            {
                var oldValue = _selectedTargetActivityId;
                // The field must be written before SelectedTargetActivityView is read, because
                // that lookup compares each activity against the new id.
                _selectedTargetActivityId = value;

                // Runs only when an activity with this EntityId exists in ActivityViews. If none
                // does, or the id is null and no activity has a null EntityId, the flag and
                // backlog id keep their previous values.
                if (SelectedTargetActivityView?.ActivityRealizePackageRships is { } realizePackageRships)
                {
                    // Derives defaults from the activity's backlog children. For example, with
                    // children whose package ids are P1 and P2, the flag becomes true and the
                    // backlog id becomes P1. With no children, the flag becomes false and the
                    // backlog id becomes null.
                    CreateRequirementReferenceInBacklog = realizePackageRships.Any();
                    SelectedTargetBacklogId = realizePackageRships.Any()
                        ? realizePackageRships.First().PackageId
                        : null;
                    // These notifications fire even when the setters above already raised them or
                    // saw no change.
                    FirePropertyChanged(nameof(CreateRequirementReferenceInBacklog));
                    FirePropertyChanged(nameof(SelectedTargetBacklogId));
                }

                // Announced on every assignment, because the computed view depends on the id and
                // has no setter of its own.
                FirePropertyChanged(nameof(SelectedTargetActivityView));

                Validate();

                // SelectedTargetActivityId itself is announced only for null to non-null, or when
                // EqualsIgnoreVersion reports a difference. The derived values above are applied
                // regardless.
                if ((oldValue == null && _selectedTargetActivityId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedTargetActivityId)))
                {
                    FirePropertyChanged(nameof(SelectedTargetActivityId));
                }
            }
        }

        private EntityId _selectedTargetBacklogId;
        public EntityId SelectedTargetBacklogId
        {
            get => _selectedTargetBacklogId;
            set
            {
                // Stored and validated on every assignment. Apart from the user, the activity
                // setter also writes this value when it picks a default backlog.
                var oldValue = _selectedTargetBacklogId;
                _selectedTargetBacklogId = value;
                Validate();
                if ((oldValue == null && _selectedTargetBacklogId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedTargetBacklogId)))
                {
                    FirePropertyChanged(nameof(SelectedTargetBacklogId));
                }
            }
        }

        private bool _createRequirementReferenceInBacklog;

        public bool CreateRequirementReferenceInBacklog
        {
            get => _createRequirementReferenceInBacklog;
            set
            {
                // Skips validation and notification when the flag is unchanged.
                if (_createRequirementReferenceInBacklog != value)
                {
                    _createRequirementReferenceInBacklog = value;
                    Validate();
                    FirePropertyChanged(nameof(CreateRequirementReferenceInBacklog));
                }
            }
        }

        /// <summary>
        /// Computed on each read by a linear search of ActivityViews using the == operator on
        /// EntityId. It returns the first match, or null if none matches.
        /// </summary>
        public RequirementSchedulingDialogActivityViewModel SelectedTargetActivityView => 
            ActivityViews.FirstOrDefault(act => act.EntityId == SelectedTargetActivityId);

        public ReadOnlyObservableCollection<RequirementSchedulingDialogActivityViewModel> ActivityViews { get; private set; }

        /// <summary>
        /// When local, the activity is built here with InitNew(EntityId, this). Otherwise
        /// ViewModelService creates it. In both cases it is added to the list before it is
        /// returned.
        /// </summary>
        public RequirementSchedulingDialogActivityViewModel CreateItemInActivityViews(bool localInitialization)
        {
            RequirementSchedulingDialogActivityViewModel createdItem;
            if (localInitialization)
            {
                createdItem = new RequirementSchedulingDialogActivityViewModel();
                createdItem.InitNew(EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<RequirementSchedulingDialogActivityViewModel>(this);
            }

            _activityViews.Add(this, createdItem);
            return createdItem;
        }

        public RequirementSchedulingDialogModel()
        {
            ActivityViews = new ReadOnlyObservableCollection<RequirementSchedulingDialogActivityViewModel>(_activityViews);
        }

        protected override void Validate()
        {
            // Each per-property check passes its property name and a null message to
            // SetValidationError, in this fixed order.
            ValidateTargetActivitySettingName();
            ValidateSelectedTargetActivityId();
            ValidateSelectedTargetBacklogId();
            ValidateCreateRequirementReferenceInBacklog();
            ValidateActivityViews();
        }

        private void ValidateTargetActivitySettingName()
        {
            string validationMessage = null;
            SetValidationError(nameof(TargetActivitySettingName), validationMessage);
        }

        private void ValidateSelectedTargetActivityId()
        {
            string validationMessage = null;
            SetValidationError(nameof(SelectedTargetActivityId), validationMessage);
        }

        private void ValidateSelectedTargetBacklogId()
        {
            string validationMessage = null;
            SetValidationError(nameof(SelectedTargetBacklogId), validationMessage);
        }

        private void ValidateCreateRequirementReferenceInBacklog()
        {
            string validationMessage = null;
            SetValidationError(nameof(CreateRequirementReferenceInBacklog), validationMessage);
        }

        private void ValidateActivityViews()
        {
            string validationMessage = null;
            SetValidationError(nameof(ActivityViews), validationMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Adds the activities after the base children, so framework traversals reach each
            // activity and, through its own GetChildren, its backlog entries.
            children.AddRange(_activityViews.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // A child tagged with this property name is cast and added to the activity list,
                // and any other name goes to the base. The parent is set afterwards in both cases.
                case nameof(ActivityViews): _activityViews.Add((RequirementSchedulingDialogActivityViewModel)childViewModel); break;
                default: base.AddChild(childViewModel, propertyName); break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementSchedulingDialogData)viewData;
            // Order matters here. The activity id is assigned while _activityViews still holds the
            // previous activities, so its lookup sees the old list. The backlog id and flag are
            // assigned next and overwrite whatever that lookup derived. The activity list is
            // copied last.
            TargetActivitySettingName = data.TargetActivitySettingName;
            SelectedTargetActivityId = data.SelectedTargetActivityId;
            SelectedTargetBacklogId = data.SelectedTargetBacklogId;
            CreateRequirementReferenceInBacklog = data.CreateRequirementReferenceInBacklog;
            _activityViews.CopyFromViewDataCollection(this, data.ActivityViews);
        }

        public void RemoveItemFromActivityViews(RequirementSchedulingDialogActivityViewModel item)
        {
            _activityViews.Remove(item);
        }

        public void AddItemToTargetActivityViews(RequirementSchedulingDialogActivityViewModel item)
        {
            // Uses the single-argument Add, unlike CreateItemInActivityViews, so the parent is set
            // explicitly right after.
            _activityViews.Add(item);
            item.SetParentViewModel(this);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementSchedulingDialogData)viewData;
            data.TargetActivitySettingName = TargetActivitySettingName;
            data.SelectedTargetActivityId = SelectedTargetActivityId;
            data.SelectedTargetBacklogId = SelectedTargetBacklogId;
            data.CreateRequirementReferenceInBacklog = CreateRequirementReferenceInBacklog;
            // Gives the data a newly built collection of activity view data taken from the current
            // list.
            data.ActivityViews = _activityViews.GetViewDataCollection<RequirementSchedulingDialogActivityViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to three ids in this order, skipping any that are null.
            if (EntityId != null)
                yield return EntityId;

            if (SelectedTargetActivityId != null)
                yield return SelectedTargetActivityId;

            if (SelectedTargetBacklogId != null)
                yield return SelectedTargetBacklogId;
        }
    }
}
