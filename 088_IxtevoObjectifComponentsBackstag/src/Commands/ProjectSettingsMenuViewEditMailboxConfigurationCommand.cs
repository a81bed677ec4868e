/*
 * Opens a dialog for editing a project's mailbox configuration from the backstage settings menu.
 * The command is named by the project stereotype helper and offered only to administrators who
 * also have write access on the menu. The dialog opens read-only when its own model lacks write
 * access.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using ProjectViewModel = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectSettingsMenuViewEditMailboxConfigurationCommand : UpdateViewWithDialogCmd<ProjectSettingsMenuViewModel, ProjectMailboxConfigurationDialogModel>
    {
        /// <summary>
        /// The base command name is adjusted through the same stereotype helper used by the project
        /// delete command.
        /// </summary>
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
        
        protected override bool GetExecuteAsync(ProjectSettingsMenuViewModel contextViewModel, ProjectMailboxConfigurationDialogModel inputViewModel)
	    {
	        return base.GetExecuteAsync(contextViewModel, inputViewModel);
	    }
        public override void Execute(ProjectSettingsMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ProjectSettingsMenuViewModel contextViewModel)
        {
            // A null context or missing write access blocks the command. Otherwise the user must
            // be a global database administrator or an administrator in the current context.
            if (contextViewModel == null || !contextViewModel.HasWriteAccessKind) return false;
            return ((ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator) ||
                    WorkspaceService.CurrentUserIsAdminInContext());
        }

        protected override void SetupDialog(ProjectSettingsMenuViewModel contextViewModel, ProjectMailboxConfigurationDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Base setup runs first. If the dialog model itself reports no write access, it is
            // forced read-only even though the command was allowed to open.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        public override bool IsAdministrativeCommand => true;
    }
}
