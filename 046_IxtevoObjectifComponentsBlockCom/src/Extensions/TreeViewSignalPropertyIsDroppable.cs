/*
 * Allows a signal property to be dropped only on a signal, other than the one that already owns
 * it, with write access on both sides.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class TreeViewSignalPropertyIsDroppable : ViewModelDroppable<SignalPropertyViewModel, ViewModel>
    {
        private static readonly string SignalViewModelType = typeof(SignalViewModel).FullName;

        public override bool IsDroppableOn(SignalPropertyViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Dropping onto the current owner is refused; a property with no owner skips this
            // check.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // The full type name stored above is what IsViewModel compares against.
            return targetViewModel.IsViewModel(SignalViewModelType) && (dragViewModel.HasWriteAccessKind && targetViewModel.HasWriteAccessKind);
        }
    }
}
