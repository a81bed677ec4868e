/*
 * Decides whether a flow specification can be moved in the tree and what access that move
 * requires. A drop onto the current owner is refused, and the rest of the decision is left to
 * CanExecuteMoveOnPackageOrElementGroup.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class TreeViewFlowSpecificationIsDroppable : ViewModelDroppable<FlowSpecificationViewModel, ViewModel>
    {
        /// <summary>
        /// A specification with no owner skips the owner check and relies entirely on the package
        /// or element-group move rule.
        /// </summary>
        public override bool IsDroppableOn(FlowSpecificationViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        /// <summary>
        /// Moving into an element group requires write access on the dragged item; for every other
        /// target the base class decides.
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
