/*
 * Runs a background job that sends scheduled notification summary mails to enabled database users
 * and to project groups that have an e-mail address. Initialize starts a thread that sets up a
 * timer. The timer first fires at the next full or half hour and then every 30 minutes. Each tick
 * runs CheckAndSendEmailNotificationSummary in a single database transaction. For each recipient
 * it resolves the notification settings, works out the working-day window from a calendar, and
 * sends a summary when the current half-hour slot matches the configured interval. On the first
 * run after start-up, the calendar-based GotLastSummaryMailSended overloads also decide whether a
 * missed summary must be sent as catch-up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    /// <summary>
    /// Apart from the thread field, all state is static, so every instance shares the timer, the
    /// run guard, the first-run flag and the creation timestamp.
    /// </summary>
    public class MailNotificationInitializer : IComponentInitializer
    {
        protected static readonly ILog _logger = LogManager.GetLogger(typeof(MailNotificationInitializer));
        /// <summary>
        /// Timer period after the first tick, and the width of every send window used below.
        /// </summary>
        protected static TimeSpan _serverInterval = new TimeSpan(0, 30, 0);
        /// <summary>
        /// Half the server interval, 15 minutes. It pulls working-day bounds inward and serves as
        /// the tolerance when comparing against the last summary time.
        /// </summary>
        protected static TimeSpan _halfServerInterval = new TimeSpan(_serverInterval.Ticks / 2);
        private static Timer? _intervalTimer;
        /// <summary>
        /// Stays true until the first tick has finished, because the finally block of
        /// CheckAndSendEmailNotificationSummary clears it. While it is true, missed summaries are
        /// caught up and non-working days are not skipped up front.
        /// </summary>
        protected static bool _isFirstTimeCheckAndSendEmailNotificationSummary = true;
        protected Thread? _taskRunningThread;
        /// <summary>
        /// UTC timestamp taken once per run. All window checks for that run compare against it, and
        /// it is stored as LastGeneratedSummary for every recipient that gets a summary.
        /// </summary>
        public static DateTime TimeOfCurrentSummaryCreation;
        /// <summary>
        /// Run guard: a tick that arrives while a previous run is still working returns without
        /// doing anything.
        /// </summary>
        protected static bool _isCreatingSummaries = false;

        /// <summary>
        /// Entry point of the component. Without a configured mail server, no thread or timer is
        /// ever created.
        /// </summary>
        public void Initialize()
        {
            if (CurrentEndpoint.MailServer == null || CurrentEndpoint.MailServer == "")
            {
                return;
            }
            _logger.Info("Start MailNotificationSummary Service.");
            StartMailNotificationThread();
        }

        /// <summary>
        /// Creates the timer on a separate named thread. The thread ends once SetUpInterval has
        /// started the timer, and later ticks run on the timer's own callbacks.
        /// </summary>
        private void StartMailNotificationThread()
        {
            try
            {
                _taskRunningThread = new Thread(SetUpInterval);
                _taskRunningThread.Name = "MailNotificationInterval";
                _taskRunningThread.Start();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Aligns the first tick to the next half-hour boundary in UTC. If setup throws, the timer
        /// reference is dropped and a new setup thread is started.
        /// </summary>
        private void SetUpInterval()
        {
            try
            {
                DateTime currentTime = DateTime.UtcNow;

                // Determine the start time of the next 30-minute interval
                DateTime intervalStart;
                // Minutes 30 to 59 roll over to the next full hour, and minutes 0 to 29 target
                // half past the current hour. At 10:17:40 the target is 10:30:00, giving a first
                // interval of about 12 minutes 20 seconds. At 10:45 the target is 11:00.
                if (30 - currentTime.Minute <= 0)
                {
                    intervalStart = currentTime.Date.AddHours(currentTime.Hour + 1);
                }
                else
                {
                    intervalStart = currentTime.Date.AddHours(currentTime.Hour).AddMinutes(30);
                }

                // Calculate the interval in milliseconds
                _intervalTimer = new Timer();
                // Seconds and fractions of the current time are part of the difference, so the
                // first tick lands on the boundary itself.
                _intervalTimer.Interval = (intervalStart - currentTime).TotalMilliseconds;

                _intervalTimer.Elapsed += (n, e) =>
                {
                    CheckAndSendEmailNotificationSummary();
                };

                // AutoReset keeps the timer firing. The first handler call switches the interval
                // to 30 minutes, so later ticks follow the half-hour grid.
                _intervalTimer.AutoReset = true;
                _intervalTimer.Start();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                _intervalTimer = null;
                StartMailNotificationThread();
            }
        }

        /// <summary>
        /// One scheduled run: stamps the creation time, processes all users and then all project
        /// groups, and commits once at the end. An exception for a single recipient is logged and
        /// the loop moves on to the next one. An exception outside those per-recipient blocks rolls
        /// back the whole transaction.
        /// </summary>
        private void CheckAndSendEmailNotificationSummary()
        {
            if (_isCreatingSummaries)
            {
                return;
            }
            _isCreatingSummaries = true;
            // Replaces the shortened first interval with the regular 30-minute period. This runs
            // on every tick, but only the first call changes anything.
            _intervalTimer!.Interval = _serverInterval.TotalMilliseconds;
            try
            {
                _logger.Info("Create and Send NotificationSummaryMails.");
                using (RiaSession dbSession = new RiaSession(new ObjectifSessionInfo()))
                {
                    dbSession.SessionInfo.ComponentRegistries = RiaService.QueryServerComponents();
                    // RepeatableRead keeps the settings rows read in this run stable until the
                    // commit.
                    dbSession.BeginTransaction(IsolationLevel.RepeatableRead);

                    // Set before any recipient is checked, so all window tests in this run use the
                    // same instant.
                    TimeOfCurrentSummaryCreation = DateTime.UtcNow;

                    IList<DatabaseUser> databaseUsers = GetDatabaseUsers(dbSession);
                    IList<ProjectGroup> projectGroups = GetProjectGroupsWithMail(dbSession);

                    // The global settings may be absent. Users without their own settings are
                    // skipped in that case.
                    SystemNotificationService.TryGetGlobalSystemNotificationSettings(dbSession,
                        out GeneralSystemNotificationSettings? generalSystemNotificationSettings);

                    try
                    {
                        foreach (DatabaseUser databaseUser in databaseUsers)
                        {
                            try
                            {
                                SystemNotificationSettings? systemNotificationSettingsDatabaseUser =
                                    databaseUser.GetSystemNotificationSettingsOfDatabaseUser(dbSession);
                                GetWorkingDayTimesFromDatabaseUser(databaseUser, out DateTime workingDayStartTime,
                                    out DateTime workingDayEndTime, out Weekday lastWorkingdayOfWeek,
                                    out bool isCurrentWeekDayWorkingDay);

                                // A user without personal settings gets a new settings entity when
                                // global settings exist. It defaults to hyperlinks, link
                                // attachments and immediate mails, is overlaid with the global
                                // settings (last argument true), and is saved.
                                if (systemNotificationSettingsDatabaseUser is null)
                                {
                                    if (generalSystemNotificationSettings is null)
                                    {
                                        continue;
                                    }

                                    systemNotificationSettingsDatabaseUser = new SystemNotificationSettings(dbSession);
                                    systemNotificationSettingsDatabaseUser.Name = string.Empty;
                                    systemNotificationSettingsDatabaseUser.StereoType =
                                        dbSession.GetGlobalStereoTypeByType(
                                            typeof(SystemNotificationSettings));
                                    systemNotificationSettingsDatabaseUser.DatabaseUser = databaseUser;
                                    systemNotificationSettingsDatabaseUser
                                            .GenerateLinkAttachmentsForSharedElements =
                                        true;
                                    systemNotificationSettingsDatabaseUser
                                        .GenerateHyperlinksForSharedElements = true;
                                    systemNotificationSettingsDatabaseUser.SendNotificationsImmediatelyByMail = true;
                                    SystemNotificationService.TryOverrideSystemNotificationSettingsWithGlobalSettings(
                                        dbSession,
                                        systemNotificationSettingsDatabaseUser, generalSystemNotificationSettings,
                                        true);
                                    dbSession.SaveOrUpdate(systemNotificationSettingsDatabaseUser);
                                }
                                else
                                {
                                    // Existing personal settings are overlaid with the global
                                    // settings, passing false as the last argument.
                                    SystemNotificationService.TryOverrideSystemNotificationSettingsWithGlobalSettings(
                                        dbSession, systemNotificationSettingsDatabaseUser,
                                        generalSystemNotificationSettings, false);
                                }

                                SystemNotificationSettings.GenerateSummaryIntervals summaryInterval =
                                    systemNotificationSettingsDatabaseUser
                                        .GetGenerateSummaryInterval();
                                // Never means no summary at all, so no window or catch-up logic
                                // runs for this recipient.
                                if (summaryInterval ==
                                    SystemNotificationSettings.GenerateSummaryIntervals.Never)
                                {
                                    continue;
                                }

                                // On non-working days, only weekly summaries go on to the later
                                // checks, except during the first run, when every interval does so
                                // that catch-up can be evaluated.
                                if (!isCurrentWeekDayWorkingDay &&
                                    summaryInterval !=
                                    SystemNotificationSettings.GenerateSummaryIntervals
                                        .OncePerWeek &&
                                    !_isFirstTimeCheckAndSendEmailNotificationSummary)
                                {
                                    continue;
                                }

                                // Without a stored timestamp, the summary starts one day back, or
                                // seven days back for weekly summaries.
                                DateTime lastGeneratedSummary = GetLastGeneratedSummaryDateTime(
                                    systemNotificationSettingsDatabaseUser.LastGeneratedSummary, summaryInterval);
                                // Outside a valid send slot, a summary is still sent when the
                                // catch-up check finds a missed one. That can only happen on the
                                // first run and only if a previous summary timestamp exists.
                                // Otherwise the recipient is skipped.
                                if (!isCurrentWeekDayWorkingDay || !IsValidTimeToSendSummary(
                                        systemNotificationSettingsDatabaseUser, workingDayStartTime,
                                        workingDayEndTime, summaryInterval, lastWorkingdayOfWeek))
                                {
                                    if (systemNotificationSettingsDatabaseUser.LastGeneratedSummary == null ||
                                        GotLastSummaryMailSended(systemNotificationSettingsDatabaseUser, databaseUser,
                                            lastGeneratedSummary))
                                    {
                                        continue;
                                    }
                                }

                                // After sending, the run timestamp becomes the new
                                // LastGeneratedSummary, so the next summary starts where this one
                                // was created.
                                SystemNotificationService.SendSystemNotificationSummary(dbSession, databaseUser,
                                    systemNotificationSettingsDatabaseUser, lastGeneratedSummary);
                                systemNotificationSettingsDatabaseUser.LastGeneratedSummary =
                                    TimeOfCurrentSummaryCreation;
                                dbSession.SaveOrUpdate(systemNotificationSettingsDatabaseUser);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex.Message, ex);
                            }
                        }

                        // Project groups follow the same steps as users, with one difference: a
                        // group without its own settings is skipped instead of receiving default
                        // settings.
                        foreach (ProjectGroup projectGroup in projectGroups)
                        {
                            try
                            {
                                SystemNotificationSettings? systemNotificationSettingsProjectGroup =
                                    projectGroup.GetSystemNotificationSettingsOfProjectGroup(dbSession);
                                GetWorkingDayTimesFromProjectGroup(projectGroup, out DateTime workingDayStartTime,
                                    out DateTime workingDayEndTime, out Weekday lastWorkingdayOfWeek,
                                    out bool isCurrentWeekDayWorkingDay);

                                if (systemNotificationSettingsProjectGroup is null)
                                {
                                    continue;
                                }

                                // Uses the overload with only the session and the settings, unlike
                                // the user branch.
                                SystemNotificationService.TryOverrideSystemNotificationSettingsWithGlobalSettings(
                                    dbSession, systemNotificationSettingsProjectGroup);

                                SystemNotificationSettings.GenerateSummaryIntervals summaryInterval =
                                    systemNotificationSettingsProjectGroup
                                        .GetGenerateSummaryInterval();
                                if (summaryInterval ==
                                    SystemNotificationSettings.GenerateSummaryIntervals.Never)
                                {
                                    continue;
                                }

                                if (!isCurrentWeekDayWorkingDay &&
                                    summaryInterval !=
                                    SystemNotificationSettings.GenerateSummaryIntervals
                                        .OncePerWeek &&
                                    !_isFirstTimeCheckAndSendEmailNotificationSummary)
                                {
                                    continue;
                                }

                                DateTime lastGeneratedSummary = GetLastGeneratedSummaryDateTime(
                                    systemNotificationSettingsProjectGroup.LastGeneratedSummary, summaryInterval);
                                if (!isCurrentWeekDayWorkingDay || !IsValidTimeToSendSummary(
                                        systemNotificationSettingsProjectGroup, workingDayStartTime,
                                        workingDayEndTime, summaryInterval, lastWorkingdayOfWeek))
                                {
                                    if (systemNotificationSettingsProjectGroup.LastGeneratedSummary == null ||
                                        GotLastSummaryMailSended(systemNotificationSettingsProjectGroup, projectGroup,
                                            lastGeneratedSummary))
                                    {
                                        continue;
                                    }
                                }

                                SystemNotificationService.SendSystemNotificationSummary(dbSession, projectGroup,
                                    systemNotificationSettingsProjectGroup, lastGeneratedSummary);
                                systemNotificationSettingsProjectGroup.LastGeneratedSummary =
                                    TimeOfCurrentSummaryCreation;
                                dbSession.SaveOrUpdate(systemNotificationSettingsProjectGroup);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex.Message, ex);
                            }
                        }

                        // Flush and commit happen only once, after both loops, so all settings
                        // saved in this run are written together.
                        dbSession.Flush();
                        dbSession.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Reached only by exceptions that escape the per-recipient try blocks, for
                        // example from the loop enumeration itself.
                        dbSession.Rollback();
                        _logger.Error(ex.Message, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
            finally
            {
                // Always clears the run guard. It also ends the first-run phase even if the run
                // failed.
                _isCreatingSummaries = false;
                _isFirstTimeCheckAndSendEmailNotificationSummary = false;
            }
        }

        /// <summary>
        /// Decides whether the current run falls into one of the send windows for today. Start and
        /// end are first moved 15 minutes inward. Example with an 08:00–16:00 UTC day: the bounds
        /// become 08:15 and 15:45. The beginning window is (08:15, 08:45], the middle window
        /// (12:00, 12:30], and the end window [15:15, 15:45). The half-hour ticks 08:30, 12:30 and
        /// 15:30 fall into these windows.
        /// </summary>
        private bool IsValidTimeToSendSummary(SystemNotificationSettings systemNotificationSettings,
            DateTime workingDayStartTime, DateTime workingDayEndTime,
            SystemNotificationSettings.GenerateSummaryIntervals summaryInterval, Weekday lastWorkingdayOfWeek)
        {
            if (summaryInterval == SystemNotificationSettings.GenerateSummaryIntervals.Never)
            {
                return false;
            }

            // When SendOn flags are set, summaries are limited to the selected weekdays.
            // DateTime.Today is the local date.
            if (!IsConfiguredDayToSendSummary(systemNotificationSettings, DateTime.Today))
            {
                return false;
            }

            workingDayStartTime += _halfServerInterval;
            workingDayEndTime -= _halfServerInterval;

            // Closed at the lower end and open at the upper end: [end − 30 min, end).
            bool isValidEndOfWorkingDay = (workingDayEndTime - _serverInterval <=
                                           TimeOfCurrentSummaryCreation && TimeOfCurrentSummaryCreation <
                                           workingDayEndTime);
            // Open at the lower end and closed at the upper end: (start, start + 30 min].
            bool isValidBeginningOfWorkingDay =
                workingDayStartTime < TimeOfCurrentSummaryCreation &&
                TimeOfCurrentSummaryCreation <=
                workingDayStartTime + _serverInterval;
            bool isValidMiddleOfWorkingDay = IsValidTimeMiddleOfTheWorkingDay
                (workingDayStartTime, workingDayEndTime, summaryInterval);

            // If less than two hours remain after shrinking, the beginning and middle windows are
            // replaced by the end window. A short day therefore yields at most one send, whatever
            // the interval.
            if ((workingDayEndTime - workingDayStartTime) < new TimeSpan(2, 0, 0))
            {
                isValidBeginningOfWorkingDay = isValidEndOfWorkingDay;
                isValidMiddleOfWorkingDay = isValidEndOfWorkingDay;
            }

            // OncePerDay sends only at the end, TwicePerDay at the beginning or end, and
            // ThricePerDay also in the middle.
            if (summaryInterval == SystemNotificationSettings.GenerateSummaryIntervals.OncePerDay &&
                isValidEndOfWorkingDay)
            {
                return true;
            }

            if (summaryInterval == SystemNotificationSettings.GenerateSummaryIntervals.TwicePerDay &&
                (isValidBeginningOfWorkingDay || isValidEndOfWorkingDay))
            {
                return true;
            }

            if (summaryInterval ==
                SystemNotificationSettings.GenerateSummaryIntervals.ThricePerDay &&
                (isValidBeginningOfWorkingDay || isValidMiddleOfWorkingDay || isValidEndOfWorkingDay))
            {
                return true;
            }

            // Weekly summaries go out in the end window of the calendar's last working weekday,
            // taken as the last entry of its WorkingWeekdays.
            if (summaryInterval == SystemNotificationSettings.GenerateSummaryIntervals.OncePerWeek &&
                CompareWeekDays(lastWorkingdayOfWeek, DateTime.Today) && isValidEndOfWorkingDay)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// If no SendOn flag is set at all, every day counts as allowed. Otherwise the flag for the
        /// date's weekday decides. The switch covers all seven DayOfWeek values.
        /// </summary>
        private bool IsConfiguredDayToSendSummary(SystemNotificationSettings systemNotificationSettings,
            DateTime date)
        {
            if (systemNotificationSettings.SendOnMondays || systemNotificationSettings.SendOnTuesdays ||
                systemNotificationSettings.SendOnWednesdays || systemNotificationSettings.SendOnThursdays ||
                systemNotificationSettings.SendOnFridays || systemNotificationSettings.SendOnSaturdays ||
                systemNotificationSettings.SendOnSundays)
            {
                switch (date.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                    {
                        if (!systemNotificationSettings.SendOnMondays)
                        {
                            return false;
                        }

                        break;
                    }
                    case DayOfWeek.Tuesday:
                    {
                        if (!systemNotificationSettings.SendOnTuesdays)
                        {
                            return false;
                        }

                        break;
                    }
                    case DayOfWeek.Wednesday:
                    {
                        if (!systemNotificationSettings.SendOnWednesdays)
                        {
                            return false;
                        }

                        break;
                    }
                    case DayOfWeek.Thursday:
                    {
                        if (!systemNotificationSettings.SendOnThursdays)
                        {
                            return false;
                        }

                        break;
                    }
                    case DayOfWeek.Friday:
                    {
                        if (!systemNotificationSettings.SendOnFridays)
                        {
                            return false;
                        }

                        break;
                    }
                    case DayOfWeek.Saturday:
                    {
                        if (!systemNotificationSettings.SendOnSaturdays)
                        {
                            return false;
                        }

                        break;
                    }
                    case DayOfWeek.Sunday:
                    {
                        if (!systemNotificationSettings.SendOnSundays)
                        {
                            return false;
                        }

                        break;
                    }
                }
            }

            // Reached when no flags are set or when the flag for the date's weekday is set.
            return true;
        }

        /// <summary>
        /// Catch-up check for a project group: true means nothing needs to be resent. After the
        /// first run it always returns true. Otherwise it keeps the project calendars that had not
        /// ended before the last summary and have already started, then asks the calendar-based
        /// overload.
        /// </summary>
        private bool GotLastSummaryMailSended(SystemNotificationSettings systemNotificationSettings,
            ProjectGroup projectGroup, DateTime lastGeneratedSummary)
        {
            if (!_isFirstTimeCheckAndSendEmailNotificationSummary)
            {
                return true;
            }

            if (projectGroup == null)
            {
                return true;
            }

            List<Calendar> validCalendarProject = new List<Calendar>();

            // Calendars without a ValidToDate or ValidFromDate are treated as open in that
            // direction and are never filtered out by that bound.
            foreach (Calendar calendar in projectGroup.Project.Calendars
                         .Where(c => c.CalendarType == CalendarType.ProjectCalendar))
            {
                DateTime calendarStart = calendar.ValidFromDate ?? DateTime.MinValue;
                DateTime calendarEnd = calendar.ValidToDate ?? DateTime.MaxValue;

                if (lastGeneratedSummary > calendarEnd && calendar.ValidToDate != null)
                {
                    continue;
                }

                if (calendarStart > DateTime.Today && calendar.ValidFromDate != null)
                {
                    continue;
                }

                // Inserting at index 0 reverses the order, so the later calendars in the project's
                // list are checked first.
                validCalendarProject.Insert(0, calendar);
            }

            return (GotLastSummaryMailSended(systemNotificationSettings, validCalendarProject, lastGeneratedSummary));
        }

        /// <summary>
        /// Catch-up check for a user. Like the project-group version, it uses the user calendars of
        /// the first organization user. Without an organization user, the summary counts as sent.
        /// </summary>
        private bool GotLastSummaryMailSended(SystemNotificationSettings systemNotificationSettings,
            DatabaseUser databaseUser, DateTime lastGeneratedSummary)
        {
            if (!_isFirstTimeCheckAndSendEmailNotificationSummary)
            {
                return true;
            }

            // FirstOrDefault returns null for an empty collection, and the check below handles
            // that case.
            User user = databaseUser.OrganizationUsers.FirstOrDefault()!;
            if (user == null)
            {
                return true;
            }

            List<Calendar> validCalendarDatabaseUser = new List<Calendar>();

            foreach (Calendar calendar in user.Calendars
                         .Where(c => c.CalendarType == CalendarType.UserCalendar))
            {
                DateTime calendarStart = calendar.ValidFromDate ?? DateTime.MinValue;
                DateTime calendarEnd = calendar.ValidToDate ?? DateTime.MaxValue;

                if (lastGeneratedSummary > calendarEnd && calendar.ValidToDate != null)
                {
                    continue;
                }

                if (calendarStart > DateTime.Today && calendar.ValidFromDate != null)
                {
                    continue;
                }

                validCalendarDatabaseUser.Insert(0, calendar);
            }

            return (GotLastSummaryMailSended(systemNotificationSettings, validCalendarDatabaseUser,
                lastGeneratedSummary));
        }

        /// <summary>
        /// Looks back from today over eight days, today plus seven, to find the most recent slot
        /// that should have produced a summary. It compares that slot with the last summary time,
        /// and the first slot found decides the result. Example: a day ending at 16:00 gives a slot
        /// at 15:30, since this method moves the bounds inward by the full 30 minutes. With a last
        /// summary at 15:20, 15:30 &lt; 15:35 holds and the result is true. With a last summary at
        /// 15:00, 15:30 &lt; 15:15 fails and a catch-up is sent.
        /// </summary>
        private bool GotLastSummaryMailSended(SystemNotificationSettings systemNotificationSettings,
            IEnumerable<Calendar> calenders, DateTime lastGeneratedSummary)
        {
            foreach (Calendar calendar in calenders)
            {
                DateTime calendarStart = calendar.ValidFromDate ?? DateTime.MinValue;
                DateTime calendarEnd = calendar.ValidToDate ?? DateTime.MaxValue;

                // Last throws if the calendar has no working weekdays. That exception reaches the
                // per-recipient catch in the caller.
                Weekday lastWorkingdayOfWeek = calendar.WorkingWeekdays.Last().Weekday;

                // Days outside the calendar's validity range are skipped.
                for (int past = 0; past <= 7; past++)
                {
                    DateTime date = DateTime.Today.AddDays(-past);
                    if (calendarStart > date || date > calendarEnd)
                    {
                        continue;
                    }

                    // For weekly summaries, the nearest allowed day going back decides: the
                    // summary counts as sent if its date is not later than the date of the last
                    // summary.
                    if (systemNotificationSettings.GetGenerateSummaryInterval() ==
                        SystemNotificationSettings.GenerateSummaryIntervals
                            .OncePerWeek)
                    {
                        if (!IsConfiguredDayToSendSummary(systemNotificationSettings, date))
                        {
                            continue;
                        }

                        return date.Date <= lastGeneratedSummary.Date;
                    }

                    if (calendar.WorkingWeekdays.Any(workingWeekday =>
                            CompareWeekDays(workingWeekday.Weekday, date)))
                    {
                        GetWorkingDayStartTimeAndEndTime(calendar, date, out DateTime workingDayStartTime,
                            out DateTime workingDayEndTime,
                            out lastWorkingdayOfWeek, out bool isCurrentWeekDayWorkingDay);
                        // Moves the bounds inward by the full 30 minutes, while
                        // IsValidTimeToSendSummary uses 15 minutes.
                        workingDayStartTime += _serverInterval;
                        workingDayEndTime -= _serverInterval;
                        DateTime middleTimeWorkingDay =
                            GetMiddleOfTheWorkingDay(workingDayStartTime, workingDayEndTime);

                        // The slots are checked from latest to earliest: the end of the day, then
                        // the middle for ThricePerDay, then the start for any interval except
                        // OncePerDay. If none of these slots has passed yet, the loop moves on to
                        // the previous day.
                        if (workingDayEndTime <= DateTime.UtcNow)
                        {
                            // Adding 15 minutes to the last summary lets a summary created shortly
                            // before the slot time still count as covering that slot.
                            return workingDayEndTime < (lastGeneratedSummary + _halfServerInterval);
                        }

                        if (middleTimeWorkingDay <= DateTime.UtcNow &&
                            systemNotificationSettings.GetGenerateSummaryInterval() ==
                            SystemNotificationSettings.GenerateSummaryIntervals
                                .ThricePerDay)
                        {
                            return middleTimeWorkingDay < (lastGeneratedSummary + _halfServerInterval);
                        }

                        if (workingDayStartTime <= DateTime.UtcNow &&
                            systemNotificationSettings.GetGenerateSummaryInterval() !=
                            SystemNotificationSettings.GenerateSummaryIntervals
                                .OncePerDay)
                        {
                            return workingDayStartTime < (lastGeneratedSummary + _halfServerInterval);
                        }
                    }
                }
            }

            // No calendar and no day within eight days produced a slot, so no catch-up is sent.
            return true;
        }

        /// <summary>
        /// Only users that are not disabled and have a non-null EMail are loaded.
        /// </summary>
        private IList<DatabaseUser> GetDatabaseUsers(RiaSession session)
        {
            return session.GetNHibernateSession().CreateCriteria<DatabaseUser>()
                .Add(Restrictions.Eq("IsDisabled", false))
                .Add(Restrictions.IsNotNull("EMail"))
                .List<DatabaseUser>().ToList();
        }

        /// <summary>
        /// Loads only project groups whose EMail is not null. No disabled filter applies here.
        /// </summary>
        private IList<ProjectGroup> GetProjectGroupsWithMail(RiaSession session)
        {
            return session.GetNHibernateSession().CreateCriteria<ProjectGroup>()
                .Add(Restrictions.IsNotNull("EMail"))
                .List<ProjectGroup>().ToList();
        }

        /// <summary>
        /// Start of the period the next summary covers. Without a stored value, that is now minus
        /// one day, or now minus seven days for weekly summaries. With a stored value, it is that
        /// value.
        /// </summary>
        private DateTime GetLastGeneratedSummaryDateTime(DateTime? lastGeneratedSummary,
            SystemNotificationSettings.GenerateSummaryIntervals summaryInterval)
        {
            if (!lastGeneratedSummary.HasValue)
            {
                if (summaryInterval == SystemNotificationSettings.GenerateSummaryIntervals.OncePerWeek)
                {
                    return DateTime.UtcNow - new TimeSpan(7, 0, 0, 0, 0);
                }

                return DateTime.UtcNow - new TimeSpan(1, 0, 0, 0, 0);
            }

            return lastGeneratedSummary ?? DateTime.UtcNow;
        }

        /// <summary>
        /// Resolves today's working window for a user. The defaults are 08:00–16:00 local time
        /// converted to UTC, Friday as the last working day, and Monday to Friday as working days.
        /// The defaults stay in place when the user has no organization user.
        /// </summary>
        private void GetWorkingDayTimesFromDatabaseUser(DatabaseUser databaseUser, out DateTime workingDayStartTime,
            out DateTime workingDayEndTime, out Weekday lastWorkingdayOfWeek, out bool isCurrentWeekDayWorkingDay)
        {
            // Default values
            workingDayStartTime = GenerateDate(8, 0, true);
            workingDayEndTime = GenerateDate(16, 0, true);
            lastWorkingdayOfWeek = Weekday.Friday;
            isCurrentWeekDayWorkingDay = DateTime.Today.DayOfWeek != DayOfWeek.Saturday &&
                                         DateTime.Today.DayOfWeek != DayOfWeek.Sunday;

            // Only the first organization user's calendars are considered.
            User user = databaseUser.OrganizationUsers.FirstOrDefault()!;
            if (user == null)
            {
                return;
            }

            Calendar? calendar = null;
            // Takes the first user calendar whose validity range contains today.
            foreach (Calendar c in user.Calendars.Where(c => c.CalendarType == CalendarType.UserCalendar))
            {
                DateTime calendarStart = c.ValidFromDate ?? DateTime.MinValue;
                DateTime calendarEnd = c.ValidToDate ?? DateTime.MaxValue;

                if (calendarStart <= DateTime.Today && DateTime.Today <= calendarEnd)
                {
                    calendar = c;
                    break;
                }
            }

            // Unlike the project-group version, a user without a matching calendar is treated as
            // having no working day today.
            if (calendar == null || calendar.WorkingWeekdays.Count == 0)
            {
                isCurrentWeekDayWorkingDay = false;
                return;
            }

            GetWorkingDayStartTimeAndEndTime(calendar, DateTime.Today, out workingDayStartTime, out workingDayEndTime,
                out lastWorkingdayOfWeek, out isCurrentWeekDayWorkingDay);
        }

        /// <summary>
        /// Same resolution for a project group, using the project's calendars. A missing group or a
        /// missing matching calendar keeps the weekday defaults instead of marking the day as
        /// non-working.
        /// </summary>
        private void GetWorkingDayTimesFromProjectGroup(ProjectGroup projectGroup, out DateTime workingDayStartTime,
            out DateTime workingDayEndTime, out Weekday lastWorkingdayOfWeek, out bool isCurrentWeekDayWorkingDay)
        {
            // Default values
            workingDayStartTime = GenerateDate(8, 0, true);
            workingDayEndTime = GenerateDate(16, 0, true);
            lastWorkingdayOfWeek = Weekday.Friday;
            isCurrentWeekDayWorkingDay = DateTime.Today.DayOfWeek != DayOfWeek.Saturday &&
                                         DateTime.Today.DayOfWeek != DayOfWeek.Sunday;

            if (projectGroup == null)
            {
                return;
            }

            Calendar? calendar = null;
            foreach (Calendar c in projectGroup.Project.Calendars.Where(c =>
                         c.CalendarType == CalendarType.ProjectCalendar))
            {
                DateTime calendarStart = c.ValidFromDate ?? DateTime.MinValue;
                DateTime calendarEnd = c.ValidToDate ?? DateTime.MaxValue;

                if (calendarStart <= DateTime.Today && DateTime.Today <= calendarEnd)
                {
                    calendar = c;
                    break;
                }
            }

            if (calendar == null)
            {
                return;
            }

            // A calendar without working weekdays means no working day, which matches the user
            // version.
            if (calendar.WorkingWeekdays.Count == 0)
            {
                isCurrentWeekDayWorkingDay = false;
                return;
            }

            GetWorkingDayStartTimeAndEndTime(calendar, DateTime.Today, out workingDayStartTime, out workingDayEndTime,
                out lastWorkingdayOfWeek, out isCurrentWeekDayWorkingDay);
        }
        
        /// <summary>
        /// Sets the start and end of the working day and the last working weekday from a calendar.
        /// The start is 08:00 local time, and the end is the start plus the hours and minutes of
        /// AvailableWorkingTime. When the weekday matching date has time intervals, the earliest
        /// interval start and the latest interval end replace both values. All times are rebuilt on
        /// the current day through GenerateDate and returned in UTC.
        /// </summary>
        private void GetWorkingDayStartTimeAndEndTime(Calendar calendar, DateTime date, out DateTime workingDayStartTime, out DateTime workingDayEndTime, out Weekday lastWorkingdayOfWeek, out bool isCurrentWeekDayWorkingDay) {
        // Default values
        workingDayStartTime = GenerateDate(8, 0, true);
        workingDayEndTime = GenerateDate(16, 0, true);
        lastWorkingdayOfWeek = Weekday.Friday;
        isCurrentWeekDayWorkingDay = DateTime.Today.DayOfWeek != DayOfWeek.Saturday && DateTime.Today.DayOfWeek != DayOfWeek.Sunday;
        
        // Calculate working day end time from the available working time
        workingDayEndTime = workingDayStartTime.AddHours(TimeSpan.FromTicks(calendar.AvailableWorkingTime).Hours).AddMinutes(TimeSpan.FromTicks(calendar.AvailableWorkingTime).Minutes);

        // Find weekday data of the calendar
        lastWorkingdayOfWeek = calendar.WorkingWeekdays.Last().Weekday;
        // No matching weekday means the day is not a working day, and the start plus
        // AvailableWorkingTime end stays in place.
        WorkingWeekday? workingWeekday = calendar.WorkingWeekdays.FirstOrDefault(w => CompareWeekDays(w.Weekday, date));

        if (workingWeekday == null) {
            isCurrentWeekDayWorkingDay = false;
            return;
        }

        // A matching weekday without intervals keeps the 08:00 start and the end derived from
        // AvailableWorkingTime.
        if (workingWeekday.WorkingDayTimeIntervals.Count == 0) {
            return;
        }

        // Find WorkingDayTimeIntervals data of weekday data
        DateTime startOfEarliestWorkingDayTimeInterval = workingWeekday.WorkingDayTimeIntervals.Where(w => true).
            OrderBy(w => w.StartTime.Ticks).Select(w => w.StartTime).FirstOrDefault();
        // Only the hour and minute of these values are used. Example: intervals 07:30–12:00 and
        // 13:00–17:15 give a window from 07:30 to 17:15 local time.
        DateTime endOfLatestWorkingDayTimeInterval = workingWeekday.WorkingDayTimeIntervals.Where(w => true).
            OrderByDescending(w => w.EndTime.Ticks).Select(w => w.EndTime).FirstOrDefault();
        workingDayStartTime = GenerateDate(startOfEarliestWorkingDayTimeInterval.Hour, startOfEarliestWorkingDayTimeInterval.Minute, true);
        workingDayEndTime = GenerateDate(endOfLatestWorkingDayTimeInterval.Hour, endOfLatestWorkingDayTimeInterval.Minute, true);

        return;
        }

        /// <summary>
        /// Builds today's date at the given hour and minute. With true, the local date is used, and
        /// ToUniversalTime treats the unspecified-kind value as local time. With a one-hour offset,
        /// for example, 08:00 becomes 07:00 UTC. With false, the UTC date is used and no conversion
        /// happens.
        /// </summary>
        private DateTime GenerateDate(int hour, int min, bool convertToUtc)
        {
            DateTime time = convertToUtc ? DateTime.Now : DateTime.UtcNow;
            DateTime date = new DateTime(time.Year, time.Month, time.Day, hour, min, 0);
            if (convertToUtc)
            {
                date = date.ToUniversalTime();
            }

            return date;
        }

        /// <summary>
        /// Middle window (middle, middle + 30 min], used only for ThricePerDay. It receives the
        /// bounds already shifted by IsValidTimeToSendSummary.
        /// </summary>
        private bool IsValidTimeMiddleOfTheWorkingDay(DateTime workingDayStartTime, DateTime workingDayEndTime,
            SystemNotificationSettings.GenerateSummaryIntervals summaryInterval)
        {
            if (summaryInterval !=
                SystemNotificationSettings.GenerateSummaryIntervals.ThricePerDay)
            {
                return false;
            }

            DateTime workingDayMiddle = GetMiddleOfTheWorkingDay(workingDayStartTime, workingDayEndTime);

            return (workingDayMiddle < TimeOfCurrentSummaryCreation &&
                    TimeOfCurrentSummaryCreation <=
                    workingDayMiddle + _serverInterval);
        }

        /// <summary>
        /// Midpoint of the two times. Example: 08:15 and 15:45 span 7.5 hours, so the middle is
        /// 08:15 + 3:45 = 12:00.
        /// </summary>
        private DateTime GetMiddleOfTheWorkingDay(DateTime workingDayStartTime, DateTime workingDayEndTime)
        {
            TimeSpan totalWorkingDayTime = workingDayEndTime - workingDayStartTime;
            TimeSpan halfOfTotalWorkingDayTime = new TimeSpan(Convert.ToInt64(totalWorkingDayTime.Ticks / 2));
            DateTime workingDayMiddle = workingDayStartTime + halfOfTotalWorkingDayTime;
            return workingDayMiddle;
        }

        /// <summary>
        /// Compares the Weekday value that WeekDayHandler.GetWeekday returns for the date with the
        /// calendar's weekday.
        /// </summary>
        private bool CompareWeekDays(Weekday calenderWeekDay, DateTime datetime)
        {
            return WeekDayHandler.GetWeekday(datetime) == calenderWeekDay;
        }
    }
}
