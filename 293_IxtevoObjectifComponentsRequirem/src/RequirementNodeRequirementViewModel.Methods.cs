/*
 * Connects the requirement node view model to its view data, its child relationship view models
 * and the entities it watches. Validate runs ten per-property checks in a fixed order, and each
 * one passes a null error for its property. CopyFromViewData assigns nine scalar values through
 * the setters and then syncs the SatisfiesReqRships collection. CopyToViewData returns only the
 * two values that have public setters. GetChildren and AddChild expose and accept the relationship
 * children so the framework can build and walk the tree.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class RequirementNodeRequirementViewModel
  {
    protected override void Validate()
    {
      ValidateRequirementName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateIdentifier();
      ValidateIsQueryOnly();
      ValidateSatisfiesReqRships();
      ValidateContent();
      ValidateCurrentStateIcon();
      ValidateCurrentStateName();
      ValidateCurrentStateId();
    }

    private void ValidateRequirementName()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(RequirementName), propertyValidationError);
    }

    private void ValidateStereoTypeName()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(StereoTypeName), propertyValidationError);
    }

    private void ValidateStereoTypeId()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(StereoTypeId), propertyValidationError);
    }

    private void ValidateIdentifier()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(Identifier), propertyValidationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      RequirementNodeRequirementViewData typedViewData = (RequirementNodeRequirementViewData)viewData;
      // The RequirementName and IsQueryOnly setters call Validate, so one copy can run validation
      // up to twice; the internal setters only raise notifications.
      RequirementName = typedViewData.RequirementName;
      StereoTypeName = typedViewData.StereoTypeName;
      StereoTypeId = typedViewData.StereoTypeId;
      Identifier = typedViewData.Identifier;
      IsQueryOnly = typedViewData.IsQueryOnly;
      Content = typedViewData.Content;
      CurrentStateIcon = typedViewData.CurrentStateIcon;
      CurrentStateName = typedViewData.CurrentStateName;
      CurrentStateId = typedViewData.CurrentStateId;
      // The collection is synced last, after the scalar values, and this view model is passed
      // along with the view data items.
      _satisfiesReqRships.CopyFromViewDataCollection(this, typedViewData.SatisfiesReqRships);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      RequirementNodeRequirementViewData typedViewData = (RequirementNodeRequirementViewData)viewData;
      // Only RequirementName and IsQueryOnly go back; the other values have internal setters and
      // are not written into the view data.
      typedViewData.RequirementName = RequirementName;
      typedViewData.IsQueryOnly = IsQueryOnly;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields own id, then stereotype, then current state, skipping nulls. With a stereotype but
      // no current state, it yields two ids.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
      if (CurrentStateId != null)
      {
        yield return CurrentStateId;
      }
    }

    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();
      // Each relationship view model becomes a child, in collection order.
      result.AddRange(_satisfiesReqRships);
      return result;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "SatisfiesReqRships":
          // Appends to the backing collection, so the read-only SatisfiesReqRships view shows the
          // new child.
          _satisfiesReqRships.Add((RequirementSatisfiedByViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      // Every child, whether handled here or by the base class, gets this view model as its
      // parent.
      childViewModel.SetParentViewModel(this);
    }

    private void ValidateIsQueryOnly()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(IsQueryOnly), propertyValidationError);
    }

    private void ValidateContent()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(Content), propertyValidationError);
    }

    private void ValidateSatisfiesReqRships()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(SatisfiesReqRships), propertyValidationError);
    }

    private void ValidateCurrentStateIcon()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(CurrentStateIcon), propertyValidationError);
    }

    private void ValidateCurrentStateName()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(CurrentStateName), propertyValidationError);
    }

    private void ValidateCurrentStateId()
    {
      string propertyValidationError = null;

      SetValidationError(nameof(CurrentStateId), propertyValidationError);
    }
  }
}
