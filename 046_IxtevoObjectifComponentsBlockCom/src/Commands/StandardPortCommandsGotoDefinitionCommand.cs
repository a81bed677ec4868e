/*
 * Navigates from a StandardPort to its definition by handing the entity id from
 * DevianceContextEntityId to GotoDefinitionService, together with this command's service id,
 * operation id, refresh list and async flag. The view-facing Execute only triggers the navigation,
 * while the overload taking an async flag returns the view model produced by QueryContextBrowser.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    [IsSessionContextIndependent]
    public class StandardPortCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Both Execute overloads forward this id and the operation id below, so changing them
        /// redirects both paths.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Only the context view model itself is listed for refresh after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The async flag is taken from GetExecuteAsync here, whereas the overload below takes it
        /// from its caller.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId,
                OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// The single input view model is built from the entity id, not from the context view
        /// model.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId,
                OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
