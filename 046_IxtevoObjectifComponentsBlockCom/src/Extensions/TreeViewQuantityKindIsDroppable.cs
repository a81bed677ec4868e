/*
 * Decides whether a quantity kind can be moved in the tree and what access that move requires. A
 * drop onto the current owner is refused, and otherwise the package or element-group move rule
 * decides.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class TreeViewQuantityKindIsDroppable : ViewModelDroppable<QuantityKindViewModel, ViewModel>
    {
        /// <summary>
        /// A quantity kind with no owner skips the owner check entirely.
        /// </summary>
        public override bool IsDroppableOn(QuantityKindViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        /// <summary>
        /// Element-group targets require write access on the dragged item; for every other target
        /// the base class decides.
        /// </summary>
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
