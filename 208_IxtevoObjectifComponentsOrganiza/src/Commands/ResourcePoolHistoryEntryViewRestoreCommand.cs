/*
 * Restores a resource pool to the revision held by a history entry. It requires write access and
 * shows a busy cursor while the revision service restores it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(300)]
    public class ResourcePoolHistoryEntryViewRestoreCommand : ViewModelCommand<ResourcePoolHistoryEntryViewModel>
    {
		public override void Execute(ResourcePoolHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // Overrides the cursor before the restore starts; the finally block resets it
                // whether RestoreRevision succeeds or throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ResourcePoolHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
