/*
 * Wraps a BlockAssociationDialogModel as its SemanticElement child and moves it to and from
 * BlockAssociationLinkDialogData. CopyFromViewData gets the nested model from the ViewModelFactory
 * and stores it through the setter, which sets its parent and validates; CopyToViewData turns it
 * back into BlockAssociationDialogData.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   [ViewModel(typeof(BlockAssociationLinkDialogData))]
   public class BlockAssociationLinkDialogModel : ValidatingViewModel
   {
      private BlockAssociationDialogModel _semanticElement;

      public BlockAssociationDialogModel SemanticElement
      {
         get
         {
            return _semanticElement;
         }

         set
         {
            // Compares references. Assigning null stores null and skips parent linking, but still
            // validates and raises the event.
            if (!ReferenceEquals(_semanticElement, value))
            {
               _semanticElement = value;
               if (_semanticElement != null)
               {
                  _semanticElement.SetParentViewModel(this);
               }
               Validate();
               FirePropertyChanged("SemanticElement");
            }
         }
      }

      protected override void Validate()
      {
         ValidateSemanticElement();
      }

      private void ValidateSemanticElement()
      {
         string error = null;
         SetValidationError("SemanticElement", error);
      }

      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> result = base.GetChildren();
         result.Add(SemanticElement);
         return result;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         if (propertyName == "SemanticElement")
         {
            // Writes the field directly, so the setter's validation and change event are skipped.
            // Every child still gets this model as parent.
            _semanticElement = (BlockAssociationDialogModel) childViewModel;
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         BlockAssociationLinkDialogData blockAssociationLinkDialogData = (BlockAssociationLinkDialogData) viewData;
         this.SemanticElement = blockAssociationLinkDialogData.SemanticElement != null ? ViewModelFactory.GetOrCreate<BlockAssociationDialogModel>(this, blockAssociationLinkDialogData.SemanticElement) : null;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         ((BlockAssociationLinkDialogData)viewData).SemanticElement = this.SemanticElement != null ? SemanticElement.GetViewData<BlockAssociationDialogData>() : null;
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // Yields only this model's own EntityId. The block ids that the nested dialog model
         // watches are not repeated here.
         if (EntityId != null) { yield return EntityId; }
      }
   }
}
