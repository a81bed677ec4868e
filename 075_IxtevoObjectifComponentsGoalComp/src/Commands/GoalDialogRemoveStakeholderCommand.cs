/*
 * Removes the goal dialog's selected stakeholder ownership entry, and is only enabled while one is
 * selected. Write access is required.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(1600)]
  [CommandRequiredAccessRight(AccessKind.Delete)]
  public class GoalDialogRemoveStakeholderCommand
    : ViewModelCommand<GoalDialogModel>
  {
    /// <summary>
    /// The selected view model is dropped from the factory before the entry is removed from the
    /// relationship list. Nothing happens when no stakeholder is selected.
    /// </summary>
    public override void Execute(GoalDialogModel contextViewModel, object contextView)
    {
      if (contextViewModel.SelectedStakeholder != null)
      {
        ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedStakeholder);
        contextViewModel.RemoveItemFromIncomingOwnsRelationships(contextViewModel.SelectedStakeholder);
      }
    }

    /// <summary>
    /// A null context or no selection disables the command.
    /// </summary>
    public override bool CanExecute(GoalDialogModel contextViewModel)
    {
      return contextViewModel != null && contextViewModel.SelectedStakeholder != null;
    }
  }
}
