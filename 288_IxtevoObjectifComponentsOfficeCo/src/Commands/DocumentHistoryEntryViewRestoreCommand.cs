/*
 * Restores the revision behind a document history entry through RevisionService, showing a wait
 * cursor while it runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(400)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentHistoryEntryViewRestoreCommand : ViewModelCommand<DocumentHistoryEntryViewModel>
  {
    public override void Execute(DocumentHistoryEntryViewModel contextViewModel, object contextView)
    {
      try
      {
        // The wait cursor is set before the restore and reset in finally, so it is cleared whether
        // the restore succeeds or throws.
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (DocumentHistoryEntryViewModel));
        RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
  }
}
