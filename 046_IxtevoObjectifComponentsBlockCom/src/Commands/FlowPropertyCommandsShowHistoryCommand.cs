/*
 * Opens a modal history dialog for a flow property or its revision, using the dialog model that
 * the base class builds. When the command's DevianceContextEntityId is a RevisionEntityId, the
 * newest history entry before that revision is highlighted first. When the dialog closes, its view
 * model instance is removed from the ViewModelFactory. The command is offered only if the base
 * check passes and the session's CreateRevisions flag is true.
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
    /// Command to pop up the history of the block flow property instance, if any.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPropertyRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FlowPropertyCommandsShowHistoryCommand : GenericProceedToNextViewCmd<FlowPropertyHistoryDialogModel>
    {
        #region Execute

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override FlowPropertyHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            FlowPropertyHistoryDialogModel historyDialogViewModel = base.QueryViewModelToProceed(contextViewModel);

            // The model is returned unchanged when the base produced none, or when
            // DevianceContextEntityId is not a RevisionEntityId; a null id fails the pattern too,
            // so there is no highlight for a plain workspace entity.
            if (historyDialogViewModel == null || !(this.DevianceContextEntityId is RevisionEntityId revisionEntityId))
            {
                return historyDialogViewModel;
            }

            // History entries are mapped to their ElementHistoryEntryView for the service, and the
            // highlight is applied before the model is returned, so the dialog opens with it
            // already in place.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(historyDialogViewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);

            return historyDialogViewModel;
        }

        protected override void ShowView(FlowPropertyHistoryDialogModel viewModelToShow)
        {
            // With no model there is nothing to display, so no dialog is shown.
            if (viewModelToShow == null)
            {
                return;
            }

            // The callback does not look at the dialog result, so the instance is freed from the
            // factory on every close.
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
            // The cast assumes the session info is an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel)
                   && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        #endregion CanExecute
    }
}
