/*
 * Navigates from a refining test case to the definition of its server element. The command names
 * the server service and operation, and GotoDefinitionService carries out the work using the
 * element's ServerElementId. There are two entry points: the view overload of Execute navigates
 * directly, while the bool overload returns the queried context-browser view model to the caller.
 * Both refresh only the context view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RefiningTestCaseViewGotoDefinitionCommand : ExecuteCmd<RefiningTestCaseViewModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                // Service id string that is passed, together with OperationId, to
                // GotoDefinitionService in both Execute overloads.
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
        /// Yields exactly one input view model, built from ServerElementId.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(RefiningTestCaseViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ServerElementId);
        }
    
        protected override List<ViewModel> GetViewModelsToRefresh(RefiningTestCaseViewModel contextViewModel)
        {
            // A new list each call, holding only the context view model.
            return new List<ViewModel> { contextViewModel };
        }
    
        protected override bool GetExecuteAsync(RefiningTestCaseViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    
        public override void Execute(RefiningTestCaseViewModel contextViewModel, object contextView)
        {        
            // The async flag comes from GetExecuteAsync, which defers to the base class.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ServerElementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }
    
        public override ViewModel Execute(RefiningTestCaseViewModel contextViewModel, bool executeAsync)
        {
            // In this overload the caller decides the async flag, and the browser view model is
            // returned instead of being navigated to.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ServerElementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
