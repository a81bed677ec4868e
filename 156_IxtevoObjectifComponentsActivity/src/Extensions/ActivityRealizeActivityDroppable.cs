/*
 * Decides whether a dragged view model may be dropped on, or between, activity items in the
 * realize-activity view. It refuses two cases first: a drop onto the item's current parent, and
 * any drop on a milestone. A dragged requirement is accepted only if an ActivityRealizeReqRship
 * relationship can be created from the target. A dragged activity is always accepted between
 * items. Dropped on an item, it must share the target's hierarchy and must not be the target's
 * parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    public class ActivityRealizeActivityDroppable : ActivityDroppable<ViewModel, ActivityRealizeActivityViewModel>
    {
        public override bool IsDroppableOn(ViewModel dragViewModel, ActivityRealizeActivityViewModel targetViewModel,
            DragDropType dropType)
        {
            // Refuses dropping an item onto the entity that is already its parent, with ids
            // compared ignoring version; this applies only to on-item drops.
            if (dragViewModel.ParentViewModel.EntityId is not null &&
                dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId) &&
                dropType == DragDropType.OnItem)
                return false;

            if (IsMilestone(targetViewModel))
                return false;

            if (IsRequirement(dragViewModel))
            {
                var requirementId = SurrogateElementDropService.GetRequirementId(dragViewModel);
                return targetViewModel.EntityId.CanCreateRelationship(requirementId, "ActivityRealizeReqRship", true);
            }

            if (IsActivity(dragViewModel))
            {
                // An on-item drop that would put an activity under its own child would create a
                // cycle, so the parent check is required.
                if (dropType == DragDropType.OnItem)
                {
                    return IsSameHierarchyActivityViewModel(dragViewModel, targetViewModel) &&
                           !IsParentOfViewModel(dragViewModel, targetViewModel);
                }

                if (dropType == DragDropType.BetweenItems)
                    return true;
            }

            // Any other dragged kind, or another drop type, is refused.
            return false;
        }

        /// <summary>
        /// A target counts as a milestone when "Milestone" appears in its stereotype hierarchy.
        /// </summary>
        protected override bool IsMilestone(ActivityRealizeActivityViewModel activityViewModel) =>
            activityViewModel.StereoTypeHierarchy.Contains("Milestone");
    }
}
