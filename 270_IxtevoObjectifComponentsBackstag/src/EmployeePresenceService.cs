/*
 * Serves the employee presence screen: ExecuteCommand routes an operation id to one of five
 * handlers, which load a user's presence view data, record or delete a single day entry, or page
 * the monthly view back, forward or in place. Month paging and refresh all go through
 * GetEmployeePresencesForMonth, which queries entries by the parent EmployeePresence's user
 * between the first and last day of a month, and then replace the entry collection on the view
 * data. RecordEmployeePresence creates the user's EmployeePresence before the first entry, so
 * every entry can be attached to that parent. GetAvailableWorkingTimeFromUserCalendar is a
 * separate static helper that scales a calendar's available working time by the day's working and
 * non-working intervals.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalendarCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// Provides services for recording of employee presence.
    /// </summary>
    public class EmployeePresenceService : IModelService
    {
        /// <summary>
        /// Queries the list of employee presences for the current or a selected user.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="contextEntity">The <see cref="EmployeePresence"/> entity.</param>
        /// <param name="inputViewDatas">The input view data collection.</param>
        /// <param name="filter">The view data filter.</param>
        /// <returns>The <see cref="EmployeePresenceViewData"/></returns>
        public ViewData QueryEmployeePresences(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The session's own database user is resolved first; a null result stops the call
            // before the context entity is examined, so the authorization checks below always have
            // a user to test.
            DatabaseUser currentUser = session.GetDatabaseUserOrDefault();
            if (currentUser == null)
            {
                throw new Exception("EmployeePresenceService_Exception_CurrentUserDisabled");
            }

            // A DatabaseUser passed as context entity selects whose presences are shown; any other
            // object, including null, falls back to the session user.
            DatabaseUser databaseUser = contextEntity as DatabaseUser;
            DatabaseUser contextDbUser;
            if (databaseUser != null)
            {
                // A user can always open their own data; another user's data needs a granted
                // authorization on the session user that names that user and has
                // CanAccessEmployeePresence set, otherwise the call throws.
                if (databaseUser == currentUser)
                {
                    contextDbUser = databaseUser;
                }
                else if (currentUser.GrantedEmployeeDataAuthorizations.Any(a => a.AuthorizedForDatabaseUser == databaseUser && a.CanAccessEmployeePresence))
                {
                    contextDbUser = databaseUser;
                }
                else
                {
                    throw new Exception("EmployeePresenceService_Exception_NoGrantedRights");
                }
            }
            else
            {
                // The IsDisabled check is made only on this path, where the session user is shown;
                // an explicitly passed user is not checked for it here.
                contextDbUser = currentUser;
                if (contextDbUser.IsDisabled)
                {
                    throw new Exception("EmployeePresenceService_Exception_CurrentUserDisabled");
                }
            }

            // A user without any OrganizationUsers entry is rejected before any view data is
            // built.
            if (!contextDbUser.OrganizationUsers.Any())
            {
                throw new Exception("EmployeePresenceService_Exception_NoOrganizationUser");
            }

            // The view data itself is assembled by the factory from contextDbUser; this method
            // only decides which user that is and whether it may be shown.
            EmployeePresenceRecordingViewData employeePresenceViewData = ViewDataServiceFactory.QueryViewData<EmployeePresenceRecordingViewData>(session, contextDbUser);
            if (employeePresenceViewData == null)
            {
                throw new Exception("EmployeePresenceViewData is null.");
            }

            return employeePresenceViewData;
        }

        /// <summary>
        /// Gets EmployeePresenceEntry for defined month and user.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="dbUser">given user.</param>
        /// <param name="dateForMonth">month for which EmployeePresenceEntry should be returned.</param>
        /// <returns>List of EmployeePresenceEntries.</returns>
        public static IList<EmployeePresenceEntry> GetEmployeePresencesForMonth(RiaSession session, DatabaseUser dbUser, DateTime dateForMonth)
        {
            // Both bounds are midnight values of the first and last calendar day of the month of
            // dateForMonth, and both comparisons in the query are inclusive.
            DateTime firstDayOfMonth = GetFirstDayOfMonth(dateForMonth);
            DateTime lastDayOfMmonth = GetLastDayOfMonth(dateForMonth);

            // The alias joins each entry to its parent EmployeePresence so that the user filter
            // runs against that parent's DatabaseUser.
            return session.GetNHibernateSession().CreateCriteria<EmployeePresenceEntry>()
                .CreateAlias("EmployeePresence", "ep")
                .Add(Restrictions.Eq("ep.DatabaseUser", dbUser))
                .Add(Restrictions.Ge("Date", firstDayOfMonth))
                .Add(Restrictions.Le("Date", lastDayOfMmonth))
                .List<EmployeePresenceEntry>();
        }

        /// <summary>
        /// Gets EmployeePresenceEntries for defined user.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="dbUser">given user.</param>
        /// <returns>List of EmployeePresenceEntries.</returns>
        public static IList<EmployeePresenceEntry> GetEmployeePresences(RiaSession session, DatabaseUser dbUser)
        {
            // Same join as the monthly query but without a date range, so every entry of the user
            // is loaded.
            return session.GetNHibernateSession().CreateCriteria<EmployeePresenceEntry>()
                .CreateAlias("EmployeePresence", "ep")
                .Add(Restrictions.Eq("ep.DatabaseUser", dbUser))
                .List<EmployeePresenceEntry>();
        }

        /// <summary>
        /// Keeps year and month and drops the day and the time of day.
        /// </summary>
        private static DateTime GetFirstDayOfMonth(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, 1);
        }

        private static DateTime GetLastDayOfMonth(DateTime dateTime)
        {
            // Example: for a month with 30 days the result is the first day plus 29 days, the 30th
            // at midnight; DaysInMonth also covers leap-year February.
            int daysPerMonth = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);

            return GetFirstDayOfMonth(dateTime).AddDays(daysPerMonth - 1);
        }

        /// <summary>
        /// Enters a working period in form of EmployeePresenceEntry.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">current database user.</param>
        /// <param name="inputViewDatas">view data that holds new or updated EmployeePresenceEntryViewData.</param>
        /// <param name="filter">not used.</param>
        /// <returns>(possibly) updated EmployeePresenceEntryViewData</returns>
        public ViewData RecordEmployeePresence(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is used; anything after it is ignored.
            EmployeePresenceEntryViewData inputViewData = inputViewDatas.FirstOrDefault() as EmployeePresenceEntryViewData;
            // A missing EntityId means the entry is new and will be created.
            bool createEntity = inputViewData != null && inputViewData.EntityId == null;
            // An existing entry whose TimeFrom and TimeTo both read 00:00 (hours and minutes only)
            // and whose Break is 0 is treated as a delete request, so clearing all times of a
            // saved day removes it.
            bool deleteEntity = inputViewData != null && inputViewData.EntityId != null && inputViewData.TimeFrom.Hour == 0 && inputViewData.TimeFrom.Minute == 0 && inputViewData.TimeTo.Hour == 0 && inputViewData.TimeTo.Minute == 0 && inputViewData.Break == 0;

            EmployeePresenceEntry existingEntity;
            DatabaseUser currentUser = contextEntity as DatabaseUser;
            if (currentUser == null)
            {
                throw new ArgumentException("current user is null");
            }

            // Recording is allowed only for the session's own user; unlike QueryEmployeePresences
            // there is no path through granted authorizations here.
            if (currentUser != session.GetDatabaseUserOrDefault())
            {
                throw new Exception("EmployeePresenceService_Exception_NoGrantedRights");
            }

            if (createEntity)
            {
                // The parent EmployeePresence is created on first use because
                // CreateEmployeePresenceEntry reads currentUser.EmployeePresence to attach the new
                // entry.
                if (currentUser.EmployeePresence == null)
                {
                    CreateEmployeePresence(session, currentUser);
                }
                existingEntity = CreateEmployeePresenceEntry(inputViewData, currentUser);
            }
            else
            {
                // Existing entries are loaded by id; the ownership check below rejects ids whose
                // entry belongs to another user.
                existingEntity = EntityService.QueryEntity<EmployeePresenceEntry>(session, inputViewData.EntityId);
            }

            if (existingEntity == null)
            {
                throw new ArgumentException("could save or update new employee presence");
            }

            // Only entries that were loaded rather than created are checked against the user; a
            // new entry takes its parent from currentUser directly.
            if (!createEntity && (existingEntity.EmployeePresence == null || existingEntity.EmployeePresence.DatabaseUser != currentUser))
            {
                throw new ArgumentException("employee presence entry does not belong to the given user");
            }

            if (deleteEntity)
            {
                // A deleted entry returns null to the caller instead of refreshed view data.
                existingEntity.Remove();
            }
            else
            {
                // Only the time fields and ActualWorkingTime are copied onto the entity; Date and
                // Note are set only at creation in CreateEmployeePresenceEntry.
                existingEntity.TimeFrom = inputViewData.TimeFrom;
                existingEntity.TimeTo = inputViewData.TimeTo;
                existingEntity.Break = inputViewData.Break;
                existingEntity.ActualWorkingTime = inputViewData.ActualWorkingTime;

                session.SaveOrUpdate(existingEntity);

                // The returned view data is rebuilt from the saved entity, so the caller gets the
                // stored values back.
                return ViewDataServiceFactory.QueryViewData<EmployeePresenceEntryViewData>(session, existingEntity);
            }

            return null;
        }

        /// <summary>
        /// Creates and saves the parent record that presence entries reference through their
        /// EmployeePresence property.
        /// </summary>
        private static void CreateEmployeePresence(RiaSession session, DatabaseUser databaseUser)
        {
            EmployeePresence employeePresence = new EmployeePresence();
            employeePresence.DatabaseUser = databaseUser;

            session.SaveOrUpdate(employeePresence);
        }

        /// <summary>
        /// Builds an unsaved entry with Date and Note from the view data, turning a null Note into
        /// an empty string; the caller fills the time fields and saves it.
        /// </summary>
        private static EmployeePresenceEntry CreateEmployeePresenceEntry(EmployeePresenceEntryViewData inputViewData, DatabaseUser databaseUser)
        {
            return new EmployeePresenceEntry
            {
                Date = inputViewData.Date,
                Note = inputViewData.Note ?? "",
                EmployeePresence = databaseUser.EmployeePresence
            };
        }

        /// <summary>
        /// Returns available working time (in UI relevant time unit) from current user's calendar, (0 by default).
        /// </summary>
        public static long GetAvailableWorkingTimeFromUserCalendar(RiaSession session, User currentUser, DateTime date)
        {
            // The first UserCalendar whose validity range contains date wins; a missing
            // ValidFromDate or ValidToDate leaves that side open and both ends are inclusive. When
            // several ranges overlap, the order of currentUser.Calendars decides.
            Calendar calendar = null;
            foreach (var c in currentUser.Calendars.Where(c => c.CalendarType == CalendarType.UserCalendar))
            {
                DateTime validFrom = c.ValidFromDate ?? DateTime.MinValue;
                DateTime validTo = c.ValidToDate ?? DateTime.MaxValue;
                if (validFrom <= date && date <= validTo)
                {
                    calendar = c;
                    break;
                }
            }

            // The weekday entry is matched by comparing enum names as strings, so the calendar's
            // Weekday names must equal the DayOfWeek names.
            var calendarWorkingWeekday = calendar?.WorkingWeekdays
                .FirstOrDefault(ww => ww.Weekday.ToString() == date.DayOfWeek.ToString());

            // No calendar for the date, or no entry for its weekday, means no working time.
            if (calendar == null || calendarWorkingWeekday == null)
            {
                return 0;
            }

            var userWorkingDays = GetUserWorkingDays(session, currentUser, date);

            // A NonWorking record without intervals marks the whole day free and overrides any
            // Working records for the same date.
            if (userWorkingDays.Any(wd => wd.WorkingKind == WorkingKind.NonWorking && !wd.WorkingDayTimeIntervals.Any()))
            {
                return 0; // working day without specified intervals, no working time
            }

            // With no working-day records the calendar's full AvailableWorkingTime is used at the
            // end of the method; otherwise it is scaled by the share of planned time the merge
            // leaves.
            if (userWorkingDays.Any())
            {
                // is in working time
                var timeIntervals = calendarWorkingWeekday.WorkingDayTimeIntervals
                    .Select(wd => new IntraDayTimeInterval(wd.StartTime.TimeOfDay, wd.EndTime.TimeOfDay))
                    .ToList();

                if (!timeIntervals.Any())
                {
                    // no interval is defined for this day, default 8-16
                    timeIntervals.Add(new IntraDayTimeInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(16)));
                }

                // The planned intervals are copied so that timeIntervals stays unchanged as the
                // denominator while Working intervals are appended to the copy.
                var workingIntervals = new List<IntraDayTimeInterval>(timeIntervals);

                workingIntervals.AddRange(userWorkingDays
                    .Where(wd => wd.WorkingKind == WorkingKind.Working)
                    .SelectMany(wd => wd.WorkingDayTimeIntervals
                        .Select(i => new IntraDayTimeInterval(i.StartTime.TimeOfDay, i.EndTime.TimeOfDay))));

                // Intervals of NonWorking records give the free parts of the day, passed to the
                // merge alongside the working intervals.
                var freeIntervals = userWorkingDays
                    .Where(wd => wd.WorkingKind == WorkingKind.NonWorking)
                    .SelectMany(wd => wd.WorkingDayTimeIntervals
                        .Select(i => new IntraDayTimeInterval(i.StartTime.TimeOfDay, i.EndTime.TimeOfDay))).ToList();

                var allIntevals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(workingIntervals, freeIntervals);

                // Worked example: a calendar day of 8:00 to 16:00 gives 8 hours of ticks; if the
                // merge returns intervals totalling 6 hours, percentage is 0.75 and three quarters
                // of AvailableWorkingTime is returned. A merge total of 10 hours gives 1.25, which
                // Math.Min caps to 1.
                long totalTicks = timeIntervals.Sum(intraDayTimeInterval
                    => (intraDayTimeInterval.EndTimeOfDay - intraDayTimeInterval.StartTimeOfDay).Ticks);

                long intervalTicks = allIntevals.Sum(intraDayTimeInterval
                    => (intraDayTimeInterval.EndTimeOfDay - intraDayTimeInterval.StartTimeOfDay).Ticks);

                // An empty or zero-length merge result yields 0 without dividing.
                double percentage = intervalTicks > 0 ? (double)intervalTicks / totalTicks : 0;
                percentage = Math.Min(1, percentage);

                // The scaled ticks are clamped at zero and converted to the Day time unit with the
                // fixed tick value passed as the third argument; the final cast drops any
                // fraction.
                return (long)TickCalculator.ConvertTicksInTimeUnit(
                    Math.Max(0, (long)(percentage * calendar.AvailableWorkingTime)),
                    TimeUnit.Day,
                    288000000000L);
            }

            // no work item, working time
            return (long)TickCalculator.ConvertTicksInTimeUnit(
                Math.Max(0, calendar.AvailableWorkingTime),
                TimeUnit.Day,
                288000000000L);
        }

        private static IList<WorkingDay> GetUserWorkingDays(RiaSession session, User currentUser, DateTime date)
        {
            // Selects the user's working-day records whose StartDate to EndDate span includes
            // date, both bounds inclusive, comparing date with the time of day it was passed with.
            ICriteria criteria = session.GetNHibernateSession().CreateCriteria<WorkingDay>();
            criteria.Add(Restrictions.Eq("User", currentUser));
            criteria.Add(Restrictions.Le("StartDate", date));
            criteria.Add(Restrictions.Ge("EndDate", date));
            return criteria.List<WorkingDay>();
        }

        /// <summary>
        /// Executes the given operation.
        /// </summary>
        /// <param name="operationId">The operation id.</param>
        /// <param name="session">The RIA session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The list of input view datas.</param>
        /// <param name="filter">The view data filter.</param>
        /// <returns>The resulting view data.</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            // Operation ids are matched exactly and case-sensitively; an unknown id throws rather
            // than returning null.
            if (operationId == "QueryEmployeePresences")
            {
                viewData = this.QueryEmployeePresences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RecordEmployeePresence")
            {
                viewData = this.RecordEmployeePresence(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MoveToPreviousMonth")
            {
                viewData = this.MoveToPreviousMonth(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MoveToNextMonth")
            {
                viewData = this.MoveToNextMonth(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "Refresh")
            {
                viewData = this.Refresh(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return viewData;
        }

        /// <summary>
        /// Moves EmployeePresenceRecordingViewData to previous month.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">current database user.</param>
        /// <param name="inputViewDatas">contains view data with new month.</param>
        /// <param name="filter">view filter.</param>
        /// <returns>null if requested date is longer than allowed, updated view data otherwise</returns>
        public ViewData MoveToPreviousMonth(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A non-user context or missing view data returns null instead of throwing, unlike
            // Refresh.
            DatabaseUser currentUser = contextEntity as DatabaseUser;
            if (currentUser == null)
            {
                return null;
            }

            EmployeePresenceRecordingViewData viewData = inputViewDatas.FirstOrDefault() as EmployeePresenceRecordingViewData;
            if (viewData == null)
            {
                return null;
            }

            // Stepping back from the first month of DateTime's range would make AddMonths throw,
            // so such a request returns null.
            if (viewData.CurrentTime < DateTime.MinValue.AddMonths(1))
            {
                return null;
            }

            // The month is moved on the incoming view data itself, which is returned with its
            // entries, month, name and read-only flag updated.
            DateTime newTime = viewData.CurrentTime.AddMonths(-1);
            IList<EmployeePresenceEntry> filteredResultList = GetEmployeePresencesForMonth(session, currentUser, newTime);
            viewData.EmployeePresences = ViewDataServiceFactory.QueryViewDataCollection<EmployeePresenceEntryViewData>(session, filteredResultList, 0, filter);

            viewData.CurrentTime = newTime;
            viewData.DatabaseUserFullName = currentUser.FullName;
            // IsReadOnly is only ever switched on here; when the viewed user is the session user
            // the value already on the view data is kept.
            if (session.GetDatabaseUser() != currentUser)
            {
                viewData.IsReadOnly = true;
            }

            return viewData;
        }

        /// <summary>
        /// Moves EmployeePresenceRecordingViewData to next month.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">current database user.</param>
        /// <param name="inputViewDatas">contains view data with new month.</param>
        /// <param name="filter">view filter.</param>
        /// <returns>updated view data</returns>
        public ViewData MoveToNextMonth(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DatabaseUser currentUser = contextEntity as DatabaseUser;
            if (currentUser == null)
            {
                return null;
            }

            EmployeePresenceRecordingViewData viewData = inputViewDatas.FirstOrDefault() as EmployeePresenceRecordingViewData;
            if (viewData == null)
            {
                return null;
            }

            // The query and the new CurrentTime each add one month to the old value; AddMonths
            // clamps the day, so the 31st becomes the last day of a shorter month in both.
            IList<EmployeePresenceEntry> filteredResultList = GetEmployeePresencesForMonth(session, currentUser, viewData.CurrentTime.AddMonths(1));
            viewData.EmployeePresences = ViewDataServiceFactory.QueryViewDataCollection<EmployeePresenceEntryViewData>(session, filteredResultList, 0, filter);

            viewData.CurrentTime = viewData.CurrentTime.AddMonths(1);
            viewData.DatabaseUserFullName = currentUser.FullName;
            // As in MoveToPreviousMonth, viewing another user's data forces read-only, and the
            // flag is never cleared here.
            if (session.GetDatabaseUser() != currentUser)
            {
                viewData.IsReadOnly = true;
            }

            return viewData;
        }

        /// <summary>
        /// Refreshes EmployeePresenceRecordingViewData, returns new one.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">current database user.</param>
        /// <param name="inputViewDatas">contains view data with old parameters.</param>
        /// <param name="filter">view filter.</param>
        /// <returns>new view data</returns>
        public ViewData Refresh(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            EmployeePresenceRecordingViewData inputVD = inputViewDatas.FirstOrDefault() as EmployeePresenceRecordingViewData;
            if (inputVD == null)
            {
                throw new ArgumentException("wrong InputViewData for Refresh service method. EmployeePresenceRecordingViewData expected.");
            }

            DatabaseUser currentDbUser = contextEntity as DatabaseUser;
            if (currentDbUser == null)
            {
                throw new ArgumentNullException("databaseUser or contextEntity is nulll");
            }

            // Unlike the move methods, Refresh builds fresh view data for the user and takes over
            // only the month from the input, so every other field comes from the new query.
            EmployeePresenceRecordingViewData viewData = ViewDataServiceFactory.QueryViewData<EmployeePresenceRecordingViewData>(session, currentDbUser);
            if (viewData == null)
            {
                throw new Exception("EmployeePresenceViewData is null.");
            }

            // Entries are loaded for the input's month rather than the month the fresh view data
            // starts with, and CurrentTime is set to match.
            IList<EmployeePresenceEntry> filteredResultList = GetEmployeePresencesForMonth(session, currentDbUser, inputVD.CurrentTime);
            viewData.EmployeePresences = ViewDataServiceFactory.QueryViewDataCollection<EmployeePresenceEntryViewData>(session, filteredResultList, 0, filter);
            viewData.CurrentTime = inputVD.CurrentTime;
            return viewData;
        }
    }
}
