/*
 * Decides whether a dragged pattern view model may be dropped on a tree node. The drop is refused
 * onto the pattern's own owner. Otherwise it is allowed only on a system package node that has no
 * pattern view model among its ancestors.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class TreeViewPatternDroppable : ViewModelDroppable<PatternViewModel, ViewModel>
    {
        public override bool IsDroppableOn(PatternViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // The comparison ignores version, so any version of the owner entity is rejected; a
            // null owner skips this check entirely.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            bool isAllowedTargetContext = IsPackageViewModel(targetViewModel);

            return isAllowedTargetContext && !HasPatternInParentHierarchy(targetViewModel);
        }

        private static bool IsPackageViewModel(ViewModel targetViewModel)
        {
            // Matches the exact runtime type name, so a subclass of that view model does not count
            // as a package target.
            return targetViewModel.GetType().FullName == $"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
        }

        private static bool HasPatternInParentHierarchy(ViewModel contextViewModel)
        {
            // Walks up from the target's parent, so the target node itself is not tested; the walk
            // ends at the first ancestor with a null parent.
            for(ViewModel current = contextViewModel.ParentViewModel; current != null; current = current.ParentViewModel)
            {
                if (current is PatternViewModel)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
