using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
	/// <summary>
	/// Holds one project's calendar data and answers working-day questions from it, moving dates by
	/// working durations measured in ticks where one working day equals the project's
	/// DefaultWorkingTimePerDay.
	/// </summary>
	public abstract class BaseWorkingDayCalculator
	{
		protected Project CalculationBaseProject { get; set; }
		protected IDictionary<Calendar, IDictionary<Weekday, WorkingWeekday>> WorkingWeekdays { get; set; }
		private IDictionary<long, List<WorkingDay>> WorkingDays { get; set; }
		private readonly Dictionary<long, IEnumerable<WorkingDayTimeInterval>> _cachedWorkingWeekDayTimeIntervals = new Dictionary<long, IEnumerable<WorkingDayTimeInterval>>();

		protected BaseWorkingDayCalculator(Project project)
		{
			CalculationBaseProject = project;
		}

		internal IEnumerable<WorkingDay> GetWorkingDays(DateTime date)
		{
			// Dates without exceptions yield an empty list, never null.
			WorkingDays.TryGetValue(date.Date.Ticks, out List<WorkingDay> workingDays);
			return workingDays ?? new List<WorkingDay>();
		}

		protected void AddWorkingWeekdays(IList<WorkingWeekday> workingWeekdays)
		{
			// Each call replaces the lookup, and a second entry for the same weekday in one
			// calendar throws from Dictionary.Add.
			WorkingWeekdays = new Dictionary<Calendar, IDictionary<Weekday, WorkingWeekday>>();

			foreach (var workingWeekday in workingWeekdays)
			{
				if (!WorkingWeekdays.TryGetValue(workingWeekday.Calendar, out var calendarWorkingWeekdays))
				{
					calendarWorkingWeekdays = new Dictionary<Weekday, WorkingWeekday>();
					WorkingWeekdays.Add(workingWeekday.Calendar, calendarWorkingWeekdays);
				}

				calendarWorkingWeekdays.Add(workingWeekday.Weekday, workingWeekday);
			}
		}

		protected void AddWorkingDays(IList<WorkingDay> workingDays)
		{
			// Each exception is entered under every day from its start date to its end date
			// inclusive, keyed by midnight ticks, so one day can carry several exceptions.
			WorkingDays = new Dictionary<long, List<WorkingDay>>();

			foreach (var workingDay in workingDays)
			{
				for (var currentDate = workingDay.StartDate.Date;
					currentDate <= workingDay.EndDate.Date;
					currentDate = currentDate.Date.AddDays(1))
				{
					if (!WorkingDays.TryGetValue(currentDate.Date.Ticks, out var workingDaysOnDate))
					{
						workingDaysOnDate = new List<WorkingDay>();
						WorkingDays.Add(currentDate.Date.Ticks, workingDaysOnDate);
					}

					workingDaysOnDate.Add(workingDay);
				}
			}
		}

		public DateTime AddDurationInTicks(DateTime dateTime, long durationInTicks)
		{
			// Whole days are moved first and the remainder second, so the remainder starts from
			// the date reached after skipping non-working days.
			var endDateTime = ProcessWorkDays(dateTime, durationInTicks);
			endDateTime = ProcessRestTicks(endDateTime, durationInTicks);

			return endDateTime;
		}

		private DateTime ProcessRestTicks(DateTime endDateTime, long durationInTicks)
		{
			// The remainder keeps the sign of the duration, so a negative duration gives a
			// negative remainder that is subtracted. A DefaultWorkingTimePerDay of zero throws
			// DivideByZeroException.
			var restTicks = durationInTicks % CalculationBaseProject.DefaultWorkingTimePerDay;

			if (restTicks > 0)
			{
				endDateTime = AddRestTicks(endDateTime, restTicks);
			}

			if (restTicks < 0)
			{
				endDateTime = SubtractRestTicks(endDateTime, -restTicks);
			}

			return endDateTime;
		}

		private DateTime ProcessWorkDays(DateTime startDateTime, long durationInTicks)
		{
			var resultDateTime = startDateTime;

			if (durationInTicks > 0)
			{
				resultDateTime = AddWorkDays(startDateTime, durationInTicks);
			}

			if (durationInTicks < 0)
			{
				resultDateTime = SubtractWorkDays(startDateTime, -durationInTicks);
			}

			return resultDateTime;
		}

		private DateTime SubtractRestTicks(DateTime endDateTime, long restTicks)
		{
			var timeFromWorkingDayStart = endDateTime.TimeOfDay - CalculationBaseProject.DefaultWorkingDayStartTime.TimeOfDay;
			var restTimeSpan = new TimeSpan(restTicks);

			var result = endDateTime;

			// The remainder fits only when the time lies after the day start by at least the
			// remainder. Otherwise the time already used that day is taken off, the date steps
			// back one working day, and the rest is counted back from that day's end time.
			if (timeFromWorkingDayStart.Ticks > 0 && timeFromWorkingDayStart >= restTimeSpan)
			{
				result -= restTimeSpan;
			}
			else
			{
				restTimeSpan -= timeFromWorkingDayStart;
				result = SubtractWorkDays(result, CalculationBaseProject.DefaultWorkingTimePerDay);
				result = GetDateWithWorkingDayEndTime(result);
				result -= restTimeSpan;
			}

			return result;
		}

		private DateTime GetDateWithWorkingDayEndTime(DateTime dateTime)
		{
			return dateTime.Date.Add(CalculationBaseProject.DefaultWorkingDayEndTime.TimeOfDay);
		}

		private DateTime AddRestTicks(DateTime startDateTime, long restTicks)
		{
			var timeFromWorkingDayEnd = CalculationBaseProject.DefaultWorkingDayEndTime.TimeOfDay - startDateTime.TimeOfDay;
			var restTimeSpan = new TimeSpan(restTicks);

			var result = startDateTime;

			// The remainder fits only when the time lies before the day end by at least the
			// remainder. Otherwise the time left that day is used up, the date steps forward one
			// working day, and the rest is counted from that day's start time.
			if (timeFromWorkingDayEnd.Ticks > 0 && timeFromWorkingDayEnd >= restTimeSpan)
			{
				result += restTimeSpan;
			}
			else
            {
				restTimeSpan -= timeFromWorkingDayEnd;
				result = AddWorkDays(result, CalculationBaseProject.DefaultWorkingTimePerDay);
				result = GetDateWithWorkingDayStartTime(result);
				result += restTimeSpan;
			}

			return result;
		}

		private DateTime GetDateWithWorkingDayStartTime(DateTime dateTime)
		{
			return dateTime.Date.Add(CalculationBaseProject.DefaultWorkingDayStartTime.TimeOfDay);
		}

		private DateTime AddWorkDays(DateTime startDateTime, long durationInTicks)
		{
			// Only whole days count here, and the remainder is handled separately. For example, 20
			// hours with an 8-hour day gives 2 days and leaves 4 hours.
			var workDayCount = (int) (durationInTicks / CalculationBaseProject.DefaultWorkingTimePerDay);

			var result = startDateTime;
			for (var i = 1; i <= workDayCount; i++)
			{
				// When the start is exactly one working day before the day end, the first day is
				// used up on the same date, so the date does not move forward a day.
				if (i == 1 && result.AddTicks(CalculationBaseProject.DefaultWorkingTimePerDay).TimeOfDay == CalculationBaseProject.DefaultWorkingDayEndTime.TimeOfDay)
				{
					result = result.AddTicks(CalculationBaseProject.DefaultWorkingTimePerDay);
					continue;
				}

				// Each later day moves to the next date that is a working day. The time of day is
				// kept.
				result = result.AddDays(1);
				while (CheckIsNonWorkingDay(result))
					result = result.AddDays(1);
			}

			return result;
		}

		private DateTime SubtractWorkDays(DateTime startDateTime, long durationInTicks)
		{
			var workDayCount = (int) (durationInTicks / CalculationBaseProject.DefaultWorkingTimePerDay);

			var result = startDateTime;
			for (var i = 1; i <= workDayCount; i++)
			{
				// This mirrors AddWorkDays: when one working day back lands exactly on the day
				// start, the first day stays on the same date.
				if (i == 1 &&
				    result.AddTicks(-CalculationBaseProject.DefaultWorkingTimePerDay).TimeOfDay == CalculationBaseProject.DefaultWorkingDayStartTime.TimeOfDay)
				{
					result = result.AddTicks(-CalculationBaseProject.DefaultWorkingTimePerDay);
					continue;
				}

				result = result.AddDays(-1);
				while (CheckIsNonWorkingDay(result))
					result = result.AddDays(-1);
			}

			return result;
		}

		public bool CheckIsNonWorkingDay(DateTime date)
		{
			return !CheckIsWorkingDay(date);
		}

		public bool CheckIsWorkingDay(DateTime date)
		{
			// Exceptions override the weekday calendar. On a weekday that is normally worked, the
			// day stays a working day only if an exception has time intervals or is of the Working
			// kind. On any other day it becomes a working day only if an exception is of the
			// Working kind.
			WorkingDays.TryGetValue(date.Date.Ticks, out List<WorkingDay> workingDays);
			if (IsWorkingWeekday(date))
			{
				if (workingDays == null || workingDays.Count == 0)
				{
					return true;
				}

				return workingDays.Any(wd => wd.WorkingDayTimeIntervals.Count > 0 || wd.WorkingKind == WorkingKind.Working);
			}
			return workingDays != null && workingDays.Any(wd => wd.WorkingKind == WorkingKind.Working);
		}

		public virtual bool IsWorkingWeekday(DateTime date)
		{
			var calendar = GetCurrentWorkingWeekdaysCalendar(date);
			if (calendar == null)
			{
				return false;
			}
			// A day outside every calendar's validity range counts as non-working here.
			return WorkingWeekdays[calendar].ContainsKey(WeekDayHandler.GetWeekday(date));
		}

		protected Calendar GetCurrentWorkingWeekdaysCalendar(DateTime date)
		{
			// When calendar ranges overlap, the first key in dictionary order is used.
			return WorkingWeekdays.Keys.FirstOrDefault(calendar => IsCalendarValidFromDate(calendar, date) && IsCalendarValidToDate(calendar, date));
		}

		private bool IsCalendarValidToDate(Calendar calendar, DateTime date)
		{
			if (calendar.ValidToDate.HasValue)
			{
				return calendar.ValidToDate.Value.Date >= date.Date;
			}
			return true;
		}

		private bool IsCalendarValidFromDate(Calendar calendar, DateTime date)
		{
			if (calendar.ValidFromDate.HasValue)
			{
				return calendar.ValidFromDate.Value.Date <= date.Date;
			}
			return true;
		}

		public bool IsWorkingDayEndTime(DateTime dateTime)
		{
			return dateTime.TimeOfDay == CalculationBaseProject.DefaultWorkingDayEndTime.TimeOfDay;
		}

		public DateTime GetNextWorkingDayWithDefaultProjectStartTime(DateTime dateTime)
		{
			var nextWorkingDay = GetDateWithWorkingDayStartTime(dateTime);
			nextWorkingDay = nextWorkingDay.AddDays(1);
			// The search starts on the day after the given date, so the given date is never
			// returned, even when it is a working day.
			while (CheckIsNonWorkingDay(nextWorkingDay))
				nextWorkingDay = nextWorkingDay.AddDays(1);

			return nextWorkingDay;
		}

		internal IEnumerable<WorkingDayTimeInterval> GetWorkingWeekDayTimeIntervals(DateTime date)
		{
			// Results are cached per calendar date for the lifetime of this instance, and are not
			// refreshed if WorkingWeekdays changes later.
			if (_cachedWorkingWeekDayTimeIntervals.TryGetValue(date.Date.Ticks, out var wwdti))
			{
				return wwdti;
			}

			IEnumerable<WorkingDayTimeInterval> workingWeekDayTimes = new List<WorkingDayTimeInterval>();
			var calendar = GetCurrentWorkingWeekdaysCalendar(date);
			if (calendar != null)
			{
				var workingWeekdays = WorkingWeekdays[calendar];
				var weekday = WeekDayHandler.GetWeekday(date);
				if (workingWeekdays.ContainsKey(weekday))
				{
					workingWeekDayTimes = workingWeekdays[weekday].WorkingDayTimeIntervals;
				}
			}

			_cachedWorkingWeekDayTimeIntervals.Add(date.Date.Ticks, workingWeekDayTimes);
			return workingWeekDayTimes;
		}

		internal IEnumerable<WorkingDayTimeInterval> GetWorkingDayWorkingTimeIntervals(DateTime date)
		{
			return GetWorkingDayTimeIntervals(date, workingDay => workingDay.WorkingKind == WorkingKind.Working);
		}

		internal IEnumerable<WorkingDayTimeInterval> GetWorkingDayNonWorkingTimeIntervals(DateTime date)
		{
			return GetWorkingDayTimeIntervals(date, workingDay => workingDay.WorkingKind == WorkingKind.NonWorking);
		}

		internal IEnumerable<WorkingDayTimeInterval> GetWorkingDayTimeIntervals(DateTime date, Func<WorkingDay, bool> predicate)
		{
			if (!WorkingDays.TryGetValue(date.Date.Ticks, out var workingDaysOnSpecificDate))
			{
				return new List<WorkingDayTimeInterval>();
			}

			// The Where and SelectMany are evaluated lazily each time the result is enumerated.
			return workingDaysOnSpecificDate.Where(predicate)
				.SelectMany(workingDay => workingDay.WorkingDayTimeIntervals);
		}

	}
}
