/*
 * Navigates from a signal property to its definition through the browser service's goto operation.
 * Both Execute overloads delegate to GotoDefinitionService with the same service id and operation
 * id, and refresh only the context view model. The void overload performs the navigation, while
 * the other queries the context browser and returns the resulting view model. The command needs
 * only read access and is marked session-context independent.
 */
#region Using Directives

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty")]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SignalPropertyCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";
        /// <summary>
        /// Only the context view model itself is refreshed after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>{contextViewModel};
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The async flag comes from GetExecuteAsync here, whereas the returning overload takes
            // it from its caller.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                        GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // The single input view model is resolved from DevianceContextEntityId, not from the
            // context view model.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                        GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
