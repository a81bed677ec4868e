/*
 * Drives a dialog that edits which users, project users, project groups or everyone hold access to
 * an element, together with the element's upload file size limit. CopyFromViewData loads the name,
 * the upload settings and the granted and inherited permission lists. SetUpDialog then merges both
 * lists into AssignedRights, builds the offered size restrictions and picks the grant command
 * depending on whether a project or an organization is active. AddRightsForSelectedItems and
 * RemoveSelectedRight edit the granted list and AssignedRights together, matching entries by right
 * element id, while SelectedView follows the entry being edited. CopyToViewData writes the
 * permission lists and the context upload settings back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ElementAccessRightDialogData))]
    public class ElementAccessRightDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Entries granted directly on this element, held here and exposed read-only through
        /// GrantedPermissions; only this list is passed to ObserveChildren in the constructor.
        /// </summary>
        private readonly ViewModelCollection<ElementHierarchyAccessViewModel> _grantedPermissions =
            new ViewModelCollection<ElementHierarchyAccessViewModel>();

        /// <summary>
        /// Entries inherited from above this element; InitRights flags each of them IsInherited.
        /// </summary>
        private readonly ViewModelCollection<ElementHierarchyAccessViewModel> _inheritedPermissions =
            new ViewModelCollection<ElementHierarchyAccessViewModel>();

        /// <summary>
        /// Combined list shown to the user, with at most one entry per right element id; when ids
        /// clash, a granted entry is kept over an inherited one.
        /// </summary>
        private readonly ObservableCollection<ElementHierarchyAccessViewModel> _assignedRights;
        /// <summary>
        /// Set true only when SetUpDialog finds an active project; nothing shown here resets it.
        /// </summary>
        private bool _isProjectContext;
        private string _name;
        /// <summary>
        /// Entry the user is editing; RemoveSelectedRight and AddRightsForSelectedItems move it
        /// onto replacement entries.
        /// </summary>
        private ElementHierarchyAccessViewModel _selectedView;
        private IViewModelCommand _grantRightsCommand;
        private UploadFileSizeLimit _contextUploadFileSizeLimit;
        private UploadFileSizeLimit _inheritedUploadFileSizeLimit;
        private double? _contextMaxFileSize;
        private double? _inheritedMaxFileSize;
        private bool _isUploadFileSizeEnabled;
        private bool _isInheritedRestrictionAllowed;
        private string _localizedInheritedUploadFileSizeLimit;
        /// <summary>
        /// Size-limit choices offered to the user, rebuilt by InitUploadFileSizeSettings.
        /// </summary>
        private List<UploadFileSizeLimit> _availableUploadFileSizeRestrictions = new List<UploadFileSizeLimit>();

        public ElementAccessRightDialogModel()
        {
            _assignedRights = new ObservableCollection<ElementHierarchyAccessViewModel>();
            GrantedPermissions = new ReadOnlyObservableCollection<ElementHierarchyAccessViewModel>(
                _grantedPermissions);
            InheritedPermissions = new ReadOnlyObservableCollection<ElementHierarchyAccessViewModel>(
                _inheritedPermissions);

            // The three Shows flags are computed and have no setters, so this handler raises their
            // notifications whenever either limit changes.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ContextUploadFileSizeLimit) ||
                    e.PropertyName == nameof(InheritedUploadFileSizeLimit))
                {
                    FirePropertyChanged(nameof(ShowsCurrentMaxSize));
                    FirePropertyChanged(nameof(ShowsInheritedMaxSize));
                    FirePropertyChanged(nameof(ShowsInheritedRestriction));
                }

                if (e.PropertyName == nameof(InheritedUploadFileSizeLimit))
                {
                    FirePropertyChanged(nameof(LocalizedInheritedUploadFileSizeLimit));
                }
            };

            // Only the granted list is observed here; the inherited list is not passed.
            ObserveChildren(_grantedPermissions);
        }

        public bool IsProjectContext => _isProjectContext;

        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public ElementHierarchyAccessViewModel SelectedView
        {
            get => _selectedView;
            set
            {
                // Comparison is by reference, so assigning the same entry again neither
                // revalidates nor notifies.
                if (_selectedView == value)
                {
                    return;
                }

                _selectedView = value;
                // Revalidates before raising the change, as every setter in this class that calls
                // Validate does.
                Validate();
                FirePropertyChanged(nameof(SelectedView));
            }
        }

        public IViewModelCommand GrantRightCommand => _grantRightsCommand;

        public ReadOnlyObservableCollection<ElementHierarchyAccessViewModel> GrantedPermissions { get; private set; }

        public ReadOnlyObservableCollection<ElementHierarchyAccessViewModel> InheritedPermissions { get; private set; }

        public ObservableCollection<ElementHierarchyAccessViewModel> AssignedRights => _assignedRights;

        /// <summary>
        /// Must run only after CopyFromViewData has copied every field, because InitRights reads
        /// both permission lists and InitUploadFileSizeSettings reads the upload flags and
        /// ContextMaxFileSize.
        /// </summary>
        private void SetUpDialog()
        {
            InitRights();
            InitUploadFileSizeSettings();

            // An active project takes precedence over an active organization; when neither is
            // active the command field keeps its previous value, which is null on a fresh dialog.
            if (WorkspaceService.GetActiveProject() != null)
            {
                _grantRightsCommand =
                    Commands["Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands.ElementAccessRightDialogGrantPermissionsCommand"];
                _isProjectContext = true;
            }
            else if (WorkspaceService.GetActiveOrganization() != null)
            {
                _grantRightsCommand =
                    Commands["Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands.ElementAccessRightDialogGrantOrgPermissionsCommand"];
            }
        }

        /// <summary>
        /// Rebuilds AssignedRights from scratch, granted entries first, so a granted entry wins
        /// over an inherited one with the same right element id. Example: granted A, B and
        /// inherited B, C give A, B (the granted one), C.
        /// </summary>
        private void InitRights()
        {
            _assignedRights.Clear();
            var usedEntryIds = new List<string>();

            foreach (var grantedRight in GrantedPermissions)
            {
                var rightElementId = grantedRight.GetRightElementId();
                if (usedEntryIds.Contains(rightElementId))
                {
                    continue;
                }

                _assignedRights.Add(grantedRight);
                usedEntryIds.Add(rightElementId);
            }

            foreach (var inheritedRight in InheritedPermissions)
            {
                // Set on every inherited entry, including the ones skipped below as duplicates.
                inheritedRight.IsInherited = true;
                var rightElementId = inheritedRight.GetRightElementId();
                if (usedEntryIds.Contains(rightElementId))
                {
                    continue;
                }

                _assignedRights.Add(inheritedRight);
                usedEntryIds.Add(rightElementId);
            }
        }

        /// <summary>
        /// With localInitialization the entry is built here against this dialog's EntityId;
        /// otherwise the view model service creates it. Either way it is appended to the granted
        /// list only, not to AssignedRights; AddRightsForSelectedItems adds it there itself.
        /// </summary>
        public ElementHierarchyAccessViewModel CreateItemInGrantedPermissions(bool localInitialization)
        {
            ElementHierarchyAccessViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ElementHierarchyAccessViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ElementHierarchyAccessViewModel>(this);
            }

            _grantedPermissions.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromGrantedPermissions(ElementHierarchyAccessViewModel item)
        {
            _grantedPermissions.Remove(item);
        }

        /// <summary>
        /// Returns the base children followed by every granted entry, then every inherited entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_grantedPermissions.Cast<ViewModel>());
            children.AddRange(_inheritedPermissions.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Routes a child to the list named by propertyName and hands any other name to the base;
        /// the parent link is set in all three cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(GrantedPermissions))
            {
                _grantedPermissions.Add((ElementHierarchyAccessViewModel)childViewModel);
            }
            else if (propertyName == nameof(InheritedPermissions))
            {
                _inheritedPermissions.Add((ElementHierarchyAccessViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if a view data of another type is passed.
            var data = (ElementAccessRightDialogData)viewData;

            Name = data.Name;
            // Each of these setters runs Validate and raises change events on a real change;
            // InheritedUploadFileSizeLimit also refreshes its localized text.
            ContextUploadFileSizeLimit = data.ContextUploadFileSizeLimit;
            InheritedUploadFileSizeLimit = data.InheritedUploadFileSizeLimit;
            ContextMaxFileSize = data.ContextMaxFileSize;
            InheritedMaxFileSize = data.InheritedMaxFileSize;
            IsUploadFileSizeEnabled = data.IsUploadFileSizeEnabled;
            IsInheritedRestrictionAllowed = data.IsInheritedRestrictionAllowed;
            _grantedPermissions.CopyFromViewDataCollection(this, data.GrantedPermissions);
            _inheritedPermissions.CopyFromViewDataCollection(this, data.InheritedPermissions);
            // Must stay last, since it reads every value copied above.
            SetUpDialog();
        }

        /// <summary>
        /// Writes back only the two permission lists and the context limit and size; the name, the
        /// inherited settings and the two upload flags are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ElementAccessRightDialogData)viewData;

            data.GrantedPermissions = _grantedPermissions.GetViewDataCollection<ElementHierarchyAccessViewData>();
            data.InheritedPermissions = _inheritedPermissions.GetViewDataCollection<ElementHierarchyAccessViewData>();
            data.ContextUploadFileSizeLimit = ContextUploadFileSizeLimit;
            data.ContextMaxFileSize = ContextMaxFileSize;
        }

        /// <summary>
        /// Yields this dialog's EntityId when it is set, otherwise nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateSelectedView()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedView), errorMessage);
        }

        /// <summary>
        /// Same as CreateItemInGrantedPermissions but appends to the inherited list; this method
        /// does not set IsInherited, InitRights does.
        /// </summary>
        public ElementHierarchyAccessViewModel CreateItemInInheritedPermissions(bool localInitialization)
        {
            ElementHierarchyAccessViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ElementHierarchyAccessViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ElementHierarchyAccessViewModel>(this);
            }

            _inheritedPermissions.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromInheritedPermissions(ElementHierarchyAccessViewModel item)
        {
            _inheritedPermissions.Remove(item);
        }

        /// <summary>
        /// Runs every per-property check in turn; each check shown here passes a null message to
        /// SetValidationError for its own property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateGrantedPermissions();
            ValidateSelectedView();
            ValidateInheritedPermissions();
            ValidateContextUploadFileSizeLimit();
            ValidateInheritedUploadFileSizeLimit();
            ValidateContextMaxFileSize();
            ValidateInheritedMaxFileSize();
            ValidateIsUploadFileSizeEnabled();
            ValidateIsInheritedRestrictionAllowed();
            ValidateLocalizedInheritedUploadFileSizeLimit();
        }

        private void ValidateName()
        {
            string errorMessage = null;

            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateGrantedPermissions()
        {
            string errorMessage = null;

            SetValidationError(nameof(GrantedPermissions), errorMessage);
        }

        private void ValidateInheritedPermissions()
        {
            string errorMessage = null;

            SetValidationError(nameof(InheritedPermissions), errorMessage);
        }

        /// <summary>
        /// Removes the selected entry from AssignedRights and from the granted list. If an
        /// inherited entry has the same right element id, it takes the removed entry's place in
        /// AssignedRights and becomes selected. Example: with granted B selected and an inherited B
        /// present, the inherited B is shown and selected afterwards.
        /// </summary>
        internal void RemoveSelectedRight()
        {
            var currentView = SelectedView;
            if (currentView == null)
            {
                return;
            }

            // Cleared before the lists change so the removed entry does not stay selected.
            SelectedView = null;

            var contextRightElementId = currentView.GetRightElementId();
            var existingEntryInAssignedRights =
                _assignedRights.FirstOrDefault(i => i.GetRightElementId() == contextRightElementId);

            if (existingEntryInAssignedRights != null)
            {
                _assignedRights.Remove(existingEntryInAssignedRights);
            }

            _grantedPermissions.Remove(currentView);

            var matchingInheritedPermission =
                _inheritedPermissions.FirstOrDefault(i => i.GetRightElementId() == contextRightElementId);
            if (matchingInheritedPermission == null)
            {
                return;
            }

            // Checked again so that AssignedRights never gets a second entry with this id.
            var entryAlreadyAssigned =
                _assignedRights.FirstOrDefault(i => i.GetRightElementId() == contextRightElementId);
            if (entryAlreadyAssigned == null)
            {
                _assignedRights.Add(matchingInheritedPermission);
                SelectedView = matchingInheritedPermission;
            }
        }

        /// <summary>
        /// For each picked view model that is not yet granted, creates a granted entry and puts it
        /// in AssignedRights, replacing any entry with the same right element id. The replaced
        /// entry's access kind is carried over; otherwise GetDefaultAccess supplies it. Example:
        /// inherited X with kind K is selected and its group is picked again; the new granted entry
        /// gets K, X leaves AssignedRights and the new entry is selected.
        /// </summary>
        internal void AddRightsForSelectedItems(IList<ViewModel> selectedViewModels, bool isInProject)
        {
            // With exactly one pick the new entry is always selected; with several, the selection
            // only follows a replaced entry that was selected when the call started.
            var singleSelected = selectedViewModels.Count == 1;
            // Captured once before the loop, so selection changes made inside the loop do not
            // affect the comparison.
            var wasChosenEntryOriginallySelected = SelectedView;

            foreach (var selectedViewModel in selectedViewModels)
            {
                var selectedViewModelEntityId = GetEntityId(selectedViewModel);
                var existingPermission = GetExistingPermission(selectedViewModelEntityId, isInProject);
                // Picks that are already granted are skipped entirely; their access kind and the
                // selection stay as they are.
                if (existingPermission != null)
                {
                    continue;
                }

                // This call already appends the new entry to the granted list.
                var newPermissionViewModel =
                    InitNewPermission(selectedViewModel, selectedViewModelEntityId);
                var accessKind = newPermissionViewModel.GetDefaultAccess();
                var contextRightElementId = newPermissionViewModel.GetRightElementId();
                var existingEntryInAssignedRights =
                    _assignedRights.FirstOrDefault(i => i.GetRightElementId() == contextRightElementId);

                var updateWasSelectedWithNewEntry = false;
                if (existingEntryInAssignedRights != null)
                {
                    if (existingEntryInAssignedRights == wasChosenEntryOriginallySelected)
                    {
                        updateWasSelectedWithNewEntry = true;
                        // Cleared before the old entry leaves AssignedRights, then set to the
                        // replacement below.
                        SelectedView = null;
                    }

                    accessKind = existingEntryInAssignedRights.ElementHierarchyAccessKind;
                    _assignedRights.Remove(existingEntryInAssignedRights);
                }

                newPermissionViewModel.ElementHierarchyAccessKind = accessKind;
                _assignedRights.Add(newPermissionViewModel);

                if (updateWasSelectedWithNewEntry || singleSelected)
                {
                    SelectedView = newPermissionViewModel;
                }
            }
        }

        /// <summary>
        /// Searches only the granted list. A null id matches the entry with no project group,
        /// project user or user id, which is the entry for everyone. In a project, a match on
        /// either the project group id or the project user id counts; outside a project, only
        /// UserId is compared.
        /// </summary>
        private ElementHierarchyAccessViewModel GetExistingPermission(EntityId selectedUserOrGroupEntityId,
            bool isInProject)
        {
            if (selectedUserOrGroupEntityId == null)
            {
                return GrantedPermissions.FirstOrDefault(vm => vm.ProjectGroupId == null && vm.ProjectUserId == null &&
                                                               vm.UserId == null);
            }

            if (isInProject)
            {
                return GrantedPermissions.FirstOrDefault(vm =>
                    (vm.ProjectGroupId != null && vm.ProjectGroupId.Equals(selectedUserOrGroupEntityId)) ||
                    (vm.ProjectUserId != null && vm.ProjectUserId.Equals(selectedUserOrGroupEntityId)));
            }

            return GrantedPermissions.FirstOrDefault(vm =>
                vm.UserId != null && vm.UserId.Equals(selectedUserOrGroupEntityId));
        }

        private ElementHierarchyAccessViewModel InitNewPermission(ViewModel selectedProjectOrUserModel,
            EntityId selectedUserOrGroupEntityId)
        {
            var rightCreationContext = GetRightCreationContext(selectedUserOrGroupEntityId);
            var newPermission = CreateItemInGrantedPermissions(true);

            // StereoTypeHierarchy and Name are read by reflection, so the picked view model must
            // expose public properties with those names that return strings; otherwise these lines
            // throw.
            var selectedType = selectedProjectOrUserModel.GetType();
            newPermission.StereoTypeHierarchy =
                (string)selectedType.GetProperty("StereoTypeHierarchy").GetValue(selectedProjectOrUserModel, null);
            var name = (string)selectedType.GetProperty("Name").GetValue(selectedProjectOrUserModel, null);

            switch (rightCreationContext)
            {
                case RightCreationContext.ProjectGroup:
                    // The id stored is the one resolved by GetEntityId, which for a group member
                    // is the member's group or user id.
                    newPermission.ProjectGroupId = selectedUserOrGroupEntityId;
                    newPermission.ProjectGroupName = name;
                    break;
                case RightCreationContext.ProjectUser:
                    newPermission.ProjectUserId = selectedUserOrGroupEntityId;
                    newPermission.ProjectUserFullName = name;
                    break;
                case RightCreationContext.User:
                    // Stores the picked model's own EntityId rather than the resolved id passed
                    // in.
                    newPermission.UserId = selectedProjectOrUserModel.EntityId;
                    newPermission.UserFullName = name;
                    break;
                // Reached only for a null id; the entry keeps all its principal ids unset.
                case RightCreationContext.All:
                    // nothing else to do here.
                    break;
            }

            return newPermission;
        }

        /// <summary>
        /// For a project group member, the group id is preferred and the user id is the fallback.
        /// The result is null when both are null, which GetExistingPermission and
        /// GetRightCreationContext treat as the entry for everyone.
        /// </summary>
        private static EntityId GetEntityId(ViewModel selectedViewModel)
        {
            if (selectedViewModel is ProjectGroupMemberViewModel projectGroupMemberViewModel)
            {
                return projectGroupMemberViewModel.MemberProjectGroupId ?? projectGroupMemberViewModel.MemberProjectUserId;
            }

            return selectedViewModel.EntityId;
        }

        /// <summary>
        /// Classifies by entity type id: null means everyone, the two project types must match
        /// their strings exactly, and any other type falls back to User.
        /// </summary>
        private RightCreationContext GetRightCreationContext(EntityId entityId)
        {
            if (entityId == null)
            {
                return RightCreationContext.All;
            }
            
            if (entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
            {
                return RightCreationContext.ProjectUser;
            }
            
            if (entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
            {
                return RightCreationContext.ProjectGroup;
            }

            return RightCreationContext.User;
        }


        public UploadFileSizeLimit ContextUploadFileSizeLimit
        {
            get => _contextUploadFileSizeLimit;
            set
            {
                // Only a real change revalidates and notifies; the constructor's handler then
                // refreshes the Shows flags.
                if (_contextUploadFileSizeLimit != value)
                {
                    _contextUploadFileSizeLimit = value;

                    Validate();
                    FirePropertyChanged(nameof(ContextUploadFileSizeLimit));
                }
            }
        }

        private void ValidateContextUploadFileSizeLimit()
        {
            string errorMessage = null;

            SetValidationError(nameof(ContextUploadFileSizeLimit), errorMessage);
        }

        public UploadFileSizeLimit InheritedUploadFileSizeLimit
        {
            get => _inheritedUploadFileSizeLimit;
            set
            {
                if (_inheritedUploadFileSizeLimit != value)
                {
                    _inheritedUploadFileSizeLimit = value;

                    // Refreshed before the change event, so listeners that read the localized text
                    // already see the new value.
                    UpdateLocalizedInheritedUploadFileSizeLimit();

                    Validate();
                    FirePropertyChanged(nameof(InheritedUploadFileSizeLimit));
                }
            }
        }

        private void ValidateInheritedUploadFileSizeLimit()
        {
            string errorMessage = null;

            SetValidationError(nameof(InheritedUploadFileSizeLimit), errorMessage);
        }

        public double? ContextMaxFileSize
        {
            get => _contextMaxFileSize;
            set
            {
                // Uses object.Equals on the nullable values: two nulls are equal and a null never
                // equals a number, so a change from null to 0 still counts.
                if (Equals(_contextMaxFileSize, value))
                {
                    return;
                }

                _contextMaxFileSize = value;

                Validate();
                FirePropertyChanged(nameof(ContextMaxFileSize));
            }
        }

        private void ValidateContextMaxFileSize()
        {
            string errorMessage = null;

            SetValidationError(nameof(ContextMaxFileSize), errorMessage);
        }

        public double? InheritedMaxFileSize
        {
            get => _inheritedMaxFileSize;
            set
            {
                if (Equals(_inheritedMaxFileSize, value))
                {
                    return;
                }

                _inheritedMaxFileSize = value;

                Validate();
                FirePropertyChanged(nameof(InheritedMaxFileSize));
            }
        }

        private void ValidateInheritedMaxFileSize()
        {
            string errorMessage = null;

            SetValidationError(nameof(InheritedMaxFileSize), errorMessage);
        }

        public bool IsUploadFileSizeEnabled
        {
            get => _isUploadFileSizeEnabled;
            set
            {
                if (_isUploadFileSizeEnabled != value)
                {
                    _isUploadFileSizeEnabled = value;

                    Validate();
                    FirePropertyChanged(nameof(IsUploadFileSizeEnabled));
                }
            }
        }

        public bool IsInheritedRestrictionAllowed
        {
            get => _isInheritedRestrictionAllowed;
            set
            {
                if (_isInheritedRestrictionAllowed != value)
                {
                    _isInheritedRestrictionAllowed = value;

                    Validate();
                    FirePropertyChanged(nameof(IsInheritedRestrictionAllowed));
                }
            }
        }

        private void ValidateIsUploadFileSizeEnabled()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsUploadFileSizeEnabled), errorMessage);
        }

        private void ValidateIsInheritedRestrictionAllowed()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsInheritedRestrictionAllowed), errorMessage);
        }

        /// <summary>
        /// Returns a new array on each read, so callers cannot change the backing list through it.
        /// </summary>
        public Array AvailableUploadFileSizeRestrictions => _availableUploadFileSizeRestrictions.ToArray();

        /// <summary>
        /// Rebuilds the restriction choices. With uploads disabled the list stays empty and the
        /// method returns early. Otherwise Inherited comes first when it is allowed, followed by
        /// Disabled and Limited: allowed gives [Inherited, Disabled, Limited], not allowed gives
        /// [Disabled, Limited].
        /// </summary>
        private void InitUploadFileSizeSettings()
        {
            // Runs before the early return, so the localized text is refreshed even when uploads
            // are disabled.
            UpdateLocalizedInheritedUploadFileSizeLimit();

            _availableUploadFileSizeRestrictions = new List<UploadFileSizeLimit>();

            if (!IsUploadFileSizeEnabled)
            {
                return;
            }

            if (IsInheritedRestrictionAllowed)
            {
                _availableUploadFileSizeRestrictions.Add(UploadFileSizeLimit.Inherited);
            }

            _availableUploadFileSizeRestrictions.Add(UploadFileSizeLimit.Disabled);
            _availableUploadFileSizeRestrictions.Add(UploadFileSizeLimit.Limited);

            FirePropertyChanged(nameof(AvailableUploadFileSizeRestrictions));

            // A missing context size defaults to 1, but only when uploads are enabled; the setter
            // revalidates and notifies.
            if (ContextMaxFileSize == null)
            {
                ContextMaxFileSize = 1;
            }
        }

        /// <summary>
        /// Limited shows the context size. Inherited with an inherited Limited shows the inherited
        /// size, and Inherited with an inherited Disabled shows the inherited restriction. Any
        /// other combination shows none of the three.
        /// </summary>
        public bool ShowsCurrentMaxSize =>
            ContextUploadFileSizeLimit == UploadFileSizeLimit.Limited;

        public bool ShowsInheritedMaxSize => ContextUploadFileSizeLimit == UploadFileSizeLimit.Inherited &&
                                             InheritedUploadFileSizeLimit ==
                                             UploadFileSizeLimit.Limited;

        public bool ShowsInheritedRestriction => ContextUploadFileSizeLimit == UploadFileSizeLimit.Inherited &&
                                                 InheritedUploadFileSizeLimit == UploadFileSizeLimit.Disabled;

        public string LocalizedInheritedUploadFileSizeLimit
        {
            get => _localizedInheritedUploadFileSizeLimit;
            set
            {
                if (_localizedInheritedUploadFileSizeLimit == value)
                {
                    return;
                }

                _localizedInheritedUploadFileSizeLimit = value;
                FirePropertyChanged(nameof(LocalizedInheritedUploadFileSizeLimit));
            }
        }

        /// <summary>
        /// Goes through the property setter, so a text equal to the current one raises no event.
        /// </summary>
        private void UpdateLocalizedInheritedUploadFileSizeLimit()
        {
            LocalizedInheritedUploadFileSizeLimit =
                LocalizationManager.Instance.LocalizeEnumValue(InheritedUploadFileSizeLimit);
        }

        private void ValidateLocalizedInheritedUploadFileSizeLimit()
        {
            string errorMessage = null;

            SetValidationError(nameof(LocalizedInheritedUploadFileSizeLimit), errorMessage);
        }

        /// <summary>
        /// Kind of principal a new grant targets, chosen by GetRightCreationContext.
        /// </summary>
        private enum RightCreationContext
        {
            All,
            ProjectGroup,
            ProjectUser,
            User
        }
    }
}
