/*
 * Moves pattern element configurations within the pattern dialog's ordering, either one step for
 * the selected item or to a drop target. Items are ordered by Position, then by Name. In an
 * extension pattern, items flagged as pattern context elements are never moved and never used as
 * targets. MoveSelectedPatternElementConfiguration finds the nearest movable neighbour and passes
 * it to SortPatternElementConfigrations, which renumbers every configuration from 1.
 * CanMoveSelectedPatternElementConfiguration runs the same lookup without changing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    internal static class PatternDialogPatternElementConfigurationMoveUpDownExtension
    {
        public static void MoveSelectedPatternElementConfiguration(this PatternDialogModel contextDialog, bool isDropBelow)
        {
            if (contextDialog == null)
            {
                return;
            }

            var selectedItem = contextDialog.PatternElementConfigurations.FirstOrDefault(i => i.IsSelected);
            // Only the first selected item is moved here, while the matching Can check requires
            // exactly one selected item.
            if (selectedItem == null || contextDialog.IsPatternContextElement(selectedItem))
            {
                return;
            }

            var sortedElements = contextDialog.GetSortedPatternElementConfigurations();
            var selectedElementIndex = sortedElements.IndexOf(selectedItem);
            // The target is the nearest movable neighbour, so the item jumps over any context
            // elements between them.
            var targetModel = contextDialog.GetTargetConfiguration(sortedElements, selectedElementIndex, isDropBelow);

            if (targetModel == null)
            {
                return;
            }

            // Example: with A, B, C sorted, B selected and isDropBelow true, the target is C, and
            // the renumbering gives A=1, C=2, B=3.
            SortPatternElementConfigrations(contextDialog, targetModel, new List<PatternElementConfigurationViewModel> { selectedItem }, isDropBelow);
        }

        internal static void SortPatternElementConfigrations(this PatternDialogModel parent, PatternElementConfigurationViewModel targetViewModel, IList<PatternElementConfigurationViewModel> modelsToMove, bool isDropBelow)
        {
            // Nothing is renumbered when there is no parent, no target or nothing to move.
            if (parent == null || targetViewModel == null || !modelsToMove.Any())
            {
                return;
            }

            // Colleciton of all items that are not moved yet.
            var orderedList = parent.PatternElementConfigurations.Except(modelsToMove).OrderBy(i => i.Position).ThenBy(i => i.Name).ToList();

            // All items before track item.
            var sortedItemsBeforeTargetItem = orderedList.TakeWhile(i => i != targetViewModel).ToList();

            // Target item and all items behind it.
            var sortedItemsBehindTargetItem = orderedList.Except(sortedItemsBeforeTargetItem).ToList();

            // For a drop below, the target moves into the leading group so that the moved items
            // follow it.
            if (isDropBelow)
            {
                sortedItemsBeforeTargetItem.Add(targetViewModel);
                if (sortedItemsBehindTargetItem.Contains(targetViewModel))
                {
                    sortedItemsBehindTargetItem.Remove(targetViewModel);
                }
            }

            // Set new position indexes.
            var startIndex = 1L;
            // Every configuration gets a new position 1, 2, 3 and so on: first the leading items,
            // then the moved items in their given order, then the rest. Example: A=1, B=2, C=3,
            // D=4 with D dropped above B gives A=1, D=2, B=3, C=4.
            foreach (var item in sortedItemsBeforeTargetItem)
            {
                item.Position = startIndex;
                startIndex++;
            }

            foreach (var item in modelsToMove)
            {
                item.Position = startIndex;
                startIndex++;
            }

            foreach (var item in sortedItemsBehindTargetItem)
            {
                item.Position = startIndex;
                startIndex++;
            }
        }

        public static bool CanMoveSelectedPatternElementConfiguration(this PatternDialogModel contextDialog, bool isDropBelow)
        {
            // Moving is offered only when exactly one item is selected.
            if (contextDialog == null || contextDialog.PatternElementConfigurations.Count(i => i.IsSelected) != 1)
            {
                return false;
            }

            var selectedItem = contextDialog.PatternElementConfigurations.FirstOrDefault(i => i.IsSelected);
            // A context element in an extension pattern is locked in place.
            if (selectedItem == null || contextDialog.IsPatternContextElement(selectedItem))
            {
                return false;
            }

            var sortedElements = contextDialog.GetSortedPatternElementConfigurations();
            var selectedElementIndex = sortedElements.IndexOf(selectedItem);

            return contextDialog.CanMove(sortedElements, selectedElementIndex, isDropBelow);
        }

        private static IList<PatternElementConfigurationViewModel> GetSortedPatternElementConfigurations(this PatternDialogModel contextViewModel)
        {
            return contextViewModel.PatternElementConfigurations.OrderBy(i => i.Position).ThenBy(i => i.Name).ToList();
        }

        private static bool CanMove(this PatternDialogModel contextDialog, IList<PatternElementConfigurationViewModel> sortedElements, int selectedElementIndex, bool isDropBelow)
        {
            // The first item cannot move up.
            if (selectedElementIndex == 0 && !isDropBelow)
            {
                return false;
            }

            if (selectedElementIndex - 1 == sortedElements.Count && isDropBelow)
            {
                return false;
            }

            // Otherwise a move is possible only when a movable neighbour exists in that direction.
            return contextDialog.GetTargetConfiguration(sortedElements, selectedElementIndex, isDropBelow) != null;
        }

        private static PatternElementConfigurationViewModel GetTargetConfiguration(this PatternDialogModel contextDialog, IList<PatternElementConfigurationViewModel> sortedElements, int selectedElementIndex, bool isDropBelow)
        {
            try
            {
                // Moving down picks the first non-context item after the selected index; moving up
                // picks the last one before it; the result is null when there is none.
                return isDropBelow
                    ? sortedElements.Skip(selectedElementIndex + 1).FirstOrDefault(i => !contextDialog.IsPatternContextElement(i))
                    : sortedElements.Take(selectedElementIndex).LastOrDefault(i => !contextDialog.IsPatternContextElement(i));
            }
            catch
            {
                // Any exception during the lookup counts as having no target.
                return null;
            }
        }

        private static bool IsPatternContextElement(this PatternDialogModel contextDialog, PatternElementConfigurationViewModel modelToCheck)
        {
            // Context elements are locked only in extension patterns; in other patterns every item
            // may move.
            return contextDialog.IsExtensionPattern && modelToCheck.IsPatternContextElement;
        }
    }
}
