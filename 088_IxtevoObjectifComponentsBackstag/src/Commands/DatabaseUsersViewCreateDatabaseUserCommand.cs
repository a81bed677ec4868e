/*
 * Opens the dialog for creating a database user from the user list. InitDialog builds a new dialog
 * model and lets the DatabaseUserService fill it through InitializeDatabaseUserDialog. It then
 * sets the fields for a new user, so those values win over whatever the operation put there. The
 * command is offered only for a non-null list in administrative mode.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    public class DatabaseUsersViewCreateDatabaseUserCommand : CreateViewWithDialogCmd<DatabaseUsersViewModel,
                                                                  DatabaseUserDialogModel, DatabaseUserViewModel>

    {
        public DatabaseUsersViewCreateDatabaseUserCommand()
            : base("DatabaseUsers")
        {
        }

        public override bool CanExecute(DatabaseUsersViewModel contextViewModel)
        {
            return (contextViewModel != null) &&
                   contextViewModel.IsAdministrativeMode;
        }

        public override void Execute(DatabaseUsersViewModel contextViewModel, object contextView)
        {
            var dialogViewModel = InitDialog(contextViewModel);
            ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
        }

        public override DatabaseUserDialogModel InitDialog(DatabaseUsersViewModel contextViewModel)
        {
            var dialogModel = new DatabaseUserDialogModel();

            dialogModel.InitNew();

            const string modelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
            const string operationId = "InitializeDatabaseUserDialog";
            // The returned view model replaces the local one, and every field below is set on it.
            dialogModel =
                (DatabaseUserDialogModel)
                ViewModelService.InitViewModelByExecuteOperation(modelServiceId, operationId, dialogModel,
                    Enumerable.Empty<ViewModel>());
            dialogModel.DatabaseUsersView = contextViewModel;
            dialogModel.CanLogin = true;
            dialogModel.IsNew = true;
            // Password fields start empty or null. New users default to SQL Server authentication
            // with all export and import rights, and the license count is copied from the list.
            dialogModel.Password = string.Empty;
            dialogModel.SecurePassword = null;
            dialogModel.SecureVerificationPassword = null;
            dialogModel.CurrentAuthentication = AuthenticationKind.SqlServerAuthentication;
            dialogModel.CountOfLocalNamedUserLicensesOnServer = contextViewModel.CountOfLocalNamedUserLicensesOnServer;
            dialogModel.ExportImportRights = ExportImportRights.All;
            return dialogModel;
        }
    }
}
