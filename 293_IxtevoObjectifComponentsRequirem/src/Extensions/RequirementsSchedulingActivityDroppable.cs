/*
 * Decides whether a dragged requirement row may be dropped onto a scheduling activity. It refuses
 * moving a row onto the activity its parent entity stands for, and it refuses milestone
 * activities. It then resolves the dragged row to a requirement EntityId and asks the target
 * activity's EntityId whether an ActivityRealizeReqRship relationship to it can be created. A move
 * needs only Read access on the dragged row.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class RequirementsSchedulingActivityDroppable : ActivityDroppable<ViewModel, RequirementsSchedulingActivityViewModel>
    {
        public override bool IsDroppableOn(ViewModel dragViewModel, RequirementsSchedulingActivityViewModel targetViewModel, DragDropType dropType)
        {
            // The parent EntityId is null-checked before EqualsIgnoreVersion, which compares ids
            // while ignoring their version. Only Move is refused here; other drop types onto the
            // same activity go on to the checks below.
            if (dragViewModel.ParentViewModel.EntityId != null &&
                dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId) &&
                dropType == DragDropType.Move)
            {
                // Move of backlog requirement onto its scheduling activity
                return false;
            }

            // Milestones are refused before any relationship lookup.
            if (IsMilestone(targetViewModel))
            {
                return false;
            }

            // The relationship is checked from the target activity.
            var activityId = targetViewModel.EntityId;

            var requirementId = GetRequirementId(dragViewModel);
            // The null check short-circuits, so CanCreateRelationship is called only for a
            // resolved requirement id, with the relationship name and true.
            return requirementId != null && activityId.CanCreateRelationship(requirementId, "ActivityRealizeReqRship", true);
        }

        /// <summary>
        /// An activity counts as a milestone when its StereoTypeHierarchy contains Milestone.
        /// </summary>
        protected override bool IsMilestone(RequirementsSchedulingActivityViewModel activityViewModel)
        {
            return activityViewModel.StereoTypeHierarchy.Contains("Milestone");
        }

        private static bool IsBacklogRequirement(ViewModel dragViewModel)
        {
            return dragViewModel is RequirementsBacklogRequirementViewModel ||
                   dragViewModel is RequirementsBacklogRequirementReferenceViewModel ||
                   dragViewModel is RequirementsSchedulingActivityRealizeReqRshipViewModel;
        }

        /// <summary>
        /// A direct backlog requirement uses its own EntityId, while reference rows and
        /// realize-relationship rows supply their RequirementId. A type is matched by its full name
        /// string against SystemRequirementViewModel rather than by a type test. Any other row
        /// yields null, which makes IsDroppableOn return false.
        /// </summary>
        private static EntityId GetRequirementId(ViewModel dragViewModel)
        {
            if (dragViewModel is RequirementsBacklogRequirementViewModel)
            {
                return dragViewModel.EntityId;
            }

            if (dragViewModel is RequirementsBacklogRequirementReferenceViewModel)
            {
                return (dragViewModel as RequirementsBacklogRequirementReferenceViewModel).RequirementId;
            }

            if (dragViewModel is RequirementsSchedulingActivityRealizeReqRshipViewModel)
            {
                return (dragViewModel as RequirementsSchedulingActivityRealizeReqRshipViewModel).RequirementId;
            }

            if (dragViewModel.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel")
            {
                return dragViewModel.EntityId;
            }

            return null;
        }

        /// <summary>
        /// For a move onto an activity, Read access on the dragged row is enough for any view
        /// models and drop type.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel,
            ViewModel targetViewModel, DragDropType dropType)
        {
            return AccessKind.Read;
        }
    }
}
