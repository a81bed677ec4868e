/*
 * Builds per-day workload rows for one resource, limited to a date window. The public overloads
 * narrow the input to the workload entry whose resource matches the given id, then the private
 * overload works out the window and copies each in-window day's available and planned working
 * time. The window is unbounded unless the resource is a ProjectUser whose project has root
 * activities; in that case it spans those activities, widened by the user's calendar validity
 * dates. Null is returned when no workload matches or when no day falls in the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Service provides functionalities to determine the workload of the <see cref="ProjectResourceWorkloadViewData"/> in
    /// different aspects. 
    /// </summary>
    static class ActivityResourceWorkloadPerDayService
    {
        /// <summary>
        /// Unwraps the item collection from the view data and delegates to the enumerable overload.
        /// </summary>
        internal static List<ActivityResourceWorkloadPerDayViewData> CreateWorkloadPerDayValues(RiaSession session,
                                                                                                 ProjectResourcesWorkloadViewData resourceWorkloads,
                                                                                                 EntityId resourceEntityId,
                                                                                                 IEnumerable<ResourceAssignmentActivityResourceTreeViewData> activityResources)
        {
            return CreateWorkloadPerDayValues(session, resourceWorkloads.ProjectResourceWorkloads.Items, resourceEntityId, activityResources);
        }

        internal static List<ActivityResourceWorkloadPerDayViewData> CreateWorkloadPerDayValues(RiaSession session,
                                                                                                 IEnumerable<ProjectResourceWorkloadViewData> resourceWorkloads,
                                                                                                 EntityId resourceEntityId,
                                                                                                 IEnumerable<ResourceAssignmentActivityResourceTreeViewData> activityResources)
        {
            // Matches by resource id without regard to version; if several entries match, the
            // first one wins.
            var projectResourceWorkload = resourceWorkloads.FirstOrDefault(workload => resourceEntityId.EqualsIgnoreVersion(workload.ResourceId));
            if (projectResourceWorkload is null)
            {
                // Returns null rather than an empty list, so callers must check for null.
                return null;
            }

            return CreateWorkloadPerDayValues(session, projectResourceWorkload, resourceEntityId, activityResources);
        }

        private static List<ActivityResourceWorkloadPerDayViewData> CreateWorkloadPerDayValues(RiaSession session,
                                                                                               ProjectResourceWorkloadViewData resourceWorkloads,
                                                                                               EntityId resourceEntityId,
                                                                                               IEnumerable<ResourceAssignmentActivityResourceTreeViewData> activityResources)
        {
            var returnList = new List<ActivityResourceWorkloadPerDayViewData>();

            // These extreme defaults mean no day is filtered out when the resource is not a
            // ProjectUser or its project has no root activities.
            var minDateTime = DateTime.MinValue;
            var maxDateTime = DateTime.MaxValue;
            ProjectUser projectUser = null;

            // The entity type is identified by comparing its type id string with the ProjectUser
            // full type name.
            if (resourceEntityId != null && resourceEntityId.EntityTypeId == typeof(ProjectUser).FullName)
            {
                projectUser = EntityService.QueryEntity<ProjectUser>(session, resourceEntityId);

                if (projectUser.Project.RootActivities.Any())
                {
                    minDateTime = projectUser.Project.RootActivities.Min(resource => resource.StartDate);
                    maxDateTime = projectUser.Project.RootActivities.Max(resource => resource.EndDate);

                    // Calendar bounds can only widen the window, never shrink it, because of the
                    // Math.Min and Math.Max below. For example, activities running from the 5th to
                    // the 20th plus a calendar valid from the 1st give a window from the 1st to
                    // the 20th.
                    var validFromCal = projectUser.Calendars.Where(cal => cal.ValidFromDate.HasValue);
                    var validToCal = projectUser.Calendars.Where(cal => cal.ValidToDate.HasValue);

                    if (validFromCal.Any())
                    {
                        minDateTime = new DateTime(Math.Min(minDateTime.Ticks, validFromCal.Min(cal => cal.ValidFromDate.Value.Ticks)));
                    }
                    if (validToCal.Any())
                    {
                        maxDateTime = new DateTime(Math.Max(maxDateTime.Ticks, validToCal.Max(cal => cal.ValidToDate.Value.Ticks)));
                    }
                    if (projectUser.Project.RootActivities.Any())
                    {
                        minDateTime = new DateTime(Math.Min(minDateTime.Ticks, projectUser.Project.RootActivities.Min(act => act.StartDate).Ticks));
                        maxDateTime = new DateTime(Math.Max(maxDateTime.Ticks, projectUser.Project.RootActivities.Max(act => act.EndDate).Ticks));
                    }

                    // Truncates both bounds to midnight. An activity ending on the 20th at 17:00
                    // still keeps the 20th in the window, because each report date is also reduced
                    // to its day before the comparison.
                    minDateTime = new DateTime(minDateTime.Year, minDateTime.Month, minDateTime.Day);
                    maxDateTime = new DateTime(maxDateTime.Year, maxDateTime.Month, maxDateTime.Day);
                }
            }

            foreach (var workload in resourceWorkloads.ResourceWorkloadsPerDay.Items)
            {
                // Drops the time of day so that the comparison against the midnight bounds is made
                // per day.
                var date = workload.ReportDateTime.Date;
                if (date < minDateTime || date > maxDateTime)
                {
                    continue;
                }
                returnList.Add(new ActivityResourceWorkloadPerDayViewData
                {
                    Date = date,
                    AvailableWorkingTime = workload.AvailableWorkingTime,
                    TotalPlannedWorkingTime = workload.PlannedWorkingTime
                });
            }

            // An empty result becomes null, matching the null returned when no workload matches
            // the resource.
            if (returnList.Count == 0)
            {
                returnList = null;
            }

            return returnList;
        }
    }
}
