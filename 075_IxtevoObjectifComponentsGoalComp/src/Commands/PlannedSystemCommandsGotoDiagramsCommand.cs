namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// GotoDiagrams Command for Entity Planned System
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [CommandPositionAttribute(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
    public class PlannedSystemCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Perform the action of the command and update the controlling view model
        /// Default: calls <see cref="QueryViewModelToProceed"/> delegates <see cref="ShowView"/>.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">view that triggered the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView) 
        {
            // This command has no model service; it only builds a selection dialog of the diagrams
            // that contain the element.
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel); ;
            ShowView(viewModelToShow);
        }

        /// <summary>
        /// Creates the ViewModel that should be shown in the next dialog.    
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <returns>ViewModel showing the new dialog</returns>
        public SelectDiagramsDialogModel  QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The result may be null, for example when no dialog can be built; ShowView then shows
            // nothing.
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }
        
        /// <summary>
        /// Tries to show the viewModel in window. If the window is already being shown in Window, 
        /// the window should be brought to top.
        /// </summary>
        /// <param name="viewModelToShow">ViewModel that should be shown; null if there are missing input fields or dialog aborted (Cancel-Pressed)</param>
        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow != null)
            {
                // The dialog's view model is released from the factory on close so a later call
                // queries the diagram list afresh.
                ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
            }
        }
    }
}
