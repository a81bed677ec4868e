/*
 * Navigates from a class diagram or diagram revision to its semantic definition through the
 * browser service's QueryBrowserForGotoSemanticElement operation. Both Execute overloads and the
 * input view model are delegated to GotoDefinitionService. Each call passes the command's entity
 * id, service id, operation id and refresh list.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(600)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
  [CommandRequiredAccessRight(AccessKind.List)]
  [IsSessionContextIndependent]
  public class ClassDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
  {
    /// <summary>
    /// Neither Execute override calls the base, so these ids reach the browser service only by
    /// being passed explicitly to GotoDefinitionService.
    /// </summary>
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowserForGotoSemanticElement";

    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
    {
      return new List<ViewModel> { contextViewModel };
    }
    
    protected override bool GetExecuteAsync(ViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {            
      // This UI entry point asks GetExecuteAsync for the async flag and hands everything to
      // GotoDefinition.
      GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
    }

    protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
    {
      // Yields a single input view model built from the entity id. Because this is an iterator,
      // the model is created only when the sequence is enumerated.
      yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
    }
    
    public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
    {
      // Takes the async flag from the caller instead of GetExecuteAsync. Returns whatever view
      // model the context-browser query yields.
      return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
    }
  }
}
