/*
 * Opens the database-user dialog for a user row and decides who may open it. Execute queries the
 * dialog model for the row, links it to whichever parent view hosts the row, and shows it modally.
 * CanExecute requires that there is no active database user or that this user is an administrator.
 * It also requires a row with an entity id whose parent is a DatabaseUsersViewModel or
 * LicenseManagementViewModel that is in administrative mode or lists the current user.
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
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(900)]
    public class DatabaseUserViewEditCommand : UpdateViewWithDialogCmd<DatabaseUserViewModel, DatabaseUserDialogModel>
    {
        public override void Execute(DatabaseUserViewModel contextViewModel, object contextView)
        {
            var dialogModel = ViewModelService.QueryViewModel<DatabaseUserDialogModel>(contextViewModel);
            SetupDialog(contextViewModel, dialogModel);
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        protected override void SetupDialog(DatabaseUserViewModel contextViewModel, DatabaseUserDialogModel dialogModel)
        {
            // At most one of the two is set, depending on the parent's type; the other becomes
            // null through the as cast.
            dialogModel.DatabaseUsersView = contextViewModel.ParentViewModel as DatabaseUsersViewModel;
            dialogModel.LicenseManagementView = contextViewModel.ParentViewModel as LicenseManagementViewModel;

            // Read-only needs an active database user who is not an administrator and a dialog
            // without write access; with no active database user the dialog stays editable.
            if (ApplicationService.ActiveDatabaseUser != null && !ApplicationService.ActiveDatabaseUser.IsAdministrator &&
                !dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        public override bool CanExecute(DatabaseUserViewModel contextViewModel)
        {
            //only administrators have write access on databaseusers.
            if (ApplicationService.ActiveDatabaseUser != null && !ApplicationService.ActiveDatabaseUser.IsAdministrator)
            {
                return false;
            }

            if (contextViewModel == null || contextViewModel.EntityId == null)
            {
                return false;
            }

            // Each supported parent type is checked in turn; a parent of any other type falls
            // through to false.
            var parent = contextViewModel.ParentViewModel as DatabaseUsersViewModel;
            if (parent != null)
            {
                if (parent.IsAdministrativeMode || contextViewModel.IsCurrentUser)
                {
                    return true;
                }
            }

            var licenseManagementViewModel = contextViewModel.ParentViewModel as LicenseManagementViewModel;
            if (licenseManagementViewModel != null)
            {
                if (licenseManagementViewModel.IsAdministrativeMode || contextViewModel.IsCurrentUser)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
