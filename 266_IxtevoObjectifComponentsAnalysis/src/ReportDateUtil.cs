/*
 * Builds the report dates between two bounds at daily, weekly, monthly or yearly spacing, and
 * turns report dates into chart labels. GetReportDataPoints walks forward from minDate and uses
 * DateTimeUtil to jump to the end of a week, month or year. Each step is clamped to maxDate, so
 * when points are produced the last one is maxDate. The label formatters choose a pattern from the
 * interval unit and the culture's language.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using System.Globalization;

namespace Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon {
    public static class ReportDateUtil {
        public static List<DateTime> GetReportDataPoints(DateTime minDate, DateTime maxDate,
            DataPointInterval interval) {
            var dataPoints = new List<DateTime>();

            // On the first pass, non-continuous intervals do not emit minDate. The first jump goes
            // to the end of minDate's own week, month or year, not a full period ahead.
            var isFirst = true;
            for (var currentDate = minDate; currentDate <= maxDate;) {
                if (isFirst && interval != DataPointInterval.Continuous) {
                    //skip first data point
                } else {
                    dataPoints.Add(currentDate);
                }

                // Stop once maxDate has been handled. The clamp below makes an overshooting step
                // land exactly on maxDate, so this equality test is reached. If minDate equals
                // maxDate and the interval is not continuous, the list stays empty.
                if (currentDate == maxDate) {
                    break;
                }

                // Week example with Monday as the first day: minDate Wednesday 2024-01-03 first
                // goes to Monday 2024-01-01 plus 6, which is Sunday 2024-01-07, then 2024-01-14,
                // and so on.
                if (interval == DataPointInterval.Continuous) {
                    currentDate = currentDate.AddDays(1);
                } else if (interval == DataPointInterval.WeekInterval) {
                    //since the first day of week is defined regionally, we need to adjust the first iteration
                    currentDate = isFirst 
                        ? DateTimeUtil.GetFirstDayOfWeek(currentDate).AddDays(6) 
                        : currentDate.AddDays(7);
                } else if (interval == DataPointInterval.MonthInterval) {
                    // Example: 2024-01-15 first snaps to 2024-01-31. Later steps add a month and
                    // then snap again: 01-31 plus one month is 02-29, then 03-29 snaps to 03-31.
                    // The snap keeps points on month ends.
                    currentDate = DateTimeUtil.GetLastDayOfMonth(isFirst ? currentDate : currentDate.AddMonths(1));
                } else if (interval == DataPointInterval.YearInterval) {
                    currentDate = DateTimeUtil.GetLastDayOfYear(isFirst ? currentDate : currentDate.AddYears(1));
                }

                // Clamp an overshoot to maxDate, which then becomes the final emitted point.
                if (currentDate > maxDate) {
                    currentDate = maxDate;
                }

                isFirst = false;
            }

            return dataPoints;
        }
        
        /// <summary>
        /// Drops the time of day and keeps midnight of the same date.
        /// </summary>
        public static DateTime GetReportDate(DateTime dateTime) {
            return dateTime.Date;
        }
        
        public static string GetFormattedReportDateLabel(DateTime reportDateTime, 
            RelativeIntervalTimeUnit dataPointIntervalTimeUnit, bool isFirstDataPoint, CultureInfo cultureInfo) {
            var dateFormatString = cultureInfo.DateTimeFormat.ShortDatePattern;
            // For months, the first point and every January show month and year; other points show
            // the month only. With a slash separator this gives, for example, 11/2023, 12,
            // 01/2024.
            if (dataPointIntervalTimeUnit == RelativeIntervalTimeUnit.Month) {
                if (isFirstDataPoint || reportDateTime.Month == 1) {
                    dateFormatString = "MM" + cultureInfo.DateTimeFormat.DateSeparator + "yyyy";
                } else {
                    dateFormatString = "MM";
                }
            } else if (dataPointIntervalTimeUnit == RelativeIntervalTimeUnit.Year) { 
                dateFormatString = "yyyy";
            } else {
                // Day labels use the short date pattern only for German. Every other language gets
                // a fixed month/day/year layout whose escaped slashes stay literal slashes.
                if (cultureInfo.TwoLetterISOLanguageName.Equals("de", StringComparison.InvariantCultureIgnoreCase))
                    return reportDateTime.ToString(dateFormatString);
                return reportDateTime.ToString("MM\\/dd\\/yyyy");
            }
                
            return reportDateTime.ToString(dateFormatString);
        }
        
        /// <summary>
        /// Same day-label rule as the last branch above, for callers that have no interval unit.
        /// </summary>
        public static string GetFormattedReportDateLabel(DateTime reportDateTime, CultureInfo cultureInfo) {
            if (cultureInfo.TwoLetterISOLanguageName.Equals("de", StringComparison.InvariantCultureIgnoreCase))
                return reportDateTime.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
            return reportDateTime.ToString("MM\\/dd\\/yyyy");
        }
    }
}
