/*
 * Adds the selected project users to the selected project group through the user service.
 * QueryDialog bundles the selected groups and users and has the service build an availability
 * dialog model from them. Execute runs AddProjectUsersToGroup with that dialog and turns a result
 * starting with "_MESSAGE_|" into info messages. When the session's own project user was among the
 * selection, it also refreshes the top-level views and the active project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Add selected project users to selected project group
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectUsersViewAddProjectUsersToGroupCommand : ExecuteWithDialogCmd<ProjectUsersViewModel, ProjectGroupMemberAvailabilitiesDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "AddProjectUsersToGroup";

        public override bool CanExecute(ProjectUsersViewModel contextViewModel)
        {
            if (contextViewModel is null)
            {
                return false;
            }
            // At least one user must be selected, through either the single or the multi
            // selection, a project group must be selected, and the view must be in administrative
            // mode.
            bool selectionOk = contextViewModel.SelectedProjectUser is not null || contextViewModel.SelectedProjectUsers.Any();              
            var projectGroup = contextViewModel.SelectedProjectGroup;
            return selectionOk && projectGroup is not null && contextViewModel.IsAdministrativeMode;
        }

        public override ProjectGroupMemberAvailabilitiesDialogModel QueryDialog(ProjectUsersViewModel contextViewModel)
        {
            // Returns null instead of a dialog when the preconditions fail.
            if (!CanExecute(contextViewModel))
            {
                return null;
            }

            // bundle project groups and user selection

            List<ViewModel> viewModelSelection = new List<ViewModel>();
            viewModelSelection.AddRange(contextViewModel.SelectedProjectGroups);

            // The multi-selection wins; the single selected user is added only when the list is
            // empty, so the same user is not sent twice.
            if (contextViewModel.SelectedProjectUsers.Any())
            {
                viewModelSelection.AddRange(contextViewModel.SelectedProjectUsers);
            }
            else if (contextViewModel.SelectedProjectUser is not null)
            {
                viewModelSelection.Add(contextViewModel.SelectedProjectUser);
            }

            ProjectGroupMemberAvailabilitiesDialogModel availabilityDialogModel =
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService", "QueryProjectGroupMemberAvailabilitiesDialog", contextViewModel,
                viewModelSelection, Enumerable.Empty<ViewModel>()) as
                ProjectGroupMemberAvailabilitiesDialogModel;

            return availabilityDialogModel;
        }

        public override ViewModel Execute(ProjectUsersViewModel contextViewModel,
            ProjectGroupMemberAvailabilitiesDialogModel contextView, bool executeAsync)
        {
            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel, contextView);
            ResultViewModel result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextView, contextView,
                viewModelsToRefresh, executeAsync) as ResultViewModel;
            

            // Each entry separated by '#' is split on '|', with field 1 used as the localization
            // key and fields 2 onward as parameters; field 0 is skipped. Example:
            // "_MESSAGE_|K1|a|b#_MESSAGE_|K2" gives message K1 with parameters a and b, then K2
            // with none.
            if (result is not null && !string.IsNullOrEmpty(result.StringResult) && result.StringResult.StartsWith("_MESSAGE_|"))
            {
                var messageEntries = result.StringResult.Split('#');
                foreach (var messageEntry in messageEntries)
                {
                    var infoParts = messageEntry.Split('|');
                    var messageText = LocalizationManager.Instance.LocalizeString(infoParts[1], true);
                    object[] parameters = infoParts.Skip(2).ToArray();
                    OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, messageText, parameters);
                }
            }
            
            // Refresh the views if the current project user was affected 
            var sessionInfo =  ViewModelService.SessionInfo as ObjectifSessionInfo;
            if (sessionInfo is not null)
            {
                // The refresh happens only if the single selected user or any of the selected
                // users has the session's project user id, compared without version.
                if ((contextViewModel.SelectedProjectUser is not null && contextViewModel.SelectedProjectUser.EntityId.EqualsIgnoreVersion(sessionInfo.ProjectUserEntityId))
                    || contextViewModel.SelectedProjectUsers.Any(pu => pu.EntityId != null && pu.EntityId.EqualsIgnoreVersion(sessionInfo.ProjectUserEntityId)))
                {
                    // Collects every top-most view model that does not have auto-refresh disabled,
                    // plus the active project; null entries, such as a missing active project, are
                    // filtered out before refreshing.
                    List<ViewModel> projectsToRefresh = ViewModelFactory
                           .GetViewModels(vm => vm.IsTopMostViewModel && !vm.IsAutoRefreshDisabled).ToList();
                    projectsToRefresh.Add(WorkspaceService.GetActiveProject());

                    ViewModelService.RefreshViewModelsWithAllLoadedChildren(projectsToRefresh.Where(vm => vm is not null), true);
                }
            }

            return null;
        }

        /// <summary>
        /// Only the project users view itself is handed to the operation for refreshing.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ProjectUsersViewModel contextViewModel, ProjectGroupMemberAvailabilitiesDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }
    }
}
