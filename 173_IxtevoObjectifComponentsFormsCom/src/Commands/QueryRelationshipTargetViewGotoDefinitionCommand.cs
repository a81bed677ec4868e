/*
 * Opens the definition of a query relationship's target entity through the core browser service's
 * go-to-definition operation. Both Execute overloads pass GotoDefinitionService the target entity
 * id, the service id, an operation id, the refresh list and, when the parent is a relationship
 * property view model, its ContextIsSource flag. The overload taking a view navigates with
 * GotoDefinition. The overload taking executeAsync returns the view model produced by
 * QueryContextBrowser. Only the view overload takes its async flag from GetExecuteAsync.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class QueryRelationshipTargetViewGotoDefinitionCommand : ExecuteCmd<QueryRelationshipTargetViewModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryBrowserForGotoDefinition";
            }
        }

        /// <summary>
        /// The list is built with the context view model and then emptied, so callers receive an
        /// empty list of view models to refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(QueryRelationshipTargetViewModel contextViewModel)
        {
            var viewModelsToRefresh = new List<ViewModel> { contextViewModel };

            viewModelsToRefresh.Clear();

            return viewModelsToRefresh;
        }

        protected override bool GetExecuteAsync(QueryRelationshipTargetViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(QueryRelationshipTargetViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetEntityId);
        }

        /// <summary>
        /// Picks the activity-specific operation when the target's entity type id matches the
        /// activity type, ignoring case. For example, an Activity target yields
        /// QueryBrowserForGotoActivityDefinition, while any other target, or a null target id,
        /// yields QueryBrowserForGotoDefinition.
        /// </summary>
        private string GetOperationId(QueryRelationshipTargetViewModel contextViewModel)
        {
            string operationId = OperationId;

            if ((contextViewModel != null) &&
                (contextViewModel.TargetEntityId != null) &&
                contextViewModel.TargetEntityId.EntityTypeId.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                    System.StringComparison.InvariantCultureIgnoreCase))
            {
                operationId = "QueryBrowserForGotoActivityDefinition";
            }

            return operationId;
        }

        /// <inheritdoc />
        public override void Execute(QueryRelationshipTargetViewModel contextViewModel, object contextView)
        {
            // The relationship side flag is passed as null whenever the parent is not a
            // relationship property view model.
            GotoDefinitionService.GotoDefinition(
                contextViewModel,
                contextViewModel.TargetEntityId,
                ModelServiceId,
                GetOperationId(contextViewModel),
                GetViewModelsToRefresh(contextViewModel),
                GetExecuteAsync(contextViewModel),
                (contextViewModel.ParentViewModel is QueryRelationshipPropertyViewModel vm ? vm.ContextIsSource : null));
        }

        public override ViewModel Execute(QueryRelationshipTargetViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(
                contextViewModel,
                contextViewModel.TargetEntityId,
                ModelServiceId,
                GetOperationId(contextViewModel),
                GetViewModelsToRefresh(contextViewModel),
                executeAsync,
                (contextViewModel.ParentViewModel is QueryRelationshipPropertyViewModel vm ? vm.ContextIsSource : null));
        }
    }
}
