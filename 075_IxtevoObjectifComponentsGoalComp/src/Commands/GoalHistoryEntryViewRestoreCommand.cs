/*
 * Restores the revision held by a goal history entry's ElementHistoryEntryView, requiring write
 * access and showing a wait cursor while RevisionService does the work.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GoalHistoryEntryViewRestoreCommand : ViewModelCommand<GoalHistoryEntryViewModel>
    {
        #region Public methods
        public override void Execute(GoalHistoryEntryViewModel contextViewModel, object contextView)
        {
            // The finally block resets the cursor override even when RestoreRevision throws, so a
            // failed restore does not leave the wait cursor in place.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(GoalHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        #endregion
    }
}
