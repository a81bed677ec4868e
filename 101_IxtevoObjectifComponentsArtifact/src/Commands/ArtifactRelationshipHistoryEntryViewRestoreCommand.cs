/*
 * Write-access command on an artifact relationship history entry that restores the entry's
 * revision through the revision service while a busy cursor is forced.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    [CommandPositionAttribute(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ArtifactRelationshipHistoryEntryViewRestoreCommand : ViewModelCommand<ArtifactRelationshipHistoryEntryViewModel>
    {
   
  
		#region Public methods 


        public override void Execute(ArtifactRelationshipHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ArtifactHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                // Because this runs in finally, the cursor override is cleared even when the
                // restore throws, and the exception still propagates to the caller.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
     
		
	    #endregion  Public methods 
    }
}
