/*
 * Parses iCalendar text into WorkingDayViewModels, one for each VEVENT that has a parsed start
 * date and a summary, plus a second entry for an event running into a later year. Rows are split
 * on CRLF or LF, trimmed, and dispatched by their prefix. The per-event state, meaning the current
 * working day and the year-overflow fields, lives in locals of GetWorkingDayCollection and is
 * passed by ref to the helpers that reset or change it. BEGIN:VEVENT starts a fresh working day
 * and END:VEVENT adds it. All entries share one WorkingTypeViewModel created per parse.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers
{
    /// <summary>
    /// Yearly Holidays ICalSerializer
    /// </summary>
    public static class YearlyHolidaysICalSerializer
    {
        /// <summary>
        /// Converts a string in yearlyHolidays-COT-ICalFormat to a collection of WorkingDayViewModels.
        /// </summary>
        /// <param name="yearlyHolidaysICalAsString">The ical formatted string to convert.</param>
        /// <returns>viewModelCollection of WorkingDayViewModels with holidays WorkingType</returns>
        public static ViewModelCollection<WorkingDayViewModel> YearlyHolidaysICalAsStringToWorkingDays(string yearlyHolidaysICalAsString)
        {
            var iCalWorkingDayCollection = new ViewModelCollection<WorkingDayViewModel>();
            var yearlyHolidaysICalSplit = GetICalHolidayRows(yearlyHolidaysICalAsString);

            // No data to write
            if (yearlyHolidaysICalSplit.Count() <= 1)
            {
                // A single row, such as input without any line break, yields an empty collection.
                return iCalWorkingDayCollection;
            }

            return GetWorkingDayCollection(yearlyHolidaysICalSplit, iCalWorkingDayCollection);
        }

        private static string[] GetICalHolidayRows(string yearlyHolidaysICalAsString)
        {
            // CRLF is tried first. If the text uses only LF, that split gives one row and the LF
            // split is used instead.
            var yearlyHolidaysICalSplit = Regex.Split(yearlyHolidaysICalAsString, "\r\n");
            if (yearlyHolidaysICalSplit.Count() <= 1)
            {
                // if it is not \r\n, try \n
                yearlyHolidaysICalSplit = Regex.Split(yearlyHolidaysICalAsString, "\n");
            }

            return yearlyHolidaysICalSplit;
        }

        private static ViewModelCollection<WorkingDayViewModel> GetWorkingDayCollection(
            string[] yearlyHolidaysICalSplit, ViewModelCollection<WorkingDayViewModel> iCalWorkingDayCollection)
        {
            // holidayType - used for WorkingDay - WorkingType
            var iCalWorkingTypeViewModel = new WorkingTypeViewModel();

            // Fields that appear before any BEGIN:VEVENT are written to this initial instance.
            var workingDayViewModel = new WorkingDayViewModel();
            var yearOverload = false;
            var yearOverloadEndDate = new DateTime();
            var yearOverloadStartDate = new DateTime();

            // fill in from ical - ignore other properties than the relevant
            foreach (var yearlyHolidaysICalRow in yearlyHolidaysICalSplit)
            {
                // left over whitespaces will be trimmed, so in string after SUMMARY there is no leftover anymore
                var yearlyHolidaysICalElement = yearlyHolidaysICalRow.Trim();

                if (yearlyHolidaysICalElement.StartsWith("BEGIN:VEVENT"))
                {
                    ResetDefaultWorkingDay(ref workingDayViewModel, ref yearOverload, ref yearOverloadEndDate, ref yearOverloadStartDate, yearlyHolidaysICalElement);
                }
                else if (yearlyHolidaysICalElement.StartsWith("SUMMARY"))
                {
                    SetDescription(workingDayViewModel, yearlyHolidaysICalElement);
                }
                else if (yearlyHolidaysICalElement.StartsWith("DTSTART"))
                {
                    // StartsWith also matches parameterised rows such as
                    // "DTSTART;VALUE=DATE:20241225".
                    SetStartDateAndDefaultEndDate(workingDayViewModel, yearlyHolidaysICalElement);
                }
                else if (yearlyHolidaysICalElement.StartsWith("DTEND"))
                {
                    SetEndDate(workingDayViewModel, ref yearOverload, ref yearOverloadEndDate, ref yearOverloadStartDate, yearlyHolidaysICalElement);
                }
                else if (yearlyHolidaysICalElement.StartsWith("END:VEVENT") && workingDayViewModel.StartDate != DateTime.MinValue && !string.IsNullOrEmpty(workingDayViewModel.Description))
                {
                    // Only events with a parsed start date and a non-empty summary are added;
                    // other events are dropped without notice.
                    FillDefaultWorkingDayAndAddToCollection(iCalWorkingDayCollection, iCalWorkingTypeViewModel, workingDayViewModel, yearOverload, yearOverloadEndDate, yearOverloadStartDate);
                }
            }

            // Rows after the last END:VEVENT are never added, because adding happens only on
            // END:VEVENT.
            return iCalWorkingDayCollection;
        }

        private static void ResetDefaultWorkingDay(
            ref WorkingDayViewModel workingDayViewModel,
            ref bool yearOverload,
            ref DateTime yearOverloadEndDate,
            ref DateTime yearOverloadStartDate,
            string yearlyHolidaysICalElement)
        {
            // A new instance is created rather than the old one cleared, because the previous
            // event's instance may already be in the returned collection.
            workingDayViewModel = new WorkingDayViewModel();
            yearOverload = false;
            yearOverloadEndDate = new DateTime();
            yearOverloadStartDate = new DateTime();
        }

        private static void SetDescription(WorkingDayViewModel workingDayViewModel, string yearlyHolidaysICalElement)
        {
            // The text between the first and second colon becomes the description, so
            // "SUMMARY:Holiday: extra" gives "Holiday". A row without a colon makes ElementAt(1)
            // throw.
            var yearlyHolidaysICalDescriptionSplit = yearlyHolidaysICalElement.Split(':');
            workingDayViewModel.Description = yearlyHolidaysICalDescriptionSplit.ElementAt(1);
        }

        private static void SetStartDateAndDefaultEndDate(WorkingDayViewModel workingDayViewModel, string yearlyHolidaysICalElement)
        {
            // For "DTSTART;VALUE=DATE:20241225" the part after the colon is 20241225. A date-time
            // such as 20241225T100000Z fails the exact yyyyMMdd parse, and the row is ignored.
            var yearlyHolidaysICalStartDateSplit = yearlyHolidaysICalElement.Split(':');
            DateTime startDate;
            var dateParseSuccess = DateTime.TryParseExact(
                yearlyHolidaysICalStartDateSplit.ElementAt(1),
                "yyyyMMdd",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out startDate);
            if (dateParseSuccess)
            {
                workingDayViewModel.StartDate = startDate;

                // The end is pulled up to the start when it is unset or earlier. This lets a DTEND
                // row placed before DTSTART keep its later end.
                if (workingDayViewModel.EndDate == DateTime.MinValue || workingDayViewModel.EndDate < workingDayViewModel.StartDate)
                {
                    // set default value for endDate (same as start date) if no end date exists
                    workingDayViewModel.EndDate = startDate;
                }
            }
        }

        private static void SetEndDate(
            WorkingDayViewModel workingDayViewModel,
            ref bool yearOverload,
            ref DateTime yearOverloadEndDate,
            ref DateTime yearOverloadStartDate,
            string yearlyHolidaysICalElement)
        {
            var yearlyHolidaysICalEndDateSplit = yearlyHolidaysICalElement.Split(':');
            DateTime endDate;
            // DTEND of an all-day iCalendar event is exclusive, so one day is subtracted below.
            // DTSTART 20241225 with DTEND 20241227 gives an end on the 26th.
            var dateParseSuccess = DateTime.TryParseExact(
                yearlyHolidaysICalEndDateSplit.ElementAt(1),
                "yyyyMMdd",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out endDate);
            if (dateParseSuccess)
            {
                // an event reaching into the following year ends on the last day of the start year; the rest is kept for a second entry
                if (endDate.AddDays(-1).Year > workingDayViewModel.StartDate.Year && workingDayViewModel.StartDate != DateTime.MinValue)
                {
                    // Example: 20241225 to 20250103 gives 25.12.2024 to 31.12.2024 here, with
                    // 01.01.2025 to 02.01.2025 kept for a second entry.
                    workingDayViewModel.EndDate = new DateTime(workingDayViewModel.StartDate.Year, 12, 31);
                    yearOverloadEndDate = endDate.AddDays(-1);
                    yearOverloadStartDate = new DateTime(endDate.Year, 1, 1);
                    yearOverload = true;
                }
                else
                {
                    // This branch is also taken when DTEND is January 1 of the next year, since
                    // the day before is still December 31 of the start year. A DTEND on the day
                    // after the start, or earlier, leaves the end at the start date.
                    if (endDate.AddDays(-1) > workingDayViewModel.StartDate)
                    {
                        workingDayViewModel.EndDate = endDate.AddDays(-1);
                    }
                }
            }
        }

        private static void FillDefaultWorkingDayAndAddToCollection(
            ViewModelCollection<WorkingDayViewModel> iCalWorkingDayCollection,
            WorkingTypeViewModel iCalWorkingTypeViewModel,
            WorkingDayViewModel workingDayViewModel,
            bool yearOverload,
            DateTime yearOverloadEndDate,
            DateTime yearOverloadStartDate)
        {
            // The first entry is added with an EndDate already clipped to December 31 when the
            // event overflows into the next year.
            workingDayViewModel.WorkingType = iCalWorkingTypeViewModel;
            iCalWorkingDayCollection.Add(workingDayViewModel);
            if (yearOverload)
            {
                // fill in the days of the following year as a new workingDayViewModel if workingday spans over two years (e.g. 25.12.-03.01.)
                var workingDayViewModelForOverload = new WorkingDayViewModel();
                // The second entry takes the dates, the WorkingType and the
                // description of the first one.
                workingDayViewModelForOverload.WorkingType = iCalWorkingTypeViewModel;
                workingDayViewModelForOverload.StartDate = yearOverloadStartDate;
                workingDayViewModelForOverload.EndDate = yearOverloadEndDate;
                workingDayViewModelForOverload.Description = workingDayViewModel.Description;

                iCalWorkingDayCollection.Add(workingDayViewModelForOverload);
            }
        }
    }
}
