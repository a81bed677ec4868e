/*
 * Decides where a pattern element configuration may be dropped while items are reordered in the
 * pattern dialog. A drop is allowed above or below another configuration, never onto one, and
 * never as a copy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class PatternDialogPatternElementConfigurationDroppable : ViewModelDroppable<PatternElementConfigurationViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(PatternElementConfigurationViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // The 'as' cast turns a target of any other view model type into null, which
            // CanHandleDrop rejects.
            return CanHandleDrop(dragViewModel, targetViewModel as PatternElementConfigurationViewModel, true);
        }

        public override bool IsDroppableBelow(PatternElementConfigurationViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return CanHandleDrop(dragViewModel, targetViewModel as PatternElementConfigurationViewModel, false);
        }

        public override bool IsDroppableOn(PatternElementConfigurationViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Dropping onto a configuration is never allowed, so drag and drop can only reorder
            // items.
            return false;
        }

        public override bool IsCopyAllowed => false;

        private bool CanHandleDrop(PatternElementConfigurationViewModel dragViewModel, PatternElementConfigurationViewModel targetViewModel, bool dropAbove)
        {
            // Both sides must be configurations; otherwise no drop position is offered.
            if (dragViewModel == null || targetViewModel == null)
            {
                return false;
            }

            // A drop next to itself is refused by comparing instance ids, not references.
            if (dragViewModel.InstanceId == targetViewModel.InstanceId)
            {
                return false;
            }

            return true;
        }
    }
}
