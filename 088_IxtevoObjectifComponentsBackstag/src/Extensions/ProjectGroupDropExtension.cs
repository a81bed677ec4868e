/*
 * Handles Move and Copy drops onto a project group entry when the dragged items include project
 * users, project groups, or user and group members that sit under a group entry.
 * CreateDialogForDropOn asks the user service for an availabilities dialog model, and
 * ProcessDialogResultOfDropOn sends that model back through a service operation chosen the same
 * way. Afterwards, every item this class recognises is removed from the shared remaining-drag
 * list. Dragged users take precedence over groups and members in both steps. The confirmation
 * caption and question pick localized keys from the mix and count of dragged users and groups.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    using CoreComponent.CoreViewModels.DragAndDrop;
    using CoreComponent.CoreViewServices;
    using RiaFramework.RiaViewModel;

    
    /// <summary>
    /// Drop extension whose drop target is a ProjectGroupEntryViewModel; every service call it
    /// makes goes to the one service id below with one of the operation ids declared here or
    /// inline.
    /// </summary>
    public class ProjectGroupDropExtension : ViewModelDropWithDialogExtension<ProjectGroupEntryViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";
        private const string AddUsersToGroupOperationId = "AddProjectUsersToGroup";
        private const string DropMembersOnGroupForMoveOperationId = "DropMembersOnGroupForMove";
        private const string DropMembersOnGroupForCopyOperationId = "DropMembersOnGroupForCopy";
        
        /// <summary>
        /// Accepts only Move and Copy, and only when at least one of the four recognised categories
        /// is present. Any other drop type is refused before the list is inspected.
        /// </summary>
        public override bool CanHandleDrop(ProjectGroupEntryViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dropType != DragDropType.Move && dropType != DragDropType.Copy)
            {
                return false;
            }

            // Member entries count only under a group entry, so dragging only member users whose
            // parent is something else returns false.
            return GetUserViewModels(remainingDragViewModels).Any() ||
                   GetGroupViewModels(remainingDragViewModels).Any() ||
                   GetMemberUserViewModels(remainingDragViewModels).Any() ||
                   GetMemberGroupViewModels(remainingDragViewModels).Any();
        }
        
        /// <summary>
        /// When any ProjectUserEntryViewModel is dragged, the dialog is built from the users alone
        /// and any groups or members in the same drag are left out of it.
        /// </summary>
        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropType dragDropType, long initialDragViewModelsCount)
        {
            if (GetUserViewModels(remainingDragViewModels).Any())
            {
                return QueryAvailabilitiesDialog(targetViewModel, GetUserViewModels(remainingDragViewModels));
            }

            // Reached only when no users are dragged; CanHandleDrop has already limited the drop
            // type to Move or Copy.
            return SetupAvailabilitiesDialogForGroupMembers(targetViewModel, remainingDragViewModels, dragDropType);
        }

        /// <summary>
        /// Builds the move or copy dialog from dragged groups, member users and member groups, in
        /// that order. It then stamps each returned availability entry with the group entry the
        /// matching dragged item currently sits under.
        /// </summary>
        private ProjectGroupMemberAvailabilitiesDialogModel SetupAvailabilitiesDialogForGroupMembers(
            ViewModel targetViewModel, 
            List<ViewModel> remainingDragViewModels, 
            DragDropType dragDropType)
        {
            var groups = GetGroupViewModels(remainingDragViewModels).ToList();
            var members = GetMemberUserViewModels(remainingDragViewModels).ToList();
            var groupMembers = GetMemberGroupViewModels(remainingDragViewModels).ToList();
            // The Concat<ViewModel> call widens the typed sequences so the three lists can be
            // joined into one ViewModel list.
            var allGroupAndMemberViewModels = groups.Concat<ViewModel>(members).Concat(groupMembers).ToList();

            ProjectGroupMemberAvailabilitiesDialogModel availabilitiesDialog;

            if (dragDropType == DragDropType.Move)
            {
                availabilitiesDialog = QueryAvailabilitiesDialogForMove(targetViewModel, allGroupAndMemberViewModels);
            }
            else
            {
                availabilitiesDialog = QueryAvailabilitiesDialogForCopy(targetViewModel, allGroupAndMemberViewModels);
            }

            // Flattens every member availability in every project group of the dialog, so each
            // entry is matched whatever group the service put it in.
            var allGroupMemberAvailabilityViewModels = availabilitiesDialog.ProjectGroups
                .SelectMany(group => group.ProjectGroupMembers);

            foreach (var groupMember in allGroupMemberAvailabilityViewModels)
            {
                ViewModel draggedViewModel = null;
                
                if (groupMember.MemberProjectUser != null)
                {
                    // Matching uses the entity id while ignoring version. If the same entity was
                    // dragged twice, only the first match's parent is used.
                    draggedViewModel =
                        remainingDragViewModels.FirstOrDefault(d =>
                            d.EntityId.EqualsIgnoreVersion(groupMember.MemberProjectUser.EntityId));
                }
                else if (groupMember.MemberProjectGroup != null)
                {
                    draggedViewModel = remainingDragViewModels.FirstOrDefault(d =>
                        d.EntityId.EqualsIgnoreVersion(groupMember.MemberProjectGroup.EntityId));
                }

                // With no match, or a parent that is not a group entry, the owner is left as the
                // service returned it.
                if (draggedViewModel?.ParentViewModel is ProjectGroupEntryViewModel)
                {
                    groupMember.OwnerProjectGroup = new ProjectGroupMemberAvailabilityOwnerViewModel();
                    groupMember.OwnerProjectGroup.Init(draggedViewModel.ParentViewModel.EntityId, draggedViewModel.ParentViewModel.OwnerEntityId);
                }
            }

            return availabilitiesDialog;
        }

        /// <summary>
        /// Uses the same precedence as CreateDialogForDropOn, so the dialog model is handled by the
        /// branch that built it. The casts throw InvalidCastException if another dialog or target
        /// type is passed.
        /// </summary>
        public override void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            if (GetUserViewModels(remainingDragViewModels).Any())
            {
                HandleUserViewModels((ProjectGroupMemberAvailabilitiesDialogModel) dialogModel,
                    (ProjectGroupEntryViewModel) targetViewModel, ref remainingDragViewModels);
            }
            else if (dropType == DragDropType.Move)
            {
                MoveMemberViewModels((ProjectGroupMemberAvailabilitiesDialogModel)dialogModel,
                    (ProjectGroupEntryViewModel)targetViewModel, ref remainingDragViewModels);
            }
            else if (dropType == DragDropType.Copy)
            {
                CopyMemberViewModels((ProjectGroupMemberAvailabilitiesDialogModel)dialogModel,
                    (ProjectGroupEntryViewModel)targetViewModel, ref remainingDragViewModels);
            }
            
            // Runs after whichever branch was taken. In the users branch this also drops groups
            // and members that were dragged alongside the users.
            RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
        }

        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            // The users, groups and group members this extension handles leave the list, so no
            // other extension processes them again.
            var handledViewModels = GetUserViewModels(remainingDragViewModels)
                .Concat<ViewModel>(GetGroupViewModels(remainingDragViewModels))
                .Concat(GetMemberUserViewModels(remainingDragViewModels))
                .Concat(GetMemberGroupViewModels(remainingDragViewModels))
                .ToList();
            // Contains relies on ViewModel equality, so any list item equal to a handled one is
            // removed, duplicates included.
            remainingDragViewModels.RemoveAll(handledViewModels.Contains);
        }

        /// <summary>
        /// Sends the dialog model as both operation arguments and the target group as the only
        /// related view model; the remaining list itself is not changed here.
        /// </summary>
        private void HandleUserViewModels(ProjectGroupMemberAvailabilitiesDialogModel availabilitiesDialog,
            ProjectGroupEntryViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            ViewModelService.ExecuteOperation(ModelServiceId, AddUsersToGroupOperationId,
                availabilitiesDialog, availabilitiesDialog, new List<ViewModel>{targetViewModel},
                false, null);
        }
        
        /// <summary>
        /// Sends the move dialog along with the containers on both sides: the target, the target's
        /// parent, and the parent of each dragged item.
        /// </summary>
        private void MoveMemberViewModels(ProjectGroupMemberAvailabilitiesDialogModel availabilitiesDialog,
            ProjectGroupEntryViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            var groups = GetGroupViewModels(remainingDragViewModels).ToList();
            var members = GetMemberUserViewModels(remainingDragViewModels).ToList();
            var groupMembers = GetMemberGroupViewModels(remainingDragViewModels).ToList();
            var allGroupAndMembersViewModels = groups.Concat<ViewModel>(members).Concat(groupMembers).ToList();
            
            // Nothing to move, for example when the members' parents are not group entries; no
            // service call is made.
            if (!allGroupAndMembersViewModels.Any())
            {
                return;
            }

            // Parents are not de-duplicated. Dragging members m1 and m2 from group G2 onto group G
            // under root gives [G, root, G2, G2]. The sequence is lazy and is enumerated by the
            // service.
            var parenViewModels = new List<ViewModel> { targetViewModel, targetViewModel.ParentViewModel }
                .Concat(allGroupAndMembersViewModels.Select(vm => vm.ParentViewModel));

            ViewModelService.ExecuteOperation(ModelServiceId, DropMembersOnGroupForMoveOperationId,
                availabilitiesDialog, availabilitiesDialog, parenViewModels, false,null);
        }
        
        /// <summary>
        /// Same steps as MoveMemberViewModels; only the operation id differs.
        /// </summary>
        private void CopyMemberViewModels(ProjectGroupMemberAvailabilitiesDialogModel availabilitiesDialog,
            ProjectGroupEntryViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            var groups = GetGroupViewModels(remainingDragViewModels).ToList();
            var members = GetMemberUserViewModels(remainingDragViewModels).ToList();
            var groupMembers = GetMemberGroupViewModels(remainingDragViewModels).ToList();
            var allGroupAndMembersViewModels = groups.Concat<ViewModel>(members).Concat(groupMembers).ToList();
            
            if (!allGroupAndMembersViewModels.Any())
            {
                return;
            }

            var parenViewModels = new List<ViewModel> { targetViewModel, targetViewModel.ParentViewModel }
                .Concat(allGroupAndMembersViewModels.Select(vm => vm.ParentViewModel));

            ViewModelService.ExecuteOperation(ModelServiceId, DropMembersOnGroupForCopyOperationId,
                availabilitiesDialog, availabilitiesDialog, parenViewModels, false,null);
        }

        /// <summary>
        /// Users are passed to the service unconverted. The `as` cast yields null if the service
        /// returns any other type.
        /// </summary>
        private ProjectGroupMemberAvailabilitiesDialogModel QueryAvailabilitiesDialog(ViewModel targetGroup, IEnumerable<ViewModel> userViewModels)
        {
            return ViewModelService.ExecuteOperation(ModelServiceId, "QueryProjectGroupMemberAvailabilitiesDialog",
                    targetGroup, userViewModels, Enumerable.Empty<ViewModel>(), false, null)
                as ProjectGroupMemberAvailabilitiesDialogModel;
        }
        
        /// <summary>
        /// Member entries are converted into availability view models before the move query; groups
        /// pass through as they are.
        /// </summary>
        private ProjectGroupMemberAvailabilitiesDialogModel QueryAvailabilitiesDialogForMove(ViewModel targetGroup, IEnumerable<ViewModel> groupAndMemberViewModels)
        {
            var convertedViewModels = ConvertInputViewModels(groupAndMemberViewModels);
            return ViewModelService.ExecuteOperation(ModelServiceId, "QueryProjectGroupMemberAvailabilitiesDialogForMove",
                    targetGroup, convertedViewModels, Enumerable.Empty<ViewModel>(), false, null)
                as ProjectGroupMemberAvailabilitiesDialogModel;
        }
        
        private ProjectGroupMemberAvailabilitiesDialogModel QueryAvailabilitiesDialogForCopy(ViewModel targetGroup, IEnumerable<ViewModel> groupAndMemberViewModels)
        {
            var convertedViewModels = ConvertInputViewModels(groupAndMemberViewModels);
            return ViewModelService.ExecuteOperation(ModelServiceId, "QueryProjectGroupMemberAvailabilitiesDialogForCopy",
                    targetGroup, convertedViewModels, Enumerable.Empty<ViewModel>(), false, null)
                as ProjectGroupMemberAvailabilitiesDialogModel;
        }

        /// <summary>
        /// Keeps input order. ProjectGroupEntry and other models are copied through unchanged. Each
        /// member user or member group is replaced by a new availability entry created under the
        /// member's parent group, with that group as its owner and the dragged entity as its member
        /// user or member group.
        /// </summary>
        private IEnumerable<ViewModel> ConvertInputViewModels(IEnumerable<ViewModel> groupAndMemberViewModels)
        {
            var list = new List<ViewModel>();
            foreach (var vm in groupAndMemberViewModels)
            {
                if (vm is ProjectGroupMemberUserViewModel || vm is ProjectGroupMemberGroupViewModel)
                {
                    var groupMemberAvailabilityViewModel = new ProjectGroupMemberAvailabilityViewModel();
                    groupMemberAvailabilityViewModel.InitNew(vm.ParentViewModel.EntityId, vm.ParentViewModel);
                    groupMemberAvailabilityViewModel.OwnerProjectGroup = new ProjectGroupMemberAvailabilityOwnerViewModel();
                    // The owner is built from the new entry's ParentViewModel as it stands after
                    // InitNew, which was given the member's parent view model.
                    groupMemberAvailabilityViewModel.OwnerProjectGroup.Init(groupMemberAvailabilityViewModel.ParentViewModel.EntityId, 
                        groupMemberAvailabilityViewModel.ParentViewModel.OwnerEntityId);
                    
                    // The two member types are mutually exclusive here, so each entry gets exactly
                    // one of MemberProjectUser or MemberProjectGroup.
                    if (vm is ProjectGroupMemberUserViewModel)
                    {
                        groupMemberAvailabilityViewModel.MemberProjectUser = new ProjectGroupMemberAvailabilityUserViewModel();
                        groupMemberAvailabilityViewModel.MemberProjectUser.Init(vm.EntityId, vm.OwnerEntityId);
                    }
                    else
                    {
                        groupMemberAvailabilityViewModel.MemberProjectGroup = new ProjectGroupMemberAvailabilityGroupViewModel();
                        groupMemberAvailabilityViewModel.MemberProjectGroup.Init(vm.EntityId, vm.OwnerEntityId);
                    }
                    
                    list.Add(groupMemberAvailabilityViewModel);
                }
                else
                {
                    list.Add(vm);
                }
            }

            return list;
        }

        /// <summary>
        /// These filters are lazy, so each call re-reads the list as it stands at that moment. The
        /// member filters also require a ProjectGroupEntryViewModel parent.
        /// </summary>
        private IEnumerable<ProjectUserEntryViewModel> GetUserViewModels(
            IEnumerable<ViewModel> remainingDragViewModels) =>
            remainingDragViewModels.OfType<ProjectUserEntryViewModel>();
        
        private IEnumerable<ProjectGroupEntryViewModel> GetGroupViewModels(
            IEnumerable<ViewModel> remainingDragViewModels) =>
            remainingDragViewModels.OfType<ProjectGroupEntryViewModel>();
        
        /// <summary>
        /// A member user under any other kind of parent is not counted, so CanHandleDrop ignores it
        /// and it stays in the remaining list.
        /// </summary>
        private IEnumerable<ProjectGroupMemberUserViewModel> GetMemberUserViewModels(IEnumerable<ViewModel> remainingDragViewModels) =>
            remainingDragViewModels.OfType<ProjectGroupMemberUserViewModel>().Where(model =>
                model.ParentViewModel is ProjectGroupEntryViewModel);
        
        private IEnumerable<ProjectGroupMemberGroupViewModel> GetMemberGroupViewModels(IEnumerable<ViewModel> remainingDragViewModels) =>
            remainingDragViewModels.OfType<ProjectGroupMemberGroupViewModel>().Where(model =>
                model.ParentViewModel is ProjectGroupEntryViewModel);
        
        /// <summary>
        /// Users combine top-level users and member users, and groups combine groups and member
        /// groups. One user entry plus one member user makes two users, which selects the plural
        /// key.
        /// </summary>
        public override string GetConfirmCaption(ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var projectUsers = GetUserViewModels(remainingDragViewModels)
                .Concat<ViewModel>(GetMemberUserViewModels(remainingDragViewModels)).ToList();
            var projectGroups = GetGroupViewModels(remainingDragViewModels)
                .Concat<ViewModel>(GetMemberGroupViewModels(remainingDragViewModels)).ToList();

            // A drag that mixes users and groups uses the one generic members caption, whatever
            // the counts.
            if (projectUsers.Any() && projectGroups.Any())
            {
                return LocalizationService.Localize("ProjectGroupMembers_To_ProjectGroup_ConfirmCaption");
            }

            if (projectUsers.Any())
            {
                return GetConfirmMessage(projectUsers, "ProjectUser_To_ProjectGroup_ConfirmCaption", "ProjectUsers_To_ProjectGroup_ConfirmCaption");
            }

            if (projectGroups.Any())
            {
                return GetConfirmMessage(projectGroups, "ProjectGroup_To_ProjectGroup_ConfirmCaption", "ProjectGroups_To_ProjectGroup_ConfirmCaption");
            }

            // Falls back to the base caption only when nothing recognised is in the list.
            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Mirrors GetConfirmCaption with the question keys, so caption and question always
        /// describe the same selection.
        /// </summary>
        public override string GetConfirmQuestion(ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var projectUsers = GetUserViewModels(remainingDragViewModels)
                .Concat<ViewModel>(GetMemberUserViewModels(remainingDragViewModels)).ToList();
            var projectGroups = GetGroupViewModels(remainingDragViewModels)
                .Concat<ViewModel>(GetMemberGroupViewModels(remainingDragViewModels)).ToList();

            if (projectUsers.Any() && projectGroups.Any())
            {
                return LocalizationService.Localize("ProjectGroupMembers_To_ProjectGroup_ConfirmQuestion");
            }

            if (projectUsers.Any())
            {
                return GetConfirmMessage(projectUsers, "ProjectUser_To_ProjectGroup_ConfirmQuestion", "ProjectUsers_To_ProjectGroup_ConfirmQuestion");
            }

            if (projectGroups.Any())
            {
                return GetConfirmMessage(projectGroups, "ProjectGroup_To_ProjectGroup_ConfirmQuestion", "ProjectGroups_To_ProjectGroup_ConfirmQuestion");
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// More than one item selects the plural key, and anything else selects the singular key;
        /// the callers only pass non-empty lists.
        /// </summary>
        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            return draggedViewModels.Count() > 1
                ? LocalizationService.Localize(multipleDragViewModelsMessage)
                : LocalizationService.Localize(singleDragViewModelMessage);
        }
    }
}
