/*
 * Restores the element group to the revision held by the chosen history entry and shows a wait
 * cursor while this runs. Needs write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

using RevisionService = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.RevisionService;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementGroupHistoryEntryViewRestoreCommand : ViewModelCommand<ElementGroupHistoryEntryViewModel>
    {
        public override void Execute(ElementGroupHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The finally block resets the cursor even when the restore throws, so the wait
                // state cannot remain.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ElementGroupHistoryEntryViewModel));
                RevisionService.RestoreElementGroupRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
