/*
 * Restores the revision behind a directory product history entry through RevisionService under a
 * wait cursor. It needs write access on the command attribute and the session's CreateRevisions
 * flag, but no export/import right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DirectoryProductHistoryEntryViewRestoreCommand : ViewModelCommand<DirectoryProductHistoryEntryViewModel>
    {
        public override bool CanExecute(DirectoryProductHistoryEntryViewModel contextViewModel)
        {
            // The cast requires an ObjectifSessionInfo; when CreateRevisions is false the command
            // is not offered.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override void Execute(DirectoryProductHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(DirectoryProductHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                // The finally block resets the cursor even if the restore throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
