/*
 * Restores a use case to the revision held by a selected history entry by passing the entry's
 * history view to the revision service. The command needs write access and sets no wait cursor
 * around the restore.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Implements the restore command for history entries of use case view models.
  /// </summary>
  [CommandPosition(100)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
  public class UseCaseHistoryEntryViewRestoreCommand : ViewModelCommand<UseCaseHistoryEntryViewModel>
  {
    /// <inheritdoc />
    public override void Execute(UseCaseHistoryEntryViewModel contextViewModel, object contextView)
    {
      RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
    }
  }
}
