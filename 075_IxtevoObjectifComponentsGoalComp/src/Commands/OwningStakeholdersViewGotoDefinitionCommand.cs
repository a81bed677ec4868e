/*
 * Navigates from an owning-stakeholder entry to the definition of that stakeholder,
 * SourceStakeholderId, through the browser service's goto-definition operation. Both Execute
 * overloads use GotoDefinitionService with the same service id, operation id and refresh list. One
 * navigates directly using the async flag from GetExecuteAsync. The other lets the caller pick
 * async and returns the queried browser view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(600)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class OwningStakeholdersViewGotoDefinitionCommand
    : ExecuteCmd<OwningStakeholdersViewModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForGotoDefinition"; }
    }

    protected override IEnumerable<ViewModel> GetInputViewModels(OwningStakeholdersViewModel contextViewModel)
    {
      // Yields one input, built from the source stakeholder's id.
      yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceStakeholderId);
    }

    protected override List<ViewModel> GetViewModelsToRefresh(OwningStakeholdersViewModel contextViewModel)
    {
      // Refreshes only the stakeholder entry itself.
      return new List<ViewModel>() { contextViewModel };
    }

    protected override bool GetExecuteAsync(OwningStakeholdersViewModel contextViewModel)
    {
      // Defers to the base class for async behaviour.
      return base.GetExecuteAsync(contextViewModel);
    }

    public override void Execute(OwningStakeholdersViewModel contextViewModel, object contextView)
    {
      // Navigation path, using the async setting from GetExecuteAsync.
      GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceStakeholderId,
                                           ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                           GetExecuteAsync(contextViewModel));
    }

    public override ViewModel Execute(OwningStakeholdersViewModel contextViewModel, bool executeAsync)
    {
      // Query path: the browser view model for the stakeholder is returned instead of being
      // navigated to.
      return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceStakeholderId,
                                                       ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                       executeAsync);
    }
  }
}
