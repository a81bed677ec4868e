// ReSharper disable CheckNamespace
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers
// ReSharper restore CheckNamespace
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    /// <summary>
    /// Helper class for availabilities.
    /// </summary>
    public static class AvailabilityHelper
    {
        /// <summary>
        /// Inits the new availability.
        /// </summary>
        /// <param name="newAvailability">The new availability.</param>
        /// <param name="previousAvailability">The previous availability.</param>
        public static void InitNewAvailability(CalendarViewModel newAvailability, CalendarViewModel previousAvailability = null)
        {
            // With a previous availability, the new one continues it. Working time, unit, weekdays
            // and intervals are copied, and the period starts right after the previous one.
            // Without a previous availability, the new one gets defaults.
            if (previousAvailability != null)
            {
                var validFromDate = previousAvailability.ValidFromDate;

                var validToDate = previousAvailability.ValidToDate;
                // A previous period ending on day D makes the new one start on D + 1. An
                // open-ended previous period (no ValidToDate) makes the new one start today.
                if (validToDate.HasValue)
                {
                    validFromDate = validToDate.Value.AddDays(1);
                }
                else
                {
                    validFromDate = DateTime.Today;
                }

                // The new period covers a single day, ending on its own start date.
                validToDate = validFromDate;

                newAvailability.AvailableWorkingTime = previousAvailability.AvailableWorkingTime;
                newAvailability.AvailableWorkingTimeUnit = previousAvailability.AvailableWorkingTimeUnit;
                newAvailability.ValidFromDate = validFromDate;
                newAvailability.ValidToDate = validToDate;

                // Each weekday and each of its intervals is copied value by value into a child
                // created on the new availability.
                foreach (var previousWorkingWeekdayViewModel in previousAvailability.WorkingWeekdays)
                {
                    var newWorkingWeekday = newAvailability.CreateItemInWorkingWeekdays(true);
                    newWorkingWeekday.Weekday = previousWorkingWeekdayViewModel.Weekday;
                    newWorkingWeekday.IsSelected = previousWorkingWeekdayViewModel.IsSelected;

                    foreach (var previousIntervalViewModel in previousWorkingWeekdayViewModel.WorkingDayTimeIntervals)
                    {
                        var newWorkingDayInterval = newWorkingWeekday.CreateItemInWorkingDayTimeIntervals(true);
                        newWorkingDayInterval.StartTime = previousIntervalViewModel.StartTime;
                        newWorkingDayInterval.EndTime = previousIntervalViewModel.EndTime;
                        newWorkingDayInterval.WorkingDayTimeIntervalType = previousIntervalViewModel.WorkingDayTimeIntervalType;
                    }
                }
            }
            else
            {
                // Without a predecessor, the period is open at both ends and the unit is days,
                // then FillTimeIntervals is called on the new availability.
                newAvailability.ValidFromDate = null;
                newAvailability.ValidToDate = null;
                newAvailability.AvailableWorkingTimeUnit = TimeUnit.Day;
                newAvailability.FillTimeIntervals();
            }
        }

        /// <summary>
        /// Checks if intervals of availabilities are valid
        /// </summary>
        /// <param name="contextCalendar">The contextCalendar.</param>
        /// <param name="availabilities">The availabilities.</param>
        /// <returns>True, if availability dates are valid; False, false</returns>
        public static bool AvailabilityIntervalsAreValid(CalendarViewModel contextCalendar, IEnumerable<CalendarViewModel> availabilities)
        {
            // Returns false as soon as any other availability overlaps the context calendar. Only
            // the date part is compared. A missing ValidFromDate counts as DateTime.MinValue and a
            // missing ValidToDate as DateTime.MaxValue, so open ends reach without limit. The
            // three clauses test whether the context start lies inside the other period, the
            // context end lies inside it, or the context encloses it. Shared boundary days count
            // as overlap, so days 1–10 and 10–20 collide on day 10. The context itself is skipped
            // by the != test, and an empty sequence gives true.
            return !availabilities.Any(
                availability => availability != contextCalendar &&
                    ((contextCalendar.ValidFromDate.GetValueOrDefault(DateTime.MinValue).Date.CompareTo(availability.ValidFromDate.GetValueOrDefault(DateTime.MinValue).Date) >= 0 &&
                        contextCalendar.ValidFromDate.GetValueOrDefault(DateTime.MinValue).Date.CompareTo(availability.ValidToDate.GetValueOrDefault(DateTime.MaxValue).Date) <= 0) ||
                    (contextCalendar.ValidToDate.GetValueOrDefault(DateTime.MaxValue).Date.CompareTo(availability.ValidFromDate.GetValueOrDefault(DateTime.MinValue).Date) >= 0 &&
                        contextCalendar.ValidToDate.GetValueOrDefault(DateTime.MaxValue).Date.CompareTo(availability.ValidToDate.GetValueOrDefault(DateTime.MaxValue).Date) <= 0) ||
                    (contextCalendar.ValidFromDate.GetValueOrDefault(DateTime.MinValue).Date.CompareTo(availability.ValidFromDate.GetValueOrDefault(DateTime.MinValue).Date) <= 0 &&
                        contextCalendar.ValidToDate.GetValueOrDefault(DateTime.MaxValue).Date.CompareTo(availability.ValidToDate.GetValueOrDefault(DateTime.MaxValue).Date) >= 0)));
        }
    }
}
