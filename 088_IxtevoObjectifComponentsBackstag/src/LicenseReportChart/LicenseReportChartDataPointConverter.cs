/*
 * Builds chart points from a license report's timestamped data points. It walks the report range
 * one day at a time and keeps only the selected weekdays and the selected hours of each day. Hour
 * mode emits one point per selected hour. Day mode emits one summarised point per day. Week and
 * Month modes collect values across days into a bucket and emit it when the interval changes and
 * at the range end. Values are summarised as average, minimum or maximum. The date extension
 * supplies week boundaries from the current culture's first day of the week.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.LicenseReportChart
{
    public static class LicenseReportChartDataPointConverter
    {
        /// <summary>
        /// Returns the points in day order. If more than maxDataPointCount points would be
        /// produced, it returns an empty list and sets maxDataPointCountReached to true.
        /// </summary>
        public static List<LicenseReportChartDataPoint> GetDataPointsForSelectedInterval(LicenseReportViewModel licenseReportViewModel,
                                                                                         long maxDataPointCount,
                                                                                         out bool maxDataPointCountReached)
        {
            maxDataPointCountReached = false;

            // Keyed by exact timestamp: ToDictionary throws ArgumentException on duplicate
            // ReportDateTime values. Only data points stamped at a whole hour of a day can be
            // found by the date-plus-hour lookup.
            var reportDataPoints = licenseReportViewModel.ReportDataPoints.ToDictionary(dp => dp.ReportDateTime);
            // Accumulators for the open Week or Month bucket; they hold the raw hourly values
            // until the bucket is closed.
            var allocatedFloating = new List<long>();
            var allocatedNamedUser = new List<long>();

            var dailyReportHours = GetDailyReportHours(licenseReportViewModel);
            var reportWeekDays = GetReportWeekDays(licenseReportViewModel);

            var chartData = new List<LicenseReportChartDataPoint>();
            // DateTime.MinValue means no bucket has been opened yet; otherwise it is the first
            // date of the open bucket, which becomes the emitted point's date.
            var lastGeneratedDate = DateTime.MinValue;
            // The point most recently emitted on an interval change; the end-of-range check
            // compares against it.
            LicenseReportChartDataPoint dataPointBeforeLastGeneratedDate = null;

            // Inclusive day loop on dates only; if the start date is after the end date nothing
            // runs and an empty list is returned.
            for (var date = licenseReportViewModel.ReportStartDate.Date; date <= licenseReportViewModel.ReportEndDate.Date; date = date.AddDays(1))
            {
                var isReportDayOfWeek = IsReportDayOfWeek(date, reportWeekDays);
                Dictionary<long, long> floating, namedUser;

                // Days outside the selected weekdays contribute empty maps. In Week and Month mode
                // they still advance the loop and can open or close a bucket.
                if (isReportDayOfWeek)
                {
                    // Zero-filling is requested only in Hour mode, where each selected hour is
                    // indexed directly below and a missing key would throw. In the other modes
                    // missing hours are left out, so they do not pull an average or minimum toward
                    // 0.
                    GetAllocatedLicensesForDate(reportDataPoints, date, dailyReportHours, licenseReportViewModel.TimeUnit == TimeUnit.Hour, out floating, out namedUser);
                }
                else
                {
                    floating = new Dictionary<long, long>();
                    namedUser = new Dictionary<long, long>();
                }

                if (licenseReportViewModel.TimeUnit == TimeUnit.Hour)
                {
                    lastGeneratedDate = date;

                    if (isReportDayOfWeek)
                    {
                        // Points follow the hour set's enumeration order, which is not sorted by
                        // hour.
                        foreach (var hour in dailyReportHours)
                        {
                            var dataPoint = new LicenseReportChartDataPoint
                            {
                                ReportDateTime = date.Date.AddHours(hour)
                            };
                            dataPoint.DisplayReportDateTimeText = GetDisplayReportDateTimeText(licenseReportViewModel.TimeUnit, dataPoint.ReportDateTime);
                            dataPoint.AllocatedFloating = floating[hour];
                            dataPoint.AllocatedNamedUser = namedUser[hour];

                            chartData.Add(dataPoint);
                        }
                    }
                }
                else if (licenseReportViewModel.TimeUnit == TimeUnit.Day)
                {
                    lastGeneratedDate = date;

                    if (isReportDayOfWeek)
                    {
                        var dataPoint = new LicenseReportChartDataPoint();
                        dataPoint.ReportDateTime = date;
                        dataPoint.DisplayReportDateTimeText = GetDisplayReportDateTimeText(licenseReportViewModel.TimeUnit, date);
                        // Summarises only the selected hours that have data; for example, floating
                        // values 3 and 5 give Average 4, Minimum 3 and Maximum 5.
                        dataPoint.AllocatedFloating = GetLicenseSummaryValue(floating.Values.ToList(), licenseReportViewModel.SummaryKindAsEnum);
                        dataPoint.AllocatedNamedUser = GetLicenseSummaryValue(namedUser.Values.ToList(), licenseReportViewModel.SummaryKindAsEnum);

                        chartData.Add(dataPoint);
                    }
                }
                else
                {
                    // The first day of the range opens the bucket, even if it is not a selected
                    // weekday.
                    if (lastGeneratedDate == DateTime.MinValue)
                    {
                        lastGeneratedDate = date;
                        allocatedFloating.AddRange(floating.Values);
                        allocatedNamedUser.AddRange(namedUser.Values);
                    }
                    else if (IsDateInCurrentReportDataPointInterval(licenseReportViewModel.TimeUnit, lastGeneratedDate, date))
                    {
                        allocatedFloating.AddRange(floating.Values);
                        allocatedNamedUser.AddRange(namedUser.Values);
                    }
                    else
                    {
                        // Otherwise the open bucket is emitted under its first date and a new
                        // bucket starts with today's values. Example in Month mode from Jan 30 to
                        // Feb 2: Feb 1 emits a point dated Jan 30, and the end date later emits a
                        // point dated Feb 1.
                        var dataPoint = new LicenseReportChartDataPoint();
                        dataPoint.ReportDateTime = lastGeneratedDate;
                        dataPoint.DisplayReportDateTimeText = GetDisplayReportDateTimeText(licenseReportViewModel.TimeUnit, lastGeneratedDate);
                        dataPoint.AllocatedFloating = GetLicenseSummaryValue(allocatedFloating, licenseReportViewModel.SummaryKindAsEnum);
                        dataPoint.AllocatedNamedUser = GetLicenseSummaryValue(allocatedNamedUser, licenseReportViewModel.SummaryKindAsEnum);
                        chartData.Add(dataPoint);

                        allocatedFloating = floating.Values.ToList();
                        allocatedNamedUser = namedUser.Values.ToList();
                        lastGeneratedDate = date;
                        dataPointBeforeLastGeneratedDate = dataPoint;
                    }

                    // On the last day the still-open bucket is emitted, unless the last emitted
                    // point has the same date as that bucket's start.
                    if (date == licenseReportViewModel.ReportEndDate.Date &&
                        dataPointBeforeLastGeneratedDate?.ReportDateTime.Date != lastGeneratedDate.Date)
                    {
                        var dataPoint = new LicenseReportChartDataPoint();
                        dataPoint.ReportDateTime = lastGeneratedDate;
                        dataPoint.DisplayReportDateTimeText = GetDisplayReportDateTimeText(licenseReportViewModel.TimeUnit, lastGeneratedDate);
                        dataPoint.AllocatedFloating = GetLicenseSummaryValue(allocatedFloating, licenseReportViewModel.SummaryKindAsEnum);
                        dataPoint.AllocatedNamedUser = GetLicenseSummaryValue(allocatedNamedUser, licenseReportViewModel.SummaryKindAsEnum);
                        chartData.Add(dataPoint);
                    }
                }

                // Checked once per day, after all of that day's points are added; exceeding the
                // limit discards everything gathered so far.
                if (chartData.Count > maxDataPointCount)
                {
                    maxDataPointCountReached = true;
                    chartData = new List<LicenseReportChartDataPoint>();
                    break;
                }
            }

            return chartData;
        }

        /// <summary>
        /// Formats with the current culture: "g" gives short date and time, "MM yyyy" gives month
        /// number and year, and "d" gives the short date for Day, Week and any other unit.
        /// </summary>
        private static string GetDisplayReportDateTimeText(TimeUnit timeUnit, DateTime reportDateTime)
        {
            switch (timeUnit)
            {
                case TimeUnit.Hour:
                    return reportDateTime.ToString("g");
                case TimeUnit.Month:
                    return reportDateTime.ToString("MM yyyy");
                default:
                    return reportDateTime.ToString("d");
            }
        }

        /// <summary>
        /// True when the date's weekday is among the selected weekdays; an empty selection excludes
        /// every day.
        /// </summary>
        private static bool IsReportDayOfWeek(DateTime reportDateTime, ISet<Weekday> reportWeekDays)
        {
            var weekday = WeekDayHandler.GetWeekday(reportDateTime);

            return reportWeekDays.Contains(weekday);
        }

        /// <summary>
        /// Collects the selected hour keys as numbers; long.Parse throws FormatException for a
        /// non-numeric key.
        /// </summary>
        private static ISet<long> GetDailyReportHours(LicenseReportViewModel licenseReportViewModel)
        {
            var hours = new HashSet<long>();

            foreach (var entityNameViewModel in licenseReportViewModel.ReportTimesPerDay.Where(t => t.IsSelected))
            {
                hours.Add(long.Parse(entityNameViewModel.Key));
            }

            return hours;
        }

        /// <summary>
        /// Selected keys that do not parse as a Weekday are skipped silently.
        /// </summary>
        private static ISet<Weekday> GetReportWeekDays(LicenseReportViewModel licenseReportViewModel)
        {
            var weekDays = new HashSet<Weekday>();

            foreach (var entityNameViewModel in licenseReportViewModel.WeekDays.Where(t => t.IsSelected))
            {
                if (Enum.TryParse(entityNameViewModel.Key, out Weekday weekday))
                {
                    weekDays.Add(weekday);
                }
            }

            return weekDays;
        }

        /// <summary>
        /// Day means the same date, Week means between the culture's first and last day of the
        /// bucket's week inclusive, and Month means the same month and year. Any other unit never
        /// matches.
        /// </summary>
        private static bool IsDateInCurrentReportDataPointInterval(TimeUnit intervalTimeUnit, DateTime currentDataPointReportDateTime, DateTime dateTime)
        {
            switch (intervalTimeUnit)
            {
                case TimeUnit.Day:
                    return currentDataPointReportDateTime.Date == dateTime.Date;
                case TimeUnit.Week:
                    return currentDataPointReportDateTime.GetFirstDayOfWeek() <= dateTime.Date && dateTime.Date <= currentDataPointReportDateTime.GetLastDayOfWeek();
                case TimeUnit.Month:
                    return currentDataPointReportDateTime.Month == dateTime.Month && currentDataPointReportDateTime.Year == dateTime.Year;
                default:
                    return false;
            }
        }

        /// <summary>
        /// An empty list gives 0. The average is truncated by the cast, so values 1 and 2 give 1.
        /// Any summary kind other than Average or Minimum yields the maximum.
        /// </summary>
        private static long GetLicenseSummaryValue(List<long> allocatedLicenses, LicenseReportChartSummaryKind summaryKind)
        {
            if (!allocatedLicenses.Any())
            {
                return 0;
            }

            switch (summaryKind)
            {
                case LicenseReportChartSummaryKind.Average:
                    return (long) allocatedLicenses.Average();
                case LicenseReportChartSummaryKind.Minimum:
                    return allocatedLicenses.Min();
                default:
                    return allocatedLicenses.Max();
            }
        }

        /// <summary>
        /// Fills hour-to-value maps for one day; the hours come from a set, so Add never meets a
        /// duplicate key.
        /// </summary>
        private static void GetAllocatedLicensesForDate(Dictionary<DateTime, LicenseReportDataPointViewModel> reportDataPointsByDateTime,
                                                        DateTime reportDateTime,
                                                        ISet<long> dailyReportHours,
                                                        bool fillEmptyDataPoints,
                                                        out Dictionary<long, long> allocatedFloating,
                                                        out Dictionary<long, long> allocatedNamedUser)
        {
            allocatedFloating = new Dictionary<long, long>();
            allocatedNamedUser = new Dictionary<long, long>();

            foreach (var hour in dailyReportHours)
            {
                var reportDateTimeWithHour = reportDateTime.Date.AddHours(hour);

                // Needs an exact timestamp match on the day at midnight plus the hour.
                if (reportDataPointsByDateTime.TryGetValue(reportDateTimeWithHour, out LicenseReportDataPointViewModel dataPoint))
                {
                    allocatedFloating.Add(hour, dataPoint.AllocatedFloating);
                    allocatedNamedUser.Add(hour, dataPoint.AllocatedNamedUser);
                }
                else if (fillEmptyDataPoints)
                {
                    allocatedFloating.Add(hour, 0);
                    allocatedNamedUser.Add(hour, 0);
                }
            }
        }
    }

    internal static class LicenseReportChartDateExtension
    {
        /// <summary>
        /// Steps back one day at a time, keeping the time of day, until reaching the culture's
        /// FirstDayOfWeek, which takes at most six steps. For example, with Monday first, a
        /// Thursday returns the Monday three days earlier. Without format info the date is returned
        /// unchanged.
        /// </summary>
        internal static DateTime GetFirstDayOfWeek(this DateTime dateTime)
        {
            var dateTimeFormatInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;

            if (dateTimeFormatInfo == null)
            {
                return dateTime;
            }

            var firstDayOfWeek = dateTime;
            while (firstDayOfWeek.DayOfWeek != dateTimeFormatInfo.FirstDayOfWeek)
            {
                firstDayOfWeek = firstDayOfWeek.AddDays(-1);
            }

            return firstDayOfWeek;
        }

        /// <summary>
        /// Six days after the week's first day, keeping the same time of day.
        /// </summary>
        internal static DateTime GetLastDayOfWeek(this DateTime dateTime)
        {
            return dateTime.GetFirstDayOfWeek().AddDays(6);
        }
    }
}
