/*
 * Converts durations between .NET ticks and time or workload units, in both directions, using
 * fixed tick counts for seconds, minutes and hours and a caller-supplied ticksPerDay for days and
 * longer. Weeks, months and years are counted as 5, 20 and 220 working days times ticksPerDay, not
 * as calendar lengths. The long overloads forward to the double ones, and the double-valued
 * conversions to ticks truncate their product toward zero. Day-based units return 0 when
 * ticksPerDay is zero or negative.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.UtilsComponent.Conversion
{
    public static class TickCalculator
    {
        public const long WORK_DAYS_PER_WEEK = 5;
        public const long WORK_DAYS_PER_MONTH = 20;
        public const long WORK_DAYS_PER_YEAR = 220;

        /// <summary>
        /// 288,000,000,000 is 8 × 36,000,000,000 hourly ticks, an eight-hour working day, so by
        /// default the day-based units measure working time rather than 24-hour days.
        /// </summary>
        public const long DEFAULT_TICKS_PER_DAY = 288000000000L;

        /// <summary>
        /// Calculates the ticks by time value and unit
        /// </summary>
        /// <param name="timeValue"></param>
        /// <param name="timeUnit"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static long Calculate(long timeValue, TimeUnit timeUnit, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            return Calculate((double)timeValue, timeUnit, ticksPerDay);
        }

        /// <summary>
        /// Calculates the ticks by time value and unit
        /// </summary>
        /// <param name="timeValue"></param>
        /// <param name="timeUnit"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static long Calculate(double timeValue, TimeUnit timeUnit, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            // The comparison uses the underlying enum values, so it covers the units whose values
            // are greater than Hour's. It runs before the switch, so an undefined value above Hour
            // with ticksPerDay at or below zero returns 0 instead of throwing.
            if ((timeUnit > TimeUnit.Hour) && (ticksPerDay <= 0))
            {
                return 0;
            }

            long ticks = 0;

            switch (timeUnit)
            {
                case TimeUnit.Tick:
                    // The cast truncates toward zero, e.g. 2.9 becomes 2 and -2.9 becomes -2.
                    ticks = (long)timeValue;
                    break;
                case TimeUnit.Second:
                    // A tick is 100 nanoseconds, so a second is 10,000,000 ticks, a minute 60
                    // times that and an hour 3,600 times that; these factors ignore ticksPerDay.
                    ticks = (long)(timeValue * 10000000);
                    break;
                case TimeUnit.Minute:
                    ticks = (long)(timeValue * 600000000);
                    break;
                case TimeUnit.Hour:
                    ticks = (long)(timeValue * 36000000000);
                    break;
                case TimeUnit.Day:
                    ticks = (long)(timeValue * ticksPerDay);
                    break;
                case TimeUnit.Week:
                    // With the default ticksPerDay, 1.5 weeks gives 1.5 × 288,000,000,000 × 5 =
                    // 2,160,000,000,000 ticks.
                    ticks = (long)(timeValue * ticksPerDay * WORK_DAYS_PER_WEEK);
                    break;
                case TimeUnit.Month:
                    ticks = (long)(timeValue * ticksPerDay * WORK_DAYS_PER_MONTH);
                    break;
                case TimeUnit.Year:
                    ticks = (long)(timeValue * ticksPerDay * WORK_DAYS_PER_YEAR);
                    break;
                default:
                    throw new InvalidEnumArgumentException();
            }

            return ticks;
        }

        /// <summary>
        /// Calculates ticks by time value
        /// </summary>
        /// <param name="timeValue"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static long Calculate(long timeValue, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            // Treats timeValue as a count of days with plain long multiplication and no guard, so
            // a zero or negative ticksPerDay gives 0 or a negative count.
            return timeValue * ticksPerDay;
        }

        /// <summary>
        /// Calculates ticks by time value
        /// </summary>
        /// <param name="timeValue"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static long Calculate(double timeValue, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            // Same day count as the long overload, but the double product is truncated, e.g. 0.5
            // days gives 144,000,000,000 ticks under the default.
            return (long)(timeValue * ticksPerDay);
        }

        /// <summary>
        /// Converts ticks in specified time unit
        /// </summary>
        /// <param name="ticks"></param>
        /// <param name="timeUnit"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static double ConvertTicksInTimeUnit(long ticks, TimeUnit timeUnit, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            return ConvertTicksInTimeUnit((double)ticks, timeUnit, ticksPerDay);
        }

        /// <summary>
        /// Converts ticks in specified time unit
        /// </summary>
        /// <param name="ticks"></param>
        /// <param name="timeUnit"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static double ConvertTicksInTimeUnit(double ticks, TimeUnit timeUnit, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            // Mirrors the guard in Calculate, so a conversion and its inverse both return 0 for
            // day-based units when ticksPerDay is at or below zero.
            if ((timeUnit > TimeUnit.Hour) && (ticksPerDay <= 0))
            {
                return 0;
            }

            double timeUnitValue = 0;

            switch (timeUnit)
            {
                case TimeUnit.Tick:
                    timeUnitValue = ticks;
                    break;
                case TimeUnit.Second:
                    timeUnitValue = ticks / 10000000.0;
                    break;
                case TimeUnit.Minute:
                    timeUnitValue = ticks / 600000000.0;
                    break;
                case TimeUnit.Hour:
                    timeUnitValue = ticks / 36000000000.0;
                    break;
                case TimeUnit.Day:
                    timeUnitValue = ticks / ticksPerDay;
                    break;
                case TimeUnit.Week:
                    // The divisor is multiplied in long arithmetic first; 2,160,000,000,000 ticks
                    // divided by 1,440,000,000,000 gives 1.5 weeks under the default.
                    timeUnitValue = ticks / (ticksPerDay * WORK_DAYS_PER_WEEK);
                    break;
                case TimeUnit.Month:
                    timeUnitValue = ticks / (ticksPerDay * WORK_DAYS_PER_MONTH);
                    break;
                case TimeUnit.Year:
                    timeUnitValue = ticks / (ticksPerDay * WORK_DAYS_PER_YEAR);
                    break;
                default:
                    throw new InvalidEnumArgumentException();
            }

            return timeUnitValue;
        }

        /// <summary>
        /// Converts ticks in days
        /// </summary>
        /// <param name="ticks"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static double ConvertTicksInDays(long ticks, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            // This overload has no ticksPerDay guard; dividing by (double)0 yields infinity or NaN
            // rather than an exception.
            return ticks / (double)ticksPerDay;
        }

        /// <summary>
        /// Calculates the ticks by time value and unit
        /// </summary>
        /// <param name="timeValue"></param>
        /// <param name="workloadUnit"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static long Calculate(double timeValue, WorkloadUnit workloadUnit, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            // ManHours uses the fixed hourly factor, so it is the only workload unit still
            // converted when ticksPerDay is zero or negative; an undefined value then returns 0
            // instead of throwing.
            if ((workloadUnit != WorkloadUnit.ManHours) && (ticksPerDay <= 0))
            {
                return 0;
            }

            switch (workloadUnit)
            {
                case WorkloadUnit.ManHours:
                    // These factors match the TimeUnit branches, so ManHours agrees with Hour, and
                    // ManDays through ManYears agree with Day through Year.
                    return (long)(timeValue * 36000000000);
                case WorkloadUnit.ManDays:
                    return (long)(timeValue * ticksPerDay);
                case WorkloadUnit.ManWeeks:
                    return (long)(timeValue * ticksPerDay * WORK_DAYS_PER_WEEK);
                case WorkloadUnit.ManMonths:
                    return (long)(timeValue * ticksPerDay * WORK_DAYS_PER_MONTH);
                case WorkloadUnit.ManYears:
                    return (long)(timeValue * ticksPerDay * WORK_DAYS_PER_YEAR);
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Converts ticks in specified time unit
        /// </summary>
        /// <param name="ticks"></param>
        /// <param name="workloadUnit"></param>
        /// <param name="ticksPerDay"></param>
        /// <returns></returns>
        public static double ConvertTicksInTimeUnit(long ticks, WorkloadUnit workloadUnit, long ticksPerDay = DEFAULT_TICKS_PER_DAY)
        {
            if ((workloadUnit != WorkloadUnit.ManHours) && (ticksPerDay <= 0))
            {
                return 0;
            }

            switch (workloadUnit)
            {
                case WorkloadUnit.ManHours:
                    return ticks / 36000000000.0;
                case WorkloadUnit.ManDays:
                    // The cast makes the division floating point; with long division
                    // 432,000,000,000 ticks would give 1 instead of 1.5 man-days.
                    return ticks / (double)ticksPerDay;
                case WorkloadUnit.ManWeeks:
                    return ticks / (double)(ticksPerDay * WORK_DAYS_PER_WEEK);
                case WorkloadUnit.ManMonths:
                    return ticks / (double)(ticksPerDay * WORK_DAYS_PER_MONTH);
                case WorkloadUnit.ManYears:
                    return ticks / (double)(ticksPerDay * WORK_DAYS_PER_YEAR);
                default:
                    throw new InvalidEnumArgumentException();
            }
        }
    }
}
