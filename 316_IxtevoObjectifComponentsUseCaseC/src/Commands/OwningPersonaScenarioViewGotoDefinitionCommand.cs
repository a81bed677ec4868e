/*
 * Navigates from an owning persona-scenario view model to the definition of its persona scenario.
 * It passes PersonaScenarioId, not PersonaId, with a browser service id and query operation id to
 * GotoDefinitionService. One Execute overload navigates directly. The other queries the context
 * browser and returns the resulting view model. Both refresh only the context view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Read access is enough, since the command only looks up and shows the definition.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OwningPersonaScenarioViewGotoDefinitionCommand : ExecuteCmd<OwningPersonaScenarioViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoDefinition";

        /// <summary>
        /// Only the context view model is refreshed after the browser operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(OwningPersonaScenarioViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Keeps the base class's decision on asynchronous execution.
        /// </summary>
        protected override bool GetExecuteAsync(OwningPersonaScenarioViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        
        public override void Execute(OwningPersonaScenarioViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel,
                                                 contextViewModel.PersonaScenarioId,
                                                 ModelServiceId,
                                                 OperationId,
                                                 GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// The caller supplies executeAsync here, and the browser view model is returned instead of
        /// being navigated to.
        /// </summary>
        public override ViewModel Execute(OwningPersonaScenarioViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                contextViewModel.PersonaScenarioId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                executeAsync);
        }
    }
}
