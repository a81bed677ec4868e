/*
 * Decides whether a query type dragged in a tree may be dropped onto another node. It refuses the
 * current owner and otherwise defers to whether the type can move to that package or element
 * group. An element group target requires write access on the dragged item.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    public class TreeViewQueryTypeDroppable : ViewModelDroppable<SystemQueryTypeViewModel, ViewModel>
    {
        public override bool IsDroppableOn(SystemQueryTypeViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A drop onto the owning entity is refused, with ids compared ignoring version.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // The drop type is not consulted; only whether a move to this target is possible
            // counts.
            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Element group targets raise the required access to write; all others keep the base
            // requirement.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
