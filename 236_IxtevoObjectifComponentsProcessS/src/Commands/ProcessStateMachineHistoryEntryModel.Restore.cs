/*
 * Restores the state machine to the revision of the chosen history entry, with write access
 * required. The busy cursor is set before the restore and reset in the finally block, so it is
 * cleared whether RestoreRevision succeeds or throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProcessStateMachineHistoryEntryRestoreCommand : ViewModelCommand<ProcessStateMachineHistoryEntryModel>
    {
        public override void Execute(ProcessStateMachineHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ProcessStateMachineHistoryEntryModel));
                // Receives the entry's ElementHistoryEntryView, the same value the export command
                // passes to ExportRevision.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
