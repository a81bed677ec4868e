/*
 * Decides whether a use case story may be dropped on a target, with copying allowed. The target
 * must be a requirement slice other than the story's owner, must not sit in a different slicing
 * pane, and must not already be linked to that story.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class SliceUseCaseStoryDroppable : ViewModelDroppable<SliceUseCaseStoryViewModel, ViewModel>
    {
        public override bool IsDroppableOn(SliceUseCaseStoryViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId)) {
                return false;
            }
            var slice = targetViewModel as RequirementSliceViewModel; 
            if (slice == null) return false;
          
            // Both sides look up an ancestor whose type name is the slicing pane model; the drop
            // is refused only when both are found, the drag's pane has an entity id and the two
            // ids differ, so a missing pane on either side does not block it.
            Predicate<ViewModel> pred = vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseSlicingPaneModel";
            var pmVM1 = ViewModelNavigationService.FindParentViewModel(dragViewModel, pred);
            var pmVM2 = ViewModelNavigationService.FindParentViewModel(slice, pred);
            if(pmVM1 != null && pmVM2 != null && pmVM1.EntityId != null && !pmVM1.EntityId.EqualsIgnoreVersion(pmVM2.EntityId)) {
                return false;
            }


            // Refused when any relationship of the slice already refers to the dragged story's
            // UseCaseStoryId.
            foreach(var relationship in slice.UseCaseSliceStoryRshps) {
                if (relationship.UseCaseStoryId == dragViewModel.UseCaseStoryId) {
                    return false;
                }
            }             
            return true;
        }
        
        public override bool IsCopyAllowed => true;
    }
}
