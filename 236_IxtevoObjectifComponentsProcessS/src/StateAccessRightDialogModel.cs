/*
 * Backs a dialog that edits who has access rights on a state: project users, project groups, or
 * everyone. The granted permissions sit in a private collection that is exposed only through a
 * read-only wrapper. Additions therefore go through CreateItemInGrantedPermissions, and removals
 * through RemoveItemFromGrantedPermissions or RemoveSelectedRight. AddRightsForSelectedItems turns
 * picked users or groups into new permissions and skips those already granted, while SelectedView
 * tracks the permission being edited. View data flows both ways for the name and the permission
 * collection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(StateAccessRightDialogData))]
    public class StateAccessRightDialogModel : ValidatingViewModel
    {
        #region Private Fields

        private string _name;
        /// <summary>
        /// Backing store for GrantedPermissions. The constructor also registers it with
        /// ObserveChildren.
        /// </summary>
        readonly ViewModelCollection<StateAccessViewModel> _grantedPermissions = new ViewModelCollection<StateAccessViewModel>();
        private StateAccessViewModel _selectedView;

        #endregion

        #region Constructors

        public StateAccessRightDialogModel()
        {
            // The wrapper shows later additions and removals made on the private collection, but
            // cannot be changed itself.
            GrantedPermissions = new ReadOnlyObservableCollection<StateAccessViewModel>(_grantedPermissions);
            ObserveChildren(_grantedPermissions);
        }

        #endregion

        #region Properties

        public ReadOnlyObservableCollection<StateAccessViewModel> GrantedPermissions { get; private set; }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public StateAccessViewModel SelectedView
        {
            get
            {
                return _selectedView;
            }
            set
            {
                if (ReferenceEquals(_selectedView, value))
                    return;

                _selectedView = value;
                Validate();
                FirePropertyChanged("SelectedView");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Permission children added by the framework go straight into the collection. Every child,
        /// including those handed to the base class, then gets this dialog as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "GrantedPermissions")
            {
                _grantedPermissions.Add((StateAccessViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (StateAccessRightDialogData)viewData;
            Name = data.Name;
            _grantedPermissions.CopyFromViewDataCollection(this, data.GrantedPermissions);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (StateAccessRightDialogData)viewData;
            data.Name = Name;
            data.GrantedPermissions = _grantedPermissions.GetViewDataCollection<StateAccessViewData>();
        }

        /// <summary>
        /// With localInitialization true, the permission is built here, and InitNew receives this
        /// dialog's EntityId and the dialog as parent. Otherwise ViewModelService builds it. Either
        /// way the new item joins the collection before it is returned.
        /// </summary>
        public StateAccessViewModel CreateItemInGrantedPermissions(bool localInitialization)
        {
            StateAccessViewModel model;
            if (localInitialization)
            {
                model = new StateAccessViewModel();
                model.InitNew(EntityId, this);
            }
            else
            {
                model = ViewModelService.InitViewModel<StateAccessViewModel>(this, 0, null);
            }
            _grantedPermissions.Add(this, model);
            return model;
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_grantedPermissions.Cast<ViewModel>());
            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        public void RemoveItemFromGrantedPermissions(StateAccessViewModel item)
        {
            _grantedPermissions.Remove(item);
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateGrantedPermissions();
            ValidateSelectedView();
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateGrantedPermissions()
        {
            string error = null;
            SetValidationError("GrantedPermissions", error);
        }

        private void ValidateSelectedView()
        {
            string error = null;
            SetValidationError("SelectedView", error);
        }

        internal void AddRightsForSelectedItems(IList<ViewModel> selectedViewModels, bool isInProject)
        {
            // For each selected item, the user or group id is resolved, and the item is skipped
            // when a permission for that id already exists. Example: selecting two groups, one of
            // which already has a permission, adds one new permission and leaves SelectedView
            // alone, because only a single selection moves the selection. Selecting one new user
            // adds a permission and selects it. An empty list does nothing.
            bool isSingleSelection = (selectedViewModels.Count == 1);
            foreach (var item in selectedViewModels)
            {
                var selectedUserOrGroupEntityId = GetEntityId(item);
                var existingPermission = GetExistingPermission(selectedUserOrGroupEntityId, isInProject);
                if (existingPermission != null)
                    continue;

                var permission = InitNewPermission(item, selectedUserOrGroupEntityId);
                // The new permission's access kind is set to the default it reports itself.
                var accessKind = permission.GetDefaultAccess();
                var rightElementId = permission.GetRightElementId();
                permission.StateAccessKind = accessKind;

                if (isSingleSelection)
                    SelectedView = permission;
            }
        }

        /// <summary>
        /// A group member entry yields its group id when present, otherwise its user id. Any other
        /// view model yields its own EntityId. That id may be null, which GetRightCreationContext
        /// maps to All.
        /// </summary>
        private static EntityId GetEntityId(ViewModel selectedViewModel)
        {
            if (selectedViewModel is ProjectGroupMemberViewModel member)
                return member.MemberProjectGroupId ?? member.MemberProjectUserId;
            else
                return selectedViewModel.EntityId;
        }

        /// <summary>
        /// A null id matches the entry with neither a group nor a user set, i.e. the right for
        /// everyone. Any other id matches by group id or by user id.
        /// </summary>
        private StateAccessViewModel GetExistingPermission(EntityId selectedUserOrGroupEntityId, bool isInProject)
        {
            if (selectedUserOrGroupEntityId == null)
                return GrantedPermissions.FirstOrDefault(vm => vm.ProjectGroupId == null && vm.ProjectUserId == null);
            else
                return GrantedPermissions.FirstOrDefault(vm => vm.ProjectGroupId != null && vm.ProjectGroupId.Equals(selectedUserOrGroupEntityId) ||
                                                               vm.ProjectUserId != null && vm.ProjectUserId.Equals(selectedUserOrGroupEntityId));
        }

        enum RightCreationContext
        {
            All,
            ProjectGroup,
            ProjectUser,
            User
        }

        /// <summary>
        /// Maps the id's entity type name to a context. Null gives All, and any type other than
        /// project user or project group throws.
        /// </summary>
        private RightCreationContext GetRightCreationContext(EntityId entityId)
        {
            if (entityId == null)
                return RightCreationContext.All;

            if (entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
                return RightCreationContext.ProjectUser;

            if (entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
                return RightCreationContext.ProjectGroup;

            throw new Exception("Rights can be only defined for project users or project groups");
        }

        private StateAccessViewModel InitNewPermission(
            ViewModel selectedProjectOrUserModel,
            EntityId selectedUserOrGroupEntityId)
        {
            // Geschäftsregel: Wir können entweder "Alle", "Projektuser" oder "Projektgruppen"-Rechte anlegen.
            var creationContext = GetRightCreationContext(selectedUserOrGroupEntityId);

            // The permission is created only after the context check. An unsupported type
            // therefore throws before anything is added to the collection.
            var permission = CreateItemInGrantedPermissions(true);
            var permissionType = selectedProjectOrUserModel.GetType();
            // StereoTypeHierarchy and Name are read by reflection, so the selected view model must
            // expose public properties with exactly these names. GetProperty returns null for a
            // missing one, and the chained GetValue call then throws.
            permission.StereoTypeHierarchy = (string)permissionType.GetProperty("StereoTypeHierarchy").GetValue(selectedProjectOrUserModel, null);

            var name = (string)permissionType.GetProperty("Name").GetValue(selectedProjectOrUserModel, null);
            // For All, no id or name is set. That empty entry is what GetExistingPermission later
            // matches for a null id.
            switch (creationContext)
            {
                case RightCreationContext.ProjectGroup:
                    permission.ProjectGroupId = selectedUserOrGroupEntityId;
                    permission.ProjectGroupName = name;
                    break;
                case RightCreationContext.ProjectUser:
                    permission.ProjectUserId = selectedUserOrGroupEntityId;
                    permission.ProjectUserFullName = name;
                    break;
            }

            return permission;            
        }

        internal void RemoveSelectedRight()
        {
            // Without a selection nothing happens. Otherwise the selection is cleared first. Then
            // the first permission whose right element id equals the selected one's is removed,
            // and finally the selected permission itself.
            var selectedView = SelectedView;
            if (selectedView == null)
                return;

            SelectedView = null;

            var contextRightElementId = selectedView.GetRightElementId();
            var toRemove = _grantedPermissions.FirstOrDefault(i => i.GetRightElementId() == contextRightElementId);
            if (toRemove != null)
                _grantedPermissions.Remove(toRemove);
            _grantedPermissions.Remove(selectedView);
        }

        #endregion
    }
}
