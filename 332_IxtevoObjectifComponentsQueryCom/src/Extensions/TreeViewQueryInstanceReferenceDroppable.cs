/*
 * Decides whether a query reference dragged in a tree may be dropped onto another node. It refuses
 * the current owner and otherwise asks whether the reference can move to that package or element
 * group. An element group target demands write access on the dragged item.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    public class TreeViewQueryInstanceReferenceDroppable : ViewModelDroppable<SystemQueryReferenceViewModel, RiaFramework.RiaViewModel.ViewModel>
    {
        public override bool IsDroppableOn(SystemQueryReferenceViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
        {
            // The owner check ignores version, so any version of the owning entity counts as the
            // same target.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }
            
            // There is no pattern branch here, and the drop type plays no part in the decision.
            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(RiaFramework.RiaViewModel.ViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
        {
            // Write access on the dragged reference is needed only for an element group target.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
