/*
 * Restores a requirement history entry by passing its ElementHistoryEntryView to
 * RevisionService.RestoreRevision while the cursor shows busy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementHistoryEntryViewRestoreCommand : ViewModelCommand<RequirementHistoryEntryViewModel>
    {
        /// <summary>
        /// Executes this command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(RequirementHistoryEntryViewModel contextViewModel, object contextView)
        {
            // The finally block resets the cursor override even when the restore throws, so the
            // busy cursor cannot stay in place.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(RequirementHistoryEntryViewModel));
                // The restore runs within this call, so the busy cursor covers its whole duration.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
