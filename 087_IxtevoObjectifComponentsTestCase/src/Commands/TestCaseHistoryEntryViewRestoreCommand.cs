/*
 * Restores the revision held by a test case history entry, showing a wait cursor during the call.
 * The finally block resets the cursor even if RestoreRevision throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseHistoryEntryViewRestoreCommand : ViewModelCommand<TestCaseHistoryEntryViewModel>
    {
        public override void Execute(TestCaseHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(TestCaseHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                CursorService.ResetOverrideCursor();
            }
        }
    }
}
