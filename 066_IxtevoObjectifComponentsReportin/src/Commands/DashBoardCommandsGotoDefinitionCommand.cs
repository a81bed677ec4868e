/*
 * Navigates from a dashboard to its definition through GotoDefinitionService, using the
 * BrowserService operation QueryBrowserForGotoSemanticElement. Both Execute overloads pass the
 * same service id, operation id and refresh list built from the context view model. The view-bound
 * overload takes its async flag from GetExecuteAsync. The other overload takes the flag from its
 * caller and returns the resulting view model. The input view model is built from
 * DevianceContextEntityId, not from the context view model.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DashBoardCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// ModelServiceId and OperationId are passed to both Execute paths, so changing either one
        /// changes where both paths go.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Only the context view model itself is listed for refresh after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, this.DevianceContextEntityId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Because this is an iterator, GetInputViewModel is called only when the sequence is
        /// enumerated, and exactly one item, built from DevianceContextEntityId, is yielded.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <summary>
        /// Returns what QueryContextBrowser produces; unlike the view-bound Execute, the
        /// executeAsync flag comes straight from the caller.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
             return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

    }
}
