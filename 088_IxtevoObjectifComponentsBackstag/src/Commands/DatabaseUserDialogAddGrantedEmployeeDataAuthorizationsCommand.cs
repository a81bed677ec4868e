/*
 * Lets a user add granted employee data authorizations to a database user dialog by picking other
 * database users from a selection dialog. The base command runs the database user service
 * operation that initializes the selection dialog. SetupDialog trims the list on offer, removing
 * users who already hold an authorization and the dialog's own user, so they are not offered
 * again. ProcessSelection turns each checked entry into a new authorization row, with presence
 * access switched on.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(3100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DatabaseUserDialogAddGrantedEmployeeDataAuthorizationsCommand : SelectFromDialogAndProcessCmd<DatabaseUserDialogModel, SelectDatabaseUsersDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService"; }
        }

        protected override string OperationId
        {
            get { return "InitializeSelectDatabaseUsersDialog"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(DatabaseUserDialogModel contextViewModel, SelectDatabaseUsersDialogModel dialogModel)
        {
            // ToList takes a snapshot of the checked entries before any rows are created. Each new
            // row copies the user's full name and entity id and starts with presence access
            // enabled.
            foreach (var selectedDatabaseUser in dialogModel.DatabaseUsers.Where(dbu => dbu.IsSelected).ToList())
            { 
                var grantedDataAuthorization = contextViewModel.CreateItemInGrantedEmployeeDataAuthorizations(true);                
                grantedDataAuthorization.AuthorizedForDatabaseUserFullName = selectedDatabaseUser.FullName;
                grantedDataAuthorization.AuthorizedForDatabaseUserId = selectedDatabaseUser.EntityId;
                grantedDataAuthorization.CanAccessEmployeePresence = true;
            }
            // The new rows go into the context dialog model itself, and no separate view models
            // are returned.
            return null;
        }

        public override void Execute(DatabaseUserDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(DatabaseUserDialogModel contextViewModel, SelectDatabaseUsersDialogModel dialogModel)
        {
            dialogModel.IsResetDisabled = true;

            foreach (var grantedDataAuthorization in contextViewModel.GrantedEmployeeDataAuthorizations)
            {
                // Ids are compared with EqualsIgnoreVersion, so an entry matches a granted user
                // even when the version parts of the two ids differ. Only the first matching entry
                // is removed for each authorization.
                var databaseUser = dialogModel.DatabaseUsers.FirstOrDefault(dbu => dbu.EntityId.EqualsIgnoreVersion(grantedDataAuthorization.AuthorizedForDatabaseUserId));

                if (databaseUser != null)
                {
                    dialogModel.RemoveItemFromDatabaseUsers(databaseUser);
                }
            }
            
            //Exclude the database user itself
            if (contextViewModel.EntityId != null)
            {
                // When the dialog's user has no entity id there is nothing to match, so this
                // lookup is skipped.
                var databaseUser = dialogModel.DatabaseUsers.FirstOrDefault(dbu => dbu.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId));

                if (databaseUser != null)
                {
                    dialogModel.RemoveItemFromDatabaseUsers(databaseUser);
                }
            }
        }        
    }
}
