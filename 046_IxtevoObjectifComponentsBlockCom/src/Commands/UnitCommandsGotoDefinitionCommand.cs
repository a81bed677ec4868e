/*
 * Provides the Unit command that navigates to an element's definition by running the operation
 * named by OperationId on the service named by ModelServiceId. Both Execute overloads pass these
 * two values, so changing either getter redirects both paths together. Both overloads key off
 * DevianceContextEntityId and hand the work to GotoDefinitionService. The view-bound overload
 * takes its async flag from GetExecuteAsync and returns nothing, while the view-less overload
 * takes the flag from its caller and returns the resulting view model.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    #region UnitCommandsGotoDefinitionCommand

    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UnitCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        #region ModelServiceId and OperationId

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
                return "QueryBrowserForGotoSemanticElement";
            }
        }

        #endregion

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Errors may surface in a dialog here, and the context view model is deliberately left
            // unrefreshed; the async choice comes from GetExecuteAsync, not from the caller.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                                    GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel),
                                    canShowErrorDialog: true, shouldRefreshContextViewModel: false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Exactly one input view model is produced, built from DevianceContextEntityId, so the
            // operation receives a single-element input.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Unlike the view-bound overload, this returns the queried view model and passes no
            // error-dialog or refresh flags.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId,
                                                      ModelServiceId, OperationId,
                                                      GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }

    #endregion
}
