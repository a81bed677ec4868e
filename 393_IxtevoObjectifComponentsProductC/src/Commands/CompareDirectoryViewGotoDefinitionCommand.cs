/*
 * Navigates from a compare-directory entry to its semantic element through the browser service's
 * go-to-definition operation. Both Execute overloads hand this view model's EntityId, the service
 * and operation ids and an empty list of extra view models to GotoDefinitionService. The void
 * overload navigates, while the other returns the view model produced by the browser query.
 * CanExecute and IsVisible both require an EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
  /// <summary>
  /// Goto definition command for Directory view.
  /// </summary>
  [CommandPosition(1500)]
  [CommandRequiredAccessRight]
  public class CompareDirectoryViewGotoDefinitionCommand : ExecuteCmd<CompareDirectoryViewModel>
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
    /// Only the directory view itself is refreshed after the command runs.
    /// </summary>
    protected override List<ViewModel> GetViewModelsToRefresh( CompareDirectoryViewModel contextViewModel )
    {
      return new List<ViewModel>()
      {
        contextViewModel
      };
    }

    protected override bool GetExecuteAsync( CompareDirectoryViewModel contextViewModel )
    {
      return base.GetExecuteAsync( contextViewModel );
    }

    public override void Execute( CompareDirectoryViewModel contextViewModel, object contextView )
    {
      GotoDefinitionService.GotoDefinition(
        contextViewModel,
        contextViewModel.EntityId,
        ModelServiceId,
        OperationId,
        new List<ViewModel>(),
        GetExecuteAsync( contextViewModel ) );
    }

    protected override System.Collections.Generic.IEnumerable<ViewModel> GetInputViewModels(CompareDirectoryViewModel contextViewModel)
    {
      // The single input view model is built from the same entity id that Execute queries for.
      yield return GotoDefinitionService.GetInputViewModel( contextViewModel.EntityId );
    }

    /// <summary>
    /// Takes the async flag from the caller instead of from GetExecuteAsync, unlike the other
    /// Execute overload.
    /// </summary>
    public override ViewModel Execute(CompareDirectoryViewModel contextViewModel, bool executeAsync)
    {
        return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.EntityId, ModelServiceId, OperationId, new List<ViewModel>(), executeAsync);
    }

    public override bool CanExecute( CompareDirectoryViewModel contextViewModel )
    {
      return base.CanExecute( contextViewModel ) && ( contextViewModel != null && contextViewModel.EntityId != null );
    }

    public override bool IsVisible( CompareDirectoryViewModel contextViewModel )
    {
        return base.IsVisible(contextViewModel) && (contextViewModel != null && contextViewModel.EntityId != null);
    }
  }
}
