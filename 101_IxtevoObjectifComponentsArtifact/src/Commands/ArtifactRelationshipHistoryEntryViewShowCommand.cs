/*
 * Opens an artifact relationship dialog in read-only mode, queried with the selected history entry
 * as its context, and is offered only when the session allows revisions. The dialog model is
 * queried, marked read-only and shown. Its instance is removed from the view model factory when
 * the dialog closes.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ArtifactRelationshipHistoryEntryViewShowCommand : ProceedToNextViewCmd<ArtifactRelationshipHistoryEntryViewModel, ArtifactRelationshipDialogModel>
    {
        
		#region Overrides of ViewProceedingCmd<ArtifactRelationshipHistoryEntryViewModel>

		public override void Execute(ArtifactRelationshipHistoryEntryViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ArtifactRelationshipHistoryEntryViewModel contextViewModel)
        {
            // The session info is cast directly, so the base checks and the CreateRevisions flag
            // must both pass.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
		#endregion  Overrides of ViewProceedingCmd<ArtifactRelationshipHistoryEntryViewModel>

		
		#region Overrides of ProceedToNextViewCmd<ArtifactRelationshipHistoryEntryViewModel,ArtifactRelationshipDialogModel>

		public override ArtifactRelationshipDialogModel QueryViewModelToProceed(ArtifactRelationshipHistoryEntryViewModel contextViewModel)
        {
            var artifactRelationshipBox = ViewModelService.QueryViewModel<ArtifactRelationshipDialogModel>(contextViewModel);
            
            // This is set before the model is returned for showing, so the dialog opens with
            // editing disabled.
            artifactRelationshipBox.IsReadOnly = true;
            
            return artifactRelationshipBox;
        }
		
		#endregion  Overrides of ProceedToNextViewCmd<ArtifactRelationshipHistoryEntryViewModel,ArtifactRelationshipDialogModel>

		
		#region Overrides of ProceedToNextViewCmd<ArtifactRelationshipHistoryEntryViewModel,ArtifactRelationshipDialogModel>

		protected override void ShowView(ArtifactRelationshipDialogModel viewModelToShow)
        {
            ViewModelService.ViewService.ShowDialog(viewModelToShow, 
                callback: result =>
                              {
                                  // The dialog result is ignored, so the instance is released from
                                  // the factory however the dialog was closed.
                                  ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                              });
        }
		#endregion  Overrides of ProceedToNextViewCmd<ArtifactRelationshipHistoryEntryViewModel,ArtifactRelationshipDialogModel>
	}
}
