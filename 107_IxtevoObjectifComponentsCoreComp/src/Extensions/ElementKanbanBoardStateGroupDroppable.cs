/*
 * Lets dialog state groups be dragged among each other only to reorder them. Dropping onto a group
 * is always refused, while placing a group above or below another is always allowed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <inheritdoc/>
    public class ElementKanbanBoardStateGroupDroppable : ViewModelDroppable<ElementKanbanBoardDialogStateGroupViewModel, ElementKanbanBoardDialogStateGroupViewModel>
    {
        /// <inheritdoc/>
        public override bool IsDroppableOn(ElementKanbanBoardDialogStateGroupViewModel dragViewModel, ElementKanbanBoardDialogStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            // Groups never nest: a drop onto another group is always rejected.
            return false;
        }

        /// <inheritdoc/>
        public override bool IsDroppableAbove(ElementKanbanBoardDialogStateGroupViewModel dragViewModel, ElementKanbanBoardDialogStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            // Returns true for any pair of groups, without checking that they share a parent.
            return true;
        }

        /// <inheritdoc/>
        public override bool IsDroppableBelow(ElementKanbanBoardDialogStateGroupViewModel dragViewModel, ElementKanbanBoardDialogStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            return true;
        }
    }
}
