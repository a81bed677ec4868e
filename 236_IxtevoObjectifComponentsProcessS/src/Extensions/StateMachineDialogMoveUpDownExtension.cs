/*
 * Reorders the states in a process state machine dialog by rewriting their Position values.
 * MoveSelectedState shifts the one selected state a single slot up or down. CanMoveSelectedState
 * reports whether that move is possible. SortStates does the renumbering, and the drag-and-drop
 * extension calls it too. Order is taken by Position first, then Name.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using System.Linq;

    internal static class StateMachineDialogMoveUpDownExtension
    {
        public static void MoveSelectedState(
            this ProcessStateMachineDialogModel contextDialog,
            bool isDropBelow)
        {
            var modelsToMove = contextDialog.AvailableStates.FirstOrDefault(i => i.IsSelected);
            if (modelsToMove is null) return;

            var sortedModels = contextDialog.GetSortedStates();
            // The boundary is the last state when moving down and the first when moving up; a
            // state already there cannot move further, so nothing changes.
            var isSelected = isDropBelow ? sortedModels.Last() : sortedModels.First();
            if (isSelected == modelsToMove) return;

            var indexOfTarget = sortedModels.IndexOf(modelsToMove);
            // The neighbour one slot away becomes the anchor: moving up places the state above its
            // predecessor, and moving down places it below its successor.
            var targetViewModel = isDropBelow ? sortedModels[indexOfTarget + 1] : sortedModels[indexOfTarget - 1];
            sortedModels.Remove(modelsToMove);

            SortStates(contextDialog, targetViewModel, new List<ProcessStateMachineDialogStateViewModel>() {modelsToMove}, isDropBelow);
        }

        /// <summary>
        /// Renumbers every state from 1 with no gaps: first the states before the target, then the
        /// moved states, then the rest. Example: A1 B2 C3 D4; moving D above B gives A1 D2 B3 C4,
        /// and moving it below B gives A1 B2 D3 C4.
        /// </summary>
        internal static void SortStates(
            ProcessStateMachineDialogModel parent,
            ProcessStateMachineDialogStateViewModel targetViewModel,
            IList<ProcessStateMachineDialogStateViewModel> modelsToMove,
            bool isDropBelow)
        {
            var sortedModels = parent.AvailableStates.Except(modelsToMove)
                .OrderBy(i => i.Position)
                .ThenBy(i => i.Name)
                .ToList();
            // If the target is not among the remaining states, TakeWhile keeps all of them and the
            // moved states end up last.
            var firstHalf = sortedModels.TakeWhile(i => i != targetViewModel).ToList();
            var secondHalf = sortedModels.Except(firstHalf).ToList();
            if (isDropBelow)
            {
                // For a drop below, the target moves from the second half to the end of the first,
                // so the moved states follow it.
                firstHalf.Add(targetViewModel);
                if (secondHalf.Contains(targetViewModel))
                {
                    secondHalf.Remove(targetViewModel);
                }
            }

            var position = 1;
            foreach (var item in firstHalf)
            {
                item.Position = position;
                position++;
            }

            foreach (var item in modelsToMove)
            {
                item.Position = position;
                position++;
            }

            foreach (var item in secondHalf)
            {
                item.Position = position;
                position++;
            }
        }

        public static bool CanMoveSelectedState(this ProcessStateMachineDialogModel contextDialog,
            bool isDropBelow)
        {
            // Exactly one state must be selected; none or several disable the move.
            if (contextDialog == null ||
                contextDialog.AvailableStates.Count(i => i.IsSelected) != 1)
            {
                return false;
            }

            var selectedModel = contextDialog.AvailableStates.FirstOrDefault(i => i.IsSelected);
            if (selectedModel is null)
            {
                return false;
            }

            var sortedModels = contextDialog.GetSortedStates();
            var boundary = isDropBelow ? sortedModels.Last() : sortedModels.First();
            return boundary != selectedModel;
        }

        private static IList<ProcessStateMachineDialogStateViewModel> GetSortedStates(this ProcessStateMachineDialogModel contextViewModel)
        {
            // Name breaks ties so that states with equal positions still get a fixed order.
            return contextViewModel.AvailableStates.OrderBy(i => i.Position).ThenBy(i => i.Name).ToList();
        }
    }
}
