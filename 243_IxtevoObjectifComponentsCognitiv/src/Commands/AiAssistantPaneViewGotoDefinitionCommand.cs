/*
 * Opens the definition of the entity shown in an AI assistant pane. It hands the pane's EntityId,
 * together with the browser service and its QueryBrowserForGotoDefinition operation, to
 * GotoDefinitionService. The view-facing Execute triggers the navigation, while the overload
 * taking executeAsync only queries the context browser and returns its view model. Both overloads
 * pass an empty list of transfer view models.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class AiAssistantPaneViewGotoDefinitionCommand : ExecuteCmd<AiAssistantPaneViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoDefinition";

        protected override List<ViewModel> GetViewModelsToRefresh(AiAssistantPaneViewModel contextViewModel)
        {
            // The pane itself is the only view model listed for refresh after the command runs.
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(AiAssistantPaneViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(AiAssistantPaneViewModel contextViewModel, object contextView)
        {
            var dataTransferCmdViewModels = new List<ViewModel>();
            // The async decision comes from GetExecuteAsync, which in this class defers to the
            // base implementation.
            var executeAsync = GetExecuteAsync(contextViewModel);
            GotoDefinitionService.GotoDefinition(
                contextViewModel, contextViewModel.EntityId, ModelServiceId, OperationId, dataTransferCmdViewModels,
                executeAsync);
        }

        public override ViewModel Execute(AiAssistantPaneViewModel contextViewModel, bool executeAsync)
        {
            var dataTransferCmdViewModels = new List<ViewModel>();
            var retViewModel = GotoDefinitionService.QueryContextBrowser(
                contextViewModel, contextViewModel.EntityId, ModelServiceId, OperationId, dataTransferCmdViewModels,
                executeAsync);

            // The queried browser view model is returned as is, without further handling here.
            return retViewModel;
        }
    }
}
