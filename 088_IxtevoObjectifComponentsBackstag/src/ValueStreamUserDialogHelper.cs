/*
 * Builds and queries calendars for the value stream user dialog.
 * CreateDefaultProjectUserAvailability gives a selected project user project user calendars. These
 * are either one unbounded default calendar shaped by the project calendar, or pieces cut from the
 * user's own calendars to fit the project start and end dates. In the second case, working time
 * comes from the user's per-calendar remaining time table. The other public methods answer date
 * questions over calendar lists: which calendar covers a date, whether a date is a working day,
 * how much working time it has, and whether any calendar overlaps an interval. DateTime.MinValue
 * and MaxValue count as no date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    public static class ValueStreamUserDialogHelper
    {
        /// <summary>
        /// Only dates strictly between DateTime.MinValue and DateTime.MaxValue count as valid.
        /// </summary>
        public static bool IsValidDateTime(DateTime dateTime)
        {
            return dateTime > DateTime.MinValue && dateTime < DateTime.MaxValue;
        }

        /// <summary>
        /// When the selected user has no availabilities, new ones are initialised and are assigned
        /// to the user only at the end. Existing availabilities that already have a calendar
        /// overlapping the project interval end the call unchanged. New ones are attached only when
        /// onlyIfWorkingTimeAvailable is false or their calendars sum to more than zero working
        /// time.
        /// </summary>
        public static void CreateDefaultProjectUserAvailability(ValueStreamUserDialogModel dialogModel, ValueStreamUserDialogProjectUserViewModel selectedUser, ValueStreamUserDialogAvailableUserViewModel user, bool ignoreUserCalendar = false, bool onlyIfWorkingTimeAvailable = true)
        {
            var projectUserAvailabilities = selectedUser.ProjectUserAvailabilities;
            if (projectUserAvailabilities == null)
            {
                projectUserAvailabilities = ViewModelService.InitViewModel<ProjectUserAvailabilitiesViewModel>(selectedUser, dialogModel.PortfolioId);
                projectUserAvailabilities.DatabaseUserFullName = selectedUser.Name;
                projectUserAvailabilities.DatabaseUserId = selectedUser.UserId;
            }
            else
            {
                // Existing availabilities that already cover part of the project interval are kept
                // as they are.
                if (CalendarForRequestIntervalExists(selectedUser.ProjectUserAvailabilities.Calendars, dialogModel.ProjectStartDate, dialogModel.ProjectEndDate))
                    return;
            }

            // Without both project dates, the user calendars cannot be clipped to the project, so
            // the unbounded default calendar is created instead.
            if (ignoreUserCalendar || !IsValidDateTime(dialogModel.ProjectStartDate) ||
                !IsValidDateTime(dialogModel.ProjectEndDate))
            {
                CreateDefaultProjectUserAvailability(dialogModel, projectUserAvailabilities);
            }
            else
            {
                var userAvailabilities = user.UserAvailabilities;
                // With no user availabilities nothing is created, and nothing is assigned to the
                // selected user.
                if (userAvailabilities == null)
                    return;

                CreateDefaultProjectUserAvailabilityFromUserAvailabilities(dialogModel, user, projectUserAvailabilities,
                    userAvailabilities);
            }


            if (projectUserAvailabilities != null)
            {
                // When the summed working time is 0, for example every piece had no entry in the
                // remaining time table, a newly created object is never attached.
                if (!onlyIfWorkingTimeAvailable || projectUserAvailabilities.Calendars.Sum(c =>c.AvailableWorkingTime) > 0)
                {
                    selectedUser.ProjectUserAvailabilities = projectUserAvailabilities;
                }
            }
        }

        /// <summary>
        /// Walks the user's calendars in start order and adds one project user calendar for each
        /// calendar that overlaps the still uncovered part of the project interval. Calendars
        /// without a start sort first, since null orders before any date. startDate marks where the
        /// next piece begins. Null means the project start, and after each piece it becomes the day
        /// after that piece's end.
        /// </summary>
        private static void CreateDefaultProjectUserAvailabilityFromUserAvailabilities(ValueStreamUserDialogModel dialogModel, ValueStreamUserDialogAvailableUserViewModel user, ProjectUserAvailabilitiesViewModel projectUserAvailabilities, UserAvailabilitiesViewModel userAvailabilities)
        {
            var orderedCalendars = userAvailabilities.Calendars.OrderBy(cal => cal.ValidFromDate);

            DateTime? startDate = null;

            foreach (var userCalendar in orderedCalendars)
            {
                if (userCalendar.ValidFromDate.HasValue)
                {
                    // Calendars are ordered by start, so once one begins after the project end no
                    // later one can overlap, and the walk stops.
                    if (userCalendar.ValidFromDate.Value > dialogModel.ProjectEndDate)
                        return;
                }

                if (userCalendar.ValidToDate.HasValue)
                {
                    // Skips calendars that end before the point still to be covered.
                    if (userCalendar.ValidToDate.Value < (startDate ?? dialogModel.ProjectStartDate))
                        continue;
                }

                if (userCalendar.ValidFromDate.HasValue)
                {
                    // A calendar that starts later than the uncovered point moves the piece start
                    // to its own start, so the days in between get no piece.
                    if (userCalendar.ValidFromDate.Value > (startDate ?? dialogModel.ProjectStartDate))
                    {
                        startDate = userCalendar.ValidFromDate.Value;
                    }
                }

                DateTime? endDate = null;

                if (userCalendar.ValidToDate.HasValue)
                {
                    // The piece ends at the calendar end only when the calendar stops before the
                    // project end; otherwise the end stays open here.
                    if (dialogModel.ProjectEndDate > userCalendar.ValidToDate.Value)
                    {
                        endDate = userCalendar.ValidToDate.Value;
                    }
                }

                // While the availabilities have no calendars yet, open bounds are kept, so a first
                // piece can stay open at either end. After that, missing bounds are filled with
                // the project start and end dates.
                if (!startDate.HasValue && projectUserAvailabilities.Calendars.Any())
                {
                    startDate = dialogModel.ProjectStartDate;
                }

                if (!endDate.HasValue && projectUserAvailabilities.Calendars.Any())
                {
                    endDate = dialogModel.ProjectEndDate;
                }

                CreateProjectUserCalendarFromUserCalendar(user, projectUserAvailabilities, userCalendar, startDate, endDate, dialogModel, userCalendar);


                // An open end means this piece reaches past the project end, so nothing is left to
                // cover.
                if (!endDate.HasValue)
                {
                    break;
                }

                // Example: project day 1 to day 90; calendar A runs from day 0 to day 45, and
                // calendar B starts on day 30 with no end. A gives a piece from an open start to
                // day 45, and startDate becomes day 46. B then gives day 46 to day 90, because its
                // end is filled with the project end. The loop stops here.
                if (endDate.Value.Date == dialogModel.ProjectEndDate.Date)
                {
                    break;
                }

                startDate = endDate.Value.AddDays(1);
            }
        }

        private static void CreateProjectUserCalendarFromUserCalendar(
            ValueStreamUserDialogAvailableUserViewModel projectUser,
            ProjectUserAvailabilitiesViewModel projectUserAvailabilities,
            CalendarViewModel userCalendar,
            DateTime? validFromDate,
            DateTime? validToDate,
            ValueStreamUserDialogModel dialogModel, CalendarViewModel calendar)
        {
            var projectUserCalendar = projectUserAvailabilities.CreateItemInCalendars(true);
            AvailabilityHelper.InitNewAvailability(projectUserCalendar, userCalendar);
            projectUserCalendar.CalendarType = CalendarType.ProjectUserCalendar;
            projectUserCalendar.ValidFromDate = validFromDate;
            projectUserCalendar.ValidToDate = validToDate;
            projectUserCalendar.AvailableWorkingTimeUnit = TimeUnit.Hour;

            // After InitNewAvailability copies the user calendar's setup, the type, bounds and
            // unit are overridden. Working time is the user's remaining time for this calendar,
            // looked up by the calendar id parsed as a long, or 0 when the table is missing or has
            // no entry.
            projectUserCalendar.AvailableWorkingTime = projectUser.MaxRemainingAvailableWorkingTimesByUserCalendarId != null &&
                                                       projectUser.MaxRemainingAvailableWorkingTimesByUserCalendarId.TryGetValue(
                                                           long.Parse(userCalendar.Id),
                                                           out var remainingAvailableWorkingTime)
                ? remainingAvailableWorkingTime
                : 0;
        }

        /// <summary>
        /// Adds one calendar without bounds that uses the dialog's default working time per day. It
        /// then copies each weekday's selection from the project calendar valid on the project end
        /// date. If no calendar covers that date, or a weekday is missing from it, the selection
        /// left by InitNewAvailability stays.
        /// </summary>
        public static void CreateDefaultProjectUserAvailability(ValueStreamUserDialogModel dialogModel, ProjectUserAvailabilitiesViewModel projectUserAvailabilities)
        {
            var projectUserCalendar = projectUserAvailabilities.CreateItemInCalendars(true);
            AvailabilityHelper.InitNewAvailability(projectUserCalendar, null);
            projectUserCalendar.CalendarType = CalendarType.ProjectUserCalendar;
            projectUserCalendar.ValidFromDate = null;
            projectUserCalendar.ValidToDate = null;
            projectUserCalendar.AvailableWorkingTimeUnit = TimeUnit.Hour;
            projectUserCalendar.AvailableWorkingTime = dialogModel.ValueStreamProjectDefaultWorkingTimePerDay;

            var projectCalendar = GetCalendarForDate(dialogModel.ProjectCalendar.Calendars, dialogModel.ProjectEndDate);
            foreach (var workingWeekday in projectUserCalendar.WorkingWeekdays)
            {
                if (projectCalendar != null)
                {
                    var selectedWorkingWeekday = projectCalendar.WorkingWeekdays.FirstOrDefault(wd => wd.Weekday == workingWeekday.Weekday);
                    if (selectedWorkingWeekday != null)
                    {
                        workingWeekday.IsSelected = selectedWorkingWeekday.IsSelected;
                    }
                }
            }
        }

        public static bool IsProjectAvailableDay(IEnumerable<CalendarViewModel> calendars, DateTime date)
        {
            var calendar = GetCalendarForDate(calendars, date);
            // A date that no calendar covers counts as available on Monday to Friday only.
            if (calendar == null)
                return date.DayOfWeek == DayOfWeek.Monday || date.DayOfWeek == DayOfWeek.Tuesday || date.DayOfWeek == DayOfWeek.Wednesday || date.DayOfWeek == DayOfWeek.Thursday || date.DayOfWeek == DayOfWeek.Friday;

            var weekday = WeekDayHandler.GetWeekday(date);
            var selectedWorkingWeekday = calendar.WorkingWeekdays.FirstOrDefault(wwd => wwd.Weekday == weekday);

            // With a covering calendar, the date is available only if that calendar has an entry
            // for the weekday and the entry is selected.
            if (selectedWorkingWeekday != null && selectedWorkingWeekday.IsSelected)
            {
                return true;
            }
            return false;
        }

	    public static CalendarViewModel GetCalendarForDate(IEnumerable<CalendarViewModel> calendars, DateTime dateTime)
	    {
		    // When several calendars cover the date, the first one in list order wins.
		    return calendars.FirstOrDefault(cal => IsValidCalendarForDate(cal, dateTime));
	    }

	    public static bool IsValidCalendarForDate(CalendarViewModel calendar, DateTime date)
	    {
		    // Both bounds are inclusive and compare the full DateTime, including the time of day.
		    // A missing bound is open, so a calendar valid until midnight of a day does not cover
		    // 10:00 that day.
		    if (calendar.ValidFromDate.HasValue && !(calendar.ValidFromDate <= date)) return false;
		    if (calendar.ValidToDate.HasValue && !(calendar.ValidToDate >= date)) return false;
		    
			return true;
	    }

	    /// <summary>
	    /// Returns 0 when no calendar covers the date, or when the weekday entry is missing or
	    /// unselected. Otherwise it sums the weekday's time intervals in ticks; with no intervals,
	    /// or a sum of 0, the calendar's AvailableWorkingTime is returned instead.
	    /// </summary>
	    public static long GetAvailableWorkingTime(IEnumerable<CalendarViewModel> calendars, DateTime dateTime)
        {
            var calendar = GetCalendarForDate(calendars, dateTime);
            if (calendar == null)
                return 0;

            var weekday = WeekDayHandler.GetWeekday(dateTime);
            var weekdayForDate =
                calendar.WorkingWeekdays.FirstOrDefault(wwd => wwd.Weekday == weekday);

            if (weekdayForDate == null)
                return 0;

            if (!weekdayForDate.IsSelected)
                return 0;

            if (weekdayForDate.WorkingDayTimeIntervals.Count() == 0)
            {
                return calendar.AvailableWorkingTime;
            }

            long ticks = 0;

            foreach (var timeInterval in weekdayForDate.WorkingDayTimeIntervals)
            {
                // An interval from midnight to midnight is skipped and adds nothing.
                if (timeInterval.StartTime.TimeOfDay.Ticks == 0)
                {
                    if (timeInterval.EndTime.TimeOfDay.Ticks == 0)
                    {
                        continue;
                    }
                }

                // Example: intervals 08:00–12:00 and 13:00–17:00 add up to 8 hours, which is
                // 288,000,000,000 ticks.
                ticks += timeInterval.EndTime.TimeOfDay.Ticks - timeInterval.StartTime.TimeOfDay.Ticks;
            }

            if (ticks == 0)
                return calendar.AvailableWorkingTime;

            return ticks;
        }

        public static bool IsUserAvailableInRequestedProjectInterval(ValueStreamUserDialogAvailableUserViewModel user, DateTime projectStartDate, DateTime projectEndDate)
        {
            // A user without availabilities never counts as available.
            if (user.UserAvailabilities == null)
                return false;

            return CalendarForRequestIntervalExists(user.UserAvailabilities.Calendars, projectStartDate, projectEndDate);
        }

        /// <summary>
        /// Reports whether any calendar overlaps dateFrom to dateTo, with missing bounds treated as
        /// open. Without two valid dates, it only asks whether any calendar exists at all.
        /// </summary>
        public static bool CalendarForRequestIntervalExists(IEnumerable<CalendarViewModel> calendars, DateTime dateFrom, DateTime dateTo)
        {
            if (!IsValidDateTime(dateFrom) || !IsValidDateTime(dateTo))
            {
                return calendars.Any();
            }

            // In start order, the first calendar that does not end before dateFrom decides the
            // result. It overlaps unless it starts after dateTo, and in that case every later
            // calendar starts after dateTo too.
            foreach (var calendar in calendars.OrderBy(cal => cal.ValidFromDate))
            {
                if (calendar.ValidToDate.HasValue)
                {
                    if (calendar.ValidToDate.Value < dateFrom)
                        continue;
                }

                if (calendar.ValidFromDate.HasValue)
                {
                    if (calendar.ValidFromDate.Value > dateTo)
                        return false;
                }

                return true;
            }

            // Reached when every calendar ends before dateFrom, or when the list is empty.
            return false;
        }
    }
}
