/*
 * Opens a stakeholder dialog in read-only mode from a stakeholder history entry. The dialog model
 * is queried for the entry and marked read-only. It is removed from the factory when the dialog
 * closes, whatever the result.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(0)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class StakeholderHistoryEntryViewShowCommand
    : ProceedToNextViewCmd<StakeholderHistoryEntryViewModel, StakeholderDialogModel>
  {
    public override StakeholderDialogModel QueryViewModelToProceed(StakeholderHistoryEntryViewModel contextViewModel)
    {
      // Queried with the history entry as context.
      var viewModelToShow = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel);
      // Setting IsReadOnly keeps the history view from being used to edit the stakeholder.
      viewModelToShow.IsReadOnly = true;

      return viewModelToShow;
    }

    /// <summary>
    /// The close callback ignores the result and always drops the dialog model from the factory.
    /// </summary>
    protected override void ShowView(StakeholderDialogModel viewModelToShow)
    {
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                                                    result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
    }
  }
}
