namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaViewModel;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
    using System;

    /// <summary>
    /// Droppable extension to handle the dropping of a requirement on an activity.
    /// </summary>
    public class ActivityDroppableExtension : ActivityDroppable<ViewModel, ViewModel>
    {
        /// <inheritdoc />
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Only requirements dropped onto a non-milestone activity are linked as realized by
            // that activity.
            if (!IsActivity(targetViewModel))
            {
                return false;
            }

            //Do not allow copying an activity onto an activity within the same activity hierarchy.
            if (dragViewModel.ParentViewModel.EntityId != null
                    && dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId)
                    && (dropType == DragDropType.Copy))
            {
                return false;
            }

            //Do not allow only to drop on milestone.
            var stereotype = TryGetStereoTypeHierarchy(targetViewModel);

            // A null stays null when no stereotype can be read, and null differs from false, so an
            // activity without a stereotype is refused like a milestone.
            bool? isMilestone = null;
            const bool shouldDropNotBeAllowedOnMilestone = false;
            if (!string.IsNullOrEmpty(stereotype))
            {
                isMilestone = stereotype.Contains("Milestone");
            }

            // Passes only when a stereotype exists and does not contain "Milestone".
            if (isMilestone != shouldDropNotBeAllowedOnMilestone)
            {
                return false;
            }

            if (!IsRequirement(dragViewModel))
            {
                return false;
            }

            //Only backlog requirements may be dropped on a scheduling activity.
            if (targetViewModel is RequirementsSchedulingActivityViewModel &&
                !IsBacklogRequirement(dragViewModel))
            {
                return false;
            }

            EntityId requirementId = null;
            var requirementViewModel = dragViewModel;
            if (requirementViewModel != null)
            {
                requirementId = SurrogateElementDropService.GetRequirementId(requirementViewModel);

                // The final boolean is handed to the relationship check unchanged; the target
                // activity comes first and the requirement second.
                return DragDropElementExtensions.CanCreateRelationship(targetViewModel.EntityId, requirementId, "ActivityRealizeReqRship", true);
            }

            return false;
        }

        /// <inheritdoc />
        protected override bool IsMilestone(ViewModel activityViewModel)
        {
            var stereotype = TryGetStereoTypeHierarchy(activityViewModel);
            return !string.IsNullOrEmpty(stereotype) && stereotype.Contains("Milestone");
        }

        /// <summary>
        /// Tries to get the stereotype hierarchy of a view model
        /// </summary>
        /// <param name="activityViewModel">The view model to get the stereotype hierarchy of.</param>
        /// <returns>The stereotype hierarchy of the <paramref name="activityViewModel" />, if this succeeds. Returns <c>null</c> otherwise.</returns>
        public static string TryGetStereoTypeHierarchy(ViewModel activityViewModel)
        {
            // Read through reflection because activity view models expose StereoTypeHierarchy
            // without a shared type; a missing property or a non-string value gives null.
            var stereotypeHierarchyProperty = activityViewModel.GetType().GetProperty("StereoTypeHierarchy",
                                                                                      BindingFlags.Instance | BindingFlags.FlattenHierarchy
                                                                                      | BindingFlags.Public | BindingFlags.GetProperty);

            if (stereotypeHierarchyProperty != null)
            {
                var stereoTypeHierarchy = stereotypeHierarchyProperty.GetValue(activityViewModel, null);

                if (stereoTypeHierarchy is string)
                {
                    return stereoTypeHierarchy as string;
                }
            }

            return null;
        }

        /// <inheritdoc />
        public override bool IsCopyAllowed => true;

        private static bool IsBacklogRequirement(ViewModel dragViewModel)
        {
            return dragViewModel is RequirementsBacklogRequirementViewModel ||
                dragViewModel is RequirementsBacklogRequirementReferenceViewModel ||
                dragViewModel is RequirementsSchedulingActivityRealizeReqRshipViewModel;
        }
    }
}
