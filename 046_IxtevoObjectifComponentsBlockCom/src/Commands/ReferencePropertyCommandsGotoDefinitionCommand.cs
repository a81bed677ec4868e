/*
 * Navigates from a reference property to its definition through GotoDefinitionService. It passes
 * the browser service id, the QueryBrowserForGotoSemanticElement operation,
 * DevianceContextEntityId and a refresh list holding only the context view model. The view-based
 * Execute lets the service do the navigation, using the async flag from GetExecuteAsync. The other
 * overload returns the browser query result and takes the flag from its caller.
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
    /// Position 400, carries PopupCommand(1), needs read access only and is independent of the
    /// session context.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
    [CommandPosition(400)]
    [PopupCommand(1)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ReferencePropertyCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId =>
            "QueryBrowserForGotoSemanticElement";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // A new list is built on each call, so a caller that changes it does not affect later
            // calls.
            return new List<ViewModel> { contextViewModel };
        }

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
            // Yields exactly one input view model, created from DevianceContextEntityId when the
            // sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // The caller's executeAsync is passed through unchanged, and the query result is
            // returned.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                                                             DevianceContextEntityId,
                                                             ModelServiceId,
                                                             OperationId,
                                                             GetViewModelsToRefresh(contextViewModel),
                                                             executeAsync);
        }
    }
}
