/*
 * Holds the drag-and-drop rules for items inside a view group. An item may be dragged when
 * IsValidDragViewModel accepts it. It may be placed above or below another item, but never on one.
 * Above and below share one check that requires a Move drop and refuses the item itself and any of
 * its descendants, then validates target and drag item. A view model whose parent is a
 * ViewGroupReferenceItemViewModel is judged as that parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    /// <summary>
    /// Allows dragging and dropping the view group items
    /// </summary>
    public class ViewGroupItemDroppableExtension : ViewModelDroppable<ViewModel, ViewModel>
    {

        public override bool IsDraggable(ViewModel dragViewModel, DragDropType dropType)
        {
            return IsValidDragViewModel(dragViewModel);
        }

        public override bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        /// <summary>
        /// The checks run in this order: Move only, not the item itself, not next to its own
        /// descendant, valid target, then valid drag item.
        /// </summary>
        private bool IsDroppableAboveOrBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            if (dragViewModel == targetViewModel)
            {
                return false;
            }

            // An item cannot be placed next to one of its own descendants.
            for (ViewModel ancestor = targetViewModel.ParentViewModel; ancestor != null; ancestor = ancestor.ParentViewModel)
            {
                if (ancestor == dragViewModel)
                {
                    return false;
                }
            }

            if (!IsValidTargetModel(targetViewModel))
            {
                return false;
            }


            return IsValidDragViewModel(dragViewModel);
        }

        /// <summary>
        /// Returns false for every input, so only above and below placements are possible.
        /// </summary>
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }

        private bool IsValidDragViewModel(ViewModel possibleDragViewModel)
        {
            // When the item sits inside a reference item, the reference item's type and parent are
            // checked instead of the item's own.
            ViewModel targetViewModel = possibleDragViewModel;

            if (targetViewModel.ParentViewModel is ViewGroupReferenceItemViewModel)
            {
                targetViewModel = targetViewModel.ParentViewModel;
            }

            if (targetViewModel is ViewGroupReferenceItemViewModel ||
                targetViewModel is ViewGroupCommandItemViewModel ||
                targetViewModel is ViewGroupPatternItemViewModel ||
                targetViewModel is ViewGroupLinkItemViewModel ||
                targetViewModel is ViewGroupSeparatorItemViewModel ||
                targetViewModel is ViewGroupViewModel)
            {
                // A known item type, or a view group, is accepted only when its direct parent is a
                // ViewGroupViewModel.
                return targetViewModel.ParentViewModel is ViewGroupViewModel;
            }

            // Other view models qualify through their entity type id alone, whatever their parent,
            // provided the id is in GetValidNavigationBarTypes.
            if (targetViewModel.EntityId != null && NavigationBarTypes.GetValidNavigationBarTypes().Contains(targetViewModel.EntityId.EntityTypeId))
            {
                return true;
            }

            return false;
        }

        private bool IsValidTargetModel(ViewModel possibleTargetViewModel)
        {
            ViewModel targetViewModel = possibleTargetViewModel;

            if (targetViewModel.ParentViewModel is ViewGroupReferenceItemViewModel)
            {
                targetViewModel = targetViewModel.ParentViewModel;
            }

            // Unlike the drag check, there is no entity-type fallback here: the target must be one
            // of the listed types and a direct child of a ViewGroupViewModel.
            return (targetViewModel is ViewGroupReferenceItemViewModel ||
                targetViewModel is ViewGroupCommandItemViewModel ||
                targetViewModel is ViewGroupPatternItemViewModel ||
                targetViewModel is ViewGroupLinkItemViewModel ||
                targetViewModel is ViewGroupSeparatorItemViewModel ||
                targetViewModel is ViewGroupViewModel) && 
                targetViewModel.ParentViewModel is ViewGroupViewModel;
        }
    }
}
