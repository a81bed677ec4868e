/*
 * Governs dropping a requirement reference in a tree view: it is refused on its own owner,
 * otherwise the reference decides through CanExecuteMoveOnPackageOrElementGroup, and moving into
 * an element group needs only read access on the dragged item.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class TreeViewRequirementReferenceDroppable : ViewModelDroppable<RequirementReferenceViewModel, ViewModel>
    {
        public override bool IsDroppableOn(RequirementReferenceViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null &&
                dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Element group targets lower the required access to Read; every other target keeps
            // the base class's requirement.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Read;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
