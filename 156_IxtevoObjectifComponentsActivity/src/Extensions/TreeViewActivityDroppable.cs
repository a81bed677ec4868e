/*
 * Sets drop rules for pattern activities in a tree view. A target counts as a milestone when its
 * stereotype hierarchy contains "Milestone". Dropping above or below any pattern activity is
 * refused, because both positional checks call one helper that returns false for every argument.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    public class TreeViewActivityDroppable : ActivityDroppable<ViewModel, PatternActivityViewModel>
    {
        public override bool IsDroppableAbove(ViewModel dragViewModel, PatternActivityViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsDroppableBelow(ViewModel dragViewModel, PatternActivityViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        protected override bool IsMilestone(PatternActivityViewModel activityViewModel)
        {
            return activityViewModel.StereoTypeHierarchy.Contains("Milestone");
        }

        /// <summary>
        /// Keeps above and below under a single rule. It reads none of its parameters, so neither
        /// position depends on what is dragged or on its drop type.
        /// </summary>
        private bool IsDroppableAboveOrBelow(ViewModel dragViewModel, PatternActivityViewModel targetViewModel, DragDropType dropType)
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
