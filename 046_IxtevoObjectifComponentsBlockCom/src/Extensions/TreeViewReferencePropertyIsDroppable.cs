/*
 * Decides whether a reference property dragged in a tree view may be dropped on another view
 * model. The target must be a block view model and both sides need write access. A property with
 * an owner may only go to a target that shares that owner, and never onto the owner itself.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class TreeViewReferencePropertyIsDroppable : ViewModelDroppable<ReferencePropertyViewModel, ViewModel>
    {
        /// <summary>
        /// The full type name is computed once and then compared by name in IsViewModel. The ! only
        /// silences the nullable warning.
        /// </summary>
        private static readonly string BlockViewModelType = typeof(BlockViewModel).FullName!;

        /// <inheritdoc />
        public override bool IsDroppableOn(ReferencePropertyViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // When the dragged property has no owner, both owner checks are skipped. Example: a
            // property owned by A may go to a target owned by A, but not to one owned by B.
            if (dragViewModel.OwnerEntityId != null &&
                !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            // Refuses a drop onto the property's own owner, compared by entity id with versions
            // ignored.
            if (dragViewModel.OwnerEntityId != null &&
                dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // The drop type is not consulted. Only the target's type and write access on both
            // sides decide the remaining cases.
            return targetViewModel.IsViewModel(BlockViewModelType) && dragViewModel.HasWriteAccessKind && targetViewModel.HasWriteAccessKind;
        }
    }
}
