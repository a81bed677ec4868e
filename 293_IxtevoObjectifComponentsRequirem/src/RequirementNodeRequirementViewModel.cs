using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// Represents a RequirementNodeRequirementViewModel.
  /// </summary>
  [ViewModel(typeof(RequirementNodeRequirementViewData))]
  public partial class RequirementNodeRequirementViewModel : ValidatingViewModel
  {
  }
}
