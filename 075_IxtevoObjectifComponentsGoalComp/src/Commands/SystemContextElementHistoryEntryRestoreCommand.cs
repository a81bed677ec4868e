/*
 * Restores the revision behind a system context element history entry through RevisionService,
 * showing a wait cursor while it runs; write access is required.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPositionAttribute(100)]
    public class SystemContextElementHistoryEntryRestoreCommand : ViewModelCommand<SystemContextElementHistoryEntryModel> {
        public override void Execute(SystemContextElementHistoryEntryModel contextViewModel, object contextView) {
            // The cursor override is tied to the entry's model type and undone in finally, even
            // when RestoreRevision throws.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (SystemContextElementHistoryEntryModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
