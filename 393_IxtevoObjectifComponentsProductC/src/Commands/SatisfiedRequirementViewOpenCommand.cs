using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// The class adds no logic and relies on the ViewModelCommand base behaviour.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight]
  public class SatisfiedRequirementViewOpenCommand : ViewModelCommand<SatisfiedRequirementViewModel>
  {
  }
}
