/*
 * Governs moving a planned system in the tree view. A drop on its current owner is refused, with
 * ids compared while ignoring version; otherwise the view model's own package-or-element-group
 * move check decides. Moving into an element group requires write access to the dragged element,
 * while other targets keep the base requirement.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    public class TreeViewSystemContextIsDroppable : ViewModelDroppable<PlannedSystemViewModel, ViewModel>
    {
        public override bool IsDroppableOn(PlannedSystemViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }
            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
