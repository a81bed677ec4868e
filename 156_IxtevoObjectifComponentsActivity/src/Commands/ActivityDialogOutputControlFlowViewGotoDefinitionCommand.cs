/*
 * Sends the user from an outgoing control flow to the definition of its target activity by
 * delegating to GotoDefinitionService with the flow's TargetActivityId and the browser service's
 * goto operation. The view-driven Execute takes the async flag from GetExecuteAsync. The overload
 * taking executeAsync returns the browser view model from QueryContextBrowser. Both refresh only
 * the flow view model itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Springt zur Definition der Zielaktivität des ausgehenden Kontrollflusses.
    /// </summary>
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityDialogOutputControlFlowViewGotoDefinitionCommand : ExecuteCmd<ActivityDialogOutputControlFlowViewModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <inheritdoc />
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoActivityDefinition"; }
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(ActivityDialogOutputControlFlowViewModel contextViewModel)
        {
            // Only the flow view model is refreshed after navigation.
            return new List<ViewModel> { contextViewModel };
        }
        /// <inheritdoc />
        protected override bool GetExecuteAsync(ActivityDialogOutputControlFlowViewModel contextViewModel)
        {
            // The async decision is left to the base class unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ActivityDialogOutputControlFlowViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(
                contextViewModel, contextViewModel.TargetActivityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(ActivityDialogOutputControlFlowViewModel contextViewModel)
        {
            // A single input view model, built from the target activity id, is yielded for the
            // operation.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetActivityId);
        }

        /// <inheritdoc />
        public override ViewModel Execute(ActivityDialogOutputControlFlowViewModel contextViewModel, bool executeAsync)
        {
            // Same arguments as the view overload, but the caller fixes executeAsync and receives
            // the queried browser view model.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetActivityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
