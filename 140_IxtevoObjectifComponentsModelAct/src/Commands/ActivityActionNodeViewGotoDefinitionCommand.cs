/*
 * Handles go-to-definition for an action node in an activity diagram by handing the browser
 * service id and the operation that locates a diagram node's semantic element to
 * GotoDefinitionService. It can either jump directly or run a query that returns a browser view
 * model. Both paths refresh only the node view model, and the input view model is built from the
 * node's SemanticElementId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(2100)]
    [PopupCommand(MenuGrouping.Miscellaneous)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityActionNodeViewGotoDefinitionCommand : ExecuteCmd<ActivityActionNodeViewModel>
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
                return "QueryBrowserForGotoSemanticElementOfDiagramNode";
            }
        }

        /// <summary>
        /// Builds a new one-element list on each call, so a caller can change the list it receives
        /// without affecting later calls.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ActivityActionNodeViewModel contextViewModel)
        {
            return new List<ViewModel>
                {
                    contextViewModel
                };
        }

        protected override bool GetExecuteAsync(ActivityActionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            // This overload passes the node view model with no separate element id, while the
            // query overload below passes SemanticElementId explicitly.
            GotoDefinitionService.GotoDefinition(contextViewModel, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ActivityActionNodeViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SemanticElementId);
        }

        public override ViewModel Execute(ActivityActionNodeViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SemanticElementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
