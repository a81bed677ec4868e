/*
 * Checks the date helpers behind reports: where monthly chart points fall, how German monthly axis
 * labels are written, and the bounds of a German week.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Xunit;

namespace AnalysisCoreCommon.Tests
{
    public class ReportDateTests
    {
        private static readonly CultureInfo German = new CultureInfo("de-DE");

        [Fact]
        public void MonthlyChartPointsFallOnMonthEndsAndEndOnTheLastDate()
        {
            var points = ReportDateUtil.GetReportDataPoints(new DateTime(2024, 1, 15), new DateTime(2024, 3, 10), DataPointInterval.MonthInterval);

            // From 15 January to 10 March the points are the month ends in between, and the last
            // point is the end date itself, not 31 March.
            Assert.Equal(new[] { new DateTime(2024, 1, 31), new DateTime(2024, 2, 29), new DateTime(2024, 3, 10) }, points);
        }

        [Fact]
        public void MonthlyAxisShowsTheYearOnTheFirstPointAndInJanuaryOnly()
        {
            var labels = new[] { new DateTime(2023, 12, 31), new DateTime(2024, 1, 31), new DateTime(2024, 2, 29) }
                .Select((date, i) => ReportDateUtil.GetFormattedReportDateLabel(date, RelativeIntervalTimeUnit.Month, i == 0, German));

            // Under de-DE the first point and any January point get month and year (12.2023,
            // 01.2024); any other point gets only the month (02).
            Assert.Equal(new[] { "12.2023", "01.2024", "02" }, labels);
        }

        [Fact]
        public void AGermanWeekRunsFromMondayToSunday()
        {
            var previous = CultureInfo.CurrentCulture;
            // The week helpers take no culture argument, so the test sets the current culture and
            // restores it in finally, which keeps other tests on the same thread unaffected.
            CultureInfo.CurrentCulture = German;
            try
            {
                Assert.Equal(new DateTime(2024, 2, 12), DateTimeUtil.GetFirstDayOfWeek(new DateTime(2024, 2, 14)));
                Assert.Equal(new DateTime(2024, 2, 18), DateTimeUtil.GetLastDayOfWeek(new DateTime(2024, 2, 14)));
                // Starting from the Monday itself, the week still ends on Sunday 18.
                Assert.Equal(new DateTime(2024, 2, 18), DateTimeUtil.GetLastDayOfWeek(new DateTime(2024, 2, 12)));
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }
    }
}
