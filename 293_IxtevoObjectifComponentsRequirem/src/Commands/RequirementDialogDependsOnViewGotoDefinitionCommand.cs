/*
 * Navigates from a DependsOn entry of the requirement dialog to the definition of its target
 * requirement. Every path uses TargetRequirement.EntityId with the browser service's
 * QueryBrowserForGotoDefinition operation. GetInputViewModels wraps that ID for the base command,
 * and Execute with a view navigates through GotoDefinitionService.GotoDefinition. The executeAsync
 * overload only returns the context browser from QueryContextBrowser. Each path lists just the
 * entry itself for refresh.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The command needs only read access and is marked independent of the session context.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RequirementDialogDependsOnViewGotoDefinitionCommand : ExecuteCmd<RequirementDialogDependsOnViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementDialogDependsOnViewModel contextViewModel)
        {
            // TargetRequirement must be set, because the navigation target is its entity ID, not
            // the entry's.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetRequirement.EntityId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogDependsOnViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(RequirementDialogDependsOnViewModel contextViewModel)
        {
            // Overridden without change, so the async choice stays with the base command.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RequirementDialogDependsOnViewModel contextViewModel, object contextView)
        {
            // This overload performs the navigation itself and takes the async choice from
            // GetExecuteAsync. The trailing null, true and false are passed through as given.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TargetRequirement.EntityId,
                                                 ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel), null, true, false);
        }

        public override ViewModel Execute(RequirementDialogDependsOnViewModel contextViewModel, bool executeAsync)
        {
            // This overload returns the queried browser without navigating, and the caller decides
            // executeAsync.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetRequirement.EntityId,
                                                             ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                             executeAsync);
        }
    }
}
