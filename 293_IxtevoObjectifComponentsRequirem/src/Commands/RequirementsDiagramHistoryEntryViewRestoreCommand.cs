/*
 * Restores a requirements diagram to the revision held by a history entry, with a wait cursor
 * shown during the restore. It requires Write access and adds no CanExecute check of its own.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(100)]
    public class RequirementsDiagramHistoryEntryViewRestoreCommand : ViewModelCommand<RequirementsDiagramHistoryEntryViewModel>
    {
        #region Overrides of ViewModelCommand<RequirementsDiagramHistoryEntryViewModel>

        public override void Execute(RequirementsDiagramHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor is overridden inside the try so the finally block resets it even when
                // RestoreRevision throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RequirementsDiagramHistoryEntryViewModel));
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
