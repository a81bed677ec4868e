/*
 * Collects the resources that may be assigned to an activity, as a mixed list of project users,
 * project groups, resource requests and the project itself. InitAvailableResourcesForActivity
 * gathers candidates from the project and from the activity's existing assignments. Through
 * AddPatternResources it also adds the groups of the owning pattern. When an existing activity is
 * given, the list is then filtered against that activity's dates. Without a project the list is
 * empty, and without an activity no date filtering happens.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper
{
    public static class ActivityAssignedResourcesHelper
    {
        /// <summary>
        /// parentEntity is used only by AddPatternResources to find the owning pattern when
        /// sourceEntity is null. The Project object itself is one of the returned entries.
        /// </summary>
        public static List<object> InitAvailableResourcesForActivity(RiaSession session, Project project, object parentEntity, Activity sourceEntity)
        {
            var availableResources = new List<object>();
            if (project == null)
            {
                return availableResources;
            }

            //Only add ProjectUsers that are active
            availableResources.AddRange(project.ProjectUsers.Where(pu => pu.IsUserActive()));

            /*
            * If archived user was already added to this activity add it to the list of available resources.
            */
            if (sourceEntity != null)
            {
                // Inactive users are otherwise excluded, so this brings back only those already
                // assigned to this activity. They are also exempt from the calendar filter below,
                // which only removes active users.
                var userWithArchivedInfo = sourceEntity.ActivityResources.Where(res => res.ProjectUser != null && !res.ProjectUser.IsUserActive()).Select(res => res.ProjectUser);
                availableResources.AddRange(userWithArchivedInfo);
            }

            availableResources.AddRange(project.ProjectGroups);
            availableResources.AddRange(project.ResourceRequests);
            // The project is added after the groups and requests, and before the pattern's groups.
            availableResources.Add(project);

            AddPatternResources(session, parentEntity, sourceEntity, availableResources);

            if (sourceEntity != null)
            {
                // An active user is kept only if at least one of their calendars overlaps the activity's
                // start and end dates.
                availableResources.RemoveAll(res => res is ProjectUser && ((ProjectUser)res).IsUserActive() && !ActivityResourceAvailableTimeCalculator.GetCalendarsIntersectingTimeRange((ProjectUser)res, sourceEntity.StartDate, sourceEntity.EndDate).Any());
                // A request is dropped when its DateFrom to DateTo range does not intersect the
                // activity's StartDate to EndDate range. It is dropped separately, on the next
                // line, when its WorkTime is zero or negative.
                availableResources.RemoveAll(res => res is ResourceRequest && !ActivityResourceAvailableTimeCalculator.AreTimeRangesIntersecting(((ResourceRequest)res).DateFrom, ((ResourceRequest)res).DateTo, sourceEntity.StartDate, sourceEntity.EndDate));
                availableResources.RemoveAll(res => res is ResourceRequest && ((ResourceRequest)res).WorkTime <= 0);
            }
            return availableResources;
        }

        /// <summary>
        /// The pattern is looked up in this order: the activity's owning pattern when an activity
        /// is given, else the parent itself if it is a Pattern, else the parent's owning pattern.
        /// Nothing is added when no pattern is found.
        /// </summary>
        private static void AddPatternResources(RiaSession session, object parentEntity, Activity sourceActivity, List<object> availableActivityResources)
        {
            // The element context is requested on the activity when there is one, otherwise on the
            // parent, before the owning pattern is resolved.
            if (sourceActivity == null)
            {
                parentEntity.CastToIElement().GetElementContext(session);
            }
            else
            {
                sourceActivity.GetElementContext(session);
            }

            var parentElement = parentEntity as IElement;
            Pattern owningPattern = null;
            if (sourceActivity != null)
            {
                owningPattern = sourceActivity.GetOwningPattern();
            }
            else if (parentElement is Pattern)
            {
                owningPattern = parentEntity as Pattern;
            }
            else if (parentElement != null)
            {
                owningPattern = parentElement.GetOwningPattern();
            }

            if (owningPattern == null)
            {
                return;
            }

            // The pattern's groups are appended after the project's own groups, and nothing checks
            // whether a group is already in the list.
            availableActivityResources.AddRange(owningPattern.ProjectGroups);
        }
    }
}
