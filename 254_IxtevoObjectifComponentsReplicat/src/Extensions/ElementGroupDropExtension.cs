/*
 * Checks whether dragged view models may be dropped onto an element group. It performs the drop by
 * passing the group and the dragged items to a replication service operation, and it supplies the
 * confirmation texts for such a drop. CanHandleDrop guards DropOn. The caption and question choose
 * a plural or singular localization key from the number of dragged items.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Extensions
{

    public class ElementGroupDropExtension: ViewModelDropExtension<ElementGroupViewModel>
    {
        public override bool CanHandleDrop(ElementGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {

            // A target without write access refuses every drop. With write access, each dragged
            // item needs a non-null entity id that has read access. An empty list satisfies All
            // and returns true.
            if (targetViewModel.HasWriteAccessKind)
            {
                return remainingDragViewModels.All(vm => vm.EntityId != null && vm.EntityId.HasReadAccessKind());
            }

            return false;
        }

        public override void DropOn(ElementGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService", "CheckNewReferencesForElementGroup", targetViewModel, remainingDragViewModels, new List<ViewModel>(), false, null);
            // The list is passed by ref, so clearing it tells the caller that all dragged items
            // were consumed by this drop.
            remainingDragViewModels.Clear();
        }

        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Two or more items use the plural key. One item, and also an empty list, use the
            // singular key.
            if (remainingDragViewModels.Count > 1)
            {
                return LocalizationService.Localize("Elements_To_ElementGroup_ConfirmCaption");
            }
            return LocalizationService.Localize("Element_To_ElementGroup_ConfirmCaption");
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (remainingDragViewModels.Count > 1)
            {
                return LocalizationService.Localize("Elements_To_ElementGroup_ConfirmQuestion");
            }
            return LocalizationService.Localize("Element_To_ElementGroup_ConfirmQuestion");
        }
    }
}
