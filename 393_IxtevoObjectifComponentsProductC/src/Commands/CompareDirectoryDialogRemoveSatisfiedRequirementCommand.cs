/*
 * Removes the satisfied requirement currently selected in the compare-directory dialog; the
 * command is enabled only while an entry is selected.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
  [CommandPosition(1100)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class CompareDirectoryDialogRemoveSatisfiedRequirementCommand : ViewModelCommand<CompareDirectoryDialogModel>
  {
    public override void Execute(CompareDirectoryDialogModel contextViewModel, object contextView)
    {
      // Checked again here because Execute can be called without CanExecute; with no selection it
      // does nothing.
      if (contextViewModel.SelectedSatisfiedRequirement != null)
      {
        contextViewModel.RemoveItemFromSatisfiedRequirements(contextViewModel.SelectedSatisfiedRequirement);
      }
    }
    
    public override bool CanExecute(CompareDirectoryDialogModel contextViewModel)
    {
      return base.CanExecute(contextViewModel) 
        && contextViewModel != null && contextViewModel.SelectedSatisfiedRequirement != null;
    }
  }
}
