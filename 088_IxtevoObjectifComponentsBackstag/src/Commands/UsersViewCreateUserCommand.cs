/*
 * Opens a dialog for creating a new user from the users view. InitDialog creates a fresh
 * UserDialogModel for the active organization and lets the InitializeUserDialog operation of the
 * database user service fill it. It then applies fixed defaults: a new entry with empty passwords,
 * SQL Server authentication and all export and import rights, with administrator set only in demo
 * mode. Execute shows the dialog, and CanExecute allows this only in administrative mode.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary> 
    /// Creates a new element below the selected element. 
    /// </summary> 
    [CommandPosition(100)]
    public class UsersViewCreateUserCommand : CreateViewWithDialogCmd<UsersViewModel, UserDialogModel, UserViewModel>
    {
        public UsersViewCreateUserCommand()
            : base("Users")
        {
        }

        /// <summary> 
        /// Executes this command for the specified UsersViewModel. 
        /// </summary> 
        public override void Execute(UsersViewModel contextViewModel, object contextView)
        {
            UserDialogModel dialog = InitDialog(contextViewModel);
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }

        /// <summary>
        /// Inits the new UserDialogModel  
        /// </summary>
        public override UserDialogModel InitDialog(UsersViewModel contextViewModel)
        {
            UserDialogModel dialogModel = new UserDialogModel();
            // The active organization's entity id is dereferenced directly, so an active
            // organization must exist.
            dialogModel.InitNew(WorkspaceService.GetActiveOrganization().EntityId);
            string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
            const string InitOperationId = "InitializeUserDialog";
            // The model returned by the operation replaces the local one, and the defaults below
            // are set after it, so they override whatever the operation put in those properties.
            dialogModel = (UserDialogModel)ViewModelService.InitViewModelByExecuteOperation(
                ModelServiceId,
                InitOperationId,
                dialogModel,
                dialogModel);

            dialogModel.UsersView = contextViewModel;
            dialogModel.IsNew = true;
            dialogModel.Password = string.Empty;
            dialogModel.SecurePassword = null;
            dialogModel.SecureVerificationPassword = null;
            dialogModel.CurrentAuthentication = AuthenticationKind.SqlServerAuthentication;
            dialogModel.ExportImportRights = ExportImportRights.All;
            // The new user starts as administrator only when the application runs in demo mode.
            dialogModel.IsAdministrator = ApplicationService.ApplicationSettings.IsDemo;
            return dialogModel;
        }

        /// <summary> 
        /// Determines whether this command can be executed for the specified UsersViewModel.  
        /// It can be executed if the UsersViewModel is on administration mode. 
        /// </summary>
        public override bool CanExecute(UsersViewModel contextViewModel)
        {
            // A null view model gives false.
            return contextViewModel is not null && contextViewModel.IsAdministrativeMode;
        }
    }
}
