/*
 * Navigates from a Depending entry of the requirement dialog to the definition of its source
 * requirement. Every path uses SourceRequirement.EntityId with the browser service's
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
    public class RequirementDialogDependingViewGotoDefinitionCommand : ExecuteCmd<RequirementDialogDependingViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementDialogDependingViewModel contextViewModel)
        {
            // SourceRequirement must be set, because the navigation target is its entity ID, not
            // the entry's.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceRequirement.EntityId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogDependingViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(RequirementDialogDependingViewModel contextViewModel)
        {
            // Overridden without change, so the async choice stays with the base command.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RequirementDialogDependingViewModel contextViewModel, object contextView)
        {
            // This overload performs the navigation itself and takes the async choice from
            // GetExecuteAsync. The trailing null, true and false are passed through as given.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceRequirement.EntityId,
                                                 ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel), null, true, false);
        }

        public override ViewModel Execute(RequirementDialogDependingViewModel contextViewModel, bool executeAsync)
        {
            // This overload returns the queried browser without navigating, and the caller decides
            // executeAsync.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceRequirement.EntityId,
                                                             ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                             executeAsync);
        }
    }
}
