/*
 * Decides whether a standard port dragged in the tree may be dropped on a target. When the port
 * has an owner, the target must share that owner and must not be the owner itself. The target must
 * also be a block, and both sides must be writable.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class TreeViewStandardPortIsDroppable : ViewModelDroppable<StandardPortViewModel, ViewModel>
    {
        private static readonly string BlockViewModelType = typeof(BlockViewModel).FullName;

        public override bool IsDroppableOn(StandardPortViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A port with no owner skips both owner checks and is judged only by target type and
            // write access.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Both the dragged port and the target must have write access.
            return targetViewModel.IsViewModel(BlockViewModelType) && (dragViewModel.HasWriteAccessKind && targetViewModel.HasWriteAccessKind);
        }
    }
}
