/*
 * Restores the revision behind a system context rule history entry, with a wait cursor shown while
 * RevisionService does the work. The cursor is reset in a finally block, so it is restored whether
 * the restore succeeds or throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Restore element.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(200)]
    public class SystemContextRuleHistoryEntryViewRestoreCommand : ViewModelCommand<SystemContextRuleHistoryEntryViewModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(SystemContextRuleHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor is set inside the try, so the reset in finally covers a failure at
                // any step.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(GoalHistoryEntryViewModel));

                // The entry's ElementHistoryEntryView is the revision handed to RevisionService
                // for restoring.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
