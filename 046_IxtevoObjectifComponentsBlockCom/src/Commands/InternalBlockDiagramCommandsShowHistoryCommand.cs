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
    /// Defines show history commands for a given internal block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(700), IsSessionContextIndependent]
    public class InternalBlockDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<InternalBlockDiagramHistoryDialogModel>
    {
        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <param name="contextView">Related context view</param>
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // Base flow: QueryViewModelToProceed, then ShowView.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Queries the context view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>The new context view model.</returns>
        public override InternalBlockDiagramHistoryDialogModel QueryViewModelToProceed(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // The base query builds the history model; highlighting is added only for revisions.
            InternalBlockDiagramHistoryDialogModel blockDiagramHistoryDialogModel = base.QueryViewModelToProceed(contextViewModel);
            // The ID is a RevisionEntityId only when invoked on an internal block diagram
            // revision; otherwise the cast gives null.
            var revisionEntityId = DevianceContextEntityId as RiaFramework.RiaViewData.RevisionEntityId;
            // No highlight without a revision reference point.
            if (blockDiagramHistoryDialogModel == null || revisionEntityId == null)
                return blockDiagramHistoryDialogModel;

            // Lazy projection, evaluated when the highlight service enumerates it.
            var historyViewModels = blockDiagramHistoryDialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView);

            // Highlights the newest history entry older than the selected revision.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(historyViewModels, revisionEntityId);

            return blockDiagramHistoryDialogModel;
        }

        protected override void ShowView(InternalBlockDiagramHistoryDialogModel viewModelToShow)
        {
            // No dialog opens when the query produced no model.
            if (viewModelToShow == null)
            {
                return;
            }
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
            {
                // Removes the model from the factory on close so the next open builds fresh
                // history.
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
            // History is available only when the session allows revisions.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
