using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Executes the restore operation and substitutes the element with the selected revision.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SpecificationHistoryEntryViewRestoreCommand : ViewModelCommand<SpecificationHistoryEntryViewModel>
    {
        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(SpecificationHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The wait cursor is scoped to this view model type, and the finally block resets
                // it even if the restore throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SpecificationHistoryEntryViewModel));
                // Replaces the current element with the state stored in the selected history
                // entry.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
