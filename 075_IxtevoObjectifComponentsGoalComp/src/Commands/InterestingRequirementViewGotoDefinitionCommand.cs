/*
 * Navigates from an interesting-requirement view to the definition of its target element through
 * the browser service's goto-definition operation. Both Execute overloads delegate to
 * GotoDefinitionService with the same service id, operation id and refresh list. They differ only
 * in how the asynchronous flag is chosen and in whether the queried browser view model is
 * returned. GetInputViewModels builds the query input from the same target element id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(500)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class InterestingRequirementViewGotoDefinitionCommand
    : ExecuteCmd<InterestingRequirementViewModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForGotoDefinition"; }
    }

    /// <summary>
    /// Yields exactly one input, built from TargetElementId.
    /// </summary>
    protected override IEnumerable<ViewModel> GetInputViewModels(InterestingRequirementViewModel contextViewModel)
    {
      yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetElementId);
    }

    /// <summary>
    /// Only the context view model itself is refreshed after the operation.
    /// </summary>
    protected override List<ViewModel> GetViewModelsToRefresh(InterestingRequirementViewModel contextViewModel)
    {
      return new List<ViewModel>() { contextViewModel };
    }

    /// <summary>
    /// Keeps the base class's choice of synchronous or asynchronous execution.
    /// </summary>
    protected override bool GetExecuteAsync(InterestingRequirementViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    /// <summary>
    /// UI entry point: navigates to the definition, using the async flag from GetExecuteAsync.
    /// </summary>
    public override void Execute(InterestingRequirementViewModel contextViewModel, object contextView)
    {
      GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TargetElementId,
                                           ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                           GetExecuteAsync(contextViewModel));
    }

    /// <summary>
    /// Programmatic entry point: lets the caller choose async, and returns the context browser view
    /// model instead of navigating.
    /// </summary>
    public override ViewModel Execute(InterestingRequirementViewModel contextViewModel, bool executeAsync)
    {
      return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetElementId,
                                                       ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                       executeAsync);
    }
  }
}
