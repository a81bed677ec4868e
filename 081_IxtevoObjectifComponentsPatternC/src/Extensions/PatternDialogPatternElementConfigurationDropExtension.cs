/*
 * Lets one pattern element configuration be dragged above or below another in the pattern dialog,
 * reordering them. CanHandleDrop decides whether a drop is accepted. DropAbove and DropBelow pass
 * the target, the dragged items and the direction to SortViewModels. SortViewModels does the
 * reordering through the static sort of the move-up/down extension and then empties the drag list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class PatternDialogPatternElementConfigurationDropExtension : ViewModelDropExtension<PatternElementConfigurationViewModel>
    {
        public override bool CanHandleDrop(PatternElementConfigurationViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            switch (dragDropPosition)
            {
                case DragDropLocation.Above:
                case DragDropLocation.Below:
                    // Exactly one dragged item is accepted, and it must be a configuration;
                    // multi-item drags and any other drop position return false.
                    if (remainingDragViewModels.Count == 1)
                    {
                        return remainingDragViewModels.All(i => i is PatternElementConfigurationViewModel);
                    }
                    break;
            }

            return false;
        }

        public override void DropAbove(PatternElementConfigurationViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            SortViewModels(targetViewModel, remainingDragViewModels, false);
        }

        public override void DropBelow(PatternElementConfigurationViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            SortViewModels(targetViewModel, remainingDragViewModels, true);
        }

        private void SortViewModels(PatternElementConfigurationViewModel targetViewModel, List<ViewModel> remainingDragViewModels, bool isDropBelow)
        {
            var targetItemParentViewModel = targetViewModel.ParentViewModel as PatternDialogModel;

            // When the target is not inside a PatternDialogModel, nothing is sorted and the drag
            // list is left unchanged.
            if (targetItemParentViewModel == null)
            {
                return;
            }

            var configurations = GetConfigurations(remainingDragViewModels).ToList();

            // Dropping an item onto itself skips sorting, but the list is still cleared below.
            if (targetViewModel.InstanceId != remainingDragViewModels[0].InstanceId)
            {
                PatternDialogPatternElementConfigurationMoveUpDownExtension.SortPatternElementConfigrations(targetItemParentViewModel, targetViewModel, configurations, isDropBelow);
            }

            // This is the same list object the caller passed by ref, so clearing it leaves the
            // caller with no remaining dragged items.
            remainingDragViewModels.Clear();
        }

        private IEnumerable<PatternElementConfigurationViewModel> GetConfigurations(IEnumerable<ViewModel> remainingDragViewModels)
        {
            return remainingDragViewModels.OfType<PatternElementConfigurationViewModel>().ToList();
        }
    }

}
