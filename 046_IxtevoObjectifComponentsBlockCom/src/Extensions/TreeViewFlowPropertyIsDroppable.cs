/*
 * Allows a flow property to be dropped only on a flow specification, other than the one that
 * already owns it, with write access on both sides.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class TreeViewFlowPropertyIsDroppable : ViewModelDroppable<FlowPropertyViewModel, ViewModel>
    {
        private static readonly string FlowSpecificationViewModelType = typeof(FlowSpecificationViewModel).FullName;

        public override bool IsDroppableOn(FlowPropertyViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Dropping onto the current owner is refused; a property with no owner skips this
            // check.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Both the dragged property and the target must have write access.
            return targetViewModel.IsViewModel(FlowSpecificationViewModelType) && (dragViewModel.HasWriteAccessKind && targetViewModel.HasWriteAccessKind);
        }
    }
}
