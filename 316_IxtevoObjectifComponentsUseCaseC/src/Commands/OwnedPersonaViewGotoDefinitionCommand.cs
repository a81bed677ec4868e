/*
 * Navigates from an owned-persona view model to the definition of the persona it refers to. It
 * hands the view model's PersonaId, a browser service id and a query operation id to
 * GotoDefinitionService. One Execute overload performs the navigation. The other only queries the
 * context browser and returns the resulting view model to its caller. Both refresh just the
 * context view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Only read access is required, because neither overload changes the persona.
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OwnedPersonaViewGotoDefinitionCommand : ExecuteCmd<OwnedPersonaViewModel>
    {
        /// <summary>
        /// The service and operation are identified by name strings, so a typo only shows up when
        /// GotoDefinitionService runs.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoDefinition";

        protected override List<ViewModel> GetViewModelsToRefresh(OwnedPersonaViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Returns the base class's choice unchanged; the navigating Execute overload uses it.
        /// </summary>
        protected override bool GetExecuteAsync(OwnedPersonaViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        
        public override void Execute(OwnedPersonaViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel,
                                                 contextViewModel.PersonaId,
                                                 ModelServiceId,
                                                 OperationId,
                                                 GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Unlike the other overload, this one takes executeAsync from the caller instead of from
        /// GetExecuteAsync. It returns the browser view model rather than navigating.
        /// </summary>
        public override ViewModel Execute(OwnedPersonaViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                contextViewModel.PersonaId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                executeAsync);
        }
    }
}
