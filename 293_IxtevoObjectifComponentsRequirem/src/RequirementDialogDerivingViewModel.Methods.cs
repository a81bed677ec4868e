/*
 * Binds the deriving dialog to one child view model, the source requirement, and moves it between
 * view data and view model. CopyFromViewData resolves the child through ViewModelFactory and
 * assigns it via the SourceRequirement setter, which parents it and revalidates. AddChild writes
 * the field directly instead. GetChildren and AddChild keep the framework's child tree aware of
 * the source.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class RequirementDialogDerivingViewModel : ValidatingViewModel
  {
    private void ValidateSourceRequirement()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(SourceRequirement), propertyValidationError);
    }

    protected override void Validate()
    {
      ValidateSourceRequirement();
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> result = base.GetChildren();
      // The field is added as it stands, so when no source is set the list holds a null entry.
      result.Add(_sourceRequirement);

      return result;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "SourceRequirement":
         // Writes the field directly, bypassing the setter, so no Validate or PropertyChanged
         // happens here. The cast throws if the child is not a ReqDialogRequirementViewModel.
         _sourceRequirement = (ReqDialogRequirementViewModel)childViewModel;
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
      RequirementDialogDerivingViewData typedViewData = (RequirementDialogDerivingViewData)viewData;
      SourceRequirement = (typedViewData.SourceRequirement != null) ? ViewModelFactory.GetOrCreate<ReqDialogRequirementViewModel>(this, typedViewData.SourceRequirement) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ((RequirementDialogDerivingViewData)viewData).SourceRequirement = (SourceRequirement != null) ? SourceRequirement.GetViewData<ReqDialogRequirementViewData>() : null;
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
