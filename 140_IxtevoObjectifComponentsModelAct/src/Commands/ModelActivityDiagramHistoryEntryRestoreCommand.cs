/*
 * Restores the activity diagram revision behind a history entry through RevisionService, using the
 * entry's ElementHistoryEntryView. A wait cursor covers the call and is reset in a finally block,
 * so it is cleared even if the restore throws. Delete access is required.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ModelActivityDiagramHistoryEntryRestoreCommand : ViewModelCommand<ModelActivityDiagramHistoryEntryModel>
    {
        public override void Execute(ModelActivityDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ModelActivityDiagramHistoryEntryModel));
                // Passes the entry's ElementHistoryEntryView, not the entry model itself.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);                
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();              
            }
        }
    }
}
