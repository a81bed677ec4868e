/*
 * Restores the revision behind a file product history entry through RevisionService under a wait
 * cursor. It needs write access and the session's CreateRevisions flag, with no export right
 * check.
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
    public class FileProductHistoryEntryViewRestoreCommand : ViewModelCommand<FileProductHistoryEntryViewModel>
    {
        public override bool CanExecute(FileProductHistoryEntryViewModel contextViewModel)
        {
            // The cast requires an ObjectifSessionInfo; when CreateRevisions is false the command
            // is not offered.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override void Execute(FileProductHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(FileProductHistoryEntryViewModel));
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
