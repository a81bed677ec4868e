/*
 * Implements go-to-definition for a refined test-case activity diagram entry by sending the
 * browser service id, the generic go-to-definition operation and the entry's
 * SourceActivityDiagramId to GotoDefinitionService. Execute with a view performs the jump using
 * the base class's async choice, and the executeAsync overload returns the queried browser view
 * model. GetInputViewModels yields an input built from the same id, and every path refreshes only
 * the entry itself.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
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
    public class RefinedTestCaseActDiagramViewGotoDefinitionCommand : ExecuteCmd<RefinedTestCaseActDiagramViewModel>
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

        protected override List<ViewModel> GetViewModelsToRefresh(RefinedTestCaseActDiagramViewModel contextViewModel)
        {
            // A fresh list on each call that holds only the context view model, so no surrounding
            // view model is passed for refresh by this command.
            return new List<ViewModel>
                {
                    contextViewModel
                };
        }

        protected override bool GetExecuteAsync(RefinedTestCaseActDiagramViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RefinedTestCaseActDiagramViewModel contextViewModel, object contextView)
        {
            // The async flag comes from GetExecuteAsync, which keeps the base behaviour, whereas
            // the other overload takes the flag from its caller.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceActivityDiagramId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Like Execute(contextView), this queries the browser with the source activity diagram. The
        /// two overloads therefore resolve the same element.
        /// </summary>
        public override ViewModel Execute(RefinedTestCaseActDiagramViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceActivityDiagramId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(RefinedTestCaseActDiagramViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceActivityDiagramId);
        }
    }
}
