/*
 * Reloads the users view from the server while a busy cursor is shown, and resets the cursor in
 * finally even when the reload throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Updates the contained ViewModels from the server.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UsersViewRefreshCommand : ViewModelCommand<UsersViewModel>
    {
        public override void Execute(UsersViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(UsersViewModel));

            try
            {
                // Requests a full load state, so contained view models are updated from the server
                // and not only the top level.
                ViewModelService.RefreshViewModel(contextViewModel, LoadState.Full, true);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
