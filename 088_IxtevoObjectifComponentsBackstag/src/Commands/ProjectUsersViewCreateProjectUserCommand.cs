/*
 * Opens the dialog for adding a user to the active project, and is enabled only in administrative
 * mode. InitDialog builds the dialog model locally and has DatabaseUserService's
 * InitializeProjectUserDialog fill it. It then links the model back to the project users view and
 * marks the database user as new, with SQL Server authentication preselected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1300)]
    public class ProjectUsersViewCreateProjectUserCommand : CreateViewWithDialogCmd<ProjectUsersViewModel, ProjectUserDialogModel, ProjectUserEntryViewModel>
    {
        public ProjectUsersViewCreateProjectUserCommand(): base("ProjectUsers")
        {
        }

        protected override bool GetExecuteAsync(ProjectUsersViewModel contextViewModel, ProjectUserDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ProjectUsersViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            //open dialog
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        public override ProjectUserDialogModel InitDialog(ProjectUsersViewModel contextViewModel)
        {
            //__create and init the parent VM through the service with depth 0
            var dialogModel = new ProjectUserDialogModel();
            // InitNew reads the active project's EntityId, so a project must be active before this
            // command runs.
            dialogModel.InitNew(WorkspaceService.GetActiveProject().EntityId);
            var serviceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
            const string operationId = "InitializeProjectUserDialog";
            // The same instance is passed as both model and input. The cast requires the operation
            // to return a ProjectUserDialogModel.
            dialogModel = (ProjectUserDialogModel)ViewModelService.InitViewModelByExecuteOperation(serviceId, operationId, dialogModel, dialogModel);

            // These values are set on the model returned by the service, after its initialization,
            // so they apply to the instance that is actually shown.
            dialogModel.ProjectUsersView = contextViewModel;
            dialogModel.User.DatabaseUser.IsNew = true;
            dialogModel.User.DatabaseUser.CurrentAuthentication = Components.CoreComponent.CoreViewServices.Enumerations.AuthenticationKind.SqlServerAuthentication;
            return dialogModel;
        }

        public override bool CanExecute(ProjectUsersViewModel contextViewModel)
        {
            // A null view model, or one that is not in administrative mode, disables the command.
            return (contextViewModel != null && contextViewModel.IsAdministrativeMode);
        }
    }
}
