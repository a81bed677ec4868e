/*
 * Adds existing database users to the active organization through a selection dialog. QueryDialog
 * has the service build the dialog model. ProcessSelection returns at once when nothing is
 * selected; otherwise it removes the unselected users from the dialog model, so the AddUsers
 * operation receives only the chosen ones. The operation runs under a busy cursor that is reset in
 * a finally block, whether it succeeds or throws.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(position: 500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class UsersViewAddExistingUserCommand : SelectFromDialogAndProcessCmd<UsersViewModel, ChooseDatabaseUserDialogModel> 
    {
        #region Properties

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService"; }
        }

        protected override string OperationId
        {
            get { return "AddUsers";  }
        }

        #endregion

        #region Methods

        public override ChooseDatabaseUserDialogModel QueryDialog(UsersViewModel contextViewModel)
        {
            // The dialog is built by a separate operation on the same service, with the users view
            // as both context and target.
            return ViewModelService.InitViewModelByExecuteOperation(
                ModelServiceId, "InitializeAvailableDatabaseUserDialog", contextViewModel, contextViewModel)
                as ChooseDatabaseUserDialogModel;
        }

        public override IEnumerable<ViewModel> ProcessSelection(UsersViewModel contextViewModel, ChooseDatabaseUserDialogModel dialogModel)
        {
            // With no selected users no operation runs and nothing is refreshed.
            if (!dialogModel.AvailableDatabaseUsers.Any(c => c.IsSelected))
            {
                return Enumerable.Empty<ViewModel>();
            }

            // The unselected users are copied with ToList first, so removals do not alter the
            // sequence being iterated.
            var availableDatabaseUsersToRemove = dialogModel.AvailableDatabaseUsers.Where(c => !c.IsSelected).ToList();
            foreach (var availableDatabaseUserViewModel in availableDatabaseUsersToRemove)
            {
                dialogModel.RemoveItemFromAvailableDatabaseUsers(availableDatabaseUserViewModel);
            }


            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof (UsersViewModel));
                // The operation's context is the active organization; the users view is only the
                // model that gets refreshed.
                var contextVMSnapshot = WorkspaceService.GetActiveOrganization();
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextVMSnapshot, dialogModel, new[] { contextViewModel });

                WorkspaceService.RefreshActiveUser();
                // Returns no view models on success either; the users view is already refreshed by
                // the operation call and RefreshActiveUser.
                return Enumerable.Empty<ViewModel>();
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        #endregion
    }
}
