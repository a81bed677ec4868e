/*
 * Applies the base activity drop rules to project root targets that have a single root activity. A
 * root counts as a milestone when its stereotype hierarchy contains "Milestone".
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class OrganizationPlanActivityDroppable : ActivityDroppable<ViewModel, ProjectRootViewModel>
    {
        public override bool IsSessionContextIndependent => true;
        
        public override bool IsDroppableOn(ViewModel dragViewModel, ProjectRootViewModel targetViewModel, DragDropType dropType)
        {
            // Short-circuits: the base rules are not evaluated when SingleRootActivityId is null.
            return targetViewModel.SingleRootActivityId != null &&
                   base.IsDroppableOn(dragViewModel, targetViewModel, dropType);
        }

        protected override bool IsMilestone(ProjectRootViewModel activityViewModel)
        {
            // Only the literal text "Milestone" is matched, through the Contains method of the
            // hierarchy value.
            return activityViewModel.StereoTypeHierarchy.Contains("Milestone");
        }
    }
}
