/*
 * Removes the authorization row currently selected in a database user dialog from that dialog's
 * granted employee data authorizations list, and needs write access. With no row selected, Execute
 * does nothing and the list is left unchanged.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(3200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DatabaseUserDialogRemoveGrantedEmployeeDataAuthorizationCommand : ViewModelCommand<DatabaseUserDialogModel>
    {
        public override void Execute(DatabaseUserDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedGrantedEmployeeDataAuthorization != null)
            {
                contextViewModel.RemoveItemFromGrantedEmployeeDataAuthorizations(contextViewModel.SelectedGrantedEmployeeDataAuthorization);
            }
        }
       
    }
}
