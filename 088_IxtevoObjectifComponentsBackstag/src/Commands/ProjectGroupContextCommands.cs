/*
 * Provides commands for editing project groups from the backstage user administration: opening the
 * project-group dialog, adding and removing a project user's group memberships, saving a
 * project-group dialog and adding member groups to a group. Most are gated on administrative mode,
 * read from the context view model or from a ProjectUsersViewModel ancestor. Selections come back
 * from an AssignableGroupsDialogModel filled through UserService operations, and each selected
 * group becomes a new member view model carrying its relative availability. Saving inserts a new
 * group or updates an existing one, warns when the LDAP path is not found, closes the dialog and,
 * for persisted groups, refreshes the top-most view models and the active project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using DirectoryEntry = System.DirectoryServices.DirectoryEntry;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1600), DefaultCommand, CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupEntryViewEditProjectGroupCommand : UpdateViewWithDialogCmd<ProjectGroupEntryViewModel, ProjectGroupDialogModel>
    {
        protected override bool GetExecuteAsync(ProjectGroupEntryViewModel contextViewModel, ProjectGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void UpdateDialogModel(ProjectGroupEntryViewModel contextViewModel, ProjectGroupDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model instance is removed from the view model factory at this point. The
            // save command does the same before it writes.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        public override bool CanExecute(ProjectGroupEntryViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            // Searches upward for the user administration view. Without one, or outside
            // administrative mode, the group cannot be edited from here.
            var backstageUsersViewModel = ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);
            if (backstageUsersViewModel == null)
                return false;

            bool isAdmin = backstageUsersViewModel.IsAdministrativeMode;
            if (!isAdmin)
                return false;

            return true;
        }

        protected override void SetupDialog(ProjectGroupEntryViewModel contextViewModel, ProjectGroupDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Users without write access still get the dialog, but it is read-only.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }

    /// <summary>
    /// Lets an administrator add project groups to a user by browsing the groups not yet assigned.
    /// </summary>
    [CommandPosition(800), CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectUserDialogAddProjectGroupsCommand : SelectFromDialogAndProcessCmd<ProjectUserDialogModel, AssignableGroupsDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "BrowseProjectGroups";

        protected override void SetupDialog(ProjectUserDialogModel contextViewModel, AssignableGroupsDialogModel dialogModel)
        {
            // Pre-fills each offered group with the share of availability the user has left. For
            // example, existing memberships of 0.5 and 0.25 sum to 0.75, so every group offers
            // 0.25, while the maximum is fixed at 1.
            double relativeAvailabilitySum = contextViewModel.ProjectGroupMembers.Sum(m => m.RelativeAvailability);
            double newRelativeAvailability = 1 - relativeAvailabilitySum;

            foreach (var group in dialogModel.AssignableGroups)
            {
                group.RelativeAvailability = newRelativeAvailability;
                group.MaxAvailableRelativeAvailability = 1;
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ProjectUserDialogModel contextViewModel, AssignableGroupsDialogModel dialogModel)
        {
            // An empty selection returns before anything is created. Otherwise each selected
            // assignable group adds one membership row.
            if (!dialogModel.SelectedElements.Any())
                return null;

            foreach (var roleViewModel in dialogModel.SelectedElements.OfType<AssignableGroupViewModel>())
            {
                // The new row takes the group's id, its name and the availability, which may have
                // been edited in the dialog. The group id also becomes the row's owner entity id.
                var newMemberViewModel = contextViewModel.CreateItemInProjectGroupMembers(true);
                newMemberViewModel.ProjectGroupId = roleViewModel.EntityId;
                newMemberViewModel.ProjectGroupName = roleViewModel.Name;
                newMemberViewModel.RelativeAvailability = roleViewModel.RelativeAvailability;
                newMemberViewModel.SetOwnerEntityId(roleViewModel.EntityId);
            }

            // Members are added directly to the context view model, so no view models are returned
            // for further processing.
            return null;
        }

        protected override IEnumerable<Filter> GetFilters(ProjectUserDialogModel contextViewModel)
        {
            // Joins the ids of groups the user already belongs to with "|", for example "12|40".
            // They go to the negated ElementHasIdIn condition so that those groups are left out of
            // the browse result.
            var existingMemberIdsSeperated = string.Join("|", contextViewModel.ProjectGroupMembers.Select(g => g.ProjectGroupId.Id));
            
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition { PredicateType = "ElementHasIdIn", Param= existingMemberIdsSeperated, Negate= true }
            };
        }

        public override bool CanExecute(ProjectUserDialogModel contextViewModel)
        {
            return contextViewModel.IsAdministrativeMode;
        }
    }

    /// <summary>
    /// Removes the selected group membership; it needs the Delete right and administrative mode.
    /// </summary>
    [CommandPosition(900), CommandRequiredAccessRight(AccessKind.Delete)]
    public class ProjectUserDialogRemoveProjectGroupCommand : ViewModelCommand<ProjectUserDialogModel>
    {
        public override void Execute(ProjectUserDialogModel contextViewModel, object contextView)
        {
            // Execute repeats the CanExecute check, so a direct call without a selected group or
            // outside administrative mode does nothing.
            if (CanExecute(contextViewModel))
            {
                contextViewModel.RemoveItemFromProjectGroupMembers(contextViewModel.SelectedProjectGroup);
            }
        }

        public override bool CanExecute(ProjectUserDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedProjectGroup != null && contextViewModel.IsAdministrativeMode;
        }
    }

    [CommandPosition(700), CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogSaveCommand : ViewModelCommand<ProjectGroupDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ProjectGroupDialogModel contextViewModel, object contextView)
        {
            // Steps run in a fixed order: factory removal, LDAP check, insert or update, flag
            // reset, closing the view, then refresh. When started through BeginExecute, all of
            // this runs on a worker task.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            // A path that is not found only produces a warning; the group is still saved.
            if (!IsLDAPPathValid(contextViewModel.LDAPPath))
            {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize("UserService_Message_LDAPPathNotFound"));
            }

            // A null EntityId means the group is new, so it is inserted under the parent in the
            // collection chosen by GetOwnerCollectionName. Otherwise the existing entity is
            // updated.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<ProjectGroupEntryViewModel>(contextViewModel.ParentViewModel, contextViewModel, GetOwnerCollectionName(contextViewModel.ParentViewModel));
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);

            // Runs only when Version is above zero. It then refreshes all top-most view models
            // that allow auto-refresh, plus the active project, together with their loaded
            // children. The null filter drops the active project when none is open.
            if (contextViewModel.Version > 0)
            {
                var topMostVms = ViewModelFactory.GetViewModels(vm => vm.IsTopMostViewModel && !vm.IsAutoRefreshDisabled).ToList();
                topMostVms.Add(WorkspaceService.GetActiveProject());

                ViewModelService.RefreshViewModelsWithAllLoadedChildren(topMostVms.Where(vm => vm != null));

            }
        }
        private bool IsLDAPPathValid(string lDAPPath)
        {
            try
            {
                // Returns whether the directory entry exists. Any exception from the lookup adds a
                // warning, logs the error and returns true, so Execute does not add the separate
                // not-found warning as well.
                if (DirectoryEntry.Exists(lDAPPath))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize("UserService_Exception_InvalidLDAPPath"));
                ErrorProvider.Instance.LogError(LocalizationService.Localize("_MESSAGE_|UserService_Exception_InvalidLDAPPath"), ex);
                return true;
            }
        }
        
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            // Compares the exact runtime type name. Under a ProjectUsersViewModel the group goes
            // to ProjectGroups; under any other parent, including a derived type, it goes to
            // AdditionalChildren.
            return contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectUsersViewModel" ? nameof(ProjectUsersViewModel.ProjectGroups) : nameof(ProjectGroupEntryViewModel.AdditionalChildren);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts and cleared in the continuation whether
            // Execute succeeds or throws. Faults are unwrapped so that each inner exception is
            // reported separately.
            IsWorking = true;

            var task = Task.Factory.StartNew(() => Execute((ProjectGroupDialogModel)contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                    foreach (var innerException in task.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(innerException);

                IsWorking = false;
            });
        }

    }


    [CommandPosition(900), CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogAddMemberProjectGroupsCommand : SelectFromDialogAndProcessCmd<ProjectGroupDialogModel, AssignableGroupsDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "BrowseAssignableGroupsOfGroup";

        public override IEnumerable<ViewModel> ProcessSelection(ProjectGroupDialogModel contextViewModel, AssignableGroupsDialogModel dialogModel)
        {
            if (!dialogModel.SelectedElements.Any())
                return null;

            foreach (var element in dialogModel.SelectedElements)
            {
                // Elements that are not AssignableGroupViewModel still become members, with
                // availability 0.
                var assignableGroup = element as AssignableGroupViewModel;

                var newMemberViewModel = new ProjectGroupDialogProjectGroupMemberViewModel();
                // The new member is initialized with the dialog's own group id, and its member
                // group is queried fresh by the selected element's id.
                newMemberViewModel.InitNew(contextViewModel.EntityId);
                newMemberViewModel.MemberProjectGroup = ViewModelService.QueryViewModel<ProjectGroupDialogProjectGroupViewModel>(element.EntityId);
                newMemberViewModel.RelativeAvailability = assignableGroup?.RelativeAvailability ?? 0.0d;
                contextViewModel.AddItemToProjectGroupMembers(newMemberViewModel);
            }
            
            return null;
        }

        protected override ViewModel GetInputViewModel(ProjectGroupDialogModel contextViewModel)
        {
            // The group dialog itself, not a separate model, serves as the input view model for
            // the browse.
            return contextViewModel;
        }
    }
}
