/*
 * Navigates from an organization performance chart instance to its definition through the browser
 * service operation "QueryBrowserForGotoSemanticElement". It needs only read access and does not
 * depend on the session context. Both Execute overloads pass this command's service id, operation
 * id, refresh list and DevianceContextEntityId to GotoDefinitionService. They differ only in that
 * one takes the view and the other returns the queried browser.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(600)]
    [GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance))]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationPerformanceChartInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the instance the command was started from is refreshed.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Async mode comes from GetExecuteAsync, which here defers to the base class.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // A single input view model, built from DevianceContextEntityId, is yielded lazily
            // when the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Unlike the view-based overload, the caller chooses async mode and gets the queried
            // browser view model back.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
