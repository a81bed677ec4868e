/*
 * Checks, under the German culture, how TimeScaleCalculator finds the interval around a date and
 * how it shifts an interval, for the week, month, quarter and whole-project scales. Every case
 * uses Wednesday 21 February 2024, a leap year, so February ends on the 29th.
 */
using System;
using System.Globalization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Xunit;

namespace ActivityViewDatas.Tests
{
    public class TimeScaleCalculatorTests
    {
        private static readonly CultureInfo German = new CultureInfo("de-DE");

        [Theory]
        [InlineData(TimeScaleUnit.Week, "2024-02-19", "2024-02-25")]
        [InlineData(TimeScaleUnit.Month, "2024-02-01", "2024-02-29")]
        [InlineData(TimeScaleUnit.Quarter, "2024-01-01", "2024-03-31")]
        public void IntervalOfADateSpansItsWholeUnit(TimeScaleUnit unit, string first, string last)
        {
            // For 21 February the week runs from Monday 19 to Sunday 25, the month from 1 to 29
            // February and the quarter from 1 January to 31 March.
            TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(new DateTime(2024, 2, 21), unit, out var firstDay, out var lastDay, German);
            Assert.Equal(DateTime.Parse(first, CultureInfo.InvariantCulture), firstDay);
            Assert.Equal(DateTime.Parse(last, CultureInfo.InvariantCulture), lastDay);
        }

        [Fact]
        public void WholeProjectHasNoBoundsAndIsNotShifted()
        {
            TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(new DateTime(2024, 2, 21), TimeScaleUnit.Complete, out var firstDay, out var lastDay, German);
            Assert.Equal(DateTime.MinValue, firstDay);
            Assert.Equal(DateTime.MaxValue, lastDay);

            // The whole-project scale only drops the time of day (10:00) from both ends and moves
            // neither date.
            TimeScaleCalculator.ShiftInterval(new DateTime(2024, 1, 5, 10, 0, 0), new DateTime(2024, 3, 1, 10, 0, 0), TimeScaleUnit.Complete, true, out var start, out var end, German);
            Assert.Equal(new DateTime(2024, 1, 5), start);
            Assert.Equal(new DateTime(2024, 3, 1), end);
        }

        [Fact]
        public void MonthShiftKeepsWholeMonths()
        {
            // With true, January 1 to 31 moves to February 1 to 29: the end becomes the last day
            // of the new month, not the date 31 days later.
            TimeScaleCalculator.ShiftInterval(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), TimeScaleUnit.Month, true, out var start, out var end, German);
            Assert.Equal(new DateTime(2024, 2, 1), start);
            Assert.Equal(new DateTime(2024, 2, 29), end);
        }
    }
}
