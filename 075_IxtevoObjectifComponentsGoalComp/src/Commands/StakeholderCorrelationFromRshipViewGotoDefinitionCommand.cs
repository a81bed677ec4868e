/*
 * Sends the user from a stakeholder correlation row to the definition of the entity in its
 * CorrelationFromStakeholder. Both Execute overloads pass the same entity id, service id and
 * operation id to GotoDefinitionService. The view-bound overload calls GotoDefinition, while the
 * model-only overload returns the view model from QueryContextBrowser. The context view model is
 * the only view model handed over for refresh.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class StakeholderCorrelationFromRshipViewGotoDefinitionCommand : ExecuteCmd<StakeholderCorrelationFromRshipViewModel>
    {
        /// <summary>
        /// Both Execute overloads pass these two ids to GotoDefinitionService verbatim, so a
        /// mistyped string is not caught at compile time.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoDefinition";

        protected override IEnumerable<ViewModel> GetInputViewModels(StakeholderCorrelationFromRshipViewModel contextViewModel)
        {
            // Yields exactly one input view model, keyed on the CorrelationFromStakeholder entity
            // id. Because this is an iterator, a null CorrelationFromStakeholder only throws when
            // the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.CorrelationFromStakeholder.EntityId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(StakeholderCorrelationFromRshipViewModel contextViewModel)
        {
           // Only the calling view model is refreshed, and a new list is built on every call.
           return new List<ViewModel>() {contextViewModel};
        }

        protected override bool GetExecuteAsync(StakeholderCorrelationFromRshipViewModel contextViewModel)
        {
            // The override only delegates, so the async choice is whatever the base class decides.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(StakeholderCorrelationFromRshipViewModel contextViewModel, object contextView)
        {
            // Interactive path: the async flag comes from GetExecuteAsync here.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.CorrelationFromStakeholder.EntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        public override ViewModel Execute(StakeholderCorrelationFromRshipViewModel contextViewModel, bool executeAsync)
        {
            // Unlike the other overload, the caller's executeAsync is used instead of
            // GetExecuteAsync, and the queried view model is returned.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.CorrelationFromStakeholder.EntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
