/*
 * Navigates from a flow property to its definition. It hands the context view model,
 * DevianceContextEntityId, the browser service id and the QueryBrowserForGotoSemanticElement
 * operation to GotoDefinitionService. The view-based Execute lets the service perform the
 * navigation. The overload that takes executeAsync returns the view model produced by the browser
 * query. Both refresh only the context view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Needs read access only, is marked independent of the session context, and sits at position
    /// 300.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FlowPropertyCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId =>
            "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// A new list holding only the context view model is built on each call.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The async flag comes from GetExecuteAsync here, whereas the other overload receives
            // it from its caller.
            GotoDefinitionService.GotoDefinition(contextViewModel,
                                                 DevianceContextEntityId,
                                                 ModelServiceId,
                                                 OperationId,
                                                 GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // One input view model, built from DevianceContextEntityId, is yielded lazily when the
            // sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Returns the browser query result to the caller instead of discarding it.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                                                             DevianceContextEntityId,
                                                             ModelServiceId,
                                                             OperationId,
                                                             GetViewModelsToRefresh(contextViewModel),
                                                             executeAsync);
        }
    }
}
