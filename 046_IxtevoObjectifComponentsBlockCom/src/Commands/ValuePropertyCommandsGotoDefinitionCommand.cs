/*
 * Navigates from a value property to its definition. The context view model,
 * DevianceContextEntityId, the browser service id and the QueryBrowserForGotoSemanticElement
 * operation go to GotoDefinitionService, and only the context view model is refreshed. The
 * view-based Execute leaves the navigation to the service. The overload with executeAsync returns
 * the view model that the browser query yields.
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
    /// Bound to ValueProperty entities at position 300. Needs read access only and is marked
    /// independent of the session context.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ValuePropertyCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId =>
            "QueryBrowserForGotoSemanticElement";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Each call builds a fresh single-item list, so the refresh set is exactly the context
            // view model.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Delegates to the base. Its result is the async flag used by the view-based Execute.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel,
                                                 DevianceContextEntityId,
                                                 ModelServiceId,
                                                 OperationId,
                                                 GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // One input view model is yielded, built from DevianceContextEntityId on enumeration.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // The caller's executeAsync is used here rather than GetExecuteAsync.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                                                             DevianceContextEntityId,
                                                             ModelServiceId,
                                                             OperationId,
                                                             GetViewModelsToRefresh(contextViewModel),
                                                             executeAsync);
        }
    }
}
