/*
 * Decides whether a realize-relationship view model may be dragged onto an activity. Dragging is
 * always allowed and copying is permitted. A drop is refused when the target is the relationship's
 * own parent activity or is a milestone.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    public class ActivityRealizeRelationshipDroppable
        : ViewModelDroppable<ActivityRealizeRelationshipViewModel, ActivityRealizeActivityViewModel>
    {
        public override bool IsDraggable(ActivityRealizeRelationshipViewModel dragViewModel, DragDropType dropType)
        {
            return true;
        }

        public override bool IsDroppableOn(ActivityRealizeRelationshipViewModel dragViewModel,
            ActivityRealizeActivityViewModel targetViewModel, DragDropType dropType)
        {
            // Parent and target ids are compared ignoring version, so dropping a relationship back
            // onto its own activity is rejected. The null checks let parentless relationships go
            // on to the milestone test.
            if (dragViewModel.ParentViewModel != null && dragViewModel.ParentViewModel.EntityId != null
                && dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            if (targetViewModel.StereoTypeHierarchy.Contains("Milestone"))
            {
                return false;
            }

            return true;
        }

        public override bool IsCopyAllowed => true;
    }
}
