/*
 * Restores the revision behind a document template history entry through RevisionService, with a
 * wait cursor shown meanwhile.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentTemplateHistoryEntryViewRestoreCommand : ViewModelCommand<DocumentTemplateHistoryEntryViewModel>
  {
    public override void Execute(
      DocumentTemplateHistoryEntryViewModel contextViewModel,
      object contextView)
    {
      // Resetting the cursor in finally clears the wait cursor even when the restore throws.
      try
      {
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
