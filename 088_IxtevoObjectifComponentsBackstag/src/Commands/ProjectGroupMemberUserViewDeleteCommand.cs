/*
 * Deletes a database user from a project group. The confirmation caption and question come from
 * localization, and a fixed English text replaces any result that starts with "@". The deletion
 * runs a service operation with the group entry as context and refreshes the entry's parent, or
 * the entry itself when it has no parent. When the removed user is the current session user, all
 * top-most view models that allow auto refresh, plus the active project, are reloaded with their
 * loaded children. CanExecute allows deletion only inside a ProjectUsersViewModel that is in
 * administrative mode.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(position: 200)]
    public class ProjectGroupMemberUserViewDeleteCommand : DeleteViewCmd<ProjectGroupMemberUserViewModel>
    {
        #region Methods

        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService"; }
        }

        private string OperationId
        {
            get { return "DeleteMemberUser";  }
        }

        protected override string GetConfirmCaption(ProjectGroupMemberUserViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("ProjectGroupMemberUserModel_MsgBoxCaption_RemoveUser");
            // A caption starting with "@" is replaced by the fixed English caption.
            if (caption.StartsWith("@"))
            {
                caption = "Remove Project Staff";
            }

            return caption;
        }

        protected override string GetConfirmQuestion(ProjectGroupMemberUserViewModel contextViewModel, object contextView)
        {
            // The user's login fills the format placeholder; the "@" fallback check runs on the
            // formatted text.
            var emSystem = string.Format(
                LocalizationService.Localize("ProjectGroupMemberUserModel_MsgBoxQuestion_RemoveUser"),
                contextViewModel.DatabaseUserLogin);

            if (emSystem.StartsWith("@"))
            {
                emSystem = "Are you sure you want to remove the project staff from the project group?";
            }

            return emSystem;
        }

        public override void DeleteViewModel(ProjectGroupMemberUserViewModel contextViewModel, bool executeAsync)
        {
            // The direct cast throws InvalidCastException if the parent is not a
            // ProjectGroupEntryViewModel.
            var projectGroupEntryViewModel = (ProjectGroupEntryViewModel)contextViewModel.ParentViewModel;
            // An entry with no parent is refreshed itself.
            var parentViewModel = projectGroupEntryViewModel.ParentViewModel ?? projectGroupEntryViewModel;

            ViewModelService.ExecuteOperation(
                ModelServiceId, OperationId, projectGroupEntryViewModel, contextViewModel, new[] { parentViewModel }, executeAsync);

            var currentUser = ViewModelService.SessionInfo as ObjectifSessionInfo;
            // Ids are compared ignoring version, so a changed version of the same user still
            // matches.
            if (currentUser != null && contextViewModel.DatabaseUserId.EqualsIgnoreVersion(currentUser.DatabaseUserEntityId))
            {
                var refreshList =
                    ViewModelFactory.GetViewModels(vm => vm.IsTopMostViewModel && !vm.IsAutoRefreshDisabled).ToList();
                // GetActiveProject may return null, which is filtered out on the next line.
                refreshList.Add(WorkspaceService.GetActiveProject());
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(refreshList.Where(vm => vm != null), true);
            }
        }

        public override bool CanExecute(ProjectGroupMemberUserViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Without a ProjectUsersViewModel ancestor the command is disabled.
            var projectUsersViewModel = 
                ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);

            if (projectUsersViewModel == null)
            {
                return false;
            }

            return projectUsersViewModel.IsAdministrativeMode;
        }

        #endregion
    }
}
