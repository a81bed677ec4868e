using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command to restore a historical PortHistoryEntryViewModel as block item.
    /// This will update all associated properties of the related block item accordingly.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PortHistoryEntryViewRestoreCommand : ViewModelCommand<PortHistoryEntryViewModel>
    {
        /// <summary>
        /// The restore writes the historical state back onto the block item, which is why this
        /// command requires write access.
        /// </summary>
        public override void Execute(PortHistoryEntryViewModel contextViewModel, object contextView)
        {
            // The wait cursor is reset in the finally block, so it is cleared even when the
            // restore throws. The exception itself still propagates to the caller.
            try
            {
                // start clock processing
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PortHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                // end clock processing
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
