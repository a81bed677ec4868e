using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// The command for executing the GotoDefinition-Function on the source activity of the control flow. Calls the back end to resolve the recent selected 
    /// browserviewmodelinstance to the wanted browserviewmodelinstance to which the context paths lead to. The result then is
    /// pushed to the Context Browser. 
    /// </summary>
    [CommandPositionAttribute(1300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent()]
    public class ActivityDialogInputControlFlowViewGotoDefinitionCommand: ExecuteCmd<ActivityDialogInputControlFlowViewModel>
    {
        /// <summary>
        /// Overrides the service this command is using. In this case, the shared context browser service.
        /// </summary>
        protected override string ModelServiceId
        {
            // This name and OperationId choose the back end service and operation that resolve the
            // source activity into a browser view model.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }
		/// <summary>
        /// Overrides the operation which gets called on the service. In this case, the shared context browser storage function.
        /// </summary>
        protected override string OperationId
        {
            // The operation name must match the one the browser service exposes; it is passed
            // unchanged to GotoDefinitionService.
            get { return "QueryBrowserForGotoActivityDefinition";}
        }

        /// <summary>
        /// Overrides the <see cref="ExecuteCmd.GetViewModelsToRefresh"/>, which are used by
        /// the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService"/>
        /// to refresh the basic context browser view model.
        /// </summary>
        /// <param name="contextViewModel">The related context view model</param>
        /// <returns>All view models which are to be refreshed by building up a new context browser</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ActivityDialogInputControlFlowViewModel contextViewModel)
        {
            // Only the context view model is refreshed after the browser is rebuilt.
            return new List<ViewModel>{contextViewModel};
        }

        /// <summary>
        /// Overrides the <see cref="ExecuteCmd.GetExecuteAsync(ViewModel)"/>.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <returns>
        /// true if asynchronous use is allowed, otherwise false.
        /// </returns>
        protected override bool GetExecuteAsync(ActivityDialogInputControlFlowViewModel contextViewModel)
        {
            // This keeps the base decision on asynchronous execution unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }
        
        /// <summary>
        /// Executes the GotoDefinition command.
        /// </summary>
        /// <param name="contextViewModel">The context view model the command is called on.</param>
        public override void Execute(ActivityDialogInputControlFlowViewModel contextViewModel, object contextView)
        {
            // The target of the jump is always the source activity of the control flow, never the
            // flow itself.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceActivityId, 
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Overrides the <see cref="ExecuteCmd.GetInputViewModels"/> method, just returning a ContextPathPairViewModel.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <returns>The ContextPathPairViewModel.</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(ActivityDialogInputControlFlowViewModel contextViewModel)
        {
            // The single input is the context path built from the source activity id.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceActivityId);
        }

        /// <summary>
        /// Overrides the <see cref="ExecuteCmd.Execute(ViewModel,bool)"/> method, to call the Context-Browser-Service.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <param name="executeAsync">To trigger asynchronous usage.</param>
        /// <returns>The constructed BrowserViewModel</returns>
        public override ViewModel Execute(ActivityDialogInputControlFlowViewModel contextViewModel, bool executeAsync)
        {
            // This returns the browser view model built for the source activity, using the same
            // service, operation and refresh list as the UI path above.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceActivityId, ModelServiceId, 
                OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
