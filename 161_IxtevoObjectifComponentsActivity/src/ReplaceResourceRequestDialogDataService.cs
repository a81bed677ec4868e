/*
 * Builds and saves the data for a dialog that replaces a resource request: which resource-pool
 * users could take the request, how much time each still has free, and the request's dates, work
 * time, pool and project. CopyFromEntity reads the request, sorts the pool's users into available
 * and already-assigned lists, and fills the project's date range and calendars.
 * AfterCopyFromEntity then revisits the available users it produced and computes each one's
 * remaining time from calendar data. The private helpers share one inclusive date-overlap test,
 * IsDateInTimespan. CopyToEntity writes edits back to the request and its project, and
 * CreateEntity makes a new request under a project or an owning element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ReplaceResourceRequestDialogDataService :
        EntityViewDataServiceBase<ReplaceResourceRequestDialogData, ResourceRequest>
    {
        #region override methods

        /// <summary>
        /// Fills the dialog view data from a request; sourceEntity may be null, in which case only
        /// the owner id (from parentEntity) and empty user collections are produced.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReplaceResourceRequestDialogData resultViewData,
            object parentEntity, ResourceRequest sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // Calendars are queried one level shallower than the rest, clamped at zero: depth 3
            // gives 2, depth 0 stays 0.
            int calendarsDepth = Math.Max(0, depth - 1);
            
            IEnumerable<ResourcePoolUser> availableResourcePoolUsers = new List<ResourcePoolUser>();
            IEnumerable<ProjectUser> assignedProjectUsers = new List<ProjectUser>();
            List<object> replacingUsers = new List<object>();
            Project sourceRequestProject = null;
            
            if (sourceEntity != null)
            {
                sourceRequestProject = sourceEntity.Project;
                // A request missing either date can only be handled when its project has root
                // activities, because their span stands in for the missing dates below.
                if (!sourceEntity.DateFrom.HasValue || !sourceEntity.DateTo.HasValue)
                {
                    if (sourceEntity.Project == null || !sourceEntity.Project.RootActivities.Any())
                    {
                        throw new Exception("_MESSAGE_|ResourceRequest_NoValidTimePeriodForRequest");
                    }
                }
                
                // Project start is the earliest root-activity start and end the latest
                // root-activity end; these become the fallback interval for an undated request.
                if (sourceEntity.Project != null && sourceEntity.Project.RootActivities.Any())
                {
                    resultViewData.ProjectStartDate =
                        sourceEntity.Project.RootActivities.Min(act => act.StartDate);
                    resultViewData.ProjectEndDate =
                        sourceEntity.Project.RootActivities.Max(act => act.EndDate);
                }

                List<ResourcePoolUser> appropriateResourcePoolUsers = new List<ResourcePoolUser>();
                List<ProjectUser> appropriateProjectUsers = new List<ProjectUser>();
                IEnumerable<ProjectUser> projectUsers = sourceEntity.Project != null
                    ? sourceEntity.Project.ProjectUsers
                    : Enumerable.Empty<ProjectUser>();
                // A pool user with no project user in this project, or with a disabled one, is
                // always offered. A pool user with an enabled project user is offered in both
                // lists only when not already assigned in the interval, and is left out entirely
                // otherwise.
                foreach (ResourcePoolUser poolUser in sourceEntity.ResourcePool.ResourcePoolUsers)
                {
                    User resourcePoolUser = poolUser.User;
                    
                    ProjectUser projectUser = projectUsers.FirstOrDefault(pu => pu.User == resourcePoolUser);
                    if (projectUser != null && !projectUser.IsDisabled)
                    {
                        // Each open request date is replaced by the matching project bound, so a
                        // request with no DateFrom and DateTo of day 20 is checked against project
                        // start through day 20.
                        if (!IsProjectUserAssignedInRequestInterval(sourceEntity, projectUser, sourceEntity.DateFrom ?? resultViewData.ProjectStartDate, sourceEntity.DateTo ?? resultViewData.ProjectEndDate))
                        {
                            appropriateProjectUsers.Add(projectUser);
                            appropriateResourcePoolUsers.Add(poolUser);
                        }
                    }
                    else
                    {
                        appropriateResourcePoolUsers.Add(poolUser);
                    }
                }

                availableResourcePoolUsers = appropriateResourcePoolUsers;
                assignedProjectUsers = appropriateProjectUsers;
            }

            resultViewData.WorkingTimeUnit = TimeUnit.Week;
            
            if (sourceEntity != null)
            {
                // Runs only when depth is exactly 1.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
                
                resultViewData.DateFrom = sourceEntity.DateFrom;
                resultViewData.DateTo = sourceEntity.DateTo;
                resultViewData.WorkingTime = sourceEntity.WorkTime;
                resultViewData.ConfirmedWorkingTime = sourceEntity.ConfirmedWorkingTime;
                if (sourceEntity.ResourcePool != null)
                {
                    resultViewData.ResourcePoolId = EntityService.GetEntityId(session, sourceEntity.ResourcePool);
                    resultViewData.ResourcePoolName = sourceEntity.ResourcePool.Name;
                }

                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectDefaultWorkingTimePerDay = sourceEntity.Project.DefaultWorkingTimePerDay;
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                    resultViewData.ProjectName = sourceEntity.Project.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);                        
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            
            // All three user collections are always set, so the dialog receives empty collections
            // rather than nulls when there is no request.
            resultViewData.AvailableResourcePoolUsers =
                    ViewDataServiceFactory.QueryViewDataCollection<ReplaceRequestDialogResourcePoolUserViewData>(
                        session, availableResourcePoolUsers, depth, filter);
            resultViewData.AssignedProjectUsers =
                ViewDataServiceFactory.QueryViewDataCollection<ReplaceRequestDialogAssignedProjectUserViewData>(
                    session, assignedProjectUsers, depth,
                    filter);
            resultViewData.ReplacingUsers =
                ViewDataServiceFactory.QueryViewDataCollection<ReplaceRequestDialogProjectUserViewData>(session,
                    replacingUsers, depth, filter);
            
            if (sourceRequestProject != null)
            {
                resultViewData.ProjectCalendar =
                    ViewDataServiceFactory.QueryViewData<ProjectCalendarsViewData>(session, sourceRequestProject,
                        calendarsDepth, filter);
            }
        }

        /// <summary>
        /// Post-processes the available pool users produced in CopyFromEntity, reloading each User
        /// by id to compute MaxRemainingAvailableWorkingTime. Users with no calendar overlapping
        /// the request are left unchanged.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ReplaceResourceRequestDialogData resultViewData,
            object parentEntity, ResourceRequest sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            foreach (ReplaceRequestDialogResourcePoolUserViewData poolUser in
                     resultViewData.AvailableResourcePoolUsers.Items)
            {
                User user = EntityService.QueryEntity<User>(session, poolUser.UserId);
                // Open request dates widen to DateTime.MinValue and MaxValue, so an undated
                // request matches every calendar of the user.
                IEnumerable<Calendar> appropriateCalendars = user.Calendars
                    .Where(cal => IsUserCalendarInResourceRequestTimespan(cal, sourceEntity.DateFrom ?? DateTime.MinValue,
                        sourceEntity.DateTo ?? DateTime.MaxValue)).ToList();
                if (appropriateCalendars.Any())
                {
                    // Despite the variable name, this is the smallest available time among the
                    // overlapping calendars. Example: calendars of 40 and 32 give 32; with a
                    // planned peak of 20 the remaining time is 12, and with a peak of 40 it is
                    // clamped to 0.
                    long availableTimeCalendarMax = appropriateCalendars.Min(cal => cal.AvailableWorkingTime);
                    long plannedTimeMax = user.ProjectUsers.Any()
                        ? GetMaxPlannedWorkingTime(user, sourceEntity.DateFrom ?? DateTime.MinValue,
                            sourceEntity.DateTo ?? DateTime.MaxValue)
                        : 0;
                    poolUser.MaxRemainingAvailableWorkingTime = Math.Max(0, availableTimeCalendarMax - plannedTimeMax);
                }
            }
        }
        
        /// <summary>
        /// Returns the highest total planned time on any single day of the interval, summed over
        /// the user's project-user calendars valid that day. Example: calendar A (10) valid days 1
        /// to 5 and calendar B (15) valid days 4 to 8 give 25 from days 4 and 5.
        /// </summary>
        private long GetMaxPlannedWorkingTime(User user, DateTime fromDateTime, DateTime toDateTime)
        {
            long maxTime = 0;
            if (user == null || !user.ProjectUsers.Any())
            {
                return maxTime;
            }
            
            IEnumerable<Calendar> appropriateCalendars = user.ProjectUsers
                .SelectMany(pu =>
                        pu.Calendars.Where(cal => IsProjectUserCalendarInResourceRequestTimespan(pu.Project, cal, fromDateTime, toDateTime))
                    .ToList()).ToList();
            if (!appropriateCalendars.Any())
            {
                return maxTime;
            }

            long plannedTimeMax = 0;
            DateTime currentDateTime = fromDateTime;
            // Steps one day at a time, including the day of toDateTime itself. With an
            // open request (MinValue to MaxValue) this loop runs over the whole DateTime range.
            while (currentDateTime.Date <= toDateTime.Date)
            {
                // A calendar with a null ValidFromDate or ValidToDate counts as open at that end
                // in IsDateInTimespan.
                List<Calendar> calendars =
                    appropriateCalendars.Where(c => IsDateInTimespan(currentDateTime, c.ValidFromDate, c.ValidToDate)).ToList();
                if (calendars.Any())
                {
                    plannedTimeMax = Math.Max(plannedTimeMax, calendars.Sum(cal => cal.AvailableWorkingTime));
                }

                // Breaking before AddDays keeps a toDateTime of DateTime.MaxValue from making
                // AddDays step past the largest DateTime, which throws.
                if (currentDateTime.Date == toDateTime.Date)
                {
                    break;
                }

                currentDateTime = currentDateTime.AddDays(1);
            }

            return plannedTimeMax;
        }
        
        /// <summary>
        /// Tests whether the calendar's validity and the request interval overlap, with open
        /// calendar ends treated as unbounded. Bounds are inclusive, so a calendar for days 1 to 5
        /// overlaps a request for days 5 to 9.
        /// </summary>
        private bool IsUserCalendarInResourceRequestTimespan(Calendar calendar, DateTime fromDateTime, DateTime toDateTime)
        {
            DateTime validFromDate = calendar.ValidFromDate ?? DateTime.MinValue;
            DateTime validToDate = calendar.ValidToDate ?? DateTime.MaxValue;
            return IsDateInTimespan(validFromDate, fromDateTime, toDateTime)
                   || IsDateInTimespan(validToDate, fromDateTime, toDateTime)
                   || IsDateInTimespan(fromDateTime, validFromDate, validToDate)
                   || IsDateInTimespan(toDateTime, validFromDate, validToDate);
        }
        
        /// <summary>
        /// Same overlap test as for user calendars, but an open calendar end falls back to the
        /// project's earliest root-activity start or latest root-activity end, and only without
        /// root activities to MinValue or MaxValue.
        /// </summary>
        private bool IsProjectUserCalendarInResourceRequestTimespan(Project project, Calendar calendar, DateTime fromDateTime, DateTime toDateTime)
        {
            DateTime validFromDate = calendar.ValidFromDate ?? (project.RootActivities.Any() ?  project.RootActivities.Min(a => a.StartDate) : DateTime.MinValue);
            DateTime validToDate = calendar.ValidToDate ?? (project.RootActivities.Any() ?  project.RootActivities.Max(a => a.EndDate) : DateTime.MaxValue);
            return IsDateInTimespan(validFromDate, fromDateTime, toDateTime)
                   || IsDateInTimespan(validToDate, fromDateTime, toDateTime)
                   || IsDateInTimespan(fromDateTime, validFromDate, validToDate)
                   || IsDateInTimespan(toDateTime, validFromDate, validToDate);
        }

        /// <summary>
        /// Inclusive range check in which a null bound imposes no limit: with no start and an end
        /// of day 5, day 5 is inside and day 6 is not.
        /// </summary>
        private bool IsDateInTimespan(DateTime dateTime, DateTime? fromDateTime, DateTime? toDateTime)
        {
            return !(fromDateTime.HasValue && fromDateTime.Value > dateTime
                                              || toDateTime.HasValue && toDateTime < dateTime);
        }

        /// <summary>
        /// A project user counts as assigned when any of their calendars overlaps the interval, or,
        /// for a request with at least one date, when the user has a non-working period overlapping
        /// it.
        /// </summary>
        private bool IsProjectUserAssignedInRequestInterval(ResourceRequest resourceRequest, ProjectUser projectUser, DateTime requestDateFrom, DateTime requestDateTo)
        {
            // Calendars are sorted ascending by start, with null starts first, so the first one
            // that neither ends before nor starts after the interval decides the result.
            foreach (Calendar cal in projectUser.Calendars.OrderBy(cal => cal.ValidFromDate))
            {
                if (cal.ValidToDate.HasValue && cal.ValidToDate.Value < requestDateFrom)
                {
                    continue;
                }
                if (cal.ValidFromDate.HasValue && cal.ValidFromDate.Value > requestDateTo)
                {
                    // No need to check further sorted calendars
                    break;
                }

                return true;
            }

            // With both request dates missing the interval is the project's span, and non-working
            // days are not considered.
            if (!resourceRequest.DateFrom.HasValue && !resourceRequest.DateTo.HasValue)
            {
                return false;
            }
            
            // Check locked working days
            return projectUser.User.WorkingDays.Any(wd =>
                wd.WorkingKind == WorkingKind.NonWorking && wd.StartDate <= requestDateTo &&
                wd.EndDate >= requestDateFrom);
        }

        /// <summary>
        /// Writes the dialog's dates, work time and resource pool onto the request, then reconciles
        /// the project before saving the request.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ResourceRequest targetEntity,
            ReplaceResourceRequestDialogData sourceViewData)
        {
            targetEntity.DateFrom = sourceViewData.DateFrom;
            targetEntity.DateTo = sourceViewData.DateTo;
            targetEntity.WorkTime = sourceViewData.WorkingTime;
            targetEntity.ConfirmedWorkingTime = sourceViewData.ConfirmedWorkingTime;
            targetEntity.ResourcePool = EntityService.QueryEntity<ResourcePool>(session,
                sourceViewData.ResourcePoolId);
            
            EntityId currentProjectId = targetEntity.Project == null
                ? null
                : EntityService.GetEntityId(session, targetEntity.Project);

            // The project is cleared when no id is given and reloaded when the id differs ignoring
            // version. When the ids match ignoring version, the project's default working time is
            // updated only if they are also equal by ==; otherwise a MultiUserException is thrown.
            if (sourceViewData.ProjectId == null)
            {
                targetEntity.Project = null;
            }
            else if (!sourceViewData.ProjectId.EqualsIgnoreVersion(currentProjectId))
            {
                targetEntity.Project = EntityService.QueryEntity<Project>(session,
                    sourceViewData.ProjectId);
            }
            else if (currentProjectId == sourceViewData.ProjectId)
            {
                targetEntity.Project.DefaultWorkingTimePerDay = sourceViewData.ProjectDefaultWorkingTimePerDay;
                session.SaveOrUpdate(targetEntity.Project);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is neither a Project, an IElement nor a wrapper around one
        /// of them.
        /// </summary>
        protected override ResourceRequest CreateEntity(RiaSession session, object parentEntity)
        {
            ResourceRequest result = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new ResourceRequest();
                result.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parentActivity = (IElement)parentEntity;
                result = new ResourceRequest();
                // The new request is attached through the parent element's owned elements rather
                // than by setting Project directly.
                parentActivity.AddItemToOwnedElements(result);
            }
            else
            {
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    // Unwraps the domain object and retries, so a wrapped Project or IElement is
                    // handled like an unwrapped one.
                    result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }

        #endregion
    }
}
