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
    /// ShowHistory Command for Entity System Context
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependentAttribute()]
    [CommandPositionAttribute(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextElementRevision")]
    public class SystemContextElementCommandsShowHistoryCommand : GenericProceedToNextViewCmd<SystemContextElementHistoryDialogModel>
    {
        /// <summary>
        /// Executes the command and refreshes the view on the given context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">view that triggered the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView) 
        {
            // Registered for both the live element and its revision type, so the context id may be
            // either a plain entity id or a RevisionEntityId.
            base.Execute(contextViewModel, contextView);
        }
        
        /// <summary>
        /// Creates the ViewModel that should be shown in the next dialog.
        /// Default: calling QueryDialog on the corresponding historyService
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <returns>ViewModel showing the new dialog</returns>      
        public override SystemContextElementHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            SystemContextElementHistoryDialogModel viewModelToReturn = base.QueryViewModelToProceed(contextViewModel);
            
            // A non-null id here means the history was opened from a revision rather than from the
            // live element.
            RevisionEntityId relevantRevisionId = this.DevianceContextEntityId as RevisionEntityId;
            if (viewModelToReturn == null || relevantRevisionId == null)
            {
                // Opened on the live element, so no entry is highlighted and the history is shown
                // unchanged.
                return viewModelToReturn;
            }

            // The entry to highlight is the newest one dated before the revision, so the user sees
            // the state that the revision captured.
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
        protected override void ShowView(SystemContextElementHistoryDialogModel viewModelToShow)
        {
            if (viewModelToShow != null)
            {
                // The view model is removed from the factory when the dialog closes, so each
                // opening builds a fresh history instead of reusing a cached one.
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
            // History is hidden entirely when the session does not create revisions, even though
            // only read access is required.
            return base.CanExecute(contextViewModel) 
                    && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
