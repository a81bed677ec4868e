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
    /// Implements the command 'Show History' for owning context 'Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona' and possibly derived contexts.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(600)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute()]
    public class PersonaCommandsShowHistoryCommand : GenericProceedToNextViewCmd<PersonaHistoryDialogModel>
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
            // Delegates to the base, which first queries the view model and then shows it.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Construct the target Persona HistoryDialogModel.
        /// </summary>
        /// <param name="contextViewModel">The context view model for which the command is executed.</param>
        /// <returns>The query <see cref="PersonaHistoryDialogModel"/>.</returns>
        public override PersonaHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            PersonaHistoryDialogModel newViewModel = base.QueryViewModelToProceed(contextViewModel);
            // A plain Persona id gives null here and the history is shown without a highlight.
            RevisionEntityId revisionEntityId = this.DevianceContextEntityId as RevisionEntityId;
            if (newViewModel != null && revisionEntityId != null)
            {
                // Applies only when the command runs on a PersonaRevision: the newest history
                // entry older than that revision is marked.
                HistoryDialogService.HighlightNewestEntryBeforeRevision(newViewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);
            }

            return newViewModel;
        }

        /// <summary>
        /// Construct and display new view for persona history.
        /// </summary>
        /// <param name="viewModelToShow">The view model to be shown within a new dialog.</param>
        protected override void ShowView(PersonaHistoryDialogModel viewModelToShow)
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
                                       // The model is removed from the factory whatever the dialog
                                       // result is, so each opening builds a fresh one.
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
            // The cast throws if the session info is not an ObjectifSessionInfo. History is only
            // offered when the session creates revisions, and only after the base check passes.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
        // no manual modifications beyond this point
    }
}
