/*
 * Restores the diagram revision of a history entry by handing its ElementHistoryEntryView to
 * RevisionService.RestoreRevision under a busy cursor. Unlike restoring the last revision from the
 * diagram window, there is no confirmation prompt, and CanExecute is not overridden.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Restores the diagram revision of the history entry.
    /// </summary>
    [CommandPositionAttribute( 100 )]
    [CommandRequiredAccessRight(AccessKind.Write )]
    public class InternalDiagramHistoryEntryRestoreCommand : ViewModelCommand<InternalDiagramHistoryEntryModel>
    {
        public override void Execute(InternalDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor( CursorState.Busy,
                                                                       typeof( InternalDiagramHistoryEntryModel ) );
                RevisionService.RestoreRevision( contextViewModel.ElementHistoryEntryView );
            }
            finally
            {
                // The busy cursor is released in finally whether the restore succeeds or throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
