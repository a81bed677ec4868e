/*
 * Read-access command that navigates from an ElementKanbanBoard to its definition. It hands
 * GotoDefinitionService the BrowserService id and the QueryBrowserForGotoSemanticElement
 * operation. Both Execute overloads pass DevianceContextEntityId and the same refresh list. The
 * view-based overload takes its async mode from GetExecuteAsync and returns nothing. The other
 * overload takes the async mode from its caller and returns the service's view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ElementKanbanBoardCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }
        /// <summary>
        /// Only the context view model is refreshed, and a new list is built on each call.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            var viewModelToRefresh = new List<ViewModel> { contextViewModel };
            return viewModelToRefresh;
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The async flag comes from GetExecuteAsync, which here only defers to the base class.
            GotoDefinitionService.GotoDefinition(contextViewModel,DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Being an iterator, this lazily yields exactly one input view model. The service
            // creates it for DevianceContextEntityId when the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // executeAsync is passed through unchanged, so the caller decides whether the query
            // runs asynchronously.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
