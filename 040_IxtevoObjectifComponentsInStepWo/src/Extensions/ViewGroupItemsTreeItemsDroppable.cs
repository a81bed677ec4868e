/*
 * Holds the drag-and-drop rules for the view group items tree of a pattern, and every path refuses
 * anything but a Move drop. Reference tree, command, link, separator and pattern items may be
 * dragged only when their direct parent is a PatternViewGroupViewModel, while pattern view groups
 * may always be dragged. A drop on a target accepts a pattern view group, or a pattern view model
 * when a pattern view group is dragged. Above and below placements accept only listed items under
 * a pattern view group. Both paths require the target to have an enclosing pattern that matches
 * the drag item's pattern, if the drag item has one, and refuse targets inside the dragged item.
 * PatternViewGroupDropExtension reuses the public static IsValidDragViewModel to choose which
 * items to move.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    /// <summary>
    /// Allows dragging and dropping tree items in the <see cref="WorkspaceViewModel.ViewGroupItemsTree"/>
    /// </summary>
    public class ViewGroupItemsTreeItemsDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        /// <summary>
        /// Used both as the ancestor type for FindParentViewModel and for comparison with the
        /// target's runtime full type name.
        /// </summary>
        private const string PatternViewModelType = "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel";

        public override bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            return IsDroppableBelowOrAbove(dragViewModel, targetViewModel);
        }

        public override bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            return IsDroppableBelowOrAbove(dragViewModel, targetViewModel);
        }

        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            ViewModel validDragViewModel = GetValidDragViewModel(dragViewModel);
            if (validDragViewModel == null)
            {
                return false;
            }

            ViewModel validTargetViewModel = GetValidTargetViewModel(targetViewModel, false);
            // Fallback for a pattern view model target, matched by full type name: it is accepted
            // only when a PatternViewGroupViewModel is being dragged.
            if (validTargetViewModel == null && targetViewModel.GetType().FullName == PatternViewModelType && dragViewModel is PatternViewGroupViewModel)
            {
                validTargetViewModel = targetViewModel;
            }

            if (validTargetViewModel == null)
            {
                return false;
            }

            // The drop is refused when FindParentViewModel finds no pattern view model for the
            // target.
            ViewModel viewGroupViewModel = ViewModelNavigationService.FindParentViewModel(targetViewModel, PatternViewModelType);
            if (viewGroupViewModel == null)
            {
                return false;
            }

            ViewModel dragViewGroupViewModel = ViewModelNavigationService.FindParentViewModel(dragViewModel, PatternViewModelType);
            // A drag item with no pattern ancestor passes; only a drag from a different pattern,
            // compared by Id, is refused.
            if (dragViewGroupViewModel != null && dragViewGroupViewModel.Id != viewGroupViewModel.Id)
            {
                return false;
            }

            // Refuses dropping onto the drag item itself or onto anything below it in the tree.
            if (IsSelfOrChildViewModel(validTargetViewModel, validDragViewModel))
            {
                return false;
            }

            // A drop onto the item's current parent is refused. For example, a separator under
            // group G dropped on G has a parent Id equal to G.Id, so the result is false.
            return validDragViewModel.ParentViewModel?.Id != validTargetViewModel.Id;
        }

        private bool IsDroppableBelowOrAbove(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            ViewModel validDragViewModel = GetValidDragViewModel(dragViewModel);
            if (validDragViewModel == null)
            {
                return false;
            }

            ViewModel validTargetViewModel = GetValidTargetViewModel(targetViewModel, true);
            // Even with the above-or-below flag, a PatternViewGroupViewModel target passes
            // IsValidTargetViewModel, so this parent check also requires the target itself to sit
            // under a pattern view group.
            if (validTargetViewModel == null || !(validTargetViewModel?.ParentViewModel is PatternViewGroupViewModel))
            {
                return false;
            }

            ViewModel viewGroupViewModel = ViewModelNavigationService.FindParentViewModel(targetViewModel, PatternViewModelType);
            if (viewGroupViewModel == null)
            {
                return false;
            }

            ViewModel dragViewGroupViewModel = ViewModelNavigationService.FindParentViewModel(dragViewModel, PatternViewModelType);
            if (dragViewGroupViewModel != null && dragViewGroupViewModel.Id != viewGroupViewModel.Id)
            {
                return false;
            }

            if (IsSelfOrChildViewModel(validTargetViewModel, validDragViewModel))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks from contextViewModel up through its parents and compares by reference. It returns
        /// true when viewModelToCheck is the context or any of its ancestors.
        /// </summary>
        private static bool IsSelfOrChildViewModel(ViewModel contextViewModel, ViewModel viewModelToCheck)
        {
            ViewModel currentViewModel = contextViewModel;

            while (currentViewModel != null)
            {
                if (currentViewModel == viewModelToCheck)
                {
                    return true;
                }

                currentViewModel = currentViewModel.ParentViewModel;
            }

            return false;
        }

        /// <summary>
        /// Returns the item unchanged when valid, otherwise null.
        /// </summary>
        public static ViewModel GetValidDragViewModel(ViewModel dragItem)
        {
            if (!IsValidDragViewModel(dragItem))
            {
                return null;
            }

            return dragItem;
        }

        public static bool IsValidDragViewModel(ViewModel dragItem)
        {
            if (dragItem is ViewGroupReferenceTreeItemViewModel ||
                dragItem is ViewGroupCommandItemViewModel ||
                dragItem is ViewGroupLinkItemViewModel ||
                dragItem is ViewGroupSeparatorItemViewModel ||
                dragItem is ViewGroupPatternItemViewModel)
            {
                // Listed item types qualify only as direct children of a
                // PatternViewGroupViewModel.
                return dragItem.ParentViewModel is PatternViewGroupViewModel;
            }
            else if (dragItem is PatternViewGroupViewModel)
            {
                return true;
            }

            return false;
        }

        public static ViewModel GetValidTargetViewModel(ViewModel targetItem, bool isDropAboveOrBelow)
        {
            if (!IsValidTargetViewModel(targetItem, isDropAboveOrBelow))
            {
                return null;
            }

            return targetItem;
        }

        public static bool IsValidTargetViewModel(ViewModel targetItem, bool isDropAboveOrBelow)
        {
            if (targetItem is ViewGroupReferenceTreeItemViewModel ||
                targetItem is ViewGroupCommandItemViewModel ||
                targetItem is ViewGroupLinkItemViewModel ||
                targetItem is ViewGroupSeparatorItemViewModel ||
                targetItem is ViewGroupPatternItemViewModel)
            {
                // Listed item types are valid targets only for above or below placement, and only
                // under a pattern view group; for a drop on them the result is false.
                if (isDropAboveOrBelow)
                {
                    return targetItem.ParentViewModel is PatternViewGroupViewModel;
                }

                return false;
            }
            else if (targetItem is PatternViewGroupViewModel)
            {
                // A pattern view group is a valid target in both modes.
                return true;
            }

            return false;
        }

    }
}
