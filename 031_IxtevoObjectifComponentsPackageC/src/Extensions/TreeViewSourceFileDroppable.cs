/*
 * Decides whether a dragged source file may be dropped onto a tree item. A drop onto the file's
 * current owner is refused for any drop type. Otherwise the file's own
 * CanExecuteMoveOnPackageOrElementGroup decides. Above and below drops are not overridden and keep
 * the base behaviour. Moves into element groups require Delete access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
    /// <summary>
    /// General support for tree-views in other components. It is used by these
    /// components for receiving source files being dragged and dropped.
    /// </summary>
    public class TreeViewSourceFileDroppable : ViewModelDroppable<SourceFileViewModel, ViewModel>
    {
        public override bool IsDroppableOn(SourceFileViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Unlike the package droppable, this check ignores dropType, so a copy onto the
            // current owner is refused as well.
            if (dragViewModel.OwnerEntityId != null
                && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }
            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Moving into an element group requires Delete access on the dragged file. Other
            // targets fall back to the base requirement.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Delete;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
