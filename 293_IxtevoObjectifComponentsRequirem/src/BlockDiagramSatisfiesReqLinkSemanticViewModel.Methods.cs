/*
 * Keeps the satisfies-link view model's fields in step with its view data and tells the framework
 * which entities to watch. CopyFromViewData pulls all six values through the property setters, so
 * the public setters rerun every per-property check and raise change notifications. CopyToViewData
 * pushes back four of the six values. Validate runs six per-property checks, and each one passes a
 * null error for its property to SetValidationError.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class BlockDiagramSatisfiesReqLinkSemanticViewModel : ValidatingViewModel
  {
    protected override void Validate()
    {
      ValidateName();
      ValidateStereoTypeName();
      ValidateElementId();
      ValidateRequirementId();
      ValidateStereoTypeId();
      ValidateIsQueryOnly();
    }

    private void ValidateName()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(Name), propertyValidationError);
    }

    private void ValidateStereoTypeName()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(StereoTypeName), propertyValidationError);
    }

    private void ValidateElementId()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(ElementId), propertyValidationError);
    }

    private void ValidateRequirementId()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(RequirementId), propertyValidationError);
    }

    private void ValidateStereoTypeId()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(StereoTypeId), propertyValidationError);
    }

    private void ValidateIsQueryOnly()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(IsQueryOnly), propertyValidationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws InvalidCastException if any other view data type is passed in.
      BlockDiagramSatisfiesReqLinkSemanticViewData typedViewData = (BlockDiagramSatisfiesReqLinkSemanticViewData)viewData;
      Name = typedViewData.Name;
      StereoTypeName = typedViewData.StereoTypeName;
      ElementId = typedViewData.ElementId;
      RequirementId = typedViewData.RequirementId;
      StereoTypeId = typedViewData.StereoTypeId;
      IsQueryOnly = typedViewData.IsQueryOnly;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      BlockDiagramSatisfiesReqLinkSemanticViewData typedViewData = (BlockDiagramSatisfiesReqLinkSemanticViewData)viewData;
      // Only Name, ElementId, RequirementId and IsQueryOnly are written back; StereoTypeName and
      // StereoTypeId, whose setters are internal, are not copied into the view data.
      typedViewData.Name = Name;
      typedViewData.ElementId = ElementId;
      typedViewData.RequirementId = RequirementId;
      typedViewData.IsQueryOnly = IsQueryOnly;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // This is a lazy iterator, so the ids are checked only when it is enumerated. Null ids are
      // skipped, and the order is own id, element, requirement, stereotype. For example, with only
      // EntityId and RequirementId set, it yields those two.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (ElementId != null)
      {
        yield return ElementId;
      }
      if (RequirementId != null)
      {
        yield return RequirementId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    }
  }
}
