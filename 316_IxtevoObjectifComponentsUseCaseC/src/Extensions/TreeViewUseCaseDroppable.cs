/*
 * Decides whether a use case dragged in the tree view can be dropped on a target, and what access
 * the move needs. Dropping onto its current owner is refused. Otherwise the decision is left to
 * CanExecuteMoveOnPackageOrElementGroup.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    public class TreeViewUseCaseDroppable : ViewModelDroppable<UseCaseViewModel, ViewModel>
    {
        public override bool IsDroppableOn(UseCaseViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // When OwnerEntityId is null this check is skipped, so dropping back onto the owner is
            // not blocked here.
            if ((dragViewModel.OwnerEntityId != null) && (dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId)))
            {
                return false;
            }

            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A move into an element group requires Write access on the dragged use case. All
            // other targets use the base class rule.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
