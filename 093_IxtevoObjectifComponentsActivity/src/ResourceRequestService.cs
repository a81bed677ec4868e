/*
 * Splits a resource request's outstanding work among the users chosen in a replace dialog, then
 * recalculates workload and scheduling for the affected activities. ExecuteCommand sends its one
 * supported operation to ReplaceResourceRequest. That method resolves or creates a project user
 * for each dialog row, saves the row's calendars and moves the replaced time from the request's
 * open work to its confirmed work. Each activity resource of the request is then split: every user
 * gets a new activity resource sized from their average daily availability
 * (CalculateReplacedWorkingTimeForUser) and their share of the request, and the original resource
 * shrinks by that amount. The session is flushed before the schedulers run, grouped by root
 * activity.
 */
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class ResourceRequestService : IModelService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ResourceRequestService));

        #region IModelService Members
        /// <summary>
        /// Only "ReplaceResourceRequest" is recognised and any other id throws. The first input
        /// view data is cast to the dialog type, so another type throws an invalid cast and an
        /// empty input passes null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData toReturn = null;
            if (operationId == "ReplaceResourceRequest")
            {
                toReturn = ReplaceResourceRequest(session, contextEntity,
                    (ReplaceResourceRequestDialogData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return toReturn;
        }
        #endregion IModelService Members


        #region Services
        public ViewData ReplaceResourceRequest(RiaSession session, object contextEntity,
            ReplaceResourceRequestDialogData inputViewData, IEnumerable<Filter> filter)
        {

            // These two lists are filled in step, so index i of the times list belongs to user i;
            // the split loop below relies on that through userIndex.
            List<ProjectUser> assignedProjectUsers = new List<ProjectUser>();
            List<long> assignedReplacedWorkingTimes = new List<long>();
            // Only a ResourceRequest context is handled; anything else returns null with nothing
            // changed.
            ResourceRequest requestEntity = contextEntity as ResourceRequest;
            if (requestEntity == null)
            {
                return null;
            }

            Project project = requestEntity.Project;
            UserService userService = new UserService();
            long totalReplacedWorkingTime = 0;
            foreach (ReplaceRequestDialogProjectUserViewData projectUserDialogVD in inputViewData.ReplacingUsers.Items)
            {
                totalReplacedWorkingTime += projectUserDialogVD.ReplacedWorkingTime;
                ProjectUser projectUser = null;
                // A row with no project user id is for a user not yet on the project, so a project
                // user is created; otherwise the existing one is loaded.
                if (projectUserDialogVD.ProjectUserId == null)
                {
                    projectUser = userService.CreateProjectUser(session, project, projectUserDialogVD.UserId, false);
                }
                else
                {
                    projectUser = EntityService.QueryEntity<ProjectUser>(session, projectUserDialogVD.ProjectUserId);
                }

                assignedProjectUsers.Add(projectUser);
                assignedReplacedWorkingTimes.Add(projectUserDialogVD.ReplacedWorkingTime);

                // The split below reads projectUser.Calendars, so the dialog's availability
                // calendars are saved onto the user first.
                ViewDataServiceFactory.SaveOwnedEntityList<Calendar, CalendarViewData>(session, projectUser, projectUser.Calendars, projectUserDialogVD.ProjectUserAvailabilities.Calendars);
            }

            // The original work time is kept because every percentage below is taken against it.
            // E.g. 200 requested with 150 replaced leaves WorkTime 50 and adds 150 to
            // ConfirmedWorkingTime; replacing 250 clamps WorkTime to 0.
            long initialRequestWorkingTime = requestEntity.WorkTime;
            requestEntity.ConfirmedWorkingTime += totalReplacedWorkingTime;
            requestEntity.WorkTime -= totalReplacedWorkingTime;
            if (requestEntity.WorkTime < 0)
                requestEntity.WorkTime = 0;

            Dictionary<long, List<Activity>> modifiedActivities = new Dictionary<long, List<Activity>>();
            // ToList iterates a snapshot of the request's activity resources, since resources are
            // created and deleted inside this loop.
            foreach (ActivityResource resourceRequestActivityResource in requestEntity.ActivityResources.ToList())
            {
                // Planned time is captured before any user's share is subtracted, so every user's
                // share of this activity starts from the same amount.
                long totalToReplaceActivityResourceWorkingTime = resourceRequestActivityResource.PlannedWorkingTime;
                int userIndex = 0;
                foreach (ProjectUser projectUser in assignedProjectUsers)
                {
                    long userReplacedWorkingTimeForActivity = CalculateReplacedWorkingTimeForUser(session, resourceRequestActivityResource.Activity, projectUser);

                    // Share of the request held by this activity resource, e.g. 50 planned of 200
                    // requested gives 0.25; the double cast avoids integer division.
                    double activityResourcePercentage = (initialRequestWorkingTime > 0) ? totalToReplaceActivityResourceWorkingTime / (double)initialRequestWorkingTime : 0;
                    // Fraction of the request this user covers, e.g. 60 replaced of 200 requested
                    // gives 0.3; it is not capped, so over-replacement can exceed 1. Zero request
                    // work gives 0.
                    double userReplacedWorkingTimePercentage = (initialRequestWorkingTime > 0) ? assignedReplacedWorkingTimes[userIndex] / (double)initialRequestWorkingTime : 0;
                    // User's average daily availability times this user's covered fraction times
                    // activity share, e.g. 480 × 0.3 × 0.25 = 36; the cast truncates toward zero.
                    long replacedWorkingTimeForActivityPerUser = (long)(userReplacedWorkingTimeForActivity * userReplacedWorkingTimePercentage * activityResourcePercentage);

                    ActivityService.CreateActivityResource(session, resourceRequestActivityResource.Activity, replacedWorkingTimeForActivityPerUser,
                       resourceRequestActivityResource.PlannedWorkingTimeUnit, projectUser,
                       null, null, null);

                    // Each user's share is taken off the original resource, which never goes below
                    // zero.
                    resourceRequestActivityResource.PlannedWorkingTime = Math.Max(0, resourceRequestActivityResource.PlannedWorkingTime - replacedWorkingTimeForActivityPerUser);

                    // The activity is grouped under the root activity whose hierarchical id is a
                    // prefix of its own, or under key 0 if none matches. It is added once per
                    // user, so a group can list the same activity more than once.
                    Activity rootActivity = project.RootActivities.FirstOrDefault(root => resourceRequestActivityResource.Activity.HierarchicalOwnerId.StartsWith(root.HierarchicalOwnerId));
                    long rootId = (rootActivity == null ? 0 : rootActivity.Id);
                    if (!modifiedActivities.ContainsKey(rootId))
                    {
                        modifiedActivities.Add(rootId, new List<Activity>());
                    }
                    modifiedActivities[rootId].Add(resourceRequestActivityResource.Activity);
                    userIndex++;
                }

                // A resource whose planned time was fully handed over is deleted.
                if (resourceRequestActivityResource.PlannedWorkingTime <= 0)
                    session.Delete(resourceRequestActivityResource);
            }
            // Flushing writes the new, changed and deleted resources so the scheduling step works
            // on persisted data.
            session.Flush();
            try
            {
                // handle the resource request as if it was a rescheduling of the activities to trigger workload calculation, forcing to reconsider previous reprojected work
                foreach (List<Activity> activities in modifiedActivities.Select(kvp => kvp.Value))
                {
                    if (activities.Any())
                    {
                        // One scheduling handler per root group, seeded with the group's first
                        // activity. Workload is recalculated for each activity with its duration
                        // fixed, then dates are rescheduled in start-date order.
                        var schedulingHandler =
                            new SchedulingCoreObjectsHandler(session, project, activities.First());
                        var projScheduler = new ProjectScheduler(schedulingHandler);
                        foreach (var activity in activities)
                        {
                            new TickPrecisionActivityDateCalculator(schedulingHandler, activity)
                                .CalculateWorkloadInResourceTicksWithFixedDuration();
                        }
                        projScheduler.RescheduleActivityDates(activities.OrderBy(activity => activity.StartDate));
                    }
                }

                // Runs once after all groups are rescheduled, to notify the project's delayed
                // activities.
                var scheduler = new ProjectDelayScheduler(session, project);
                scheduler.NotifyDelayedActivities();
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown with throw;, which keeps the original stack
                // trace and still fails the call.
                _logger.Error(ex);
                throw;
            }

            // Return null to avoid transferring back data to the client
            return null;
        }

        /// <summary>
        /// Returns the user's average available working time per project working day in the
        /// activity's span, or 0 when the user has no calendars or the span has no working day.
        /// </summary>
        private long CalculateReplacedWorkingTimeForUser(RiaSession session, Activity activity,
            ProjectUser projectUser)
        {
            var nhibernateSession = session.GetNHibernateSession();
            if (!projectUser.Calendars.Any())
                return 0;

            long totalWorkingDays = 0;
            long totalWorkingTime = 0;
            ProjectWorkingDayCalculator projectWorkingDayCalculator =
                new ProjectWorkingDayCalculator(activity.Project, nhibernateSession);
            // Walks from start to end date inclusive, one day at a time, counting only project
            // working days.
            for (DateTime day = activity.StartDate; day <= activity.EndDate; day = day.AddDays(1))
            {
                if (projectWorkingDayCalculator.CheckIsWorkingDay(day.Date))
                {
                    totalWorkingDays++;
                    // The first calendar whose optional from/to dates include the day applies, and
                    // a missing bound is open. A working day with no valid calendar still counts
                    // in the divisor but adds no time.
                    Calendar validCalendarForDay = projectUser.Calendars.FirstOrDefault(c =>
                        (!c.ValidFromDate.HasValue || c.ValidFromDate.Value.Date <= day.Date) &&
                        (!c.ValidToDate.HasValue || c.ValidToDate.Value.Date >= day.Date));
                    if (validCalendarForDay != null)
                    {
                        totalWorkingTime += validCalendarForDay.AvailableWorkingTime;
                    }
                }
            }

            if (totalWorkingDays == 0)
                return 0;

            // E.g. 3 working days with 480, 480 and no calendar give 960 / 3 = 320; the cast
            // truncates any fraction.
            return (long)(totalWorkingTime / (double)totalWorkingDays);
        }

        #endregion Services

    }
}
