/*
 * Shows the revision of a persona from a history entry in a modal persona dialog that cannot be
 * edited. QueryViewModelToProceed asks for a distinct dialog model and makes it read-only, and
 * ShowView opens that model as a dialog.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Command to show the revision of a persona in a read-only dialog
  /// </summary>
  [CommandPosition(0)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  [IsSessionContextIndependent]
  public class PersonaHistoryEntryShowCommand : ProceedToNextViewCmd<PersonaHistoryEntryModel, PersonaDialogModel>
  {
    /// <inheritdoc/>
    public override PersonaDialogModel QueryViewModelToProceed(PersonaHistoryEntryModel contextViewModel)
    {
      var viewModelToShow = ViewModelService.QueryViewModel<PersonaDialogModel>(contextViewModel, QueryExistingViewOption.AlwaysAskForDistinctView);
      // Marked read-only before it is returned, so no edit is possible once the dialog is shown.
      viewModelToShow.IsReadOnly = true;
      return viewModelToShow;
    }
    
    /// <inheritdoc/>
    protected override void ShowView(PersonaDialogModel viewModelToShow)
    {
      // The close callback ignores the result and always removes the dialog model from the
      // factory.
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
    }
  }
}
