namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// ShowHistory Command for Entity Planned System
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependentAttribute()]
    [CommandPositionAttribute(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemRevision")]
    public class PlannedSystemCommandsShowHistoryCommand : GenericProceedToNextViewCmd<PlannedSystemHistoryDialogModel>
    {
        /// <summary>
        /// Executes the command and refreshes the view on the given context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">view that triggered the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView) 
        {
            // Registered for both the live system and its revision type; the revision case is
            // handled when the dialog model is built.
            base.Execute(contextViewModel, contextView);
        }
        
        /// <summary>
        /// Creates the ViewModel that should be shown in the next dialog.
        /// Default: calling QueryDialog on the corresponding historyService
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <returns>ViewModel showing the new dialog</returns>      
        public override PlannedSystemHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            PlannedSystemHistoryDialogModel viewModelToReturn = base.QueryViewModelToProceed(contextViewModel);
            
            // Only a RevisionEntityId triggers highlighting; a plain entity id returns the full
            // history without a mark.
            RevisionEntityId relevantRevisionId = this.DevianceContextEntityId as RevisionEntityId;
            if (viewModelToReturn == null || relevantRevisionId == null)
            {
                return viewModelToReturn;
            }

            // Highlights the newest history entry dated before the revision, which marks the state
            // that revision froze.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(
                viewModelToReturn.HistoryEntries.Select(he => he.ElementHistoryEntryView), relevantRevisionId);
            
            return viewModelToReturn;
        }
        
        /// <summary>
        /// Tries to show the viewModel in window. If the window is already being shown in Window, 
        /// the window should be brought to top.
        /// Default: Calling Show of the <see cref="Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService"/> if <param name="viewModelToShow">viewModelToShow</param> is not null, 
        /// but the opening of the view is not closed by removing the viewModel
        /// </summary>
        /// <param name="viewModelToShow">ViewModel that should be shown; null if there are missing input fields or dialog aborted (Cancel-Pressed)</param>
        protected override void ShowView(PlannedSystemHistoryDialogModel viewModelToShow)
        {
            if (viewModelToShow != null)
            {
                // Removing the model on close prevents a cached, outdated history from being
                // reused the next time the dialog opens.
                ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
            }
        }
        
        /// <summary>
        /// <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.GenericProceedToNextViewCmd.CanExecute"/> for documentation.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <returns>Whether we can execute the command</returns>      
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The cast assumes the session info is an ObjectifSessionInfo; history is only offered
            // when revisions are enabled in the session.
            return base.CanExecute(contextViewModel) 
                    && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
