namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

    /// <summary>
    /// Implements the command 'Show History' for owning context 'Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram' and possibly derived contexts.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(500)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute()]
    public class UseCaseDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<UseCaseDiagramHistoryDialogModel>
    {
        /// <summary>
        /// Perform the command.
        /// </summary>
        /// <param name="contextViewModel">
        /// Dialog model to use from the RiA Framework.
        /// </param>
        /// <param name="contextView">
        /// Dialog to use from the RiA Framework.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {            
            // Only delegates to the base, which queries the model through QueryViewModelToProceed
            // and then passes it to ShowView.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Construct the target UseCaseDiagram HistoryDialogModel.
        /// </summary>
        /// <param name="contextViewModel">The context view model for which the command is executed.</param>
        /// <returns>The query <see cref="UseCaseDiagramHistoryDialogModel"/>.</returns>
        public override UseCaseDiagramHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            UseCaseDiagramHistoryDialogModel newViewModel = base.QueryViewModelToProceed(contextViewModel);
            // DevianceContextEntityId is a RevisionEntityId only when the command was invoked on a
            // UseCaseDiagramRevision, one of the two entity types this command is registered for.
            RevisionEntityId revisionEntityId = this.DevianceContextEntityId as RevisionEntityId;
            if (newViewModel != null && revisionEntityId != null)
            {
                // Only runs when the context is a revision id; for a live element no entry is
                // marked, so the dialog opens without a highlighted row.
                HistoryDialogService.HighlightNewestEntryBeforeRevision(newViewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);
            }

            return newViewModel;
        }

        /// <summary>
        /// Construct and display new view for use case diagram history.
        /// </summary>
        /// <param name="viewModelToShow">The view model to be shown within a new dialog.</param>
        protected override void ShowView(UseCaseDiagramHistoryDialogModel viewModelToShow)
        {
            // A null model means there is nothing to show, so no dialog opens and nothing needs to
            // be removed from the factory.
            if (viewModelToShow == null)
            {
                return;
            }
            
            ViewModelService.ViewService.ShowDialog(viewModelToShow,
                                   null,
                                   null,
                                   (Ixtevo.RiaFramework.RiaViewModel.DialogResult result) =>
                                   {
                                       // Runs whatever the dialog result is, so the history model
                                       // is removed from the ViewModelFactory on every close and
                                       // not kept for the next call.
                                       ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                                   });
        }

        /// <summary>
        /// Check whether the command can be executed. Additionally requires the session to create revisions.
        /// </summary>
        /// <param name="contextViewModel">
        /// Dialog model to use from the RiA Framework.
        /// </param>
        /// <returns>
        /// Returns true, if the command can be executed, otherwise returns false,
        /// </returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The cast assumes the session info is always an ObjectifSessionInfo; any other type
            // throws an InvalidCastException instead of returning false. base.CanExecute is
            // checked first, so the cast is only reached when the base allows the command.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
        // no manual modifications beyond this point
    }
}
