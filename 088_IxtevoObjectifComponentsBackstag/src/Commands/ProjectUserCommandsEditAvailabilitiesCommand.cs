/*
 * Opens the availabilities dialog for a project user and writes its edits back. The dialog is made
 * read-only for anyone without administrator rights in any of three places. SetupDialog sets the
 * read-only flag and UpdateDialogModel saves the edited calendars.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Updates an entity of type <see cref="Users.ProjectUser"/> with the data in the user availability dialog backstage view .
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ProjectUserCommandsEditAvailabilitiesCommand : GenericUpdateViewWithDialogCmd<ProjectUserAvailabilitiesViewModel>
    {
        #region Overrides of GenericUpdateViewWithDialogCmd<ProjectUserAvailabilitiesViewModel>

        /// <summary>
        /// Only defers to the base; Execute below does the same and adds no behaviour.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ProjectUserAvailabilitiesViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, ProjectUserAvailabilitiesViewModel dialogModel)
        {
            // The dialog stays editable when any one of three holds: the database user is an
            // administrator, the active user exists and is an administrator, or the current user
            // is admin in the workspace context. A null ActiveUser counts as not an administrator.
            if (!ApplicationService.ActiveDatabaseUser.IsAdministrator
                && (ApplicationService.ActiveUser == null || !ApplicationService.ActiveUser.IsAdministrator)
                && !WorkspaceService.CurrentUserIsAdminInContext())
            {
                dialogModel.ReadOnly = true;
            }
        }

        public override void UpdateDialogModel(ViewModel contextViewModel, ProjectUserAvailabilitiesViewModel dialogModel,
            bool executeAsync)
        {
            // The dialog model is taken out of the factory before its calendars are trimmed.
            // Unselected working weekdays are stripped from every calendar, so only selected ones
            // reach UpdateViewModelAndQueryResult, which runs async or not as executeAsync says.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            foreach (var calendarVm in dialogModel.Calendars)
            {
                calendarVm.RemoveUnselectedWorkingWeekdays();
            }

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel,dialogModel, executeAsync: executeAsync);
        }

        #endregion
    }
}
