/*
 * Wraps one BlockAggregationDialogModel as SemanticElement and keeps it in step with
 * BlockAggregationLinkDialogData. CopyFromViewData gets the inner model from ViewModelFactory, and
 * CopyToViewData writes back that model's own view data. The inner model is reported by
 * GetChildren, has this model set as its parent, and carries every aggregation value, while this
 * model observes only its own id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModel(typeof (BlockAggregationLinkDialogData))]
  public class BlockAggregationLinkDialogModel : ValidatingViewModel
  {
    private BlockAggregationDialogModel _semanticElement;

    public BlockAggregationLinkDialogModel() { }

    public BlockAggregationDialogModel SemanticElement
    {
      get => _semanticElement;
      set
      {
        if (_semanticElement == value)
          return;
        _semanticElement = value;

        // The new inner model is attached to this model before validation and notification run.
        if (_semanticElement != null)
          _semanticElement.SetParentViewModel(this);

        Validate();
        FirePropertyChanged(nameof (SemanticElement));
      }
    }

    protected override void Validate()
    {
      ValidateSemanticElement();
    }

    private void ValidateSemanticElement()
    {
      string error = null;
      SetValidationError(nameof (SemanticElement), error);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add(_semanticElement);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The inner model is stored directly, bypassing the setter so no validation or notification
      // fires. Either branch ends by making this model the child's parent.
      if (propertyName == nameof (SemanticElement))
        _semanticElement = (BlockAggregationDialogModel) childViewModel;
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      BlockAggregationLinkDialogData linkDialogData = (BlockAggregationLinkDialogData) viewData;
      // A null semantic element in the data clears the property; otherwise the factory supplies
      // the model with this one as owner.
      SemanticElement = linkDialogData.SemanticElement != null
        ? ViewModelFactory.GetOrCreate<BlockAggregationDialogModel>(this, linkDialogData.SemanticElement)
        : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ((BlockAggregationLinkDialogData) viewData).SemanticElement =
        SemanticElement != null ? SemanticElement.GetViewData<BlockAggregationDialogData>() : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only this model's own id is observed; the wrapped model reports the aggregation's ids
      // itself.
      if (EntityId != null)
        yield return EntityId;
    }
  }
}
