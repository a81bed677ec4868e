namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// GotoDefinition Command for Entity Planned System
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.List)]
    [IsSessionContextIndependentAttribute()]
    [PopupCommandAttribute(1)]
    [CommandPositionAttribute(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemRevision")]
    public class PlannedSystemCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// The browser service locates the semantic element behind this entry so the view can jump
        /// to where it is defined.
        /// </summary>
        protected override string ModelServiceId {get {return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";}}
    
        protected override string OperationId {get {return "QueryBrowserForGotoSemanticElement";}}
        
        /// <summary>
        /// Get ViewModels needding Refresh after the Command was executed.
        /// Default: List containing contextViewModel.
        /// </summary>
        /// <param name="contextViewModel">ViewModel related to the DevianceContextElement</param>
        /// <returns>List of ViewModel that need a refresh</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) 
        {
            // Navigation itself changes no data; refreshing the context keeps it consistent with
            // the browser that gets selected.
            return new List<ViewModel>() { contextViewModel };
        }
        
        /// <summary>
        /// Get whether the command should be executed asynchronously.
        /// Default: Deferment after the corresponding configuration setting of the command.
        /// </summary>
        /// <param name="contextViewModel">Context on that the command was executed</param>
        /// <returns>Whether the command should be executed asynchronously</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel) 
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        
        /// <summary>
        /// Executes the command and refreshes the view on the given context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">view that triggered the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView) 
        {
            // This bypasses the base execution pipeline and hands everything to
            // GotoDefinitionService, so base behaviour such as the usual refresh handling applies
            // only as far as that service uses the values passed here.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                   GetExecuteAsync(contextViewModel));
        }
        
        /// <summary>
        ///<see cref="GenericViewModelCommand.GetInputViewModels" /> for documentation.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <returns>Needed ViewModels</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) 
        {
            // The input comes from the entity id alone, so the command works the same for the live
            // system and for its revision.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }
        
        /// <summary>
        /// Perform the action of the command without executing tasks, that can influence the view or models.
        /// <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand.Execute(ViewModel,Boolean)" /> for documentation.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="executeAsync">should the models refresh be executed asynchronism</param>
        /// <returns>Next container model to open</returns>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync) 
        {
            // The trailing null leaves the optional browser argument unset; the method returns the
            // container model to open, and returns no view change by itself.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, 
                                                               GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
