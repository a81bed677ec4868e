/*
 * Computes planned against actual working time per reporting interval for an activity resource, a
 * project user or a cost center, and loads or creates the scaled-cost settings that supply the
 * reporting range. The constructor splits the reporting range into intervals by the chosen time
 * scale unit once. Each public calculation then walks those intervals and emits one view data
 * entry with planned time, actual time and their difference (actual minus planned). Actual
 * activity working times are read by one SQL query per project user for the whole reporting range,
 * cached, and then filtered in memory per interval. The static members handle settings and column
 * filtering and use no instance state.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using NHibernate;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using TimeRecordingReportingProjectUserTreeViewData = Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingProjectUserTreeViewData;

    /// <summary>
    /// An instance is bound to one session and one reporting range. Its caches are filled lazily
    /// and never cleared, so a different range, or working times changed after loading, needs a new
    /// instance.
    /// </summary>
    public class TimeRecordingReportingCalculationService
    {
        private RiaSession _session;
        private CalendarDataReader _calendarDataReader;
        /// <summary>
        /// Two-level cache: project calendar entity id, then date, then the working-day flag
        /// computed by ActivityResourceWorkingTimeCalculator.
        /// </summary>
        private Dictionary<string, Dictionary<DateTime, bool>> _cachedIsProjectWorkingDayByProjectId;
        /// <summary>
        /// Same shape as the project cache but keyed by the project user calendar's entity id; the
        /// cached flag also depends on the user calendar passed in on first lookup.
        /// </summary>
        private Dictionary<string, Dictionary<DateTime, bool>> _cachedIsProjectUserWorkingDayByProjectUserId;
        /// <summary>
        /// Project user id as a string, mapped to every actual activity working time row loaded for
        /// the reporting range; an empty list is cached as well, so no project user is queried
        /// twice.
        /// </summary>
        private Dictionary<string, List<ActualActivityWorkingTime>> _projectUserActualWorkingTimes;

        private TimeScaleUnit _reportingTimeScaleUnit;
        private ScaledCostInterval _reportingTimeInterval;
        /// <summary>
        /// Built once in the constructor; every per-interval result list follows this order, except
        /// the cost center result, which can skip intervals.
        /// </summary>
        private List<ScaledCostInterval> _timeIntervals;

        public TimeRecordingReportingCalculationService(RiaSession session, ScaledCostInterval reportingTimeInterval, TimeScaleUnit timeScaleUnit)
        {
            _session = session;
            _calendarDataReader = new CalendarDataReader(session);
            _cachedIsProjectWorkingDayByProjectId = new Dictionary<string, Dictionary<DateTime, bool>>();
            _cachedIsProjectUserWorkingDayByProjectUserId = new Dictionary<string, Dictionary<DateTime, bool>>();
            _projectUserActualWorkingTimes = new Dictionary<string, List<ActualActivityWorkingTime>>();
            _reportingTimeInterval = reportingTimeInterval;
            _reportingTimeScaleUnit = timeScaleUnit;
            // CreateTimeIntervals throws NotSupportedException for an unhandled scale unit, so
            // construction fails before any calculation can run.
            _timeIntervals = CreateTimeIntervals(timeScaleUnit, reportingTimeInterval);
        }



        // Working times for activity resource

        public ViewDataCollection<WorkingTimePerIntervalViewData> CreateWorkingTimePerInterval(ActivityResourceData resourceData)
        {
            // Wraps the per-interval list in the collection type returned to callers; an empty
            // list yields an empty collection.
            return new ViewDataCollection<WorkingTimePerIntervalViewData>(CreateWorkingTimesPerIntervalFromResourceTimes(resourceData));
        }

        private List<WorkingTimePerIntervalViewData> CreateWorkingTimesPerIntervalFromResourceTimes(ActivityResourceData activityResourceData)
        {
            return CalculatePlannedWorkingTimesForTimeIntervals(activityResourceData);
        }

        /// <summary>
        /// Produces one entry per reporting interval for this activity resource, combining planned
        /// time from the calendars with actual time booked on this activity.
        /// </summary>
        private List<WorkingTimePerIntervalViewData> CalculatePlannedWorkingTimesForTimeIntervals(ActivityResourceData activityResourceData)
        {
            // Without a project user there is no calendar and no booked time, so the result is
            // empty rather than a list of zero entries.
            if (activityResourceData.ProjectUserId == null)
            {
                return new List<WorkingTimePerIntervalViewData>();
            }

            ProjectUser projectUser = EntityService.QueryEntity<ProjectUser>(_session, activityResourceData.ProjectUserId);
            if (projectUser == null)
            {
                return new List<WorkingTimePerIntervalViewData>();
            }

            // All three calendars are read once here and reused for every interval below.
            ProjectUserCalendarViewData projectUserCalendar = _calendarDataReader.GetProjectUserCalendarData(activityResourceData.ProjectUserId);
            UserCalendarViewData userCalendar = _calendarDataReader.GetUserCalendarData(EntityService.GetEntityId(_session, projectUser.User));
            ProjectCalendarViewData projectCalendar = _calendarDataReader.GetProjectCalendarData(EntityService.GetEntityId(_session, projectUser.Project));

            List<WorkingTimePerIntervalViewData> workingTimePer = new List<WorkingTimePerIntervalViewData>();

            // The per-day planned map covers the whole activity range and is built once; each
            // interval then only sums the days it contains.
            Dictionary<DateTime, long> plannedWorkingTimesPerDay = GetPlannedWorkingTimesPerDay(activityResourceData, projectCalendar, projectUserCalendar, userCalendar);
            foreach (ScaledCostInterval interval in _timeIntervals)
            {
                double plannedWorkingTimeForInterval = GetTotalPlannedWorkingTime(activityResourceData, interval, plannedWorkingTimesPerDay);
                // The activity id is stored as a string; Convert.ToInt64 turns it into the number
                // that booked rows are matched against, and a non-numeric id throws
                // FormatException here.
                double totalWorkingTime = GetTotalWorkingTime(interval, projectUser.Id, Convert.ToInt64(activityResourceData.ActivityId.Id));
                double workingTimeDifference = CalculateWorkingTimeDifference(plannedWorkingTimeForInterval, totalWorkingTime);
                WorkingTimePerIntervalViewData workingTimeForInterval = CreateWorkingTimePerIntervalViewData(plannedWorkingTimeForInterval, totalWorkingTime, workingTimeDifference, _reportingTimeScaleUnit, interval);
                workingTimePer.Add(workingTimeForInterval);
            }

            return workingTimePer;
        }

        private Dictionary<DateTime, long> GetPlannedWorkingTimesPerDay(ActivityResourceData activityResourceData, ProjectCalendarViewData projectCalendar, ProjectUserCalendarViewData projectUserCalendar, UserCalendarViewData userCalendar)
        {
            // The returned array is indexed by day offset from ActivityStartDate: index 0 is the
            // start day, index 1 the next day, and so on.
            long[] workingTimesArray = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(activityResourceData, userCalendar, projectCalendar, projectUserCalendar);
            Dictionary<DateTime, long> plannedWorkingTimesPerDay = new Dictionary<DateTime, long>();
            int currentIndex = 0;
            // Example: activity from the 3rd to the 5th with array [28800, 0, 14400] gives map
            // entries for the 3rd and the 5th only, keyed at midnight.
            for (var day = activityResourceData.ActivityStartDate; day.Date <= activityResourceData.ActivityEndDate.Date; day = day.AddDays(1))
            {
                // Stops early when the array holds fewer days than the activity range, so those
                // trailing days simply have no planned time.
                if (currentIndex >= workingTimesArray.Length)
                {
                    break;
                }

                long workingTime = workingTimesArray[currentIndex];
                currentIndex++;
                // Days with zero or negative planned time are left out; later lookups miss and add
                // nothing, which has the same effect as zero.
                if (workingTime > 0)
                {
                    plannedWorkingTimesPerDay.Add(day.Date, workingTime);
                }
            }

            return plannedWorkingTimesPerDay;
        }

        private WorkingTimePerIntervalViewData CreateWorkingTimePerIntervalViewData(double plannedWorkingTime, double actualWorkingTime, double workingTimeDifference, TimeScaleUnit timeScaleUnit, ScaledCostInterval interval)
        {
            return new WorkingTimePerIntervalViewData()
            {
                ActualWorkingTime = actualWorkingTime,
                PlannedWorkingTime = plannedWorkingTime,
                WorkingTimeDifference = workingTimeDifference,
                TimeScaleUnit = timeScaleUnit,
                IntervalStartDate = interval.FirstDay,
                IntervalEndDate = interval.LastDay
            };
        }

        /// <summary>
        /// Positive means more time was booked than planned; for example, planned 8 and actual 9.5
        /// give 1.5.
        /// </summary>
        private double CalculateWorkingTimeDifference(double plannedWorkingTime, double actualWorkingTime)
        {
            return actualWorkingTime - plannedWorkingTime;
        }

        private double GetTotalWorkingTime(ScaledCostInterval interval, long projectUserId, long activityId)
        {
            DateTime startDate = interval.FirstDay.Date;
            // Day intervals carry no LastDay, so they cover only FirstDay.
            DateTime endDate = (interval.LastDay ?? interval.FirstDay).Date;

            // This fetch is already limited to the interval's dates; the next line keeps only the
            // rows of the requested activity.
            List<ActualActivityWorkingTime> actualWorkingTimesForProjectUser = GetActualWorkTimesForProjectUser(projectUserId, startDate, endDate);

            // Dividing by 60d keeps the fraction: rows of 90 and 45 give 135 / 60 = 2.25. Unlike
            // the planned value, this result is not rounded.
            return actualWorkingTimesForProjectUser.Where(wt => wt.DateValue >= startDate && wt.DateValue <= endDate && wt.ActivityId == activityId).Sum(wt => wt.ActualWorkingTime) / 60d;
        }

        private double GetTotalPlannedWorkingTime(ActivityResourceData activityResourceData, ScaledCostInterval interval, Dictionary<DateTime, long> plannedWorkingTimesPerDay)
        {
            // An open LastDay means the interval is the single day FirstDay.
            DateTime endDate = interval.LastDay ?? interval.FirstDay;

            var startDate = interval.FirstDay;

            DateTime resourceStartDate = activityResourceData.ActivityStartDate.Date;
            DateTime resourceEndDate = activityResourceData.ActivityEndDate.Date;

            long plannedWorkingTimeOfInterval = 0;
            // Interval start days come from Date values in CreateTimeIntervals, so they match the
            // midnight keys of plannedWorkingTimesPerDay.
            for (; startDate <= endDate; startDate = startDate.AddDays(1))
            {
                // Days of the interval outside the activity's start and end dates contribute
                // nothing, even if the calendars would allow work.
                if (resourceStartDate <= startDate && startDate <= resourceEndDate)
                {
                    if (plannedWorkingTimesPerDay.TryGetValue(startDate, out long plannedWorkingTimePerDay))
                    {
                        plannedWorkingTimeOfInterval = plannedWorkingTimeOfInterval + plannedWorkingTimePerDay;
                    }
                }
            }

            // The summed ticks are converted to hours by TickCalculator with the same constant the
            // project user calculation uses, then rounded to two decimals.
            return Math.Round(TickCalculator.ConvertTicksInTimeUnit(plannedWorkingTimeOfInterval, TimeUnit.Hour, 288000000000L), 2);
        }



        // Caching helper functions

        private bool CheckIsProjectWorkingDay(ProjectCalendarViewData projectCalendar, DateTime date)
        {
            // The per-calendar dictionary is created on first use of that project calendar.
            if (!_cachedIsProjectWorkingDayByProjectId.TryGetValue(projectCalendar.EntityId.Id, out Dictionary<DateTime, bool> cachedIsProjectWorkingDayByDate))
            {
                cachedIsProjectWorkingDayByDate = new Dictionary<DateTime, bool>();
                _cachedIsProjectWorkingDayByProjectId.Add(projectCalendar.EntityId.Id, cachedIsProjectWorkingDayByDate);
            }

            // The calendar check runs at most once per calendar and date; later calls return the
            // cached flag.
            if (!cachedIsProjectWorkingDayByDate.TryGetValue(date, out bool isProjectWorkingDay))
            {
                isProjectWorkingDay = ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay(projectCalendar, date);
                cachedIsProjectWorkingDayByDate.Add(date, isProjectWorkingDay);
            }

            return isProjectWorkingDay;
        }

        private bool CheckIsProjectUserWorkingDay(ProjectUserCalendarViewData projectUserCalendar, UserCalendarViewData userCalendar, DateTime date)
        {
            // Creates the per-calendar dictionary on first use of this project user calendar.
            if (!_cachedIsProjectUserWorkingDayByProjectUserId.TryGetValue(projectUserCalendar.EntityId.Id, out Dictionary<DateTime, bool> cachedIsProjectUserWorkingDayByDate))
            {
                cachedIsProjectUserWorkingDayByDate = new Dictionary<DateTime, bool>();
                _cachedIsProjectUserWorkingDayByProjectUserId.Add(projectUserCalendar.EntityId.Id, cachedIsProjectUserWorkingDayByDate);
            }

            if (!cachedIsProjectUserWorkingDayByDate.TryGetValue(date, out bool isProjectUserWorkingDay))
            {
                // The flag combines the user calendar and the project user calendar, but it is
                // cached only under the project user calendar id and date.
                isProjectUserWorkingDay = ActivityResourceWorkingTimeCalculator.CheckIsUserWorkingDay(userCalendar, projectUserCalendar, date);
                cachedIsProjectUserWorkingDayByDate.Add(date, isProjectUserWorkingDay);
            }
            else return isProjectUserWorkingDay;

            return isProjectUserWorkingDay;
        }



        // Working times for project user

        public ViewDataCollection<WorkingTimePerIntervalViewData> CalculateProjectUserWorkingTimePerInterval(TimeRecordingReportingProjectUserTreeViewData viewData)
        {
            // The project user and its three calendars are loaded once per call and shared by all
            // intervals.
            ProjectUser projectUser = EntityService.QueryEntity<ProjectUser>(_session, viewData.EntityId);

            ProjectUserCalendarViewData projectUserCalendar = _calendarDataReader.GetProjectUserCalendarData(viewData.EntityId);
            UserCalendarViewData userCalendar = _calendarDataReader.GetUserCalendarData(EntityService.GetEntityId(_session, projectUser.User));
            ProjectCalendarViewData projectCalendar = _calendarDataReader.GetProjectCalendarData(EntityService.GetEntityId(_session, projectUser.Project));

            ViewDataCollection<WorkingTimePerIntervalViewData> result = new ViewDataCollection<WorkingTimePerIntervalViewData>();
            foreach (ScaledCostInterval interval in _timeIntervals)
            {
                // Planned time here is the project user's available time from the calendars, not
                // tied to any activity.
                double plannedWorkingTime = GetPlannedProjectUserWorkingTime(projectUserCalendar, userCalendar, projectCalendar, interval);
                // Actual time covers every activity of the project user plus the user's cost
                // center bookings.
                double actualWorkingTime = GetActualProjectUserWorkingTime(projectUser, interval);
                double workingTimeDifference = CalculateWorkingTimeDifference(plannedWorkingTime, actualWorkingTime);

                WorkingTimePerIntervalViewData workingTimeForInterval = new WorkingTimePerIntervalViewData()
                {
                    ActualWorkingTime = actualWorkingTime,
                    PlannedWorkingTime = plannedWorkingTime,
                    WorkingTimeDifference = workingTimeDifference,
                    TimeScaleUnit = _reportingTimeScaleUnit,
                    IntervalStartDate = interval.FirstDay,
                    IntervalEndDate = interval.LastDay
                };
                result.Add(workingTimeForInterval);
            }

            return result;
        }

        /// <summary>
        /// Sums the available ticks of each interval day that falls within the project's start and
        /// end dates, then converts the sum to hours.
        /// </summary>
        private double GetPlannedProjectUserWorkingTime(ProjectUserCalendarViewData projectUserCalendar, UserCalendarViewData userCalendar, ProjectCalendarViewData projectCalendar, ScaledCostInterval timeInterval)
        {
            // no working times at all if project start / end not defined
            if (projectCalendar.ProjectStartDate == default || projectCalendar.ProjectEndDate == default)
            {
                return 0;
            }

            // Day intervals have no LastDay and cover only FirstDay.
            var endDate = timeInterval.LastDay ?? timeInterval.FirstDay;

            var startDate = timeInterval.FirstDay;

            double plannedWorkingTimeOfInterval = 0;
            for (; startDate <= endDate; startDate = startDate.AddDays(1))
            {
                // Days are visited in ascending order, so once past the project end no later day
                // can count and the loop can stop.
                if (startDate.Date > projectCalendar.ProjectEndDate.Date)
                {
                    break;
                }

                // Days before the project start are skipped but the loop continues, since later
                // days of the interval may fall inside the project.
                if (startDate.Date >= projectCalendar.ProjectStartDate.Date)
                {
                    plannedWorkingTimeOfInterval += ActivityResourceWorkingTimeCalculator.GetProjectUserAvailableWorkingTimeInTicks(userCalendar, projectCalendar, projectUserCalendar, startDate);
                }
            }

            // Same tick-to-hour conversion and two-decimal rounding as the activity resource
            // calculation, so both planned values are on the same scale.
            return Math.Round(TickCalculator.ConvertTicksInTimeUnit(plannedWorkingTimeOfInterval, TimeUnit.Hour, 288000000000L), 2);
        }

        /// <summary>
        /// Public helper: sums booked time on all activities of the project user in the interval,
        /// adds the user's cost center times, and returns hours rounded to two decimals.
        /// </summary>
        public double GetActualProjectUserWorkingTime(ProjectUser projectUser, ScaledCostInterval timeInterval)
        {
            DateTime intervalEndDate = timeInterval.LastDay ?? timeInterval.FirstDay;

            DateTime day = timeInterval.FirstDay;
            // Only rows whose calendar date lies in the interval are returned, taken from the
            // per-project-user cache.
            List<ActualActivityWorkingTime> actualWorkingTimesForProjectUser = GetActualWorkTimesForProjectUser(projectUser.Id, day, intervalEndDate);
            double actualWorkingTime = 0;

            // Each row is counted on the day matching its DateValue date; with rows 60 and 30 on
            // the first day and 120 on the second, the sum is 210, which becomes 3.5.
            for (; day <= intervalEndDate; day = day.AddDays(1))
            {
                foreach (ActualActivityWorkingTime workingTime in actualWorkingTimesForProjectUser)
                {
                    if (workingTime.DateValue.Date == day.Date)
                    {
                        actualWorkingTime += workingTime.ActualWorkingTime;
                    }
                }
            }

            // Cost center bookings of the user across all cost centers are added, compared on the
            // full DateTime against the interval bounds.
            actualWorkingTime += projectUser.User.CostCenterWorkingTimes
                .Where(workingTime => workingTime.Date >= timeInterval.FirstDay && workingTime.Date <= intervalEndDate)
                .Sum(wt => wt.WorkingTime);

            // actualWorkingTime is a double, so this is floating-point division before rounding to
            // two decimals.
            return Math.Round(actualWorkingTime / 60, 2);
        }



        // Working times for cost center

        public ViewDataCollection<WorkingTimePerIntervalViewData> CreateWorkingTimePerInterval(CostCenter costCenter, User user)
        {
            // Builds the cost center breakdown for one user: only actual time is reported, there
            // is no plan.
            List<WorkingTimePerIntervalViewData> workingTimesPerInterval = new List<WorkingTimePerIntervalViewData>();

            foreach (ScaledCostInterval interval in _timeIntervals)
            {
                // Sums the user's bookings on this cost center whose Date lies in the interval; a
                // Day interval uses FirstDay as both bounds.
                double actualWorkingTimeForCostCenter = user.CostCenterWorkingTimes
                    .Where(workingTime => workingTime.Date >= interval.FirstDay && workingTime.Date <= (interval.LastDay ?? interval.FirstDay) && workingTime.CostCenter.Id == costCenter.Id)
                    .Sum(wt => wt.WorkingTime);

                // A disabled cost center with nothing booked in this interval gets no entry, so
                // the result can be shorter than the interval list and callers must match entries
                // by their dates.
                if (costCenter.IsDisabled && actualWorkingTimeForCostCenter == 0)
                {
                    continue;
                }

                actualWorkingTimeForCostCenter = actualWorkingTimeForCostCenter / 60;

                // Planned time is fixed at 0, so the difference equals the actual time; the value
                // is divided by 60 but not rounded.
                WorkingTimePerIntervalViewData workingTimeForInterval = CreateWorkingTimePerIntervalViewData(0, actualWorkingTimeForCostCenter, actualWorkingTimeForCostCenter, _reportingTimeScaleUnit, interval);
                workingTimesPerInterval.Add(workingTimeForInterval);
            }

            return new ViewDataCollection<WorkingTimePerIntervalViewData>(workingTimesPerInterval);
        }

        /// <summary>
        /// Returns which of the three working-time column keys occur among the grid columns; other
        /// keys are ignored and repeats collapse. Example: keys Name, PlannedWorkingTime,
        /// PlannedWorkingTime and ActualWorkingTime give {PlannedWorkingTime, ActualWorkingTime}.
        /// </summary>
        public static HashSet<string> GetTimeRecordingReportingColumns(List<GridColumnViewData> columns)
        {
            HashSet<string> columnKeys = new HashSet<string>();
            foreach (GridColumnViewData column in columns)
            {
                string columnKey = column.Key;
                if (!columnKeys.Contains(columnKey))
                {
                    if (columnKey == "ActualWorkingTime" ||
                        columnKey == "WorkingTimeDifference" ||
                        columnKey == "PlannedWorkingTime")
                    {
                        columnKeys.Add(columnKey);
                    }
                }
            }
            return columnKeys;
        }



        // Time intervals

        private static List<ScaledCostInterval> CreateTimeIntervals(TimeScaleUnit timeScaleUnit, ScaledCostInterval timeRecordingReportingTimeInterval)
        {
            // Splits the reporting range into consecutive, non-overlapping intervals of the chosen
            // unit, clipped to the range.
            List<ScaledCostInterval> timeIntervals = new List<ScaledCostInterval>();
            // The German culture is handed to TimeScaleCalculator, which uses it to decide where
            // the week, month, quarter and year intervals end.
            CultureInfo cultureInfo = new CultureInfo("de-DE");
            // Both bounds are truncated to dates; an open LastDay makes the range a single day.
            DateTime firstDay = timeRecordingReportingTimeInterval.FirstDay.Date;
            DateTime lastDay = (timeRecordingReportingTimeInterval.LastDay ?? timeRecordingReportingTimeInterval.FirstDay).Date;
            switch (timeScaleUnit)
            {
                // One interval per day, with LastDay left unset and an empty
                // ScaledColKeysByColKey; the callers treat the missing LastDay as equal to
                // FirstDay.
                case TimeScaleUnit.Day:
                    {
                        for (DateTime day = firstDay; day <= lastDay; day = day.AddDays(1))
                        {
                            Dictionary<string, string> columnKeysByScaledColumnKeys = new Dictionary<string, string>();
                            timeIntervals.Add(new ScaledCostInterval
                            {
                                FirstDay = day,
                                ScaledColKeysByColKey = columnKeysByScaledColumnKeys
                            });
                        }
                        break;
                    }
                case TimeScaleUnit.Week:
                    {
                        DateTime timeIntervalLastDay;
                        // Each next interval starts the day after the end the helper reported for
                        // the previous one, so the intervals are gapless; the first one may start
                        // mid-week.
                        for (DateTime timeIntervalFirstDay = firstDay; timeIntervalFirstDay <= lastDay; timeIntervalFirstDay = timeIntervalLastDay.AddDays(1))
                        {
                            TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(timeIntervalFirstDay, timeScaleUnit, out _, out timeIntervalLastDay, cultureInfo);
                            // The end is clipped to the range: if the helper reports a week ending
                            // on the 14th but the range ends on the 12th, the last interval stops
                            // on the 12th.
                            DateTime timeIntervalLastDayMax = timeIntervalLastDay <= lastDay ? timeIntervalLastDay : lastDay;
                            timeIntervals.Add(new ScaledCostInterval
                            {
                                FirstDay = timeIntervalFirstDay,
                                LastDay = timeIntervalLastDayMax
                            });
                        }
                        break;
                    }
                case TimeScaleUnit.Month:
                    {
                        DateTime timeIntervalLastDay;
                        // Example: a range from 15 January to 10 March, with the helper returning
                        // month ends, yields 15–31 January, 1–29 or 1–28 February, and 1–10 March.
                        for (DateTime timeIntervalFirstDay = firstDay; timeIntervalFirstDay <= lastDay; timeIntervalFirstDay = timeIntervalLastDay.AddDays(1))
                        {
                            TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(timeIntervalFirstDay, timeScaleUnit, out _, out timeIntervalLastDay, cultureInfo);
                            DateTime timeIntervalLastDayMax = timeIntervalLastDay <= lastDay ? timeIntervalLastDay : lastDay;
                            timeIntervals.Add(new ScaledCostInterval
                            {
                                FirstDay = timeIntervalFirstDay,
                                LastDay = timeIntervalLastDayMax
                            });
                        }
                        break;
                    }
                case TimeScaleUnit.Quarter:
                    {
                        DateTime timeIntervalLastDay;
                        // Same stepping and clipping as weeks and months, using quarter boundaries
                        // from the helper.
                        for (DateTime timeIntervalFirstDay = firstDay; timeIntervalFirstDay <= lastDay; timeIntervalFirstDay = timeIntervalLastDay.AddDays(1))
                        {
                            TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(timeIntervalFirstDay, timeScaleUnit, out _, out timeIntervalLastDay, cultureInfo);
                            DateTime timeIntervalLastDayMax = timeIntervalLastDay <= lastDay ? timeIntervalLastDay : lastDay;
                            timeIntervals.Add(new ScaledCostInterval
                            {
                                FirstDay = timeIntervalFirstDay,
                                LastDay = timeIntervalLastDayMax
                            });
                        }
                        break;
                    }
                case TimeScaleUnit.Year:
                    {
                        DateTime timeIntervalLastDay;
                        // Same stepping and clipping, using year boundaries; a range inside one
                        // year gives a single interval.
                        for (DateTime timeIntervalFirstDay = firstDay; timeIntervalFirstDay <= lastDay; timeIntervalFirstDay = timeIntervalLastDay.AddDays(1))
                        {
                            TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(timeIntervalFirstDay, timeScaleUnit, out _, out timeIntervalLastDay, cultureInfo);
                            DateTime timeIntervalLastDayMax = timeIntervalLastDay <= lastDay ? timeIntervalLastDay : lastDay;
                            timeIntervals.Add(new ScaledCostInterval
                            {
                                FirstDay = timeIntervalFirstDay,
                                LastDay = timeIntervalLastDayMax
                            });
                        }
                        break;
                    }
                // A single interval over the whole range; unlike the looping cases, it is added
                // even when lastDay precedes firstDay, where those cases return an empty list.
                case TimeScaleUnit.Complete:
                    {
                        timeIntervals.Add(new ScaledCostInterval
                        {
                            FirstDay = firstDay,
                            LastDay = lastDay,
                        });
                        break;
                    }
                default:
                    {
                        // Any other unit stops construction of the service, since nothing could be
                        // reported per interval.
                        throw new NotSupportedException(nameof(TimeScaleUnit));
                    }
            }
            return timeIntervals;
        }



        // Settings for time recording reporting table report

        public static ScaledCostSettingsViewData RefreshTimeRecordingReportingSettings(RiaSession session, CustomizedViewType customizedViewType)
        {
            ScaledCostSettingsViewData viewData = LoadSettings(session, customizedViewType);
            if (viewData == null)
            {
                // When nothing could be resolved, the settings get no owner and exist only in
                // memory.
                viewData = new ScaledCostSettingsViewData { OwnerEntityId = null };
            }

            // If either bound is missing, both bounds are replaced and the stored time scale unit
            // is overwritten with the configured default.
            if (!viewData.IntervalStartDate.HasValue || !viewData.IntervalEndDate.HasValue)
            {
                TimeScaleUnit defaultTimeScaleUnit = ActivityCostCalculator.GetConfiguredTimeScaleUnit(customizedViewType);

                // Default range spans the previous and the current month: called in May, it runs
                // from 1 April to 31 May.
                DateTime intervalStartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
                DateTime intervalEndDate = intervalStartDate.AddMonths(2).AddDays(-1);

                viewData.IntervalStartDate = intervalStartDate;
                viewData.IntervalEndDate = intervalEndDate;
                viewData.TimeScaleUnit = (long)defaultTimeScaleUnit;
            }

            return viewData;
        }

        /// <summary>
        /// Returns null when there is no view type, the session user cannot be found, or the view's
        /// element context is not a project; the caller then falls back to defaults.
        /// </summary>
        internal static ScaledCostSettingsViewData LoadSettings(RiaSession session, CustomizedViewType customizedViewType)
        {
            if (customizedViewType == null)
            {
                return null;
            }
            // The session info must be an ObjectifSessionInfo; any other type makes this cast
            // throw InvalidCastException.
            ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            User currentUser = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);
            if (currentUser == null)
            {
                return null;
            }
            Project project = customizedViewType.GetElementContext(session) as Project;
            if (project == null)
            {
                return null;
            }
            return CreateScaledCostSettings(session, customizedViewType, currentUser, project.Id);
        }

        private static ScaledCostSettingsViewData CreateScaledCostSettings(RiaSession session, CustomizedViewType customizedViewType, User currentUser, long projectId)
        {
            if (customizedViewType == null)
            {
                return null;
            }
            string viewUuid = customizedViewType.Uuid.ToString();
            // Uses the first project user of the current user in the given project; without
            // membership there are no settings.
            ProjectUser projectUser = currentUser.ProjectUsers
                .Where(pu => pu.Project.Id == projectId)
                .FirstOrDefault();
            if (projectUser == null)
            {
                return null;
            }
            // Stored settings are matched to the view by the string form of its Uuid.
            var scaledCostViewSettings = projectUser.GetScaledCostViewSettings(session)
                .FirstOrDefault(setting => setting.ViewUuid == viewUuid);

            ScaledCostSettingsViewData scaledCostViewSettingViewData;
            if (scaledCostViewSettings == null)
            {
                // No stored settings yet: a new, unsaved view data carries the owner and the view
                // Uuid but no interval, so RefreshTimeRecordingReportingSettings fills in the
                // defaults.
                scaledCostViewSettingViewData = new ScaledCostSettingsViewData { OwnerEntityId = EntityService.GetEntityId(session, projectUser), ViewUuid = viewUuid };
            }
            else
            {
                scaledCostViewSettingViewData = ViewDataServiceFactory.QueryViewData<ScaledCostSettingsViewData>(session, scaledCostViewSettings);
            }

            return scaledCostViewSettingViewData;
        }



        /// <summary>
        /// Loads a project user's rows at most once per instance; all later interval lookups filter
        /// this cached list in memory.
        /// </summary>
        public List<ActualActivityWorkingTime> GetActualWorkTimesForProjectUser(string projectUserId)
        {
            if (!_projectUserActualWorkingTimes.TryGetValue(projectUserId, out List<ActualActivityWorkingTime> workingTimes))
            {
                workingTimes = LoadActualWorkTimesForProjectUser(projectUserId);
                _projectUserActualWorkingTimes.Add(projectUserId, workingTimes);
            }
            return workingTimes;
        }

        /// <summary>
        /// Filters the cached rows to those whose calendar date lies between the two bounds, both
        /// inclusive and compared by date only.
        /// </summary>
        private List<ActualActivityWorkingTime> GetActualWorkTimesForProjectUser(long projectUserId, DateTime intervalStartDate, DateTime intervalEndDate)
        {
            List<ActualActivityWorkingTime> actualworkingTimesForProjectUser = GetActualWorkTimesForProjectUser(projectUserId.ToString());
            List<ActualActivityWorkingTime> relevantWorkingTimes = new List<ActualActivityWorkingTime>();
            foreach (ActualActivityWorkingTime workingTime in actualworkingTimesForProjectUser)
            {
                if (workingTime.DateValue.Date >= intervalStartDate.Date)
                {
                    if (workingTime.DateValue.Date <= intervalEndDate.Date)
                    {
                        relevantWorkingTimes.Add(workingTime);
                    }
                }
            }
            return relevantWorkingTimes;
        }

        /// <summary>
        /// Reads booked rows of one project user from the reporting start onward, returning amount,
        /// date and activity for each row.
        /// </summary>
        private List<ActualActivityWorkingTime> LoadActualWorkTimesForProjectUser(string projectUserId)
        {
            DateTime reportingIntervalStart = _reportingTimeInterval.FirstDay.Date;
            DateTime reportingIntervalEnd = (_reportingTimeInterval.LastDay ?? _reportingTimeInterval.FirstDay).Date;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT [ACTUALWORKINGTIME], [DATEVALUE], [ACTIVITY] ");
            sb.AppendLine(" FROM ACTIVITYWORKINGTIME ");
            // The project user id is bound as a query parameter, while the date bounds are
            // embedded as text and converted with SQL Server style 20.
            sb.Append(" WHERE [PROJECTUSER] = :projectUserId ");
            sb.AppendFormat("  AND CAST([DATEVALUE] AS DATE) >= CONVERT(DATE, '{0}', 20) ", reportingIntervalStart.ToString("yyyy-MM-dd hh:mm:ss"));
            // The upper bound is added only when the reporting range has a LastDay; otherwise
            // every row from the start onward is loaded and narrowed per interval later.
            if (_reportingTimeInterval.LastDay.HasValue)
            {
                sb.AppendFormat("  AND CAST([DATEVALUE] AS DATE) <= CONVERT(DATE, '{0}', 20) ", reportingIntervalEnd.ToString("yyyy-MM-dd hh:mm:ss"));
            }
            sb.AppendLine();

            // Requires the session to be backed by NHibernate; the native SQL query runs through
            // its ISession.
            ISQLQuery actualActivityWorkingTimeQuery = ((NHibernateSession)_session.PlatformSpecificSession).NHibernateISession.CreateSQLQuery(sb.ToString());
            actualActivityWorkingTimeQuery.SetParameter("projectUserId", projectUserId);

            List<ActualActivityWorkingTime> actualWorkingTimes = new List<ActualActivityWorkingTime>();

            var query = EntityService.ExecuteSQLQuery(_session, actualActivityWorkingTimeQuery);
            // A null or empty result gives an empty list, which is then cached like any other.
            if (query != null && query.Count > 0)
            {
                foreach (object[] queryResult in query)
                {
                    ActualActivityWorkingTime workingTime = new ActualActivityWorkingTime();
                    // Column order matches the SELECT: amount, date, activity. The unboxing casts
                    // expect long, DateTime and long, and a null or a differently typed value
                    // throws.
                    workingTime.ActualWorkingTime = (long)queryResult[0];
                    workingTime.DateValue = (DateTime)queryResult[1];
                    workingTime.ActivityId = (long)queryResult[2];
                    actualWorkingTimes.Add(workingTime);
                }
            }

            return actualWorkingTimes;
        }

    }
}
