/*
 * Opens the user edit dialog for a user row. The dialog model comes from a DatabaseUserService
 * operation that takes a new UserDialogModel initialized with the row's entity id. The model is
 * then linked to the parent users view and made read-only for non-administrator database users who
 * lack write access. CanExecute requires a UsersViewModel parent that is in administrative mode or
 * a row that is the current user.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [DefaultCommandAttribute]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1800)]
    public class UserViewEditCommand : UpdateViewWithDialogCmd<UserViewModel, UserDialogModel>
    {
        public override void Execute(UserViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        public override UserDialogModel QueryDialog(UserViewModel contextViewModel)
        {
            var serviceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
            var operationId = "InitializeUserDialog";
            // Declared outside try so the catch can pass it to OnDisposeDialog; if the operation
            // itself threw, it is still null at that point.
            UserDialogModel dialog = null;
            try
            {
                // The same new instance is both the context and the input of the init operation.
                var parameter = new UserDialogModel();
                parameter.Init(contextViewModel.EntityId);
                dialog = (UserDialogModel)ViewModelService.InitViewModelByExecuteOperation(serviceId, operationId, parameter, parameter);

                SetupDialog(contextViewModel, dialog);

                return dialog;
            }
            catch
            {
                OnDisposeDialog(dialog);
                // A bare throw keeps the original stack trace after disposal.
                throw;
            }
        }

        protected override void SetupDialog(UserViewModel contextViewModel, UserDialogModel dialogModel)
        {
            dialogModel.UsersView = contextViewModel.ParentViewModel as UsersViewModel;

            if (ApplicationService.ActiveDatabaseUser != null && !ApplicationService.ActiveDatabaseUser.IsAdministrator &&
                !dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        public override bool CanExecute(UserViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            var usersViewModel = contextViewModel.ParentViewModel as UsersViewModel;
            if (usersViewModel == null)
            {
                return false;
            }

            // Outside administrative mode only the current user's own row can be edited.
            if (!usersViewModel.IsAdministrativeMode && !contextViewModel.IsCurrentUser)
            {
                return false;
            }

            return true;
        }
    }
}
