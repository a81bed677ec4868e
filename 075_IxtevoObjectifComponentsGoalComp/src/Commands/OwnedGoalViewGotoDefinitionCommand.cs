/*
 * Navigates from an owned-goal view to the definition of its target goal through the browser
 * service's goto-definition operation. Both Execute overloads delegate to GotoDefinitionService
 * with the same service id, operation id and refresh list. The first navigates directly. The
 * second lets the caller pick async and returns the queried context browser view model.
 * GetInputViewModels uses TargetGoalId as well.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(400)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class OwnedGoalViewGotoDefinitionCommand
    : ExecuteCmd<OwnedGoalViewModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForGotoDefinition"; }
    }

    protected override IEnumerable<ViewModel> GetInputViewModels(OwnedGoalViewModel contextViewModel)
    {
      // Exactly one input, built from TargetGoalId.
      yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetGoalId);
    }

    protected override List<ViewModel> GetViewModelsToRefresh(OwnedGoalViewModel contextViewModel)
    {
      // Only the owned-goal view model is refreshed afterwards.
      return new List<ViewModel>() { contextViewModel };
    }

    protected override bool GetExecuteAsync(OwnedGoalViewModel contextViewModel)
    {
      // Keeps the base class's decision on asynchronous execution.
      return base.GetExecuteAsync(contextViewModel);
    }

    public override void Execute(OwnedGoalViewModel contextViewModel, object contextView)
    {
      // Direct navigation, using the async flag from GetExecuteAsync.
      GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TargetGoalId,
                                           ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                           GetExecuteAsync(contextViewModel));
    }

    public override ViewModel Execute(OwnedGoalViewModel contextViewModel, bool executeAsync)
    {
      // Returns the context browser view model for TargetGoalId rather than navigating.
      return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetGoalId,
                                                       ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                       executeAsync);
    }
  }
}
