using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Executes the restore operation and substitutes the element with the selected revision.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ReqIfExchangeHistoryEntryViewRestoreCommand : ViewModelCommand<ReqIfExchangeHistoryEntryViewModel>
    {
        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ReqIfExchangeHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor is reset in finally, so an exception from restore does not leave it
                // stuck in wait state.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ReqIfExchangeHistoryEntryViewModel));
                // Replaces the current exchange record with the selected revision.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
