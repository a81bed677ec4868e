/*
 * Restores a persona to the revision held by a selected history entry, which needs write access. A
 * wait cursor covers the call to the revision service.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Implements the restore command for history entries of persona dialogs.
  /// </summary>
  [CommandPosition(100)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
  public class PersonaHistoryEntryRestoreCommand : ViewModelCommand<PersonaHistoryEntryModel>
  {
    /// <inheritdoc />
    public override void Execute(PersonaHistoryEntryModel contextViewModel, object contextView)
    {
      // The finally block resets the cursor, so an exception from the restore does not leave the
      // wait cursor showing.
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PersonaHistoryEntryModel));
        RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
  }
}
