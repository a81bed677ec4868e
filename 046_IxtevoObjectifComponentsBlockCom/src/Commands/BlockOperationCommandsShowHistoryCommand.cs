/*
 * Opens a modal history dialog for a block operation or its revision, using the dialog model that
 * the base class builds. If the command's DevianceContextEntityId is a RevisionEntityId, the
 * newest history entry before that revision is highlighted before the model is handed on. When the
 * dialog closes, its view model instance is removed from the ViewModelFactory. The command is
 * offered only when the base check passes and the session has CreateRevisions set.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command to pop up the history of the block operation instance, if any.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockOperationRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class BlockOperationCommandsShowHistoryCommand : GenericProceedToNextViewCmd<BlockOperationHistoryDialogModel>
    {
        #region Execute

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override BlockOperationHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            BlockOperationHistoryDialogModel historyDialogViewModel = base.QueryViewModelToProceed(contextViewModel);

            // Returns the model untouched when the base built none, or when
            // DevianceContextEntityId is not a RevisionEntityId; a null id also fails the pattern,
            // so a plain workspace entity gets no highlight.
            if (historyDialogViewModel == null || !(this.DevianceContextEntityId is RevisionEntityId revisionEntityId))
            {
                return historyDialogViewModel;
            }

            // Each history entry is projected to its ElementHistoryEntryView, the type the service
            // works on, and the highlight is set on the model before it is returned, so the dialog
            // opens already marked.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(historyDialogViewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);

            return historyDialogViewModel;
        }

        protected override void ShowView(BlockOperationHistoryDialogModel viewModelToShow)
        {
            // A null model means there is nothing to show, so no dialog is opened.
            if (viewModelToShow == null)
            {
                return;
            }

            // The close callback ignores the dialog result, so the instance is released from the
            // factory however the dialog ends.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // inform the viewModelFactory that this particular VM instance
                // is no longer in use
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }

        #endregion Execute

        #region CanExecute

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Both conditions must hold, and the cast requires the session info to be an
            // ObjectifSessionInfo.
            return base.CanExecute(contextViewModel)
                   && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        #endregion CanExecute
    }
}
