/*
 * Restores the revision behind a stakeholder history entry through RevisionService, with a wait
 * cursor shown while it runs; write access is required.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPositionAttribute(100)]
    public class StakeholderHistoryEntryViewRestoreCommand : ViewModelCommand<StakeholderHistoryEntryViewModel> {
        public override void Execute(StakeholderHistoryEntryViewModel contextViewModel, object contextView) {
            // The cursor override is tied to the entry's view model type and undone in finally,
            // even if RestoreRevision throws.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (StakeholderHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
