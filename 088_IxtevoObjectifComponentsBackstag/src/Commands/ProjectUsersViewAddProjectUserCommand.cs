/*
 * Adds the users picked in a choose-user dialog to the project shown by a project users view,
 * through the AddProjectUsers operation of the user service. QueryDialog fetches the dialog model
 * and ProcessSelection sends its selected elements to the operation under a busy cursor. If the
 * session has no project user yet, it then finds the current user among the view's project users
 * and re-authenticates with that project user's id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Add a project user to a project. 
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectUsersViewAddProjectUserCommand : SelectFromDialogAndProcessCmd<ProjectUsersViewModel, ChooseUserDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "AddProjectUsers";

        /// <summary>
        /// Available only in administrative mode; a null view model gives false.
        /// </summary>
        public override bool CanExecute(ProjectUsersViewModel contextViewModel)
        {
            if (contextViewModel is null)
            {
                return false;
            }
            return contextViewModel.IsAdministrativeMode;
        }

        public override ChooseUserDialogModel QueryDialog(ProjectUsersViewModel contextViewModel)
        {
            ChooseUserDialogModel dialogModel = ViewModelService.QueryViewModel<ChooseUserDialogModel>(contextViewModel, DialogModelQueryDepth);

            return dialogModel;
        }

        public override IEnumerable<ViewModel> ProcessSelection(
            ProjectUsersViewModel contextViewModel, ChooseUserDialogModel dialogModel)
        {
            // The selection is copied to a list once; an empty selection returns at once, with no
            // server call and no cursor change.
            List<ViewModel> selection = dialogModel.SelectedElements.ToList();
            if (selection.Count == 0)
            {
                return Enumerable.Empty<ViewModel>();
            }

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ProjectUsersViewModel));

            try
            {
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, selection, new ViewModel[] { contextViewModel });

                var sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
                // Runs only while the session lacks a project user id. It matches the project
                // users' UserId against the session's user id, ignoring version, and
                // re-authenticates when a match is found. Example: when an administrator adds
                // their own account, the session then carries the new project user id.
                if (sessionInfo.ProjectUserEntityId == null)
                {
                    var projectUser = contextViewModel.ProjectUsers.FirstOrDefault(
                        projectUser => projectUser.UserId != null
                         && projectUser.UserId.EqualsIgnoreVersion(sessionInfo.UserEntityId));
                    if (projectUser != null)
                    {
                        sessionInfo.ProjectUserEntityId = projectUser.EntityId;
                        ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
                    }
                }
                return Enumerable.Empty<ViewModel>();
            }
            catch
            {
                // Any exception is caught and replaced by one generic localized error, and nothing
                // is rethrown; the cursor is still reset in finally.
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ProjectUsersViewAddProjectUserCommand_CouldNotAddUser"), string.Empty));
                return Enumerable.Empty<ViewModel>();
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
