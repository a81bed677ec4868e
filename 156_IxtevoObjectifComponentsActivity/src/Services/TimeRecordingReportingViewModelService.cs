/*
 * Two helpers for time-recording reports. One picks out which of three working-time columns a grid
 * contains. The other builds a text key naming the interval that a start date falls in for a given
 * time scale unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
    class TimeRecordingReportingViewModelService
    {
        /// <summary>
        /// Returns the subset of the three working-time column keys present among the columns, each
        /// only once. Other columns are ignored, and an empty list yields an empty set.
        /// </summary>
        internal static HashSet<string> GetTimeRecordingReportingColumns(List<GridColumnViewData> columns)
        {
            HashSet<string> columnNames = new HashSet<string>();
            foreach (var column in columns)
            {
                string columnKey = column.Key;
                if (!columnNames.Contains(columnKey))
                {
                    if (columnKey == "ActualWorkingTime" || columnKey == "WorkingTimeDifference" || columnKey == "PlannedWorkingTime")
                    {
                        columnNames.Add(columnKey);
                    }
                }
            }
            return columnNames;
        }

        /// <summary>
        /// Keys are built from the interval start date. Only the day and week cases depend on the
        /// culture, through its short date pattern, its calendar and its first day of week.
        /// </summary>
        public static string CreateIntervalKeys(DateTime intervalStartDate, TimeScaleUnit timeScaleUnit, CultureInfo culturInfo)
        {
            string intervalKey;
            switch (timeScaleUnit)
            {
                case TimeScaleUnit.Day:
                    // "d" is the culture's short date pattern, so the same day produces different
                    // keys under different cultures.
                    intervalKey = intervalStartDate.Date.ToString("d", culturInfo);
                    break;

                case TimeScaleUnit.Week:
                    TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(intervalStartDate, timeScaleUnit, out DateTime firstDayOfWeek, out DateTime unusedLastDayOfWeek, culturInfo);
                    // Under the FirstDay rule, week 1 begins on the first day of the year. A week
                    // number of 3 becomes "03", followed by the year of the week start.
                    int weekOfYearValue = culturInfo.Calendar.GetWeekOfYear(firstDayOfWeek,
                        CalendarWeekRule.FirstDay,
                        culturInfo.DateTimeFormat.FirstDayOfWeek);
                    // The year comes from the week start, like the week number, so the same week
                    // always gets the same key whichever day of it the interval starts on.
                    intervalKey = $"{weekOfYearValue:d2} {firstDayOfWeek.Year}";
                    break;

                case TimeScaleUnit.Month:
                    // The month is padded to two digits, so May gives "05" followed by the year.
                    intervalKey = $"{intervalStartDate.Month:d2} {intervalStartDate.Year}";
                    break;

                case TimeScaleUnit.Quarter:
                    // The quarter number comes from TimeScaleCalculator, giving keys such as "Q2"
                    // followed by the year.
                    intervalKey = $"Q{TimeScaleCalculator.GetQuarterOfDate(intervalStartDate)} {intervalStartDate.Year}";
                    break;

                case TimeScaleUnit.Year:
                    intervalKey = $"{intervalStartDate.Year}";
                    break;

                case TimeScaleUnit.Complete:
                    // The whole period shares the single key "All".
                    intervalKey = "All";
                    break;

                default:
                    // Any other enum value throws, with the literal text "TimeScaleUnit" as the
                    // message.
                    throw new NotSupportedException(nameof(TimeScaleUnit));
            }

            return intervalKey;
        }
    }
}
