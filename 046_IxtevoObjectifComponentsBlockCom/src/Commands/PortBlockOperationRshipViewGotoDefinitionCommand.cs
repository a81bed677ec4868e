/*
 * Goes to the definition of the block operation behind a PortBlockOperationRship view model. Both
 * Execute overloads pass its BlockOperationId to GotoDefinitionService, together with the browser
 * service's QueryBrowserForGotoSemanticElement operation and a refresh list holding only the
 * context model. The view overload navigates directly and fixes the last three arguments at null,
 * true and false. The executeAsync overload returns the browser view model from
 * QueryContextBrowser and uses the caller's flag instead of GetExecuteAsync.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#pragma warning disable
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(600)]
    [CommandRequiredAccessRight(Kind=Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class PortBlockOperationRshipViewGotoDefinitionCommand : ExecuteCmd<PortBlockOperationRshipViewModel> 
    {
        protected override string ModelServiceId {
            get {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }
        
        protected override string OperationId {
            get {
                return "QueryBrowserForGotoSemanticElement";
            }
        }
        
        protected override List<ViewModel> GetViewModelsToRefresh(PortBlockOperationRshipViewModel contextViewModel) {

            // Only the context model is refreshed after the operation.
            return new List<ViewModel>{ contextViewModel };
        }
        
        protected override bool GetExecuteAsync(PortBlockOperationRshipViewModel contextViewModel) {

            return base.GetExecuteAsync(contextViewModel);
        }
        
        public override void Execute(PortBlockOperationRshipViewModel contextViewModel, object contextView) {

            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.BlockOperationId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }
        
        public override Ixtevo.RiaFramework.RiaViewModel.ViewModel Execute(PortBlockOperationRshipViewModel contextViewModel, bool executeAsync) {

            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.BlockOperationId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
