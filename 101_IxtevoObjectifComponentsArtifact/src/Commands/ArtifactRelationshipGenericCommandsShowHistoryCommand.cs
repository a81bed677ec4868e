/*
 * Opens the history dialog for an artifact relationship or one of its revisions, and is offered
 * only when the session allows revisions. When the command's entity id is a revision id, the
 * newest history entry before that revision is highlighted before the dialog is shown. The
 * dialog's view model is removed from the factory once the dialog closes.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ArtifactRelationshipRevision")]    
    [CommandRequiredAccessRight(AccessKind.Read)]
    [GenericCommandContextMenuBehavior]    
    [IsSessionContextIndependentAttribute]
    public class ArtifactRelationshipGenericCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ArtifactRelationshipHistoryDialogModel>
    {
        public override ArtifactRelationshipHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var viewModel = base.QueryViewModelToProceed(contextViewModel);

            // The as-cast yields null for ids that are not revision ids, and in that case the view
            // model is returned without any highlight.
            var revId = DevianceContextEntityId as RevisionEntityId;
            if (viewModel == null || revId == null) return viewModel;
            HistoryDialogService.HighlightNewestEntryBeforeRevision(
                viewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revId);
            return viewModel;
        }

        protected override void ShowView(ArtifactRelationshipHistoryDialogModel viewModelToShow)
        {
            // A null view model shows no dialog and leaves the factory untouched.
            if (viewModelToShow == null) return;
            ViewModelService.ViewService.ShowDialog(viewModelToShow,
                callback: result =>
                {
                    // The dialog result is ignored, so the instance is released from the factory
                    // however the dialog was closed.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                });
        }
        
        #region Overrides of GenericProceedToNextViewCmd<ArtifactRelationshipHistoryDialogModel>

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        #endregion
    }
}
