/*
 * Adds the requirement picked in the recently satisfied list to the dialog's satisfied
 * requirements, unless nothing is picked or an equal entry is already there. Execute repeats the
 * CanExecute checks, so a direct invocation with a stale state adds nothing.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
  [CommandPosition(1200)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class CompareDirectoryDialogAddRecentlySatisfiedRequirementCommand : ViewModelCommand<CompareDirectoryDialogModel>
  {
    public override void Execute(CompareDirectoryDialogModel contextViewModel, object contextView)
    {
      // Duplicates prohibited
      if (contextViewModel.SelectedRecentlySatisfiedRequirement == null || contextViewModel.SatisfiedRequirements.Contains(contextViewModel.SelectedRecentlySatisfiedRequirement))
      {
        return;
      }

      contextViewModel.AddSatisfiedRequirement(contextViewModel.SelectedRecentlySatisfiedRequirement);
    }

    public override bool CanExecute(CompareDirectoryDialogModel contextViewModel)
    {
      // Enabled only with a dialog model, a picked requirement and no equal entry yet, so the
      // command is disabled once the item has been added.
      return base.CanExecute(contextViewModel)
        && contextViewModel != null && contextViewModel.SelectedRecentlySatisfiedRequirement != null && !contextViewModel.SatisfiedRequirements.Contains(contextViewModel.SelectedRecentlySatisfiedRequirement);
    }
  }
}
