/*
 * Shows the revision of a use case from a history entry in a use case dialog that cannot be
 * edited. QueryViewModelToProceed asks for a distinct dialog model and makes it read-only, and
 * ShowView places it in a floating pane.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Implements the show command for history entries of use case view models.
  /// </summary>
  [CommandPosition(0)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  [IsSessionContextIndependent]
  public class UseCaseHistoryEntryViewShowCommand : ProceedToNextViewCmd<UseCaseHistoryEntryViewModel, UseCaseDialogModel>
  {
    /// <inheritdoc/>
    public override UseCaseDialogModel QueryViewModelToProceed(UseCaseHistoryEntryViewModel contextViewModel)
    {
      var viewModelToShow = ViewModelService.QueryViewModel<UseCaseDialogModel>(contextViewModel, QueryExistingViewOption.AlwaysAskForDistinctView);
      viewModelToShow.IsReadOnly = true;
      return viewModelToShow;
    }

    /// <inheritdoc/>
    protected override void ShowView(UseCaseDialogModel viewModelToShow)
    {
      // Opened as a floating pane, not a modal dialog. Unlike the actor and persona show commands,
      // no close callback is registered here to remove the model from the factory.
      WpfViewService.PaneService.OpenFloatingPane(viewModelToShow, false, null);
    }
  }
}
