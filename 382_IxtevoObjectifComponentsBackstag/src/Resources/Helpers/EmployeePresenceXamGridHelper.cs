/*
 * Validation and styling helpers for an employee-presence XamGrid, where each row's Data is an
 * EmployeePresenceEntryViewModel carrying Date, TimeFrom, TimeTo and Break. ValidateTimeFrom and
 * ValidateTimeTo check a proposed start or end against the same row and against the rows just
 * before and after the given index. Each rejection is reported to ErrorProvider.Instance as an
 * ArgumentException holding a message key, and the method returns false.
 * GetEmployeePresencesForDate builds one day's entries sorted by start time, which is the order
 * SetInvalidBreakStyle needs when it measures gaps between consecutive entries and sets each Break
 * cell's style.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Infragistics.Controls.Grids;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// The Employee presence xam grid helper.
    /// </summary>
    public static class EmployeePresenceXamGridHelper
    {
        #region Static methods

        /// <summary>
        /// Validates time from.
        /// </summary>
        /// <param name="xamGrid">
        /// The xam grid.
        /// </param>
        /// <param name="currentRow">
        /// The current row.
        /// </param>
        /// <param name="newTimeFrom">
        /// The new time from.
        /// </param>
        /// <param name="rowIndex">
        /// The row index.
        /// </param>
        /// <param name="resetTime">
        /// The reset time.
        /// </param>
        /// <returns>
        /// The validated/invalidated bool
        /// </returns>
        public static bool ValidateTimeFrom(
            XamGrid xamGrid,
            EmployeePresenceEntryViewModel currentRow,
            DateTime newTimeFrom,
            int rowIndex,
            bool resetTime)
        {
            // Rejects an index past the grid's row count before any neighbouring row is looked up.
            if (xamGrid.Rows.Count < rowIndex)
            {
                return false;
            }

            // With resetTime on an additional-date row, the end moves to midnight of the new
            // start's day and the break is cleared, and no neighbour checks run; e.g. a start of
            // 08:30 on day D sets TimeTo to 00:00 on day D.
            if (resetTime && currentRow.IsAdditionalDate)
            {
                currentRow.TimeTo = new DateTime(newTimeFrom.Year, newTimeFrom.Month, newTimeFrom.Day);
                currentRow.Break = 0;
                return true;
            }

            // A start at exactly midnight skips this check. A start later than the current end is
            // accepted only when EntityId is null, and then the end is pulled back to midnight of
            // the start's day; a row with an EntityId is rejected.
            if (newTimeFrom.TimeOfDay != TimeSpan.Zero && newTimeFrom > currentRow.TimeTo)
            {
                if (currentRow.EntityId == null)
                {
                    currentRow.TimeTo = new DateTime(newTimeFrom.Year, newTimeFrom.Month, newTimeFrom.Day);
                    return true;
                }

                ErrorProvider.Instance.AddError(
                    new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeFrom_StartDateHigherEndDate"));
                return false;
            }

            // Row 0 has no predecessor to compare against.
            if (rowIndex == 0)
            {
                return true;
            }

            // Previous date Validation 
            var prevEmployeePresenceRow =
                xamGrid.Rows.ElementAt(rowIndex - 1).Data as EmployeePresenceEntryViewModel;
            // A predecessor whose Data is not a presence view model makes the new start invalid.
            if (prevEmployeePresenceRow == null)
            {
                return false;
            }

            // The start may equal the previous row's end but not precede it, with no check that
            // the two rows share a date; e.g. previous end 12:00 rejects a start of 11:45 and
            // accepts 12:00.
            if (newTimeFrom < prevEmployeePresenceRow.TimeTo)
            {
                ErrorProvider.Instance.AddError(
                    new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeFrom_StartDateLowerPreviousEndDate"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the time to.
        /// </summary>
        /// <param name="xamGrid">
        /// The xam grid.
        /// </param>
        /// <param name="currentRow">
        /// The current row.
        /// </param>
        /// <param name="newTimeTo">
        /// The new time to.
        /// </param>
        /// <param name="rowIndex">
        /// The row index.
        /// </param>
        /// <param name="resetTime">
        /// The reset time.
        /// </param>
        /// <returns>
        /// The validated/invalidated bool
        /// </returns>
        public static bool ValidateTimeTo(
            XamGrid xamGrid,
            EmployeePresenceEntryViewModel currentRow,
            DateTime newTimeTo,
            int rowIndex,
            bool resetTime)
        {
            // Same index bound as in ValidateTimeFrom.
            if (xamGrid.Rows.Count < rowIndex)
            {
                return false;
            }

            // With resetTime the end may lie before the start, which fits the midnight end that
            // ValidateTimeFrom writes on a reset.
            if (!resetTime && newTimeTo < currentRow.TimeFrom)
            {
                ErrorProvider.Instance.AddError(
                    new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_EndDateLessThanStartDate"));
                return false;
            }

            // Stays null for row 0, which then counts as having no predecessor.
            EmployeePresenceEntryViewModel prevEmployeePresenceRow = null;
            if (rowIndex != 0)
            {
                prevEmployeePresenceRow =
                xamGrid.Rows.ElementAtOrDefault(rowIndex - 1).Data as EmployeePresenceEntryViewModel;
            }

            bool isEmployeePresenecePrevDateNull = prevEmployeePresenceRow == null;

            // A row with neither a successor nor a predecessor has nothing to be checked against.
            var employeePresenceNextRow = xamGrid.Rows.ElementAtOrDefault(rowIndex + 1);
            // A row with neither neighbour is accepted without further checks.
            if (employeePresenceNextRow == null && isEmployeePresenecePrevDateNull)
            {
                return true;
            }

            // The next row only matters when its date equals the new end's date. A reset is
            // refused whenever such a row exists; otherwise the end may reach the next row's start
            // but not pass it, e.g. next start 14:00 rejects an end of 14:15.
            var nextEmployeePresenceRowEntryVM = employeePresenceNextRow?.Data as EmployeePresenceEntryViewModel;
            if (nextEmployeePresenceRowEntryVM != null)
            {
                // next date exists for same person
                bool isNextDate = nextEmployeePresenceRowEntryVM.Date.Date == newTimeTo.Date.Date;
                if (isNextDate && resetTime)
                {
                    ErrorProvider.Instance.AddError(
                        new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeFromTo_Reset_HasNextDate"));
                    return false;
                }

                if (newTimeTo > nextEmployeePresenceRowEntryVM.TimeFrom && isNextDate)
                {
                    ErrorProvider.Instance.AddError(
                        new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_EndDateHigherNextStartDate"));
                    return false;
                }
            }

            // Without a predecessor nothing is left to compare.
            if (isEmployeePresenecePrevDateNull)
            {
                return true;
            }

            bool isSameDate = prevEmployeePresenceRow.Date.Date == newTimeTo.Date.Date;
            // Rejected with the no-start message when the row's TimeFrom equals its Date value and
            // the previous row falls on the same date as the new end.
            if (currentRow.Date == currentRow.TimeFrom && isSameDate && isSameDate)
            {
                ErrorProvider.Instance.AddError(
                    new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_NoStartDate"));
                return false;
            }

            // An end at midnight is exempt. Otherwise, on the same date, the end must not fall
            // before the previous row's end; e.g. previous end 13:00 rejects a new end of 12:30.
            if (newTimeTo.TimeOfDay != TimeSpan.Zero && newTimeTo < prevEmployeePresenceRow.TimeTo && isSameDate)
            {
                ErrorProvider.Instance.AddError(
                    new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_EndDateLowerPreviousEndDate"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the invalid break style.
        /// </summary>
        /// <param name="xamGrid">
        /// The xam grid.
        /// </param>
        /// <param name="employeePresencesForDate">
        /// The employee presences for date.
        /// </param>
        public static void SetInvalidBreakStyle(XamGrid xamGrid, List<EmployeePresenceEntryViewModel> employeePresencesForDate)
        {
            // The break total starts as the sum of every entry's Break. The loop then adds the gap
            // before each following entry that has an EntityId; e.g. an entry ending 12:00
            // followed by one starting 12:30 adds 30 minutes. The list must be ordered by
            // TimeFrom, or the gaps can come out negative.
            var sumBreaks = employeePresencesForDate.Sum(r => r.Break);
            // Totals are in minutes: more than 540 minutes of work needs at least 45 minutes of
            // break, and more than 360 minutes needs at least 30.
            const long ThreeHoursInMinutes = 360;
            const long SixHoursInMinutes = 540;
            for (int i = 0; i < employeePresencesForDate.Count - 1; i++)
            {
                if (employeePresencesForDate[i + 1].EntityId != null)
                {
                    sumBreaks += (long)(employeePresencesForDate[i + 1].TimeFrom - employeePresencesForDate[i].TimeTo).TotalMinutes;
                }
            }

            // Only entries with an EntityId add working time. With no positive total the method
            // returns and the cell styles are left unchanged.
            var sumWorkingTimes = employeePresencesForDate.Sum(ep => ep.EntityId != null ? ep.ActualWorkingTime : 0);
            if (sumWorkingTimes <= 0)
            {
                return;
            }

            // The verdict comes from day totals, so every entry gets the same style; e.g. 400
            // minutes worked with 20 minutes of break marks all Break cells invalid, while 30
            // minutes of break marks them valid.
            foreach (var employeePresenceRow in employeePresencesForDate)
            {
                var breakRow = xamGrid.Rows.FirstOrDefault(r => r.Data.Equals(employeePresenceRow));
                if (breakRow == null)
                {
                    // Returns at the first entry that has no grid row, so the entries after it
                    // keep their previous style.
                    return;
                }

                var breakCell = breakRow.Cells["Break"];
                if ((sumWorkingTimes > SixHoursInMinutes && sumBreaks < 45) || (sumWorkingTimes > ThreeHoursInMinutes && sumBreaks < 30))
                {
                    // If the resource key is missing, the cast yields null and null is assigned as
                    // the cell style.
                    breakCell.Style = Application.Current.TryFindResource("InvalidBreakTimeStyle") as Style;
                }
                else
                {
                    breakCell.Style = Application.Current.TryFindResource("ValidBreakTimeStyle") as Style;
                }
            }
        }

        /// <summary>
        /// Gets the employee presences for date.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="employeePresenceRow">
        /// The employee presence row.
        /// </param>
        /// <returns>
        /// The List of EmployeePresenceEntryViewModels.
        /// </returns>
        public static List<EmployeePresenceEntryViewModel> GetEmployeePresencesForDate(EmployeePresenceRecordingViewModel context, EmployeePresenceEntryViewModel employeePresenceRow)
        {
            // Matches on calendar day only, ignoring the time, and orders by start so that
            // neighbours in the list are neighbours in time; e.g. entries starting at 13:00 and
            // 08:00 on the same day come back as 08:00, then 13:00.
            return context.EmployeePresences
                .Where(ep => ep.Date.Date == employeePresenceRow.Date.Date)
                .OrderBy(ep => ep.TimeFrom).ToList();
        }
        #endregion
    }
}
