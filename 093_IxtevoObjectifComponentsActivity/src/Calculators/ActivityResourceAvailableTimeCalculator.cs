/*
 * Computes the daily working time available to project users and groups over a date range. A
 * user's value comes from the calendars overlapping the range: zero if none overlap or consecutive
 * calendars leave a day uncovered, otherwise the smallest AvailableWorkingTime among them. A group
 * sums its members, each user or nested group scaled by the member's RelativeAvailability,
 * recursing through nested groups; a group without members falls back to a project's default daily
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators {
    /// <summary>
    /// Calculates available base work time for resources
    /// </summary>
    public class ActivityResourceAvailableTimeCalculator {

        public static long CalculateProjectUserWorkingTimePerDay(
            ProjectUser projectUser,
            DateTime requiredAvailableMinDate,
            DateTime requiredAvailableMaxDate
            ) {

            // Sorting by ValidFromDate lets the gap check compare only neighbouring calendars.
            var coveringCalendars = GetCalendarsIntersectingTimeRange(projectUser, requiredAvailableMinDate, requiredAvailableMaxDate)
                .OrderBy(calendar => calendar.ValidFromDate).ToList();

            if (!coveringCalendars.Any()) {
                return 0;
            }

            if (!AreCalendarsFillingTimeRange(coveringCalendars, requiredAvailableMinDate, requiredAvailableMaxDate)) {
                return 0;
            }

            // The minimum keeps the figure valid across the whole range, e.g. overlapping
            // calendars offering 8 and 6 hours yield 6 hours.
            return coveringCalendars.Min(calendar => calendar.AvailableWorkingTime);
        }

        /// <summary>
        /// Calculates based on the assigned members per Day
        /// </summary>
        public static long CalculateProjectGroupWorkingTimePerDay(
            ProjectGroup projectGroup,
            DateTime requiredAvailableMinDate,
            DateTime requiredAvailableMaxDate
            ) {

            // A memberless group uses its own project's default, else the project found through
            // GetProject(), else a fixed constant.
            if (!projectGroup.ChildProjectGroupMembers.Any()) {
                if(projectGroup.Project != null) {
                    return projectGroup.Project.DefaultWorkingTimePerDay;
                }

                Project project = projectGroup.GetProject();
                return project != null ? project.DefaultWorkingTimePerDay : 288000000000L;
            }

            return projectGroup.ChildProjectGroupMembers.Sum(
                groupMember => CalculateProjectGroupMemberWorkingTimePerDay(
                           groupMember, requiredAvailableMinDate, requiredAvailableMaxDate));
        }

        private static long CalculateProjectGroupMemberWorkingTimePerDay(
            ProjectGroupMember projectGroupMember,
            DateTime requiredAvailableMinDate,
            DateTime requiredAvailableMaxDate
            ) {

            var projectUser = projectGroupMember.MemberProjectUser;
            var projectGroup = projectGroupMember.MemberProjectGroup;
            if (projectUser != null) {
                // The scaled product is rounded to a whole value, e.g. 100 at availability 0.5
                // gives 50.
                return Convert.ToInt64(CalculateProjectUserWorkingTimePerDay(projectUser, requiredAvailableMinDate, requiredAvailableMaxDate)
                          * projectGroupMember.RelativeAvailability);
            }

            if (projectGroup != null) {
                return Convert.ToInt64(CalculateProjectGroupWorkingTimePerDay(projectGroup, requiredAvailableMinDate, requiredAvailableMaxDate)
                          * projectGroupMember.RelativeAvailability);
            }

            // A member pointing at neither a user nor a group contributes nothing to the group's
            // sum.
            return 0;
        }

        public static IEnumerable<Calendar> GetCalendarsIntersectingTimeRange(
            ProjectUser projectUser,
            DateTime timeRangeStart,
            DateTime timeRangeEnd) {

            return projectUser.Calendars.Where(
                calendar => AreTimeRangesIntersecting(
                               calendar.ValidFromDate, calendar.ValidToDate, timeRangeStart, timeRangeEnd));
        }

        public static bool AreTimeRangesIntersecting(
            DateTime? startDate1, DateTime? endDate1, DateTime? startDate2, DateTime? endDate2) {

            // Null bounds are open-ended, and because the comparisons are strict, ranges that
            // touch at a single instant still count as intersecting.
            if (startDate1 != null && endDate2 != null && startDate1.Value > endDate2.Value) { return false; }
            if (endDate1 != null && startDate2 != null && endDate1.Value < startDate2.Value) { return false; }

            return true;
        }

        private static bool AreCalendarsFillingTimeRange(
            ICollection<Calendar> calendars, DateTime startDate, DateTime endDate) {

            // Only gaps between consecutive calendars are checked; an empty or single-calendar
            // list passes.
            for (int i=0; i < calendars.Count() - 1; i++) {
                var currentCalendar = calendars.ElementAt(i);
                var nextCalendar = calendars.ElementAt(i+1);
                // A gap exists when the day after one calendar ends is before the next one starts,
                // e.g. ending on day 10 and next starting on day 12 fails, while a next start on
                // day 11 passes; a null end falls back to the range end and a null start to the
                // range start.
                var gapStart = currentCalendar.ValidToDate ?? new DateTime(endDate.Ticks);
                gapStart = gapStart.AddDays(1);
                var gapEnd = nextCalendar.ValidFromDate ?? new DateTime(startDate.Ticks);
                if(gapStart < gapEnd) {
                    return false;
                }
            }
            return true;
        }
    }
}
