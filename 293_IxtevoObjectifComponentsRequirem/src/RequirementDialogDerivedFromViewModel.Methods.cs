/*
 * Binds the derived-from dialog to one child view model, the target requirement, and moves it
 * between view data and view model. CopyFromViewData resolves the child through ViewModelFactory
 * and assigns it via the TargetRequirement setter, which parents it and revalidates. AddChild
 * writes the field directly instead. GetChildren and AddChild keep the framework's child tree
 * aware of the target.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class RequirementDialogDerivedFromViewModel : ValidatingViewModel
  {
    protected override void Validate()
    {
      ValidateTargetRequirement();
    }

    private void ValidateTargetRequirement()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(TargetRequirement), propertyValidationError);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> result = base.GetChildren();
      // The field is added as it stands, so when no target is set the list holds a null entry.
      result.Add(_targetRequirement);

      return result;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "TargetRequirement":
         // Writes the field directly, bypassing the setter, so no Validate or PropertyChanged
         // happens here. The cast throws if the child is not a ReqDialogRequirementViewModel.
         _targetRequirement = (ReqDialogRequirementViewModel)childViewModel;
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      // Runs for every child, including those handled by the base class.
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      RequirementDialogDerivedFromViewData typedViewData = (RequirementDialogDerivedFromViewData)viewData;
      TargetRequirement = (typedViewData.TargetRequirement != null) ? ViewModelFactory.GetOrCreate<ReqDialogRequirementViewModel>(this, typedViewData.TargetRequirement) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ((RequirementDialogDerivedFromViewData)viewData).TargetRequirement = (TargetRequirement != null) ? TargetRequirement.GetViewData<ReqDialogRequirementViewData>() : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
  }
}
