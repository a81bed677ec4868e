/*
 * Builds project-user availability calendars for a user picked in a replace-resource dialog and
 * answers date questions about calendar lists. The first CreateDefaultProjectUserAvailability
 * overload is the entry point. It reuses the availabilities of a user already assigned to the
 * project, and stops if they already cover the request interval. Otherwise it creates calendars,
 * either one default calendar from project settings or a chain of calendars cut from the user's
 * own calendars. The query methods share two lookups: CalendarForRequestIntervalExists tests
 * whether a calendar overlaps an interval, and GetCalendarForDate finds the calendar that covers a
 * single date.
 */
#region << Auto generated code starts here - Do not modify any code within auto generated regions >>

#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

#endregion << Auto generated code ends here - Unless otherwise noted, any modification of anything above this line will be completely discarded by the process that generates the code. >>


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public static class ReplaceResourceRequestViewModelHelper
    {
        /// <summary>
        /// Result is written to selectedUser.ProjectUserAvailabilities. If ignoreUserCalendar is
        /// false and the pool user has no UserAvailabilities, the method returns before that
        /// assignment, so a view model created here is not kept.
        /// </summary>
        public static void CreateDefaultProjectUserAvailability(ReplaceResourceRequestDialogModel dialogModel, ReplaceRequestDialogResourcePoolUserViewModel resourcePoolUser, ReplaceRequestDialogProjectUserViewModel selectedUser, bool ignoreUserCalendar)
        {
            ReplaceRequestDialogAssignedProjectUserViewModel existingProjectUser = dialogModel.AssignedProjectUsers.FirstOrDefault(pu => pu.UserId.Id == selectedUser.UserId.Id);
            // RelativeAvailability is a percentage: 50 gives a factor of 0.5. A value of zero or
            // below gives a factor of 1, meaning full availability.
            double relativeAvailabilityFactor = resourcePoolUser.RelativeAvailability / 100d;
            if (relativeAvailabilityFactor <= 0) relativeAvailabilityFactor = 1;
            if (existingProjectUser != null)
            {
                // Shares the assigned user's view model instead of copying it, so calendars added
                // below also appear on the assigned user.
                selectedUser.ProjectUserAvailabilities = existingProjectUser.ProjectUserAvailabilities;
            }
            ProjectUserAvailabilitiesViewModel projectUserAvailabilities = selectedUser.ProjectUserAvailabilities ?? ViewModelService.InitViewModel<ProjectUserAvailabilitiesViewModel>(selectedUser, dialogModel.ProjectId);
            // Still null here only when nothing was reused and a fresh view model was created, so
            // only new view models get the user id and name.
            if (selectedUser.ProjectUserAvailabilities == null)
            {
                projectUserAvailabilities.SetReadonlyDatabaseUserAttributes(selectedUser.UserId, selectedUser.Name);
            }
            else if (CalendarForRequestIntervalExists(selectedUser.ProjectUserAvailabilities.Calendars, dialogModel.GetRequestDateFrom(),
                                                      dialogModel.GetRequestDateTo()))
            {
                // Existing availabilities that already overlap the request interval are left as
                // they are, so no duplicate calendars are added.
                return;
            }
            if (ignoreUserCalendar)
            {
                CreateDefaultProjectUserAvailability(dialogModel, projectUserAvailabilities);
            }
            else
            {
                UserAvailabilitiesViewModel userAvailabilities = resourcePoolUser.UserAvailabilities;
                if (userAvailabilities == null)
                {
                    return;
                }

                CreateDefaultProjectUserAvailabilityFromUserAvailabilities(dialogModel, resourcePoolUser, projectUserAvailabilities, userAvailabilities,
                                                                           relativeAvailabilityFactor);
            }

            selectedUser.ProjectUserAvailabilities = projectUserAvailabilities;
        }

        /// <summary>
        /// Adds one open calendar spanning the dialog's DateFrom to DateTo, with the project's
        /// default daily working time in minutes. Its weekday selection is copied from the project
        /// calendar that is valid on the request end date. If no project calendar covers that date,
        /// the weekdays stay as InitNewAvailability left them.
        /// </summary>
        public static void CreateDefaultProjectUserAvailability(ReplaceResourceRequestDialogModel dialogModel, ProjectUserAvailabilitiesViewModel projectUserAvailabilities)
        {
            var projectUserCalendar = projectUserAvailabilities.CreateItemInCalendars();
            AvailabilityHelper.InitNewAvailability(projectUserCalendar);
            projectUserCalendar.CalendarType = CalendarType.ProjectUserCalendar;
            projectUserCalendar.ValidFromDate = dialogModel.DateFrom;
            projectUserCalendar.ValidToDate = dialogModel.DateTo;
            projectUserCalendar.AvailableWorkingTimeUnit = TimeUnit.Minute;
            projectUserCalendar.AvailableWorkingTime = dialogModel.ProjectDefaultWorkingTimePerDay;

            var projectCalendar = GetCalendarForDate(dialogModel.ProjectCalendar.Calendars, dialogModel.GetRequestDateTo());
            foreach (WorkingWeekdayViewModel workingWeekday in projectUserCalendar.WorkingWeekdays)
            {
                if (projectCalendar == null) continue;
                var projectCalendarWorkingWeekday = projectCalendar.WorkingWeekdays.FirstOrDefault(wd => wd.Weekday == workingWeekday.Weekday);
                if (projectCalendarWorkingWeekday != null)
                {
                    workingWeekday.IsSelected = projectCalendarWorkingWeekday.IsSelected;
                }
            }
        }

        /// <summary>
        /// Cuts the dialog period into consecutive project-user calendars, one for each user
        /// calendar it overlaps. For example, take dialog dates Jan 1 to Mar 31 (and a request end
        /// of Mar 31) with user calendars Dec 1 to Jan 31 and Feb 1 to open. The first gives Jan 1
        /// to Jan 31, dateFrom then moves to Feb 1, and the open one gives Feb 1 to Mar 31.
        /// </summary>
        public static void CreateDefaultProjectUserAvailabilityFromUserAvailabilities(ReplaceResourceRequestDialogModel dialogModel, ReplaceRequestDialogResourcePoolUserViewModel resourcePoolUser, ProjectUserAvailabilitiesViewModel projectUserAvailabilities,
                                                                                      UserAvailabilitiesViewModel userAvailabilities, double relativeAvailabilityFactor)
        {
            // Sorting by start date is what makes the early break below correct, because every
            // later calendar starts even later. Null start dates sort first.
            var userCalendars = userAvailabilities.Calendars.OrderBy(cal => cal.ValidFromDate);

            DateTime? dateFrom = dialogModel.DateFrom;
            foreach (var userCalendar in userCalendars)
            {
                if (userCalendar.ValidFromDate > dialogModel.GetRequestDateTo()) // reached end of calendars
                {
                    break;
                }
                // A null ValidToDate compares as false, so an open-ended calendar is never skipped
                // here.
                if (userCalendar.ValidToDate < (dateFrom ?? dialogModel.ProjectStartDate)) // calendar has no impact on calendar period
                {
                    continue;
                }

                // set date from
                if (userCalendar.ValidFromDate > (dateFrom ?? dialogModel.ProjectStartDate))
                {
                    dateFrom = userCalendar.ValidFromDate;
                }

                // set date to
                DateTime? dateTo = dialogModel.DateTo;
                if (userCalendar.ValidToDate != null)
                {
                    if (dialogModel.GetRequestDateTo() > userCalendar.ValidToDate)
                    {
                        dateTo = userCalendar.ValidToDate;
                    }
                }

                // use project values when previous values are null
                if (dateFrom == null && projectUserAvailabilities.Calendars.Any())
                {
                    dateFrom = dialogModel.ProjectStartDate;
                }
                if (dateTo == null && projectUserAvailabilities.Calendars.Any())
                {
                    dateTo = dialogModel.ProjectEndDate;
                }

                CreateProjectUserCalendarFromUserCalendar(resourcePoolUser, projectUserAvailabilities, userCalendar, dateFrom, dateTo, relativeAvailabilityFactor);
                if (dateTo == null)
                {
                    break;
                }
                // Stops once a created calendar ends on the project end date, because no later
                // period is needed.
                if (dateTo.Value.Date == dialogModel.ProjectEndDate.Date)
                {
                    break;
                }

                // The next calendar starts the day after this one ends, so the created calendars
                // do not overlap.
                dateFrom = dateTo.Value.AddDays(1);
            }
        }

        /// <summary>
        /// Copies settings from the user calendar through InitNewAvailability, then overrides the
        /// type, the dates and the working time. Working time is the remaining available time
        /// scaled by the factor and truncated: 450 × 0.75 = 337.5 becomes 337.
        /// </summary>
        public static void CreateProjectUserCalendarFromUserCalendar(ReplaceRequestDialogResourcePoolUserViewModel resourcePoolUser ,ProjectUserAvailabilitiesViewModel projectUserAvailabilities, CalendarViewModel userCalendar, DateTime? validFromDate, DateTime? validToDate, double relativeAvailabilityFactor)
        {
            var projectUserCalendar = projectUserAvailabilities.CreateItemInCalendars();
            AvailabilityHelper.InitNewAvailability(projectUserCalendar, userCalendar);
            projectUserCalendar.CalendarType = CalendarType.ProjectUserCalendar;
            projectUserCalendar.ValidFromDate = validFromDate;
            projectUserCalendar.ValidToDate = validToDate;
            projectUserCalendar.AvailableWorkingTimeUnit = TimeUnit.Minute;
            projectUserCalendar.AvailableWorkingTime = (long)(resourcePoolUser.MaxRemainingAvailableWorkingTime * relativeAvailabilityFactor);
        }

        /// <summary>
        /// UserAvailabilities must be non-null, since its Calendars are read directly.
        /// </summary>
        public static bool IsUserAvailableInRequestInterval(ReplaceRequestDialogResourcePoolUserViewModel user, DateTime requestDateFrom, DateTime requestDateTo)
        {
            return CalendarForRequestIntervalExists(user.UserAvailabilities.Calendars, requestDateFrom, requestDateTo);
        }

        /// <summary>
        /// Returns true when any calendar overlaps the inclusive interval from dateFrom to dateTo,
        /// with null bounds treated as open. An empty list gives false.
        /// </summary>
        public static bool CalendarForRequestIntervalExists(IEnumerable<CalendarViewModel> calendars, DateTime dateFrom, DateTime dateTo)
        {
            foreach (CalendarViewModel calendar in calendars.OrderBy(cal => cal.ValidFromDate))
            {
                if (calendar.ValidToDate != null)
                {
                    if (calendar.ValidToDate < dateFrom)
                    {
                        continue;
                    }
                }

                if (calendar.ValidFromDate != null)
                {
                    if (calendar.ValidFromDate > dateTo)
                    {
                        // Calendars are sorted by start date, so the first one left after skipping
                        // earlier ones decides. If it starts after dateTo, none of the later ones
                        // can overlap.
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the selected user is already assigned to the project and those assigned
        /// availabilities overlap the dialog's request interval.
        /// </summary>
        public static bool IsUserAlreadyAssignedInRequestInterval(ReplaceResourceRequestDialogModel dialogModel, ReplaceRequestDialogProjectUserViewModel selectedUser)
        {
            ReplaceRequestDialogAssignedProjectUserViewModel existingProjectUser = dialogModel.AssignedProjectUsers.FirstOrDefault(pu => pu.UserId.Id == selectedUser.UserId.Id);
            if (existingProjectUser == null)
            {
                return false;
            }
            return CalendarForRequestIntervalExists(existingProjectUser.ProjectUserAvailabilities.Calendars, dialogModel.GetRequestDateFrom(),
                                                    dialogModel.GetRequestDateTo());
        }


        public static bool IsProjectAvailableDay(IEnumerable<CalendarViewModel> calendars, DateTime date)
        {
            CalendarViewModel calendarViewModel = GetCalendarForDate(calendars, date);
            // With no calendar for the date, Monday to Friday count as working days and weekends
            // do not.
            if (calendarViewModel == null)
            {
                switch (date.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                    case DayOfWeek.Tuesday:
                    case DayOfWeek.Wednesday:
                    case DayOfWeek.Thursday:
                    case DayOfWeek.Friday:
                        return true;
                    default:
                        return false;
                }
            }
            Weekday weekday = WeekDayHandler.GetWeekday(date);
            WorkingWeekdayViewModel workingWeekday = calendarViewModel.WorkingWeekdays.FirstOrDefault(wwd => wwd.Weekday == weekday);
            if (workingWeekday != null && workingWeekday.IsSelected)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Takes the first covering calendar in the order given, without sorting. When calendars
        /// overlap, the caller's order decides which one wins.
        /// </summary>
        public static CalendarViewModel GetCalendarForDate(IEnumerable<CalendarViewModel> calendars, DateTime dateTime)
        {
            return calendars.FirstOrDefault(cal => IsValidCalendarForDate(cal, dateTime));
        }

        /// <summary>
        /// Both bounds are inclusive and compare full DateTime values, time of day included. A null
        /// bound leaves that side open.
        /// </summary>
        public static bool IsValidCalendarForDate(CalendarViewModel calendar, DateTime date)
        {
            if (calendar.ValidFromDate != null && !(calendar.ValidFromDate <= date))
                return false;
            if (calendar.ValidToDate != null)
                return calendar.ValidToDate >= date;
            return true;
        }

        /// <summary>
        /// Returns 0 when no calendar covers the date, or when the weekday is missing or not
        /// selected. If the weekday has time intervals, the result is their summed length in ticks.
        /// For example, 08:00 to 12:00 gives 144,000,000,000. Otherwise the result is the
        /// calendar's AvailableWorkingTime in whatever unit that calendar stores.
        /// </summary>
        public static long GetAvailableWorkingTime(IEnumerable<CalendarViewModel> calendars, DateTime dateTime)
        {
            CalendarViewModel calendarViewModel = GetCalendarForDate(calendars, dateTime);
            if (calendarViewModel == null)
            {
                return 0;
            }

            Weekday weekday = WeekDayHandler.GetWeekday(dateTime);
            WorkingWeekdayViewModel workingWeekday = calendarViewModel.WorkingWeekdays.FirstOrDefault(wwd => wwd.Weekday == weekday);
            if (workingWeekday == null)
            {
                return 0;
            }
            if (!workingWeekday.IsSelected) return 0;

            if (workingWeekday.WorkingDayTimeIntervals.Count() == 0)
            {
                return calendarViewModel.AvailableWorkingTime;
            }

            long availableWorkingtime = 0;
            foreach (WorkingDayTimeIntervalViewModel workingDayTimeInterval in workingWeekday.WorkingDayTimeIntervals)
            {
                // An interval from 00:00 to 00:00 counts as unset and adds nothing.
                if (workingDayTimeInterval.StartTime.TimeOfDay.Ticks == 0 && workingDayTimeInterval.EndTime.TimeOfDay.Ticks == 0) continue;
                availableWorkingtime += workingDayTimeInterval.EndTime.TimeOfDay.Ticks - workingDayTimeInterval.StartTime.TimeOfDay.Ticks;
            }

            // If every interval was unset, falls back to the calendar's stored working time, the
            // same as having no intervals.
            if (availableWorkingtime==0)
            {
                return calendarViewModel.AvailableWorkingTime;
            }
            return availableWorkingtime;
        }

        /// <summary>
        /// Walks the user's calendars that overlap the request interval, in start-date order.
        /// Returns true as soon as a selected weekday has an interval with a nonzero start or end
        /// time. Unlike CalendarForRequestIntervalExists, it checks every overlapping calendar, not
        /// just the first.
        /// </summary>
        public static bool UserCalendarHasWorkingDayTimeIntervalsSetInRequestInterval(ReplaceRequestDialogResourcePoolUserViewModel user, DateTime requestDateFrom, DateTime requestDateTo)
        {
            var calendarViewModels = user.UserAvailabilities.Calendars.OrderBy(cal => cal.ValidFromDate);
            foreach (CalendarViewModel c in calendarViewModels)
            {
                if (c.ValidToDate != null)
                {
                    if (c.ValidToDate < requestDateFrom)
                    {
                        continue;
                    }
                }

                if (c.ValidFromDate != null)
                {
                    if (c.ValidFromDate > requestDateTo)
                    {
                        // In start-date order, a calendar starting after the request end means no
                        // later calendar can overlap, so the search ends with false.
                        return false;
                    }
                }

                foreach (var workingWeekday in c.WorkingWeekdays.Where(wd => wd.IsSelected))
                {
                    if (workingWeekday.WorkingDayTimeIntervals.Any(ti => ti.StartTime.TimeOfDay.Ticks>0 || ti.EndTime.TimeOfDay.Ticks>0))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
