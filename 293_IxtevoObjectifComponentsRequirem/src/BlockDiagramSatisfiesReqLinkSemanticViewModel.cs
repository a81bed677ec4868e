using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// Represents a BlockDiagramSatisfiesReqLinkSemanticViewModel.
  /// </summary>
  [ViewModel(typeof(BlockDiagramSatisfiesReqLinkSemanticViewData))]
  public partial class BlockDiagramSatisfiesReqLinkSemanticViewModel : ValidatingViewModel
  {
  }
}
