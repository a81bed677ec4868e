/*
 * Opens a database user's access tokens as a dialog. The list is read-only for non-administrators,
 * and its view model is removed from the factory when the dialog closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Command for showing  PAT information
    /// </summary>
    [CommandPosition(1300)]
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    public class DatabaseUserViewViewAccessTokensCommand : ProceedToNextViewCmd<DatabaseUserViewModel, DatabaseUserAccessTokensViewModel>
    {
        public override void Execute(DatabaseUserViewModel contextViewModel, object? contextView)
        {
            var userAccessTokensViewModel = ViewModelService.QueryViewModel<DatabaseUserAccessTokensViewModel>(contextViewModel.EntityId, 0);

            // The attribute demands write access, but only an administrator as active database
            // user gets an editable list. Everyone else sees it with IsReadOnly set.
            if (!ApplicationService.ActiveDatabaseUser.IsAdministrator)
            {
                userAccessTokensViewModel.IsReadOnly = true;
            }

            ViewModelService.ViewService.ShowDialog(userAccessTokensViewModel, null, null, (result) =>
            {
                // The callback ignores the result, so the instance is removed from the factory
                // however the dialog ends.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(userAccessTokensViewModel, true);
            });
        }
    }
}
