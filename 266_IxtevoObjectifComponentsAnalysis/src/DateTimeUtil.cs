/*
 * Static helpers that snap a date to the start or end of its month, year or culture-defined week,
 * and pick the earlier or later of two dates. Month and year bounds are rebuilt from year and
 * month, so they come back at midnight, while the week helpers step whole days and keep the
 * input's time of day.
 */
using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon {
    public static class DateTimeUtil {
        public static DateTime GetFirstDayOfMonth(DateTime dateTime) {
            return new DateTime(dateTime.Year, dateTime.Month, 1);
        }
        
        public static DateTime GetLastDayOfMonth(DateTime dateTime) {
            var dayCount = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
            // Example: any time in February 2024 gives 29 days, so 2024-02-01 plus 28 days is
            // 2024-02-29.
            return GetFirstDayOfMonth(dateTime).AddDays(dayCount - 1);
        }
        
        public static DateTime GetFirstDayOfYear(DateTime dateTime) {
            return new DateTime(dateTime.Year, 1, 1);
        }
        
        public static DateTime GetLastDayOfYear(DateTime dateTime) {
            return new DateTime(dateTime.Year, 12, 31);
        }
        
        public static DateTime GetMaxDate(DateTime dateTime1, DateTime dateTime2) {
            return dateTime1 > dateTime2 ? dateTime1 : dateTime2;
        }
        
        public static DateTime GetMinDate(DateTime dateTime1, DateTime dateTime2) {
            return dateTime1 > dateTime2 ? dateTime2 : dateTime1;
        }
        
        public static DateTime GetFirstDayOfWeek(DateTime dateTime) {
            // Without current format info there is no first weekday to look for, so the input
            // comes back unchanged.
            if (DateTimeFormatInfo.CurrentInfo == null) {
                return dateTime;
            }
            var firstDayOfWeek = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
            var dayOfWeekTime = dateTime;
            // Walks back at most six days; with Monday as the first day, a Thursday steps back
            // three days.
            while (dayOfWeekTime.DayOfWeek != firstDayOfWeek) {
                dayOfWeekTime = dayOfWeekTime.AddDays(-1);
            }
            return dayOfWeekTime;
        }
                
        public static DateTime GetLastDayOfWeek(DateTime dateTime) {
            if (DateTimeFormatInfo.CurrentInfo == null) {
                return dateTime;
            }
            // The last day is the weekday before the first, with wrap-around: Sunday (0) gives
            // (0+6)%7 = 6, Saturday; Monday (1) gives 0, Sunday.
            var lastDayOfWeek = (DayOfWeek)(((int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek + 6) % 7);
            var dayOfWeekTime = dateTime;
            while (dayOfWeekTime.DayOfWeek != lastDayOfWeek) {
                dayOfWeekTime = dayOfWeekTime.AddDays(1);
            }
            return dayOfWeekTime;
        }
    }
}
