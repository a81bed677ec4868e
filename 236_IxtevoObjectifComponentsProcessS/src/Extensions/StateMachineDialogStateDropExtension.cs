/*
 * Handles drag-and-drop reordering of states inside the state machine dialog. CanHandleDrop
 * accepts only drops above or below a state, and only when every dragged item is a state. Both
 * drop directions go through SortViewModels. It renumbers positions through
 * StateMachineDialogMoveUpDownExtension.SortStates and then removes the handled states from the
 * remaining drag list.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using System.Linq;

    public class StateMachineDialogStateDropExtension : ViewModelDropExtension<ProcessStateMachineDialogStateViewModel>
    {
        /// <summary>
        /// Dropping onto a state is refused; only inserting before or after one is supported.
        /// </summary>
        public override bool CanHandleDrop(
            ProcessStateMachineDialogStateViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition,
            DragDropType dropType)
        {
            switch (dragDropPosition)
            {
                case DragDropLocation.Above:
                case DragDropLocation.Below:
                    return remainingDragViewModels.All(i => i is ProcessStateMachineDialogStateViewModel);
                default:
                    return false;
            }
        }

        public override void DropAbove(
            ProcessStateMachineDialogStateViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            SortViewModels(targetViewModel, remainingDragViewModels, isDropBelow: false);
        }

        public override void DropBelow(
            ProcessStateMachineDialogStateViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            SortViewModels(targetViewModel, remainingDragViewModels, isDropBelow: true);
        }

        private void SortViewModels(
            ProcessStateMachineDialogStateViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            bool isDropBelow)
        {
            // A target outside a state machine dialog is ignored, and the drag list is left
            // untouched.
            if (!(targetViewModel.ParentViewModel is ProcessStateMachineDialogModel containingDialog))
            {
                return;
            }

            var states = GetStates(remainingDragViewModels).ToList();
            // No renumbering happens when the target is the first dragged state itself, since
            // dropping a state next to itself changes nothing.
            if (targetViewModel.EntityId != remainingDragViewModels[0]
                    .EntityId)
            {
                StateMachineDialogMoveUpDownExtension.SortStates(containingDialog, targetViewModel, states, isDropBelow);
            }

            // The states leave the drag list even when no reorder happened, which marks them as
            // handled for the caller.
            foreach (var state in states)
            {
                remainingDragViewModels.Remove(state);
            }
        }

        private IEnumerable<ProcessStateMachineDialogStateViewModel>
            GetStates(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Non-state view models are filtered out here, so they stay in the remaining list.
            return remainingDragViewModels.OfType<ProcessStateMachineDialogStateViewModel>()
                .ToList();
        }
    }
}
