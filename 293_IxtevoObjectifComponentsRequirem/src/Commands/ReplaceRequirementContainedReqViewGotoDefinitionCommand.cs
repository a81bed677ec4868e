/*
 * Offers a read-access command on the replace-requirement contained view that jumps to the
 * definition of the view model's target requirement through the core browser service. Both Execute
 * overloads pass GotoDefinitionService the target's EntityId, the service and operation ids, and
 * the list of view models to refresh. The void overload triggers navigation, and the other returns
 * the browser view model queried for that target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ReplaceRequirementContainedReqViewGotoDefinitionCommand : ExecuteCmd<ReplaceRequirementContainedReqViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoDefinition";


        /// <summary>
        /// Because of yield, GetInputViewModel runs only when the sequence is enumerated, and it
        /// reads TargetRequirement.EntityId at that moment.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ReplaceRequirementContainedReqViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetRequirement.EntityId);
        }

        /// <summary>
        /// Only the context view model itself is refreshed after the operation, and each call
        /// builds a new list.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ReplaceRequirementContainedReqViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        /// <summary>
        /// Delegates unchanged to the base decision; the void Execute passes this value as
        /// executeAsync.
        /// </summary>
        protected override bool GetExecuteAsync(ReplaceRequirementContainedReqViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ReplaceRequirementContainedReqViewModel contextViewModel, object contextView)
        {
            // Without a target there is nothing to navigate to, and returning here keeps the
            // EntityId reads below from dereferencing null.
            if (contextViewModel.TargetRequirement == null)
                return;

            GotoDefinitionService.GotoDefinition(
                contextViewModel,
                contextEntityId: contextViewModel.TargetRequirement.EntityId,
                modelService: ModelServiceId,
                operation: OperationId,
                viewModelsToRefresh: GetViewModelsToRefresh(contextViewModel),
                executeAsync: GetExecuteAsync(contextViewModel),
                contextIsSource: null);
        }

        /// <summary>
        /// Takes executeAsync from the caller instead of GetExecuteAsync, and returns the view
        /// model from QueryContextBrowser rather than navigating.
        /// </summary>
        public override ViewModel Execute(ReplaceRequirementContainedReqViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetRequirement.EntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
