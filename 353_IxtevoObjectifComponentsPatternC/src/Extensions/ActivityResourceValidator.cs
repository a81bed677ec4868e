namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// Validation of the activity resources of project groups
    /// </summary>
    internal static class ActivityResourceValidator
    {
        /// <summary>
        /// Validates that no activity has the same resource added multiple times to it. Also all placeholder project groups (they only have users and roles by the time they get here)
        /// have to be mapped to an existing entity.
        /// </summary>
        /// <param name="project">Project within the context of which the elements of the pattern had to be applied.</param>
        /// <param name="freeProjectGroups">The free project groups.</param>
        /// <param name="placeholderProjectGroupToEntity">The placeholder project group to entity.</param>
        /// <exception cref="System.Exception">
        /// If the given validation fails.
        /// </exception>
        internal static void ValidatePatternProjectGroups(
            Project project,
            IList<ProjectGroup> freeProjectGroups,
            IDictionary<ProjectGroup, ProjectGroup> placeholderProjectGroupToEntity)
        {
            // Only the placeholder mapping is checked here. The free project groups argument is
            // accepted but not passed on.
            ValidatePatternPlaceholderProjectGroups(project, placeholderProjectGroupToEntity);
        }

        /// <summary>
        /// Validates the pattern free project groups.
        /// </summary>
        /// <param name="freeProjectGroups">The free project groups.</param>
        /// <exception cref="System.Exception">
        /// If a free project group is used on an activity.
        /// </exception>
        private static void ValidatePatternFreeProjectGroups(IList<ProjectGroup> freeProjectGroups)
        {
            foreach (ProjectGroup freeProjectGroup in freeProjectGroups)
            {
                foreach (ActivityResource activityResource in freeProjectGroup.ActivityResources)
                {
                    if (activityResource.GetOwningPattern() != freeProjectGroup.ParentAsPattern)
                    {
                        continue;
                    }

                    throw new Exception(string.Format("_MESSAGE_|PatternComponent_Exceptions_FreeProjectGroupUsed|{0}|{1}", freeProjectGroup.Name, activityResource.Activity.Name));
                }
            }
        }

        /// <summary>
        /// Validates the pattern placeholder project groups.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="placeholderProjectGroupToEntity">The placeholder project group to entity.</param>
        /// <exception cref="System.Exception">
        /// If the placeholder mapping is wrongly provided.
        /// </exception>
        private static void ValidatePatternPlaceholderProjectGroups(Project project, IDictionary<ProjectGroup, ProjectGroup> placeholderProjectGroupToEntity)
        {
            // A null or empty mapping means there are no placeholders to resolve, so there is
            // nothing to check.
            if (placeholderProjectGroupToEntity == null || !placeholderProjectGroupToEntity.Any())
            {
                return;
            }

            // Only activities that hold a placeholder group as a resource are checked. Other
            // activities keep their groups unchanged.
            IList<Activity> projectGroupActivities = GetProjectGroupPlaceholderActivities(project, placeholderProjectGroupToEntity.Keys.ToList());
            foreach (Activity activity in projectGroupActivities)
            {
                // The set of target groups is per activity, so the same real group may appear on
                // different activities.
                IDictionary<ProjectGroup, ProjectGroup> duplicatelist = new Dictionary<ProjectGroup, ProjectGroup>();
                foreach (ActivityResource resource in activity.ActivityResources.Where(ar => ar.ProjectGroup != null))
                {
                    // A resource whose group is not a mapped placeholder is treated as already
                    // pointing at its real target.
                    bool isPatternProjectGroup = true;
                    ProjectGroup patternProjectGroup;
                    if (!placeholderProjectGroupToEntity.TryGetValue(resource.ProjectGroup, out patternProjectGroup))
                    {
                        isPatternProjectGroup = false;
                        patternProjectGroup = resource.ProjectGroup;
                    }

                    ProjectGroup duplicatingPatternGroup;
                    // The key is the group the resource ends up on once placeholders are replaced.
                    // Two resources on one activity that resolve to the same key are duplicates.
                    // For example, placeholder P mapped to G, next to a direct resource G, gives G
                    // twice.
                    if (!duplicatelist.TryGetValue(patternProjectGroup, out duplicatingPatternGroup))
                    {
                        // The value records which placeholder produced the key, or null when the
                        // group was used directly. The message builder uses this to tell the cases
                        // apart.
                        duplicatelist.Add(patternProjectGroup, isPatternProjectGroup ? resource.ProjectGroup : null);
                    }
                    else
                    {
                        throw new Exception(GetExceptionString(resource, patternProjectGroup, duplicatingPatternGroup, isPatternProjectGroup));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the project group activities.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="placeholderProjectGroups">The placeholder project groups.</param>
        /// <returns>List of the activities of the project group</returns>
        private static IList<Activity> GetProjectGroupPlaceholderActivities(Project project, IList<ProjectGroup> placeholderProjectGroups)
        {
            // The resources are materialised before projecting to activities. Distinct keeps an
            // activity that is reached through several placeholders from being validated more than
            // once.
            return placeholderProjectGroups
                .SelectMany(pg => pg.ActivityResources)
                .ToList()
                .Select(ar => ar.Activity)
                .Distinct()
                .Where(a => IsProjectGroupActivity(project, a))
                .ToList();
        }

        /// <summary>
        /// Determines whether  activity is within the green area of the pattern.
        /// </summary>
        /// <param name="project">The project which is used for the context of the pattern</param>
        /// <param name="activityToCheck">The activity to check.</param>
        /// <returns>
        ///   <c>true</c> if [is activity project group activity] [the specified work element]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsProjectGroupActivity(Project project, Activity activityToCheck)
        {
            // Activities that belong to the pattern's context or are placeholders themselves are
            // excluded. Only the activities inside the pattern are validated.
            return !activityToCheck.IsPatternContextElement(project) && !activityToCheck.IsPatternPlaceholderElement(project);
        }

        /// <summary>
        /// Gets the exception string.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="targetProjectGroup">The project group.</param>
        /// <param name="duplicatingPatternGroup">The duplicating.</param>
        /// <param name="isPatternProjectGroup">if set to <c>true</c> [is pattern.</param>
        /// <returns>
        /// The exception message
        /// </returns>
        private static string GetExceptionString(ActivityResource resource, ProjectGroup targetProjectGroup, ProjectGroup duplicatingPatternGroup, bool isPatternProjectGroup)
        {
            string activityName = resource.Activity.Name;
            // Both colliding resources came from placeholders that map to the same target group.
            if (isPatternProjectGroup && duplicatingPatternGroup != null)
            {
                throw new Exception(string.Format(
                "_MESSAGE_|PatternComponent_Exceptions_NotValidProjectGroupResource|{0}|{1}",
                targetProjectGroup.Name,
                activityName));
            }

            // One side is a placeholder and the other a direct use of its target group. Either
            // placeholder case is reported with the target group's name.
            if (isPatternProjectGroup || duplicatingPatternGroup != null)
            {
                throw new Exception(string.Format(
                "_MESSAGE_|PatternComponent_Exceptions_NotValidProjectGroupResource|{0}|{1}",
                targetProjectGroup.Name,
                activityName));
            }

            // This message is returned only when both colliding resources use the same group
            // directly, with no placeholder involved.
            return $"Aktivität '{activityName}' hat duplizierte Ressourcen.";
        }
    }
}
