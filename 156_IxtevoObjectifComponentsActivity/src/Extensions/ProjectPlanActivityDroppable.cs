/*
 * Sets drop rules for activities in a project plan. A target counts as a milestone when its
 * stereotype hierarchy contains "Milestone". Dropping above or below any activity is refused,
 * because both positional checks call one helper that returns false for every input.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    public class ProjectPlanActivityDroppable : ActivityDroppable<ViewModel, ActivityViewModel>
    {
        public override bool IsSessionContextIndependent => true;

        public override bool IsDroppableAbove(ViewModel dragViewModel, ActivityViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsDroppableBelow(ViewModel dragViewModel, ActivityViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        protected override bool IsMilestone(ActivityViewModel activityViewModel)
        {
            return activityViewModel.StereoTypeHierarchy.Contains("Milestone");
        }

        /// <summary>
        /// Serves as the single rule for both IsDroppableAbove and IsDroppableBelow. It reads none
        /// of its parameters, so the answer does not depend on the dragged item, the target or the
        /// drop type.
        /// </summary>
        private bool IsDroppableAboveOrBelow(ViewModel dragViewModel, ActivityViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }

        private bool IsParentProjectViewModel(ViewModel parentViewModel)
        {
            if (parentViewModel == null || parentViewModel.EntityId == null)
            {
                return false;
            }
            return parentViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
        }
    }
}
