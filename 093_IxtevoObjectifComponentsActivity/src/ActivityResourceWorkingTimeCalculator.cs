/*
 * Computes how much planned working time a resource gets on each calendar day of an activity, and
 * which intra-day intervals are available, by layering a project calendar, a user calendar and a
 * project-specific user calendar. The public planned-time overloads only unpack their arguments
 * and pass them to one internal per-day loop. GetWorkingTimeIntervalsPerDay and
 * CalculateRelativePlannedWorkingTime repeat the same per-day steps: decide whether the day is a
 * working day, collect weekday and dated-exception intervals from each calendar, pick reference
 * intervals by precedence, combine working with non-working intervals, and scale a planned amount
 * by the available-to-reference ratio capped at 1. All members are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalendarCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
	/// <summary>
	/// Every member is static and reads only the calendars passed to it, so calls need no
	/// particular order.
	/// </summary>
	public static class ActivityResourceWorkingTimeCalculator
	{
		/// <summary>
		/// Unpacks the activity's own start and end dates and planned times from
		/// ActivityResourceData; the calendars are passed through unchanged.
		/// </summary>
		public static long[] GetPlannedWorkingTimesPerDay(
			ActivityResourceData activityResourceData, 
			UserCalendarViewData userCalendar, 
			ProjectCalendarViewData projectCalendar,
			ProjectUserCalendarViewData projectUserCalendar)
		{
			return GetPlannedWorkingTimesPerDay(
				activityResourceData.ActivityStartDate,
				activityResourceData.ActivityEndDate,
				activityResourceData.ActivityResourceWorkingTimes,
				activityResourceData.PlannedWorkingTime,
				activityResourceData.PlannedWorkingTimeOnFirstDay,
				activityResourceData.PlannedWorkingTimeOnLastDay,
				userCalendar,
				projectCalendar,
				projectUserCalendar);
		}

		/// <summary>
		/// Same as the ActivityResourceData overload, but the activity dates are supplied
		/// separately from the time-recording view data.
		/// </summary>
		public static long[] GetPlannedWorkingTimesPerDay(
			DateTime activityStart, 
			DateTime activityEnd, 
			ActivityResourceTimeRecordingViewData activityResource, 
			UserCalendarViewData userCalendar, 
			ProjectCalendarViewData projectCalendar,
			ProjectUserCalendarViewData projectUserCalendar)
		{
			return GetPlannedWorkingTimesPerDay(
				activityStart,
				activityEnd,
				activityResource.ActivityResourceWorkingTimes,
				activityResource.PlannedWorkingTime,
				activityResource.PlannedWorkingTimeOnFirstDay,
				activityResource.PlannedWorkingTimeOnLastDay,
				userCalendar,
				projectCalendar,
				projectUserCalendar);
		}
		
		/// <summary>
		/// Entry point for natural resources; all three calendars may be given and each may be
		/// null.
		/// </summary>
		public static long[] GetPlannedWorkingTimesPerDay(
			DateTime activityStart, 
			DateTime activityEnd, 
			ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> resourceWorkingTimes, 
			double plannedWorkingTime,
			long plannedWorkingTimeOnFirstDay,
			long plannedWorkingTimeOnLastDay,
			UserCalendarViewData userCalendar, 
			ProjectCalendarViewData projectCalendar,
			ProjectUserCalendarViewData projectUserCalendar)
		{
			// The internal method takes the project calendar before the user calendar, so the
			// arguments are reordered here; keep this order in mind when adding overloads.
			return InternalGetPlannedActivityResourceWorkingTimesPerDay(
				activityStart,
				activityEnd,
				resourceWorkingTimes,
				plannedWorkingTime,
				plannedWorkingTimeOnFirstDay,
				plannedWorkingTimeOnLastDay,
				projectCalendar,
				userCalendar,
				projectUserCalendar);
		}

		/// <summary>
		/// Generic resources are planned against the project calendar alone, so the
		/// user-working-day check is skipped and no user or project-user intervals are ever
		/// collected.
		/// </summary>
		public static long[] GetPlannedWorkingTimesPerDayForGenericResource(
			DateTime activityStart, 
			DateTime activityEnd, 
			ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> resourceWorkingTimes, 
			double plannedWorkingTime,
			long plannedWorkingTimeOnFirstDay,
			long plannedWorkingTimeOnLastDay, 
			ProjectCalendarViewData projectCalendar)
		{
			return InternalGetPlannedActivityResourceWorkingTimesPerDay(
				activityStart,
				activityEnd,
				resourceWorkingTimes,
				plannedWorkingTime,
				plannedWorkingTimeOnFirstDay,
				plannedWorkingTimeOnLastDay,
				projectCalendar,
				// Null is always passed here for user calendar and project user calendar as there is no such concepts for activity gen. resources
				null,
				null);
		}

		/// <summary>
		/// Returns one entry per calendar day from the start date through the end date, where -1
		/// marks a non-working day and any other value is the planned time for that day. The end
		/// date must not fall before the start date, because the array length and the first-day
		/// write both depend on it.
		/// </summary>
		private static long[] InternalGetPlannedActivityResourceWorkingTimesPerDay(
			DateTime activityStart,
			DateTime activityEnd,
			ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> resourceWorkingTimes,
			double plannedWorkingTime,
			long plannedWorkingTimeOnFirstDay,
			long plannedWorkingTimeOnLastDay,
			ProjectCalendarViewData projectCalendar,
			UserCalendarViewData userCalendar,
			ProjectUserCalendarViewData projectUserCalendar)
		{
			var activityStartDate = activityStart.Date;
			var activityEndDate = activityEnd.Date;
			// Only the date parts count, so Monday 09:00 to Wednesday 08:00 still yields three
			// entries.
			var plannedWorkingTimesPerDay = new long[((int) activityEndDate.Subtract(activityStartDate).TotalDays) + 1];

			var activityDate = activityStartDate;
			var index = 0;
			// Counts working days only, because the non-working branches continue before the
			// increment. For a Friday-to-Monday activity with a free weekend, Friday has offset 0
			// and Monday has offset 1, which is how the per-offset working times are matched.
			var activityResourceOffset = 0;
			for (; activityDate <= activityEndDate; activityDate = activityDate.AddDays(1), index++)
			{
				// Checked before the user calendar, so a day that is off in the project is -1 even
				// when the user would work on it.
				if (!CheckIsProjectWorkingDay(projectCalendar, activityDate))
				{
					// The -1 marker also stops the first-day and last-day overrides after the loop
					// from writing to this entry.
					plannedWorkingTimesPerDay[index] = -1;
					continue;
				}

				// We check is user working day only and only if both user calendar and project user calendar are populated.
				// There is no point in verifying user working day constraints for generic resources.
				if (userCalendar != null && projectUserCalendar != null && !CheckIsUserWorkingDay(userCalendar, projectUserCalendar, activityDate))
				{
					// The user check runs only when both user calendars are present, because
					// CheckIsUserWorkingDay reads the working weekdays from the project-user
					// calendar.
					plannedWorkingTimesPerDay[index] = -1;
					continue;
				}

				// Each helper returns an empty list for a null calendar or when nothing applies to
				// the date, so the Count checks below can pick a source safely.
				var projectUserTimeIntervals = GetProjectUserWeekDayTimeIntervals(projectUserCalendar, activityDate);
				var userTimeIntervals = GetUserWorkingDayWorkingTimeIntervals(userCalendar, activityDate);
				var userNonWorkingTimeIntervals = GetUserWorkingDayNonWorkingTimeIntervals(userCalendar, activityDate);
				var projectTimeIntervals = GetProjectWeekDayTimeIntervals(projectCalendar, activityDate);
				var projectWorkingTimeIntervals = GetProjectWorkingDayWorkingTimeIntervals(projectCalendar, activityDate);
				var projectNonWorkingTimeIntervals = GetProjectWorkingDayNonWorkingTimeIntervals(projectCalendar, activityDate);

				// Reference intervals come from the first non-empty source in this order:
				// project-user weekday, user working exceptions, project weekday, project working
				// exceptions, project default hours, then 08:00 to 16:00 when there is no project
				// calendar at all.
				var allWorkingIntervals = new List<IntraDayTimeInterval>();
				if (projectUserTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(projectUserTimeIntervals);
				}
				else if (userTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(userTimeIntervals);
				}
				else if (projectTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(projectTimeIntervals);
				}
				else if (projectWorkingTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(projectWorkingTimeIntervals);
				}
				else
				{
					// Without a project calendar the default hours are used.
					allWorkingIntervals.Add(projectCalendar != null
						? new IntraDayTimeInterval(projectCalendar.DefaultWorkingDayStartTime.TimeOfDay, projectCalendar.DefaultWorkingDayEndTime.TimeOfDay)
						: new IntraDayTimeInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(16)));
				}

				// The merge runs with an empty non-working list, so only the working intervals
				// count toward the reference length.
				var mergedWorkingIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(allWorkingIntervals, new List<IntraDayTimeInterval>()).ToList();

				// Now we proceed on how to calculate working ratio (based on working/non-working time intervals) for both natural and generic resources
				var availableWorkingTimeIntervals = new List<IntraDayTimeInterval>();
				// Unlike the reference set, the available set can join two sources (for example
				// project weekday plus project working exceptions), which is why the ratio can
				// exceed 1 and is clamped below.
				var availableNonWorkingTimeIntervals = new List<IntraDayTimeInterval>();
				// The user and project-user intervals are combined here even when only one of the
				// two lists has entries.
				if (projectUserTimeIntervals.Count > 0 || userTimeIntervals.Count > 0)
				{
					availableWorkingTimeIntervals.AddRange(projectUserTimeIntervals);
					availableWorkingTimeIntervals.AddRange(userTimeIntervals);
				}
				else if (projectTimeIntervals.Count > 0)
				{
					availableWorkingTimeIntervals.AddRange(projectTimeIntervals);
					availableWorkingTimeIntervals.AddRange(projectWorkingTimeIntervals);
				}
				else
				{
					availableWorkingTimeIntervals.Add(projectCalendar != null
						? new IntraDayTimeInterval(projectCalendar.DefaultWorkingDayStartTime.TimeOfDay, projectCalendar.DefaultWorkingDayEndTime.TimeOfDay)
						: new IntraDayTimeInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(16)));
					availableWorkingTimeIntervals.AddRange(projectWorkingTimeIntervals);
				}

				// Non-working exceptions from both the user and the project are passed together as
				// the second list of the merge.
				availableNonWorkingTimeIntervals.AddRange(userNonWorkingTimeIntervals);
				availableNonWorkingTimeIntervals.AddRange(projectNonWorkingTimeIntervals);

				var availableTimeIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(availableWorkingTimeIntervals, availableNonWorkingTimeIntervals);

				// Durations are summed in ticks over the merged intervals; an interval of 08:00 to
				// 16:00 contributes eight hours of ticks.
				var totalPossibleWorkingTimeInTicks = mergedWorkingIntervals.Sum(intraDayTimeInterval => intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);
				var availableWorkingTimeInTicks = availableTimeIntervals.Sum(intraDayTimeInterval => intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);
				// Worked case: an 8-hour reference with 6 hours available gives a ratio of 0.75,
				// and a zero-length reference gives 0 rather than dividing by zero.
				var ratio = totalPossibleWorkingTimeInTicks == 0 ? 0 : availableWorkingTimeInTicks / (double)totalPossibleWorkingTimeInTicks;
				// The ratio is clamped so that extra working exceptions can never plan more than
				// the nominal day amount.
				if (ratio > 1.0)
				{
					ratio = 1.0;
				}

				// A per-offset working time overrides the flat planned time; when several entries
				// share an offset, the first one is used.
				var resourceWorkingOffset = resourceWorkingTimes.Items.FirstOrDefault(wt => wt.OffsetFromStart == activityResourceOffset);
				double plannedPartialWorkingTime;
				if (resourceWorkingOffset != null)
				{
					plannedPartialWorkingTime = resourceWorkingOffset.PlannedWorkingTime * ratio;
				}
				else
				{
					plannedPartialWorkingTime = plannedWorkingTime * ratio;
				}

				// The cast truncates toward zero, so 299.9 becomes 299.
				plannedWorkingTimesPerDay[index] = (long)plannedPartialWorkingTime;
				activityResourceOffset++;
			}

			// The first and last day take the caller's explicit values instead of the scaled ones,
			// unless that day is a non-working day. For a one-day activity both conditions hit the
			// same entry and the last-day value wins.
			if (plannedWorkingTimesPerDay[0] > -1)
			{
				plannedWorkingTimesPerDay[0] = plannedWorkingTimeOnFirstDay;
			}
			if (plannedWorkingTimesPerDay[plannedWorkingTimesPerDay.Length-1] > -1)
			{
				plannedWorkingTimesPerDay[plannedWorkingTimesPerDay.Length-1] = plannedWorkingTimeOnLastDay;
			}

			return plannedWorkingTimesPerDay;
		}

		/// <summary>
		/// Unlike the planned-time loop, non-working days get no entry at all. A day outside every
		/// project-user calendar's validity gets an entry with empty intervals and
		/// IsInvalidDateForProjectAvailability set, so the result can be shorter than the date
		/// range.
		/// </summary>
		public static IEnumerable<TimeIntervalWithRatioViewData> GetWorkingTimeIntervalsPerDay(
			DateTime fromDate, 
			DateTime toDate, 
			ProjectCalendarViewData projectCalendar, 
			UserCalendarViewData userCalendar,
			ProjectUserCalendarViewData projectUserCalendar)
		{
			var fromDateDate = fromDate.Date;
			var toDateDate = toDate.Date;

			var timeIntervalsWithRatioPerDay = new List<TimeIntervalWithRatioViewData>();

			var date = fromDateDate;
			while (date <= toDateDate)
			{
				// In this branch we check only if the given date is within the interval of valid dates
				// for the project user availabilities.
				if (projectUserCalendar != null)
				{
					// This validity check runs before the project working-day check, so an invalid
					// date is flagged even when it is a project holiday.
					var validProjectCalendarForDate = projectUserCalendar
						.Calendars
						.Items
						.FirstOrDefault(cal => IsValid(cal, date));

					if (validProjectCalendarForDate == null)
					{
						// The flagged entry leaves Ratio at its default value.
						timeIntervalsWithRatioPerDay.Add(new TimeIntervalWithRatioViewData
						{
							Date = date,
							Intervals = new List<IntraDayTimeInterval>(),
							IsInvalidDateForProjectAvailability = true
						});

						date = date.AddDays(1);
						continue;
					}
				}

				// A project non-working day is simply skipped, with no entry added.
				if (!CheckIsProjectWorkingDay(projectCalendar, date))
				{
					date = date.AddDays(1);
					continue;
				}

				// As in the planned-time loop, the user check needs both user calendars.
				if ( 
					projectUserCalendar != null && 
					userCalendar != null && 
					!CheckIsUserWorkingDay(userCalendar, projectUserCalendar, date))
				{
					date = date.AddDays(1);
					continue;
				}

				// From here on the steps match the planned-time loop; changes to the precedence or
				// ratio rules should be made in both places and in
				// CalculateRelativePlannedWorkingTime.
				var projectUserTimeIntervals = GetProjectUserWeekDayTimeIntervals(projectUserCalendar, date);
				var userTimeIntervals = GetUserWorkingDayWorkingTimeIntervals(userCalendar, date);
				var userNonWorkingTimeIntervals = GetUserWorkingDayNonWorkingTimeIntervals(userCalendar, date);
				var projectTimeIntervals = GetProjectWeekDayTimeIntervals(projectCalendar, date);
				var projectWorkingTimeIntervals = GetProjectWorkingDayWorkingTimeIntervals(projectCalendar, date);
				var projectNonWorkingTimeIntervals = GetProjectWorkingDayNonWorkingTimeIntervals(projectCalendar, date);

				var allWorkingIntervals = new List<IntraDayTimeInterval>();
				// Same source precedence as the planned-time loop, ending with 08:00 to 16:00 when
				// there is no project calendar.
				if (projectUserTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(projectUserTimeIntervals);
				}
				else if (userTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(userTimeIntervals);
				}
				else if (projectTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(projectTimeIntervals);
				}
				else if (projectWorkingTimeIntervals.Count > 0)
				{
					allWorkingIntervals.AddRange(projectWorkingTimeIntervals);
				}
				else
				{
					// default calendar
					allWorkingIntervals.Add(projectCalendar != null 
						? new IntraDayTimeInterval(projectCalendar.DefaultWorkingDayStartTime.TimeOfDay, projectCalendar.DefaultWorkingDayEndTime.TimeOfDay)
						: new IntraDayTimeInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(16)));
				}

				// Used only for the ratio's denominator; the intervals returned to the caller come
				// from the merge with non-working time below.
				var mergedWorkingIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(allWorkingIntervals, new List<IntraDayTimeInterval>()).ToList();

				// Now we proceed on how to determine availabilities/non-availabilities
				var availableWorkingTimeIntervals = new List<IntraDayTimeInterval>();
				var availableNonWorkingTimeIntervals = new List<IntraDayTimeInterval>();
				// The available set may join several sources, which is why the ratio is clamped
				// below.
				if (projectUserTimeIntervals.Count > 0 || userTimeIntervals.Count > 0)
				{
					availableWorkingTimeIntervals.AddRange(projectUserTimeIntervals);
					availableWorkingTimeIntervals.AddRange(userTimeIntervals);
				}
				else if (projectTimeIntervals.Count > 0)
				{
					availableWorkingTimeIntervals.AddRange(projectTimeIntervals);
					availableWorkingTimeIntervals.AddRange(projectWorkingTimeIntervals);
				}
				else
				{
					// default calendar
					if (projectCalendar != null)
					{
						availableWorkingTimeIntervals.Add(new IntraDayTimeInterval(projectCalendar.DefaultWorkingDayStartTime.TimeOfDay, projectCalendar.DefaultWorkingDayEndTime.TimeOfDay));
					}
					else
					{
						availableWorkingTimeIntervals.Add(new IntraDayTimeInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(16)));
					}
					availableWorkingTimeIntervals.AddRange(projectWorkingTimeIntervals);
				}

				// User and project non-working exceptions are both passed to the merge as its
				// second list.
				availableNonWorkingTimeIntervals.AddRange(userNonWorkingTimeIntervals);
				availableNonWorkingTimeIntervals.AddRange(projectNonWorkingTimeIntervals);

				var availableTimeIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(availableWorkingTimeIntervals, availableNonWorkingTimeIntervals);

				var totalPossibleWorkingTimeInTicks = mergedWorkingIntervals.Sum(intraDayTimeInterval => intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);
				var availableWorkingTimeInTicks = availableTimeIntervals.Sum(intraDayTimeInterval => intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);
				// A zero-length reference gives a ratio of 0, and a ratio above 1 is clamped.
				var ratio = totalPossibleWorkingTimeInTicks == 0 ? 0 : availableWorkingTimeInTicks / (double)totalPossibleWorkingTimeInTicks;
				if (ratio > 1.0)
				{
					ratio = 1.0;
				}

				// Intervals is materialized with ToList so the entry does not keep a deferred
				// query over the merge result.
				timeIntervalsWithRatioPerDay.Add(new TimeIntervalWithRatioViewData
				{
					Date = date,
					Intervals = availableTimeIntervals.ToList(),
					Ratio = ratio
				});

				date = date.AddDays(1);
			}

			return timeIntervalsWithRatioPerDay;
		}

		/// <summary>
		/// Returns true when the user calendar is null. Otherwise the weekday rule comes from the
		/// first project-user calendar valid on the date, and the dated exceptions come from the
		/// user calendar.
		/// </summary>
		public static bool CheckIsUserWorkingDay(UserCalendarViewData userCalendar, ProjectUserCalendarViewData projectUserCalendar, DateTime date)
		{
			// A null project-user calendar leaves this null, so weekdayData is null too and only
			// an explicit Working exception makes the day a working day.
			var validProjectUserCalendar = projectUserCalendar?.Calendars.Items.FirstOrDefault(cal => IsValid(cal, date));

			if (userCalendar == null)
			{
				return true;
			}

			var weekday = WeekDayHandler.GetWeekday(date);
			var weekdayData = validProjectUserCalendar?.WorkingWeekdays.Items.FirstOrDefault(wwd => wwd.Weekday == weekday);

			// All user exceptions whose date range includes the date, of any kind.
			var userWorkingDayPerDate = userCalendar
				.WorkingDays
				.Items
				.Where(cal => cal.StartDate.Date <= date.Date && cal.EndDate.Date >= date.Date)
				.ToList();

			// On a listed weekday with no exceptions the day is a working day. An exception with
			// intervals counts even when it is NonWorking, so a partly blocked day stays a working
			// day.
			if (weekdayData != null)
			{
				if (!userWorkingDayPerDate.Any())
				{
					return true;
				}

				return userWorkingDayPerDate.Any(wd => wd.WorkingDayTimeIntervals.Items.Count > 0 || wd.WorkingKind == WorkingKind.Working);
			}

			// On an unlisted weekday only a Working exception covering the date turns the day into
			// a working day.
			return userWorkingDayPerDate.Any(wd => wd.WorkingKind == WorkingKind.Working);
		}

		/// <summary>
		/// With no project calendar, or none valid on the date, Monday to Friday are working days.
		/// A valid calendar with no weekdays defined still treats Monday to Friday as working days,
		/// while weekends then need a Working exception.
		/// </summary>
		public static bool CheckIsProjectWorkingDay(ProjectCalendarViewData projectCalendar, DateTime date)
		{
			// The first calendar whose validity range includes the date wins when several overlap.
			var validCalendar = projectCalendar?.Calendars.Items.FirstOrDefault(cal => IsValid(cal, date));

			if (validCalendar == null)
			{
				// no project calendar, no user calendar -> default calendar 

				return  date.DayOfWeek == DayOfWeek.Monday
				        || date.DayOfWeek == DayOfWeek.Tuesday
				        || date.DayOfWeek == DayOfWeek.Wednesday
				        || date.DayOfWeek == DayOfWeek.Thursday
				        || date.DayOfWeek == DayOfWeek.Friday;
			}

			// Only Monday to Friday return early here; a Saturday or Sunday falls through, where
			// weekdayData is null because the list is empty.
			if (validCalendar.WorkingWeekdays.Items.Count == 0)
			{
				// no working weekdays
				// check if default case it's a working day 
				if (date.DayOfWeek == DayOfWeek.Monday
				    || date.DayOfWeek == DayOfWeek.Tuesday
				    || date.DayOfWeek == DayOfWeek.Wednesday
				    || date.DayOfWeek == DayOfWeek.Thursday
				    || date.DayOfWeek == DayOfWeek.Friday)
				{
					return true;
				}
			}

			// If the validCalendar check above passed, projectCalendar is non-null, so
			// dereferencing it below cannot fail.
			var weekday = WeekDayHandler.GetWeekday(date);
			var weekdayData = validCalendar.WorkingWeekdays.Items.FirstOrDefault(wwd => wwd.Weekday == weekday);

			// Every project exception whose inclusive date range covers the date, whatever its
			// kind.
			var projectWorkingDayPerDate = projectCalendar
				.WorkingDays
				.Items
				.Where(cal => cal.StartDate.Date <= date.Date && cal.EndDate.Date >= date.Date)
				.ToList();

			// Remarks:
			// 1. When a work calendar and/or user calendar exists but does not have defined the working weekdays collection, the uninitialized collection represents the standard law and therefore is interpreted as "all weekdays are working days"
			// 2. Service working week and weekend allow the following working specification:
			//	  *	Standard definition from law for the week	working days: Monday to Friday, weekend: Saturday and Sunday
			//	  *	Alternative working specification			weekdays are working days or weekend are working days	working days: All calendar days are considered as potential working days
			if (weekdayData != null)
			{
				if (!projectWorkingDayPerDate.Any())
				{
					return true;
				}

				// An exception with intervals marks a working day even when its kind is
				// NonWorking, so partial closures keep the day open.
				return projectWorkingDayPerDate.Any(wd => wd.WorkingDayTimeIntervals.Items.Count > 0 || wd.WorkingKind == WorkingKind.Working);
			}

			// Example: with only Monday to Friday listed, a Saturday is a working day only if a
			// Working exception covers it.
			return projectWorkingDayPerDate.Any(wd => wd.WorkingKind == WorkingKind.Working);
		}

		/// <summary>
		/// Both bounds compare dates only and are inclusive; a null bound leaves that side open, so
		/// a calendar with neither bound is valid on every date.
		/// </summary>
		private static bool IsValid(this CalendarDataViewData calendar, DateTime date)
		{
			if ((calendar.ValidFromDate == null || calendar.ValidFromDate.Value.Date <= date.Date)
				&& (calendar.ValidToDate == null || (calendar.ValidToDate != null && calendar.ValidToDate.Value.Date >= date.Date)))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the weekday intervals of the first project-user calendar valid on the date, or
		/// an empty list.
		/// </summary>
		private static List<IntraDayTimeInterval> GetProjectUserWeekDayTimeIntervals(ProjectUserCalendarViewData projectUserCalendar, DateTime date)
		{
			if (projectUserCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			var validCalendar = projectUserCalendar.Calendars.Items
				.FirstOrDefault(cal => IsValid(cal, date));

			return GetCalendarWeekDayTimeIntervals(validCalendar, date);
		}

		/// <summary>
		/// Returns an empty list when the calendar is null or its WorkingWeekdays has no entry for
		/// this weekday; otherwise it returns that weekday's intervals as times of day.
		/// </summary>
		private static List<IntraDayTimeInterval> GetCalendarWeekDayTimeIntervals(CalendarDataViewData calendar, DateTime date)
		{
			if (calendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			var weekday = WeekDayHandler.GetWeekday(date);
			var weekdayData = calendar.WorkingWeekdays.Items.FirstOrDefault(wwd => wwd.Weekday == weekday);

			if (weekdayData == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			// Only TimeOfDay is kept, so the dates stored on the interval endpoints are ignored.
			return weekdayData.WorkingDayTimeIntervals.Items.Select(ti => new IntraDayTimeInterval(ti.StartTime.TimeOfDay, ti.EndTime.TimeOfDay)).ToList();
		}

		/// <summary>
		/// Used only by GetUserAvailableWorkingTimeInTicks; the per-day loops read user weekday
		/// rules through the project-user calendar instead.
		/// </summary>
		private static List<IntraDayTimeInterval> GetUserWeekDayTimeIntervals(UserCalendarViewData userCalendar, DateTime date)
		{
			if (userCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			var validCalendar = userCalendar.Calendars.Items
				.FirstOrDefault(cal => IsValid(cal, date));

			return GetCalendarWeekDayTimeIntervals(validCalendar, date);
		}

		/// <summary>
		/// Collects the intervals of every Working exception covering the date, flattened into one
		/// list. A Working exception without intervals contributes nothing here, although the
		/// working-day checks still count it.
		/// </summary>
		private static List<IntraDayTimeInterval> GetUserWorkingDayWorkingTimeIntervals(UserCalendarViewData userCalendar, DateTime date)
		{
			if (userCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			return userCalendar.WorkingDays.Items
				.Where(wd => wd.StartDate.Date <= date.Date && wd.EndDate.Date >= date.Date && wd.WorkingKind == WorkingKind.Working)
				.ToList()
				.SelectMany(wd => wd.WorkingDayTimeIntervals.Items).Select(ti => new IntraDayTimeInterval(ti.StartTime.TimeOfDay, ti.EndTime.TimeOfDay)).ToList();
		}

		/// <summary>
		/// Same filter as the working variant but for NonWorking exceptions; these feed the second
		/// list of each merge.
		/// </summary>
		private static List<IntraDayTimeInterval> GetUserWorkingDayNonWorkingTimeIntervals(UserCalendarViewData userCalendar, DateTime date)
		{
			if (userCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			return userCalendar.WorkingDays.Items
				.Where(wd => wd.StartDate.Date <= date.Date && wd.EndDate.Date >= date.Date && wd.WorkingKind == WorkingKind.NonWorking)
				.ToList()
				.SelectMany(wd => wd.WorkingDayTimeIntervals.Items)
				.Select(ti => new IntraDayTimeInterval(ti.StartTime.TimeOfDay, ti.EndTime.TimeOfDay))
				.ToList();
		}

		/// <summary>
		/// Returns the weekday intervals of the first valid project calendar, or empty when there
		/// is no calendar, no valid calendar or no entry for this weekday.
		/// </summary>
		internal static List<IntraDayTimeInterval> GetProjectWeekDayTimeIntervals(ProjectCalendarViewData projectCalendar, DateTime date)
		{
			if (projectCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			var validCalendar = projectCalendar.Calendars.Items.FirstOrDefault(cal => IsValid(cal, date));
			if (validCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			var weekday = WeekDayHandler.GetWeekday(date);
			var weekdayData = validCalendar.WorkingWeekdays.Items.FirstOrDefault(wwd => wwd.Weekday == weekday);

			if (weekdayData == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			return weekdayData.WorkingDayTimeIntervals.Items.Select(ti => new IntraDayTimeInterval(ti.StartTime.TimeOfDay, ti.EndTime.TimeOfDay)).ToList();
		}

		/// <summary>
		/// Collects intervals from project Working exceptions covering the date, one flat list
		/// across all matching exceptions.
		/// </summary>
		internal static List<IntraDayTimeInterval> GetProjectWorkingDayWorkingTimeIntervals(ProjectCalendarViewData projectCalendar, DateTime date)
		{
			if (projectCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			return projectCalendar.WorkingDays.Items
				.Where(wd => wd.StartDate.Date <= date.Date && wd.EndDate.Date >= date.Date && wd.WorkingKind == WorkingKind.Working)
				.ToList()
				.SelectMany(wd => wd.WorkingDayTimeIntervals.Items).Select(ti => new IntraDayTimeInterval(ti.StartTime.TimeOfDay, ti.EndTime.TimeOfDay)).ToList();
		}

		/// <summary>
		/// Collects intervals from project NonWorking exceptions covering the date; these reduce
		/// availability in the merges.
		/// </summary>
		internal static List<IntraDayTimeInterval> GetProjectWorkingDayNonWorkingTimeIntervals(ProjectCalendarViewData projectCalendar, DateTime date)
		{
			if (projectCalendar == null)
			{
				return new List<IntraDayTimeInterval>();
			}

			return projectCalendar.WorkingDays.Items
				.Where(wd => wd.StartDate.Date <= date.Date && wd.EndDate.Date >= date.Date && wd.WorkingKind == WorkingKind.NonWorking)
				.ToList()
				.SelectMany(wd => wd.WorkingDayTimeIntervals.Items)
				.Select(ti => new IntraDayTimeInterval(ti.StartTime.TimeOfDay, ti.EndTime.TimeOfDay))
				.ToList();
		}

		/// <summary>
		/// Unlike the public overload, the weekday rule here comes from the user calendar's own
		/// Calendars, not from a project-user calendar. userCalendar must not be null.
		/// </summary>
		private static bool CheckIsUserWorkingDay(UserCalendarViewData userCalendar, DateTime date)
		{
			// With no user calendar valid on the date the day counts as a working day, although
			// the caller then returns 0 if there are no intervals.
			var validCalendar = userCalendar.Calendars.Items.FirstOrDefault(cal => IsValid(cal, date));
			if (validCalendar == null)
			{
				return true;
			}

			var weekday = WeekDayHandler.GetWeekday(date);
			var weekdayData = validCalendar.WorkingWeekdays.Items.FirstOrDefault(wwd => wwd.Weekday == weekday);

			// The exception rules below match the public overload: on a listed weekday, no
			// exceptions or any exception with intervals or of kind Working means a working day.
			var userWorkingDayPerDate = userCalendar.WorkingDays.Items
				.Where(cal => cal.StartDate.Date <= date.Date && cal.EndDate.Date >= date.Date)
				.ToList();

			if (weekdayData != null)
			{
				if (!userWorkingDayPerDate.Any())
				{
					return true;
				}

				return userWorkingDayPerDate.Any(wd => wd.WorkingDayTimeIntervals.Items.Count > 0 || wd.WorkingKind == WorkingKind.Working);
			}

			return userWorkingDayPerDate.Any(wd => wd.WorkingKind == WorkingKind.Working);
		}

		/// <summary>
		/// Returns the user's own available ticks for a date without any project context; a
		/// non-working day yields 0.
		/// </summary>
		public static long GetUserAvailableWorkingTimeInTicks(UserCalendarViewData userCalendar, DateTime date)
		{
			if (!CheckIsUserWorkingDay(userCalendar, date))
			{
				return 0;
			}

			var userWeekDayIntervals = GetUserWeekDayTimeIntervals(userCalendar, date);
			var userWorkingTimeIntervals = GetUserWorkingDayWorkingTimeIntervals(userCalendar, date);
			var userNonWorkingTimeIntervals = GetUserWorkingDayNonWorkingTimeIntervals(userCalendar, date);

			// When neither weekday nor Working-exception intervals exist, the stored
			// AvailableWorkingTime of the valid calendar is returned as is, and NonWorking
			// exceptions are not applied.
			if (userWeekDayIntervals.Count == 0 && userWorkingTimeIntervals.Count == 0)
			{
				var validCalendarForDate = userCalendar.Calendars.Items
					.FirstOrDefault(cal => IsValid(cal, date));

				if (validCalendarForDate == null)
				{
					return 0;
				}

				// Returns 0 when no user calendar is valid on the date.
				return validCalendarForDate.AvailableWorkingTime;
			}

			var workingIntervals = new List<IntraDayTimeInterval>();
			var nonWorkingIntervals = new List<IntraDayTimeInterval>();

			workingIntervals.AddRange(userWeekDayIntervals);
			workingIntervals.AddRange(userWorkingTimeIntervals);
			nonWorkingIntervals.AddRange(userNonWorkingTimeIntervals);

			// Working intervals from the weekday rule and the Working exceptions are merged with
			// the NonWorking exceptions, and the summed durations are the result.
			var availableAndNotAvailablePeriodsForUser = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(workingIntervals, nonWorkingIntervals);

			var availableTimeSpan = availableAndNotAvailablePeriodsForUser.Sum(intraDayTimeInterval => 
				intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);

			return availableTimeSpan;
		}

		/// <summary>
		/// Returns 0 unless a project-user calendar is valid on the date. The base amount is that
		/// calendar's weekday interval length, or its AvailableWorkingTime when no weekday
		/// intervals exist, and it is then scaled by the day's availability ratio.
		/// </summary>
		public static double GetProjectUserAvailableWorkingTimeInTicks(
			UserCalendarViewData userCalendar, 
			ProjectCalendarViewData projectCalendar, 
			ProjectUserCalendarViewData projectUserCalendar, 
			DateTime date, 
			bool ignoreProjectBordersForAvailabilities = false)
		{
			// The first project-user calendar whose validity range includes the date is used.
			var validCalendarForDate = projectUserCalendar?.Calendars.Items.FirstOrDefault(cal => IsValid(cal, date));

			if (validCalendarForDate == null)
			{
				return 0;
			}

			// An open-ended validity bound is replaced by the project's start or end date unless
			// the caller opts out; this path reads projectCalendar, so it must not be null then.
			if (!ignoreProjectBordersForAvailabilities)
			{
				if (!validCalendarForDate.ValidFromDate.HasValue)
				{
					if (date.Date < projectCalendar.ProjectStartDate.Date)
					{
						return 0;
					}
				}

				if (!validCalendarForDate.ValidToDate.HasValue)
				{
					if (date.Date > projectCalendar.ProjectEndDate.Date)
					{
						return 0;
					}
				}
			}

			long availableTimeSpan;
			// Example: weekday intervals of 08:00 to 12:00 and 13:00 to 17:00 give a base of eight
			// hours in ticks.
			var userWeekdayTimeIntervals = GetProjectUserWeekDayTimeIntervals(projectUserCalendar, date);
			if (!userWeekdayTimeIntervals.Any())
			{
				availableTimeSpan = validCalendarForDate.AvailableWorkingTime;
			}
			else
			{
				availableTimeSpan = userWeekdayTimeIntervals.Sum(intraDayTimeInterval => intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);
			}

			// The base is only scaled, never replaced; with a ratio of 0.5, eight hours becomes
			// four.
			return CalculateRelativePlannedWorkingTime(date, availableTimeSpan, userCalendar, projectCalendar, projectUserCalendar);
		}

		/// <summary>
		/// Repeats the per-day ratio logic of the loops for a single date and multiplies
		/// defaultPlannedWorkingTime by it. Here the default-hours fallback has no 08:00 to 16:00
		/// branch, so projectCalendar must be non-null whenever neither calendar supplies
		/// intervals.
		/// </summary>
		private static double CalculateRelativePlannedWorkingTime(DateTime date, long defaultPlannedWorkingTime, UserCalendarViewData userCalendar, ProjectCalendarViewData projectCalendar, ProjectUserCalendarViewData projectUserCalendar)
		{
			// The user check runs even with a null user calendar, in which case it returns true,
			// unlike the loops, which skip it unless both user calendars are present.
			if (!CheckIsProjectWorkingDay(projectCalendar, date) || !CheckIsUserWorkingDay(userCalendar, projectUserCalendar, date))
			{
				return 0;
			}

			var projectUserTimeIntervals = GetProjectUserWeekDayTimeIntervals(projectUserCalendar, date);
			var userTimeIntervals = GetUserWorkingDayWorkingTimeIntervals(userCalendar, date);
			var userNonWorkingTimeIntervals = GetUserWorkingDayNonWorkingTimeIntervals(userCalendar, date);
			var projectTimeIntervals = GetProjectWeekDayTimeIntervals(projectCalendar, date);
			var projectWorkingTimeIntervals = GetProjectWorkingDayWorkingTimeIntervals(projectCalendar, date);
			var projectNonWorkingTimeIntervals = GetProjectWorkingDayNonWorkingTimeIntervals(projectCalendar, date);

			// first determine all working intervals
			var allWorkingIntervals = new List<IntraDayTimeInterval>();
			// Same reference precedence as the loops: project-user weekday, user working
			// exceptions, project weekday, project working exceptions, then the project default
			// hours.
			if (projectUserTimeIntervals.Count > 0)
			{
				allWorkingIntervals.AddRange(projectUserTimeIntervals);
			}
			else if (userTimeIntervals.Count > 0)
			{
				allWorkingIntervals.AddRange(userTimeIntervals);
			}
			else if (projectTimeIntervals.Count > 0)
			{
				allWorkingIntervals.AddRange(projectTimeIntervals);
			}
			else if (projectWorkingTimeIntervals.Count > 0)
			{
				allWorkingIntervals.AddRange(projectWorkingTimeIntervals);
			}
			else
			{
				// default calendar
				allWorkingIntervals.Add(new IntraDayTimeInterval(projectCalendar.DefaultWorkingDayStartTime.TimeOfDay, projectCalendar.DefaultWorkingDayEndTime.TimeOfDay));
			}

			// remove overlaps
			var mergedWorkingIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(allWorkingIntervals, new List<IntraDayTimeInterval>()).ToList();

			// Now we proceed on how to determine availabilities/non-availabilities

			var availableWorkingTimeIntervals = new List<IntraDayTimeInterval>();
			// The available set can combine two sources, so the ratio below is clamped at 1.
			var availableNonWorkingTimeIntervals = new List<IntraDayTimeInterval>();

			if (projectUserTimeIntervals.Count > 0 || userTimeIntervals.Count > 0)
			{
				// add user/project-user availabilities for the current day
				availableWorkingTimeIntervals.AddRange(projectUserTimeIntervals);
				availableWorkingTimeIntervals.AddRange(userTimeIntervals);
			}
			else if (projectTimeIntervals.Count > 0)
			{
				// add project availabilities for the current day
				availableWorkingTimeIntervals.AddRange(projectTimeIntervals);
				availableWorkingTimeIntervals.AddRange(projectWorkingTimeIntervals);
			}
			else
			{
				// default project calendar
				availableWorkingTimeIntervals.Add(new IntraDayTimeInterval(projectCalendar.DefaultWorkingDayStartTime.TimeOfDay, projectCalendar.DefaultWorkingDayEndTime.TimeOfDay));
				availableWorkingTimeIntervals.AddRange(projectWorkingTimeIntervals);
			}

			// add user non-availabilities and project unavailabilities for the current day
			availableNonWorkingTimeIntervals.AddRange(userNonWorkingTimeIntervals);
			availableNonWorkingTimeIntervals.AddRange(projectNonWorkingTimeIntervals);

			// available and non-available for user and project combined
			var availableTimeIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(availableWorkingTimeIntervals, availableNonWorkingTimeIntervals);

			// How we determine the ratio for partial working time

			// Total possible working time being the project calendar working time structure
			var totalPossibleWorkingTimeInTicks = mergedWorkingIntervals.Sum(intraDayTimeInterval => intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);

			// Available working time constraints taken from user availability
			var availableWorkingTimeInTicks = availableTimeIntervals.Sum(intraDayTimeInterval => intraDayTimeInterval.EndTimeOfDay.Subtract(intraDayTimeInterval.StartTimeOfDay).Ticks);

			// relative planned working time calculated as a ratio based on above discussed computations
			var ratio = totalPossibleWorkingTimeInTicks == 0 ? 0 : availableWorkingTimeInTicks / (double)totalPossibleWorkingTimeInTicks;
			// Without the clamp, project working exceptions added on top of weekday intervals
			// could return more than the base amount.
			if (ratio > 1.0)
			{
				ratio = 1.0;
			}

			// The result stays fractional here; callers that need whole ticks must round or
			// truncate it themselves.
			return defaultPlannedWorkingTime * ratio;
		}
	}
}
