/*
 * Declares the deriving dialog view model, ties it to RequirementDialogDerivingViewData and sets
 * its extended command support to None and Dynamic.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// Represents a RequirementDialogDerivingViewModel.
  /// </summary>
  [ViewModel(typeof(RequirementDialogDerivingViewData))]
#pragma warning disable CA1506
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic)]
  public partial class RequirementDialogDerivingViewModel : ValidatingViewModel
  {
    /// <summary>
    /// Does no setup; the source requirement is filled in later through CopyFromViewData or
    /// AddChild.
    /// </summary>
    public RequirementDialogDerivingViewModel()
    {
    }
  }
#pragma warning restore CA1506
}
