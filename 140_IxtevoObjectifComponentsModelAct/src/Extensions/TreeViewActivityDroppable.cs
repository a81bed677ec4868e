/*
 * Decides whether an activity dragged in a tree may be dropped on a target view model, and what
 * access to the dragged item the move requires.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
    public class TreeViewActivityDroppable : ViewModelDroppable<ActivityViewModel, ViewModel>
    {
        public override bool IsDroppableOn(ActivityViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A drop onto the activity's current owner is refused. The ids are compared ignoring
            // version, so an owner id carrying a different version still counts as a match.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A move into an element group needs Write access on the dragged item; every other
            // target keeps the base rule.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
