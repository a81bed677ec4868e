/*
 * Navigates from a compared file to its semantic element through the browser service's
 * go-to-definition operation. Both Execute overloads give GotoDefinitionService the file view
 * model's EntityId, the service and operation ids and an empty list of extra view models. One
 * overload only navigates, and the other returns the queried view model. Both gates require an
 * EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
  /// <summary>
  /// Goto definition command for File view.
  /// </summary>
  [CommandPosition(2400)]
  [CommandRequiredAccessRight]
  public class CompareFileViewGotoDefinitionCommand : ExecuteCmd<CompareFileViewModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForGotoSemanticElement"; }
    }

    /// <summary>
    /// After the command runs, only the file view itself is refreshed.
    /// </summary>
    protected override List<ViewModel> GetViewModelsToRefresh( CompareFileViewModel contextViewModel )
    {
      return new List<ViewModel>()
      {
        contextViewModel
      };
    }

    protected override bool GetExecuteAsync( CompareFileViewModel contextViewModel )
    {
      return base.GetExecuteAsync( contextViewModel );
    }

    public override void Execute( CompareFileViewModel contextViewModel, object contextView )
    {
      GotoDefinitionService.GotoDefinition(
        contextViewModel,
        contextViewModel.EntityId,
        ModelServiceId,
        OperationId,
        new List<ViewModel>(),
        GetExecuteAsync( contextViewModel ) );
    }
    protected override System.Collections.Generic.IEnumerable<ViewModel> GetInputViewModels(CompareFileViewModel contextViewModel)
    {
      // Yields one input view model for the entity that Execute queries for.
      yield return GotoDefinitionService.GetInputViewModel(contextViewModel.EntityId);
    }

    /// <summary>
    /// Uses the caller's async flag rather than the one from GetExecuteAsync.
    /// </summary>
    public override ViewModel Execute(CompareFileViewModel contextViewModel, bool executeAsync)
    {
      return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.EntityId, ModelServiceId, OperationId, new List<ViewModel>(), executeAsync);
    }

    public override bool CanExecute( CompareFileViewModel contextViewModel )
    {
      return base.CanExecute( contextViewModel ) && ( contextViewModel != null && contextViewModel.EntityId != null );
    }

    public override bool IsVisible( CompareFileViewModel contextViewModel )
    {
      return base.IsVisible( contextViewModel ) && ( contextViewModel != null && contextViewModel.EntityId != null );
    }
  }
}
