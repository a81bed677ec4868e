using System;
using System.Globalization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

//AC|CS2016|NonStaticUsesOfThisDeclinedAC
#pragma warning disable CA1822 // Member kann statisch sein

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common
{
    /// <summary>
    /// Class to calculate time intervals for time scale units
    /// </summary>
    public class TimeScaleCalculator
    {
        /// <summary>
        /// Returns the first and last day of given date by given time scale type. For example 2024-2-21 (a Wednesday in February 2024)
        /// 1. Day : 2024-2-21 - 2024-2-21 (itself)
        /// 2. Week : 2024-2-19 - 2024-2-25 (Monday - Sunday)
        /// 3. Month : 2024-2-1 - 2024-2-29 (first day of given month - last day of given month)
        /// 4. Quarter...
        /// 5. Year : 2024-1-1 - 2024-12-31 (first day of given year - last day of given year)
        /// 6. Full Project...
        /// </summary>
        /// <param name="date">
        /// Given date-time, this function calculates first and last day for this given date-time
        /// </param>
        /// <param name="timeScaleUnit">
        /// Time scale unit (Day/Week/Month/Quarter/Year/Full Project)
        /// </param>
        /// <param name="firstDay">
        /// The first day of calculated time interval based on timeScaleUnit
        /// </param>
        /// <param name="lastDay">
        /// The last day of calculated time interval based on timeScaleUnit
        /// </param>
        /// <param name="cultureInfo">
        /// UI-Culture
        /// </param>
        public static void GetFirstAndLastDayOfTimeIntervalOfDate(DateTime date, TimeScaleUnit timeScaleUnit, out DateTime firstDay, out DateTime lastDay, CultureInfo cultureInfo)
		{
			// Every branch assigns both out parameters; an unknown unit throws instead, so callers
			// never get a half-filled interval.
			switch (timeScaleUnit)
			{
				case TimeScaleUnit.Day:
					{
						// The date is returned as given, including any time of day; only
						// ShiftInterval truncates with .Date.
						firstDay = date;
						lastDay = date;
						break;
					}
				case TimeScaleUnit.Week:
					{
						firstDay = GetFirstDayOfWeek(date, cultureInfo);
						// The week always spans seven days starting on the culture's first day,
						// e.g. 2024-2-21 with a Monday start gives 2024-2-19 to 2024-2-25.
						lastDay = firstDay.AddDays(6);
						break;
					}
				case TimeScaleUnit.Month:
					{
						firstDay = GetFirstDayOfMonth(date.Month, date.Year, cultureInfo);
						// Adding one month and stepping back a day gives the month's last day
						// regardless of its length, e.g. 2024-2-1 gives 2024-2-29.
						lastDay = firstDay.AddMonths(1).AddDays(-1);
						break;
					}
				case TimeScaleUnit.Quarter:
					{
						// The quarter is taken from the Gregorian month of the date, while the
						// first day is built through the culture's calendar.
						int quarterNumber = GetQuarterOfDate(date);
						firstDay = GetFirstDayOfQuarter(quarterNumber, date.Year, cultureInfo);
						// Three months from the quarter start minus one day, e.g. Q3 2024 runs
						// 2024-7-1 to 2024-9-30.
						lastDay = firstDay.AddMonths(3).AddDays(-1);
						break;
					}
				case TimeScaleUnit.Year:
					{
						firstDay = GetFirstDayOfYear(date.Year, cultureInfo);
						lastDay = firstDay.AddMonths(12).AddDays(-1);
						break;
					}
				case TimeScaleUnit.Complete:
					{
						// Full project has no bounds, so the widest representable range is
						// returned; adding days to these values would overflow.
						firstDay = DateTime.MinValue;
						lastDay = DateTime.MaxValue;
						break;
					}
				default:
					{
						// Any unit without a case ends here, including values added to the enum
						// later.
						throw new NotSupportedException(nameof(TimeScaleUnit));
					}
			}
		}

        /// <summary>
        /// Shifts given time-interval (<paramref name="currentStartDate"/> and <paramref name="currentEndDate"/>) for the corresponding <paramref name="timeScaleUnit"/> to the past or future.
        /// </summary>
        /// <param name="currentStartDate">
        /// The start date of current time-interval
        /// </param>
        /// <param name="currentEndDate">
        /// The end date of current time-interval
        /// </param>
        /// <param name="timeScaleUnit">
        /// The time scale unit of current time-interval
        /// </param>
        /// <param name="shiftForward">
        /// true if the time-interval should be shifted to the future
        /// false if the time-interval should be shifted to the past
        /// </param>
        /// <param name="newStartDate">
        /// The start date of new time-interval
        /// </param>
        /// <param name="newEndDate">
        /// The end date of new time-interval
        /// </param>
        /// <param name="cultureInfo">UI-Culture</param>
        public static void ShiftInterval(DateTime currentStartDate, DateTime currentEndDate, TimeScaleUnit timeScaleUnit, bool shiftForward, out DateTime newStartDate, out DateTime newEndDate, CultureInfo cultureInfo)
		{
			// Every case moves by exactly one unit; the sign selects the direction.
			int sign = shiftForward ? +1 : -1;

			switch (timeScaleUnit)
			{
				case TimeScaleUnit.Day:
					{
						// Day and week shifts add whole days and then drop the time of day, so the
						// result is always at midnight.
						newStartDate = currentStartDate.AddDays(sign).Date;
						newEndDate = currentEndDate.AddDays(sign).Date;
						break;
					}
				case TimeScaleUnit.Week:
					{
						int increaseDaysForOneWeek = sign * 7;
						newStartDate = currentStartDate.AddDays(increaseDaysForOneWeek).Date;
						newEndDate = currentEndDate.AddDays(increaseDaysForOneWeek).Date;
						break;
					}
				case TimeScaleUnit.Month:
					{
						// AddMonths clamps to the target month's length, e.g. 2024-1-31 plus one
						// month gives 2024-2-29, so whole-month intervals need the correction
						// below.
						newStartDate = currentStartDate.AddMonths(sign).Date;
						newEndDate = currentEndDate.AddMonths(sign).Date;

						// Runs only after both new dates are set, because the correction reads
						// them through ref.
						CorrectIntervalToFullUnit(currentStartDate, currentEndDate, timeScaleUnit, ref newStartDate, ref newEndDate, cultureInfo);
						break;
					}
				case TimeScaleUnit.Quarter:
					{
						// A quarter is shifted as three calendar months, with the same clamping at
						// month end as a month shift.
						int increaseMonthsForOneQuarter = sign * 3;
						newStartDate = currentStartDate.AddMonths(increaseMonthsForOneQuarter).Date;
						newEndDate = currentEndDate.AddMonths(increaseMonthsForOneQuarter).Date;

						CorrectIntervalToFullUnit(currentStartDate, currentEndDate, timeScaleUnit, ref newStartDate, ref newEndDate, cultureInfo);
						break;
					}
				case TimeScaleUnit.Year:
					{
						// Year shifts are not corrected; AddYears maps 2024-2-29 to 2025-2-28 and
						// keeps every other date as it is.
						newStartDate = currentStartDate.AddYears(sign).Date;
						newEndDate = currentEndDate.AddYears(sign).Date;
						break;
					}
				case TimeScaleUnit.Complete:
					{
						// Full project is not shifted; the dates are only truncated to midnight.
						newStartDate = currentStartDate.Date;
						newEndDate = currentEndDate.Date;
						break;
					}
				default:
					{
						throw new NotSupportedException(nameof(TimeScaleUnit));
					}
			}
		}

        /// <summary>
        /// Snaps the shifted interval back to whole units, but only when the original interval
        /// already covered whole units. For example, 2024-1-1 to 2024-1-31 shifted by one month
        /// gives 2024-2-1 to 2024-2-29, not 2024-2-29 as the end. Partial intervals keep their
        /// plain shifted dates.
        /// </summary>
        private static void CorrectIntervalToFullUnit(DateTime currentStartDate, DateTime currentEndDate, TimeScaleUnit timeScaleUnit, ref DateTime newStartDate, ref DateTime newEndDate, CultureInfo cultureInfo)
		{
			GetFirstAndLastDayOfTimeIntervalOfDate(currentStartDate, timeScaleUnit, out DateTime firstDayOfCurrentStart, out _, cultureInfo);
			GetFirstAndLastDayOfTimeIntervalOfDate(currentEndDate, timeScaleUnit, out _, out DateTime lastDayOfCurrentEnd, cultureInfo);

			// Only the start of the first unit and the end of the last unit are compared, so an
			// interval covering several whole months also qualifies.
			if (currentStartDate.Date == firstDayOfCurrentStart.Date
			 && currentEndDate.Date == lastDayOfCurrentEnd.Date)
			{
				// The bounds are computed again from the shifted dates so the new interval ends on
				// the true last day of its unit.
				GetFirstAndLastDayOfTimeIntervalOfDate(newStartDate, timeScaleUnit, out DateTime firstDayOfNewStart, out _, cultureInfo);
				GetFirstAndLastDayOfTimeIntervalOfDate(newEndDate, timeScaleUnit, out _, out DateTime lastDayOfNewEnd, cultureInfo);

				newStartDate = firstDayOfNewStart.Date;
				newEndDate = lastDayOfNewEnd.Date;
			}
		}

		/// <summary>
		/// The function calculates the first day of a specific year.
		/// </summary>
		/// <param name="year">The given year</param>
		/// <param name="cultureInfo">UI culture</param>
		/// <returns>First day of the given year</returns>
		public static DateTime GetFirstDayOfYear(int year, CultureInfo cultureInfo)
		{
			return new DateTime(year, 1, 1, cultureInfo.Calendar);
		}

		/// <summary>
		/// The function calculates the quarter of given date-time.
		/// Q1 = Januar, Februar, Marz
		/// Q2 = April, May, Jun
		/// Q3 = Jul, August, September
		/// Q4 = October, November, December
		/// </summary>
		/// <param name="date">date-time</param>
		/// <returns>Quarter of the given date-time</returns>
		public static int GetQuarterOfDate(DateTime date)
		{
			// Integer division maps months 1 to 3 onto quarter 1 and months 10 to 12 onto quarter
			// 4, e.g. month 8 gives (7 / 3) + 1 = 3.
			return ((date.Month - 1) / 3) + 1;
		}

        /// <summary>
        /// The function calculates the first day of a specific quarter.
        /// </summary>
        /// <param name="quarterNumber">The quarter number</param>
        /// <param name="year">The year of the quarter</param>
        /// <param name="cultureInfo">UI culture</param>
        /// <returns>First day of specific quarter</returns>
        public static DateTime GetFirstDayOfQuarter(int quarterNumber, int year, CultureInfo cultureInfo)
		{
			// The quarter number must be 1 to 4, otherwise the month falls outside 1 to 12 and the
			// constructor throws, e.g. quarter 3 gives month 7.
			return new DateTime(year, (quarterNumber - 1) * 3 + 1, 1, cultureInfo.Calendar);
		}

        /// <summary>
        /// The function calculates the first day of a specific month.
        /// </summary>
        /// <param name="month">The given month</param>
        /// <param name="year">The year of the month</param>
        /// <param name="cultureInfo">UI culture</param>
        /// <returns>First day of specific month</returns>
        public static DateTime GetFirstDayOfMonth(int month, int year, CultureInfo cultureInfo)
		{
			return new DateTime(year, month, 1, cultureInfo.Calendar);
		}

        /// <summary>
        /// Determines the start of day (first day of week) of a week that the given day belongs to. The output
        /// depends on the first day of week of the given culture.
        /// </summary>
        /// <param name="dayInWeek">
        /// A day of a week
        /// </param>
        /// <param name="cultureInfo">UI culture</param>
        /// <returns>First day of the given week</returns>
        public static DateTime GetFirstDayOfWeek(DateTime dayInWeek, CultureInfo cultureInfo)
		{
			// Which day starts the week depends on the culture, so the same date can give
			// different week starts.
			DayOfWeek firstDayOfWeek = cultureInfo.DateTimeFormat.FirstDayOfWeek;

			// Determine the start of day (first day of week) of a week this day belongs to
			DateTime startOfWeek = dayInWeek.Date;
			// The loop steps back at most six days; the time of day is dropped before the loop
			// begins.
			while (startOfWeek.DayOfWeek != firstDayOfWeek)
				startOfWeek = startOfWeek.AddDays(-1);

			return startOfWeek;
		}
    }
}
