/*
 * Decides whether a query instance dragged in a tree may be dropped onto another node, and allows
 * copying. Moves to a package or element group count only as moves, while a pattern target accepts
 * any drop type if the access checks pass. An element group target requires write access on the
 * dragged query.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    public class TreeViewQueryInstanceDroppable : ViewModelDroppable<SystemQueryViewModel, RiaFramework.RiaViewModel.ViewModel>
    {
        public override bool IsDroppableOn(SystemQueryViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
        {
            // Dropping onto the current owner is refused, with the entity ids compared ignoring
            // version.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // A copy passes only through the second branch, so it needs a pattern target, read
            // access on the query and write access on the target.
            return (dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel) && dropType == DragDropType.Move) ||
                   targetViewModel.IsViewModel("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel") && dragViewModel.HasReadAccessKind && targetViewModel.HasWriteAccessKind;
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(RiaFramework.RiaViewModel.ViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
        {
            // An element group target demands write access on the dragged item; every other target
            // uses the base rule.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsCopyAllowed => true;
    }
}
