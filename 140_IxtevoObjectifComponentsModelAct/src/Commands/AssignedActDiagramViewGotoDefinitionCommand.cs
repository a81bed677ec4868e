/*
 * Implements go-to-definition for an assigned activity diagram entry, and every path targets the
 * entry's SourceActivityDiagramId. It sends the browser service id and the generic
 * go-to-definition operation to GotoDefinitionService. Execute with a view jumps directly, while
 * the overload taking executeAsync returns the browser view model produced by the query; both
 * refresh only the entry's view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class AssignedActDiagramViewGotoDefinitionCommand : ExecuteCmd<AssignedActDiagramViewModel>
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

        protected override IEnumerable<ViewModel> GetInputViewModels(AssignedActDiagramViewModel contextViewModel)
        {
            // The input view model is built from the source diagram id, the same id that both
            // Execute overloads pass, so the input and the target stay consistent.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceActivityDiagramId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(AssignedActDiagramViewModel contextViewModel)
        {
            return new List<ViewModel>
                {
                    contextViewModel
                };
        }

        protected override bool GetExecuteAsync(AssignedActDiagramViewModel contextViewModel)
        {
            // Defers to the base decision. Execute with a view uses this value, while the other
            // overload takes executeAsync from its caller instead.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(AssignedActDiagramViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceActivityDiagramId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        public override ViewModel Execute(AssignedActDiagramViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceActivityDiagramId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
