/*
 * Navigates from a correlation-to relationship to the definition of the stakeholder it points at,
 * requiring only read access. ModelServiceId and OperationId name the browser service and query
 * operation. Both Execute overloads send them to GotoDefinitionService with the target
 * stakeholder's EntityId and a refresh list holding just the context view model. The view overload
 * navigates with redirection prevented. The other overload returns the queried view model and lets
 * the caller choose async execution.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class StakeholderCorrelationToRshipViewGotoDefinitionCommand : ExecuteCmd<StakeholderCorrelationToRshipViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(StakeholderCorrelationToRshipViewModel contextViewModel)
        {
            // The input is built from CorrelationToStakeholder.EntityId, the stakeholder at the
            // far end, not from the relationship's own id. Exactly one input is yielded.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.CorrelationToStakeholder.EntityId);    
        }

        protected override List<ViewModel> GetViewModelsToRefresh(StakeholderCorrelationToRshipViewModel contextViewModel)
        {
            // A new single-element list is built on each call. Only the context view model is
            // named for refresh.
            return new List<ViewModel>(new ViewModel[] { contextViewModel });
        }

        protected override bool GetExecuteAsync(StakeholderCorrelationToRshipViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(StakeholderCorrelationToRshipViewModel contextViewModel, object contextView)
        {
            // The async choice comes from GetExecuteAsync, which returns the base value.
            // preventRedirection is fixed to true.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.CorrelationToStakeholder.EntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), preventRedirection: true);
        }

        public override ViewModel Execute(StakeholderCorrelationToRshipViewModel contextViewModel, bool executeAsync)
        {
            // This overload uses the executeAsync flag it receives rather than GetExecuteAsync,
            // and returns the browser's view model instead of navigating.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.CorrelationToStakeholder.EntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
