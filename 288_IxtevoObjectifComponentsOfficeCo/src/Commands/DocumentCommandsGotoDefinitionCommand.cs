/*
 * Navigates from a document or document revision to its definition through the browser service's
 * QueryBrowserForGotoSemanticElement operation. Both Execute overloads pass the same service id,
 * operation id, context entity id and refresh list to GotoDefinitionService. The view overload
 * adds GetExecuteAsync and fixed options; the other returns the queried browser view model to its
 * caller. The context view model is the only one refreshed afterwards.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(300)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Document")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DocumentRevision")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class DocumentCommandsGotoDefinitionCommand : GenericExecuteCmd
  {
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowserForGotoSemanticElement";

    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) => new List<ViewModel>()
    {
      contextViewModel
    };

    protected override bool GetExecuteAsync(ViewModel contextViewModel) => base.GetExecuteAsync(contextViewModel);

    public override void Execute(ViewModel contextViewModel, object contextView) => GotoDefinitionService.GotoDefinition(contextViewModel, this.DevianceContextEntityId, this.ModelServiceId, this.OperationId, this.GetViewModelsToRefresh(contextViewModel), this.GetExecuteAsync(contextViewModel), new bool?(), true, false);

    protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
    {
      // Yields exactly one input view model, built from the context entity id alone.
      yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId);
    }

    /// <summary>
    /// Unlike the view overload, this one returns the result of QueryContextBrowser and takes the
    /// async flag from its caller rather than from GetExecuteAsync.
    /// </summary>
    public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync) => GotoDefinitionService.QueryContextBrowser(contextViewModel, this.DevianceContextEntityId, this.ModelServiceId, this.OperationId, this.GetViewModelsToRefresh(contextViewModel), executeAsync);
  }
}
