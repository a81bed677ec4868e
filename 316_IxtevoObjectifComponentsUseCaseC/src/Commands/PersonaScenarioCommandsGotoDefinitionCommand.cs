/*
 * Navigates from a persona scenario, or from a persona scenario revision, to its definition
 * through the core browser service's "QueryBrowserForGotoSemanticElement" operation, with list
 * access only. Each path goes through GotoDefinitionService with DevianceContextEntityId. The
 * view-level Execute calls GotoDefinition, the input view model comes from GetInputViewModel, and
 * the boolean Execute returns what QueryContextBrowser yields. The refresh list and the service
 * identifiers come from this class on every call.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// The command is registered for both the live wrapper type and the revision wrapper type,
    /// appears as popup command 1, and is marked as independent of the session context.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision")]
    [PopupCommand(1)]
    [CommandRequiredAccessRight(AccessKind.List)]
    [IsSessionContextIndependent]
    public class PersonaScenarioCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Identifier of the model service (<see cref="IModelServiceInquirer.QueryModelService"/>).
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Identifier of the model service's query operation.
        /// </summary>
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the context view model is refreshed. Both service calls below receive this
            // list.
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        /// <summary>
        /// Decides whether the command shall be executed asynchronously 
        /// (<see cref="ContextExecutionInfo"/>) or synchronously (default). 
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #region Execute

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The async flag comes from GetExecuteAsync here, while the other Execute takes it
            // from its caller. The trailing null, true, false are positional arguments of
            // GotoDefinition.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Exactly one input view model is yielded, built for the deviance context entity with
            // a null second argument.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }
                
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // This overload returns the result of QueryContextBrowser instead of calling
            // GotoDefinition, and passes a null final argument.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }

        #endregion
    }
}
