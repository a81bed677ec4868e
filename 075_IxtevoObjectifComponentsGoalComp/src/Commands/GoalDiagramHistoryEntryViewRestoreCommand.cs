/*
 * Restores the revision behind a goal diagram history entry through RevisionService, showing a
 * wait cursor while it runs; write access is required.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPositionAttribute(100)]
    public class GoalDiagramHistoryEntryViewRestoreCommand : ViewModelCommand<GoalDiagramHistoryEntryViewModel> {
        public override void Execute(GoalDiagramHistoryEntryViewModel contextViewModel, object contextView) {
            // The cursor override is tied to the entry's view model type and undone in finally,
            // even when RestoreRevision throws.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (GoalDiagramHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
