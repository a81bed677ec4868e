/*
 * Assembles the value stream user dialog from a value stream, reading its portfolio (the
 * container) and its value stream project. It refuses to open when either is missing or the
 * project is archived or finished. CopyFromEntity computes the project's date span and the
 * candidate users, then hands each row to other view data services. AfterCopyFromEntity runs
 * afterwards and, for each available user and each calendar overlapping that span, stores the
 * working time left after subtracting the busiest day of the user's other active projects.
 * CopyToEntity writes edited fields back and reconciles the project link, and CreateEntity
 * attaches a new value stream to its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ValueStreamUserDialogDataService : EntityViewDataServiceBase<ValueStreamUserDialogData, ValueStream>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ValueStreamUserDialogData resultViewData,
            object parentEntity,
            ValueStream sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The calendar query gets one level less than this call, floored at zero; the user
            // collections below receive the full depth.
            int subDepth = Math.Max(0, depth - 1);
            Project project = null;
            IEnumerable<object> replacingUsers = new List<object>();
            IEnumerable<ProjectUser> portfolioProjectUsers = new List<ProjectUser>();
            IEnumerable<object> portfolioUsers = new List<object>();

            // These checks run before anything is filled, so a value stream without a portfolio or
            // a project never yields partially filled view data.
            if (sourceEntity == null || sourceEntity.Container == null || sourceEntity.ValueStreamProject == null) 
                throw new Exception("_MESSAGE_|ValueStreamUserDialog_No_Assigned_Project");

            Project portfolio = sourceEntity.Container;
            Project vsProject = sourceEntity.ValueStreamProject;
            // Archived and finished projects are rejected here; GetMaxPlannedWorkingTime leaves
            // out the same two statuses when it counts planned work.
            if (vsProject.ProjectStatus == ProjectStatusKind.Archived || vsProject.ProjectStatus == ProjectStatusKind.Finished)
                throw new Exception("_MESSAGE_|ValueStreamUserDialog_Error_Finished_Project");

            // set min and max start and end times for project analysis
            if (vsProject.RootActivities.Any())
            {
                // The span runs from the earliest root activity start to the latest root activity
                // end. For example, roots covering days 3–10 and 5–20 give a span of days 3 to 20.
                resultViewData.ProjectStartDate = vsProject.RootActivities.Min(a => a.StartDate);
                resultViewData.ProjectEndDate = vsProject.RootActivities.Max(a => a.EndDate);
            }
            else
            {
                // MinValue in both fields marks a project without root activities;
                // AfterCopyFromEntity checks for it and then computes no remaining times.
                resultViewData.ProjectStartDate = DateTime.MinValue;
                resultViewData.ProjectEndDate = DateTime.MinValue;
            }

            project = vsProject;

            /***************************************
             * OFFICE TEAM: all project users
             ***************************************/
            resultViewData.PortfolioId = portfolio.GetEntityId(session);
            resultViewData.PortfolioName = portfolio.Name;
            List<object> projectUsers = new List<object>();
            List<ProjectUser> disabledProjectUsers = new List<ProjectUser>();
            List<User> availableUsers = new List<User>();
            // Collects the users of the portfolio's parent organization and of every ancestor
            // organization above it, nearest first.
            var currentOwner = portfolio.ParentOrganization;

            while (currentOwner != null)
            {
                availableUsers.AddRange(currentOwner.Users);
                currentOwner = currentOwner.ParentOrganization;
            }

            var assignedUsers = sourceEntity.ValueStreamProject.ProjectUsers;

            // Each portfolio member is taken out of the organization list, so it appears only as
            // its ProjectUser. It is offered only if the value stream project has no ProjectUser
            // for the same User, or has one marked disabled.
            foreach (ProjectUser user in portfolio.ProjectUsers)
            {
                User u = user.User;
                if (availableUsers.Contains(u))
                {
                    availableUsers.Remove(u);
                }

                // Matches on the User object itself rather than on IDs; the first match wins.
                var projectUser = assignedUsers.FirstOrDefault(pu => pu.User == u);
                if (projectUser == null || projectUser.IsDisabled)
                {
                    projectUsers.Add(user);
                }
            }

            // Organization users who are not portfolio members come after the portfolio members.
            // The resulting list therefore mixes ProjectUser and User items, which the
            // available-user row service handles.
            projectUsers.AddRange(availableUsers);
            portfolioUsers = projectUsers;
            portfolioProjectUsers = disabledProjectUsers;

            /***************************************
             * Common mask attributes
             ***************************************/
            resultViewData.WorkingTimeUnit = TimeUnit.Hour;

            // An empty candidate list aborts the dialog with an exception instead of showing an
            // empty list.
            if (portfolioUsers == null || !portfolioUsers.Any())
            {
                throw new Exception("_MESSAGE_|ValueStreamUserDialog_NoMoreUsers");
            }
            /***************************************
             * Actual mask content
             ***************************************/
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId personId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, personId);
                }

                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Name;

                // These values round-trip through CopyToEntity, which writes them back only when
                // the project ID is unchanged.
                if (sourceEntity.ValueStreamProject != null)
                {
                    resultViewData.ValueStreamProjectDefaultWorkingTimePerDay = sourceEntity.ValueStreamProject.DefaultWorkingTimePerDay;
                    resultViewData.ValueStreamProjectDefaultWorkingTimeUnit = sourceEntity.ValueStreamProject.DefaultWorkingTimeUnit;
                    resultViewData.ValueStreamProjectId = EntityService.GetEntityId(session, sourceEntity.ValueStreamProject);
                    resultViewData.ValueStreamProjectName = sourceEntity.ValueStreamProject.Name;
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

            if (project != null)
            {
                // The calendar comes from the value stream project, which the checks above
                // guarantee is present.
                resultViewData.ProjectCalendar = ViewDataServiceFactory.QueryViewData<ProjectCalendarsViewData>(session, project, subDepth, filter);
            }

            // Each collection is built by its own view data service at the same depth;
            // AfterCopyFromEntity then walks AvailableUsers.
            resultViewData.ReplacingUsers = ViewDataServiceFactory.QueryViewDataCollection<ValueStreamUserDialogProjectUserViewData>(session, replacingUsers, depth, filter);
            resultViewData.AssignedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<ValueStreamUserDialogAssignedProjectUserViewData>(session, portfolioProjectUsers, depth, filter);
            resultViewData.AvailableUsers = ViewDataServiceFactory.QueryViewDataCollection<ValueStreamUserDialogAvailableUserViewData>(session, portfolioUsers, depth, filter);
        }

        protected override void CopyToEntity(
            RiaSession session,
            ValueStream targetEntity,
            ValueStreamUserDialogData sourceViewData)
        {
            // Plain fields are copied first. The project link is then handled by comparing the
            // stored project ID with the one in the view data.
            targetEntity.Identifier = sourceViewData.Identifier;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Name = sourceViewData.Name;

            // This is null when the entity has no project yet, so any non-null incoming ID counts
            // as a change below.
            EntityId vsProjectId = targetEntity.ValueStreamProject == null ? null : EntityService.GetEntityId(session, targetEntity.ValueStreamProject);
            // There are three outcomes. A null ID clears the link. An ID for another entity,
            // compared ignoring version, relinks to that project without touching its fields. The
            // same entity has its working time and name overwritten and saved.
            if (sourceViewData.ValueStreamProjectId == null)
            {
                targetEntity.ValueStreamProject = null;
            }
            else if (!sourceViewData.ValueStreamProjectId.EqualsIgnoreVersion(vsProjectId))
            {
                targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, sourceViewData.ValueStreamProjectId);
            }
            else if (vsProjectId == sourceViewData.ValueStreamProjectId)
            {
                targetEntity.ValueStreamProject.DefaultWorkingTimePerDay = sourceViewData.ValueStreamProjectDefaultWorkingTimePerDay;
                targetEntity.ValueStreamProject.DefaultWorkingTimeUnit = sourceViewData.ValueStreamProjectDefaultWorkingTimeUnit;
                targetEntity.ValueStreamProject.Name = sourceViewData.ValueStreamProjectName;
                session.SaveOrUpdate(targetEntity.ValueStreamProject);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The value stream is saved in every branch that does not throw.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A Project parent becomes the container, and an IElement parent takes the new value
        /// stream into its owned elements. A wrapper is unwrapped and the call repeats on its
        /// instance. Any other parent type yields null.
        /// </summary>
        protected override ValueStream CreateEntity(RiaSession session, object parentEntity)
        {
            ValueStream result = null;

            if (parentEntity is Project project)
            {
                result = new ValueStream();
                result.Container = project;
            }
            else if (parentEntity is IElement element)
            {
                result = new ValueStream();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        protected override void AfterCopyFromEntity(
            RiaSession session,
            ValueStreamUserDialogData resultViewData,
            object parentEntity,
            ValueStream sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            foreach (var user in resultViewData.AvailableUsers.Items)
            {
                // Every available user gets a fresh dictionary before the checks below, so a
                // skipped user ends up with an empty map rather than null.
                user.MaxRemainingAvailableWorkingTimesByUserCalendarId = new Dictionary<long, long>();

                // Reloads the User by the ID that the row service stored, to reach the user's
                // calendars and project assignments.
                var originalUser = EntityService.QueryEntity<User>(session, user.UserId);

                if (resultViewData.ProjectStartDate == DateTime.MinValue ||
                    resultViewData.ProjectEndDate == DateTime.MinValue)
                {
                    continue;
                }

                // Keeps calendars whose validity overlaps the project span; an open start or end
                // counts as unbounded on that side.
                var relevantUserCalendars = originalUser.Calendars
                    .Where(cal => IsUserCalendarInProjectTimespan(cal, resultViewData.ProjectStartDate, resultViewData.ProjectEndDate))
                    .ToList();

                if (!relevantUserCalendars.Any())
                {
                    continue;
                }

                foreach (Calendar userCalendar in relevantUserCalendars)
                {
                    // Open calendar bounds are clipped to the project span, so planned time is
                    // measured only within the project's days.
                    DateTime calendarValidFrom = userCalendar.ValidFromDate ?? resultViewData.ProjectStartDate;
                    DateTime calendarValidTo = userCalendar.ValidToDate ?? resultViewData.ProjectEndDate;

                    // Having any assignment at all enables the lookup; GetMaxPlannedWorkingTime
                    // filters the assignments further.
                    var assignedUserHasCalendars = originalUser.ProjectUsers.Any();

                    long maxPlannedWorkingTime = assignedUserHasCalendars ? GetMaxPlannedWorkingTime(
                        originalUser,
                        calendarValidFrom,
                        calendarValidTo) : 0;

                    // Remaining time per calendar, floored at zero. A calendar with 100 available
                    // against a busiest day of 130 planned gives 0; one with 100 against 40 gives
                    // 60.
                    long maxRemainingWorkingTimeOfCalendar = Math.Max(0, userCalendar.AvailableWorkingTime - maxPlannedWorkingTime);
                    // Keyed by calendar ID; Dictionary.Add throws if a key repeats.
                    user.MaxRemainingAvailableWorkingTimesByUserCalendarId.Add(userCalendar.Id, maxRemainingWorkingTimeOfCalendar);
                }
            }
        }

        /// <summary>
        /// Treats two ranges as overlapping when either has an endpoint inside the other. For
        /// example, a calendar covering days 5–10 against a project covering days 1–20 passes on
        /// the calendar start. A calendar covering days 1–30 against days 5–10 passes because the
        /// project start lies inside it.
        /// </summary>
        private bool IsUserCalendarInProjectTimespan(Calendar calendar, DateTime fromDateTime, DateTime toDateTime)
        {
            var calendarStart = calendar.ValidFromDate ?? DateTime.MinValue;
            var calendarEnd = calendar.ValidToDate ?? DateTime.MaxValue;

            return IsDateInTimespan(calendarStart, fromDateTime, toDateTime) ||
                IsDateInTimespan(calendarEnd, fromDateTime, toDateTime) ||
                IsDateInTimespan(fromDateTime, calendarStart, calendarEnd) ||
                IsDateInTimespan(toDateTime, calendarStart, calendarEnd);
        }

        /// <summary>
        /// Both ends are inclusive, and a missing bound means unbounded on that side.
        /// </summary>
        private bool IsDateInTimespan(DateTime dateTime, DateTime? fromDateTime, DateTime? toDateTime)
        {
            return (!fromDateTime.HasValue || fromDateTime.Value <= dateTime) && (toDateTime == null || toDateTime >= dateTime);
        }

        /// <summary>
        /// Returns the largest total AvailableWorkingTime of calendars valid on any single day in
        /// the range. It counts only active, enabled assignments to ordinary projects that are
        /// neither archived nor finished, and returns 0 when nothing qualifies.
        /// </summary>
        private long GetMaxPlannedWorkingTime(
            User user,
            DateTime fromDateTime,
            DateTime toDateTime)
        {
            if (user == null) { return 0; }

            var usedUserCalendars = user.ProjectUsers
                .Where(p => p.IsActive
                    && !p.IsDisabled
                    && p.Project.ProjectKind == ProjectKind.Project
                    && p.Project.ProjectStatus != ProjectStatusKind.Archived
                    && p.Project.ProjectStatus != ProjectStatusKind.Finished)
                .ToList();

            if (!usedUserCalendars.Any())
            {
                return 0;
            }

            // Keeps calendars whose validity, with open ends filled from their project's root
            // activity span, overlaps the range.
            var allCalendars = usedUserCalendars.SelectMany(pu => pu.Calendars.Where(cal => IsProjectUserCalendarInTimespan(pu.Project, cal, fromDateTime, toDateTime))).ToList();

            if (!allCalendars.Any())
            {
                return 0;
            }

            long maxWork = 0;

            // Walks day by day from fromDateTime and stops before the day of toDateTime, so a
            // range from day 1 to day 3 checks days 1 and 2. For example, calendars of 30 and 50
            // both valid on day 2, with only the 30 one valid on day 1, give 80.
            for (DateTime currentDateTime = fromDateTime; currentDateTime.Date < toDateTime.Date; currentDateTime = currentDateTime.AddDays(1))
            {
                // This day check uses the raw ValidFromDate and ValidToDate, so an open bound
                // counts as unbounded here, unlike in the project-derived filter above.
                var calendarsInTimespan = allCalendars.Where(c => IsDateInTimespan(currentDateTime, c.ValidFromDate, c.ValidToDate)).ToList();

                if (calendarsInTimespan.Any())
                {
                    // This sums only the calendars valid on that day.
                    maxWork = Math.Max(maxWork, calendarsInTimespan.Sum(cal => cal.AvailableWorkingTime));
                }
            }

            return maxWork;
        }

        /// <summary>
        /// Same overlap test as IsUserCalendarInProjectTimespan, except that open calendar bounds
        /// take the project's earliest root start and latest root end. When the project has no root
        /// activities, they fall back to unbounded.
        /// </summary>
        private bool IsProjectUserCalendarInTimespan(Project project, Calendar calendar, DateTime fromDateTime, DateTime toDateTime)
        {
            var calendarStart = calendar.ValidFromDate ?? (project.RootActivities.Any() ? project.RootActivities.Min(a => a.StartDate) : DateTime.MinValue);
            var calendarEnd = calendar.ValidToDate ?? (project.RootActivities.Any() ? project.RootActivities.Max(a => a.EndDate) : DateTime.MaxValue);

            return IsDateInTimespan(calendarStart, fromDateTime, toDateTime) ||
                IsDateInTimespan(calendarEnd, fromDateTime, toDateTime) ||
                IsDateInTimespan(fromDateTime, calendarStart, calendarEnd) ||
                IsDateInTimespan(toDateTime, calendarStart, calendarEnd);
        }
    }
}
