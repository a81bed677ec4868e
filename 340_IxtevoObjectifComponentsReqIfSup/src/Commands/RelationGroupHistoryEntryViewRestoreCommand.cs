using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Executes the restore operation and substitutes the element with the selected revision.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RelationGroupHistoryEntryViewRestoreCommand : ViewModelCommand<RelationGroupHistoryEntryViewModel>
    {
        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(RelationGroupHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // Wait cursor scoped to this history entry type; reset in finally whatever the
                // restore outcome.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RelationGroupHistoryEntryViewModel));
                // Overwrites the current relation group with the selected revision.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
