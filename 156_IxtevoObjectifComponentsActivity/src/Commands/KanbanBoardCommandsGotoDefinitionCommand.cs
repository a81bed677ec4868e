/*
 * Goto-definition command for a kanban board. It is wired to BrowserService's
 * QueryBrowserForGotoSemanticElement operation, and it needs only List access. Both Execute
 * overloads forward to GotoDefinitionService with DevianceContextEntityId. The UI overload
 * navigates, creates a default workspace and does not add to recently used. The two-argument
 * overload only queries the context browser and returns the resulting view model.
 * GetInputViewModels yields a single input view model built from the same entity id.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	[CommandPosition(600)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
    [CommandRequiredAccessRight(AccessKind.List)]
    [IsSessionContextIndependent]
	public class KanbanBoardCommandsGotoDefinitionCommand: GenericExecuteCmd {

        protected override string ModelServiceId => 
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			bool result = base.GetExecuteAsync(contextViewModel);
			return result;
		}

		public override void Execute(ViewModel contextViewModel, object contextView) {
            // The refresh list and the async flag are computed as arguments, in order, immediately
            // before the call, with no execution context passed.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel),
                executeInContext: null, createDefaultWorkspace: true, addToRecentlyUsed: false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // addToRecentlyUsed is passed as null here, while the UI Execute passes false
            // explicitly.
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId, addToRecentlyUsed: null);
        }

        /// <summary>
        /// executeAsync comes from the caller rather than from GetExecuteAsync, so callers decide
        /// whether the query runs asynchronously.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync,
                executeInContext: null);
        }

    }
}
