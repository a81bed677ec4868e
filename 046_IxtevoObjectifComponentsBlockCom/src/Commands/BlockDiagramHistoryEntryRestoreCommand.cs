/*
 * Restores the revision referenced by a diagram history entry while a busy cursor is forced, and
 * resets the cursor in finally. It overrides no CanExecute and needs write rather than read
 * access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(100)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class BlockDiagramHistoryEntryRestoreCommand : ViewModelCommand<BlockDiagramHistoryEntryModel>
  {
    public override void Execute(BlockDiagramHistoryEntryModel contextViewModel, object contextView)
    {
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(BlockDiagramHistoryEntryModel));

        RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        // Reached whether or not RestoreRevision throws.
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
  }
}
