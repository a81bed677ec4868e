/*
 * Navigates from a road-map activity port to the definition of its element through the browser
 * service's "QueryBrowserForGotoDefinition" operation. The UI overload passes the port, its
 * ElementId and the service identifiers to GotoDefinitionService.GotoDefinition. The overload that
 * takes executeAsync only queries the context browser and returns it, ignoring executeAsync.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RoadMapActivityPortViewGoToDefinitionCommand : ExecuteCmd<RoadMapActivityPortViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoDefinition";

        protected override List<ViewModel> GetViewModelsToRefresh(
          RoadMapActivityPortViewModel contextViewModel)
        {
            // Only the port itself is listed for refresh after the command runs.
            return new List<ViewModel>()
      {
        contextViewModel
      };
        }

        protected override bool GetExecuteAsync(RoadMapActivityPortViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RoadMapActivityPortViewModel contextViewModel, object contextView)
        {
            // An empty view model list is passed, together with fixed flags, so only the port and
            // its ElementId identify the target.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ElementId, this.ModelServiceId, this.OperationId, new List<ViewModel>(), false, null, true, false);
        }

        public override ViewModel Execute(RoadMapActivityPortViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ElementId, this.ModelServiceId, this.OperationId, false, null);
        }
    }
}
