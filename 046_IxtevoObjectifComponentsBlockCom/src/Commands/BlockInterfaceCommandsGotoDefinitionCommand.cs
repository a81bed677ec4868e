/*
 * Go-to-definition command for BlockInterface entities at position 500; it needs only read access
 * and is marked independent of the session context. Both Execute overloads hand the work to
 * GotoDefinitionService, passing the browser service id, the QueryBrowserForGotoSemanticElement
 * operation, this command's DevianceContextEntityId and a refresh list that holds just the context
 * view model. The void overload navigates, while the returning overload queries the context
 * browser and returns the resulting view model.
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
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]

    public class BlockInterfaceCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
    
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";
    
        /// <summary>
        /// Builds a new list on each call, containing only the context view model.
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
            // Here the async flag comes from GetExecuteAsync, whereas the returning overload below
            // takes it from its caller.
            GotoDefinitionService.GotoDefinition(contextViewModel,
                                                    this.DevianceContextEntityId,
                                                    ModelServiceId,
                                                    OperationId,
                                                    GetViewModelsToRefresh(contextViewModel), 
                                                    GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Yields exactly one input view model, built by GotoDefinitionService from
            // DevianceContextEntityId alone.
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, Boolean executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                this.DevianceContextEntityId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel), 
                executeAsync);
        }
    }
}
