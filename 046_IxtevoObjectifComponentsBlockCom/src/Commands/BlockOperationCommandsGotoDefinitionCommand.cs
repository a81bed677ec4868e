/*
 * Go-to-definition command for BlockOperation entities, placed at position 200; it needs only read
 * access and is independent of the session context. It names the browser service and its
 * QueryBrowserForGotoSemanticElement operation, and passes them with this command's
 * DevianceContextEntityId to GotoDefinitionService. That service then either navigates directly or
 * queries the context browser and returns the resulting view model.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]

    public class BlockOperationCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
    
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";
    
        /// <summary>
        /// Only the context view model is refreshed, and a new single-element list is built on each
        /// call.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>()
            {
                contextViewModel
            };
        }
    
        protected override Boolean GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            // On the navigation path the async choice is made by GetExecuteAsync, which here
            // simply defers to the base class.
            GotoDefinitionService.GotoDefinition(contextViewModel,
                                                    this.DevianceContextEntityId,
                                                    ModelServiceId,
                                                    OperationId,
                                                    GetViewModelsToRefresh(contextViewModel), 
                                                    GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Produces one input view model, derived from DevianceContextEntityId alone; the
            // context view model is not consulted.
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, Boolean executeAsync)
        {
            // On the query path the caller decides executeAsync, and the view model returned by
            // QueryContextBrowser is passed straight back.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                this.DevianceContextEntityId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel), 
                executeAsync);
        }
    }
}
