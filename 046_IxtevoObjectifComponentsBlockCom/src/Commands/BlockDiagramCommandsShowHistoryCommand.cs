using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines show history commands for a given block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(700), IsSessionContextIndependent]
    public class BlockDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<BlockDiagramHistoryDialogModel>
    {
        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <param name="contextView">Related context view</param>
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // No extra behaviour; the base flow calls QueryViewModelToProceed and then ShowView.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Queries the context view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>The new context view model.</returns>
        public override BlockDiagramHistoryDialogModel QueryViewModelToProceed(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // The base query builds the history dialog model; highlighting is applied afterwards
            // to its entries.
            BlockDiagramHistoryDialogModel blockDiagramHistoryDialogModel = base.QueryViewModelToProceed(contextViewModel);
            // Only when the command runs on a revision is the ID a RevisionEntityId; for the live
            // diagram the cast yields null.
            var revisionEntityId = DevianceContextEntityId as RiaFramework.RiaViewData.RevisionEntityId;
            // Without a revision there is no reference point, so the history is returned without a
            // highlight.
            if (blockDiagramHistoryDialogModel == null || revisionEntityId == null)
                return blockDiagramHistoryDialogModel;

            // The projection is lazy; the entries are enumerated when the highlight service walks
            // them.
            var historyViewModels = blockDiagramHistoryDialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView);

            // Marks the latest history entry that precedes the selected revision, pointing the
            // user at the state the revision was taken from.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(historyViewModels, revisionEntityId);

            return blockDiagramHistoryDialogModel;
        }

        protected override void ShowView(BlockDiagramHistoryDialogModel viewModelToShow)
        {
            // A null model means the base query produced nothing to show, so no dialog opens.
            if (viewModelToShow == null)
            {
                return;
            }
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
            {
                // Releases the dialog model from the factory once the dialog closes, so repeated
                // opens do not reuse a stale history.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }
        /// <summary>
        /// Determines whether the specified context view model can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified context view model; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // History is hidden when the session does not allow revisions, even though it is only
            // a read view.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
