/*
 * Declares the derived-from dialog view model, ties it to RequirementDialogDerivedFromViewData and
 * sets its extended command support to None and Dynamic.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// Represents a RequirementDialogDerivedFromViewModel.
  /// </summary>
  [ViewModel(typeof(RequirementDialogDerivedFromViewData))]
#pragma warning disable CA1506 // Avoid excessive class coupling
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic)]
  public partial class RequirementDialogDerivedFromViewModel : ValidatingViewModel
  {
    /// <summary>
    /// Does no setup; the target requirement is filled in later through CopyFromViewData or
    /// AddChild.
    /// </summary>
    public RequirementDialogDerivedFromViewModel()
    {
    }
  }
#pragma warning restore CA1506 // Avoid excessive class coupling

}
