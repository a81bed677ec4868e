/*
 * Supports an employee presence grid, where each row holds a date, a start time, an end time, a
 * break, and actual, available and overtime values, with all durations counted in whole minutes as
 * long. The three Record methods recompute a row's actual working time. They send the row through
 * ViewModelService.ExecuteOperation with the RecordEmployeePresence operation and then pass the
 * returned view data to UpdateEmployeePresenceRowData. That method copies the result into the row,
 * removes the row, or replaces it with a reset row. The Validate methods return true or false and
 * report rejections through ErrorProvider. They rely on the caller's rowIndex and on the
 * collection keeping rows in display order, so that the items at rowIndex - 1 and rowIndex + 1 are
 * the neighbouring rows. The remaining methods compute overtime per date, add and remove rows, and
 * convert between typed text and times.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers
{
    /// <summary>
    /// All members are static, and the only state is the two constants; everything else lives in
    /// the collection and view models passed in.
    /// </summary>
    public class EmployeePresenceHelper
    {
        /// <summary>
        /// Service id used by every server call in this class.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.EmployeePresenceService";
        /// <summary>
        /// Operation name shared by RecordTimeFrom, RecordTimeTo and RecordBreakTime.
        /// </summary>
        private const string OperationId = "RecordEmployeePresence";

        /// <summary>
        /// Shows a busy cursor and runs the Refresh operation, passing the recording view model as
        /// the context and as the only item of both lists. Any exception is swallowed, so a failed
        /// refresh leaves the view unchanged without telling the caller.
        /// </summary>
        public static void RefreshView(EmployeePresenceRecordingViewModel employeePresenceRecordingViewModel)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy);

                ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    "Refresh",
                    employeePresenceRecordingViewModel,
                    new List<EmployeePresenceRecordingViewModel> { employeePresenceRecordingViewModel },
                    new List<EmployeePresenceRecordingViewModel> { employeePresenceRecordingViewModel },
                    false);
            }
            catch (Exception)
            {
                // The finally block still runs after this return, so the cursor override is reset
                // on both success and failure.
                return;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Recomputes the row from TimeFrom, TimeTo and Break together, so it does not matter which
        /// field was just edited. It then records the row on the server and merges the result back
        /// into the collection.
        /// </summary>
        public static void RecordTimeFrom(EmployeePresenceEntryViewModel employeePresenceRow, ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, bool resetTime = false)
        {
            // This is computed before the server call, so the operation receives the new value.
            // Example: 08:00 to 12:30 with a 30-minute break gives 240.
            employeePresenceRow.ActualWorkingTime = CalculateActualWorkingTime(employeePresenceRow.TimeFrom, employeePresenceRow.TimeTo, employeePresenceRow.Break);
            // when actual working time is zero and the break is not deleted, the table would in this case show an invalid state
            if (!resetTime && employeePresenceRow.ActualWorkingTime == 0)
            {
                employeePresenceRow.Break = 0;
            }

            // A row that is not in the collection only gets the local recalculation above; no
            // server call is made.
            var rowIndex = employeePresences.IndexOf(employeePresenceRow);
            if (rowIndex == -1)
            {
                return;
            }

            // A null result tells UpdateEmployeePresenceRowData that the row records no working
            // time, which leads to removing or resetting the row instead of copying data into it.
            var updatedRow = ViewModelService.ExecuteOperation<EmployeePresenceEntryViewData>(
                ModelServiceId,
                OperationId,
                employeePresenceRow.ParentViewModel,
                employeePresenceRow);

            UpdateEmployeePresenceRowData(employeePresences, employeePresenceRow, updatedRow, rowIndex);
        }

        /// <summary>
        /// Runs the same steps as RecordTimeFrom, including clearing the break when working time
        /// comes out as zero, unless resetTime is set.
        /// </summary>
        public static void RecordTimeTo(EmployeePresenceEntryViewModel employeePresenceRow, ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, bool resetTime = false)
        {
            employeePresenceRow.ActualWorkingTime = CalculateActualWorkingTime(employeePresenceRow.TimeFrom, employeePresenceRow.TimeTo, employeePresenceRow.Break);
            // when actual working time is zero and the break is not deleted, the table would in this case show an invalid state
            if (!resetTime && employeePresenceRow.ActualWorkingTime == 0)
            {
                employeePresenceRow.Break = 0;
            }

            var rowIndex = employeePresences.IndexOf(employeePresenceRow);
            if (rowIndex == -1)
            {
                return;
            }

            var updatedRow = ViewModelService.ExecuteOperation<EmployeePresenceEntryViewData>(
                ModelServiceId,
                OperationId,
                employeePresenceRow.ParentViewModel,
                employeePresenceRow);

            UpdateEmployeePresenceRowData(employeePresences, employeePresenceRow, updatedRow, rowIndex);
        }

        /// <summary>
        /// Runs the same steps as the other Record methods, but it never clears the break, so an
        /// entered break stays even when working time is zero.
        /// </summary>
        public static void RecordBreakTime(EmployeePresenceEntryViewModel employeePresenceRow, ObservableCollection<EmployeePresenceEntryViewModel> employeePresences)
        {
            employeePresenceRow.ActualWorkingTime = CalculateActualWorkingTime(employeePresenceRow.TimeFrom, employeePresenceRow.TimeTo, employeePresenceRow.Break);

            var rowIndex = employeePresences.IndexOf(employeePresenceRow);
            if (rowIndex == -1)
            {
                return;
            }

            var updatedRow = ViewModelService.ExecuteOperation<EmployeePresenceEntryViewData>(
                ModelServiceId,
                OperationId,
                employeePresenceRow.ParentViewModel,
                employeePresenceRow);

            UpdateEmployeePresenceRowData(employeePresences, employeePresenceRow, updatedRow, rowIndex);
        }

        /// <summary>
        /// Runs MoveToPreviousMonth with the context in both lists. The `as` cast returns null when
        /// the result is not a recording view model.
        /// </summary>
        public static EmployeePresenceRecordingViewModel MoveToPreviousMonth(EmployeePresenceRecordingViewModel context)
        {
            var result = ViewModelService.ExecuteOperation(
                ModelServiceId,
                "MoveToPreviousMonth",
                context,
                new List<ViewModel> { context },
                new List<ViewModel> { context },
                false);

            return result as EmployeePresenceRecordingViewModel;
        }

        /// <summary>
        /// Unlike MoveToPreviousMonth, the second list passed to ExecuteOperation is empty here.
        /// </summary>
        public static EmployeePresenceRecordingViewModel MoveToNextMonth(EmployeePresenceRecordingViewModel context)
        {
            var result = ViewModelService.ExecuteOperation(
                ModelServiceId,
                "MoveToNextMonth",
                context,
                new List<ViewModel> { context },
                new List<ViewModel>(),
                false);

            return result as EmployeePresenceRecordingViewModel;
        }

        /// <summary>
        /// Decides how the server result lands in the grid. A non-null updatedRow is copied into
        /// the row. A null result removes the row when its date has other rows or the row is not
        /// eligible for a reset; otherwise the row is replaced in place by a fresh row with zero
        /// break and zero working time. Example: a date holding two rows whose second row returns
        /// null has two same-date rows, so the second row is removed and the first becomes the
        /// primary row.
        /// </summary>
        public static void UpdateEmployeePresenceRowData(ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, EmployeePresenceEntryViewModel employeePresenceRow, EmployeePresenceEntryViewData updatedRow, int rowIndex)
        {
            var rowsWithSameDate = employeePresences.Where(ep => ep.Date.Date == employeePresenceRow.Date.Date).ToList();
            var rowIsAdditionalDate = rowsWithSameDate.Count > 1;
            // The row is reset only when it is the single Synchronized row of its date, or when it
            // is an Added row whose date matches no row in the collection.
            var rowToReset = (rowsWithSameDate.Count == 0 && employeePresenceRow.ViewModelState == ViewModelState.Added)
                             || (rowsWithSameDate.Count == 1 && employeePresenceRow.ViewModelState == ViewModelState.Synchronized);
            var rowRecordsWorkingTime = updatedRow != null;
            // This checks presence again independently of rowIndex, but removal below still uses
            // the caller's rowIndex, so that index must match the row's position.
            var rowExists = !(employeePresences.IndexOf(employeePresenceRow) == -1);


            if (rowRecordsWorkingTime)
            {
                employeePresenceRow.InternalCopyFromViewData(updatedRow);
                return;
            }

            if (rowIsAdditionalDate || !rowToReset)
            {
                if (rowsWithSameDate.Contains(employeePresenceRow))
                {
                    rowsWithSameDate.Remove(employeePresenceRow);
                }

                // With the handled row taken out of the local list, the first remaining same-date
                // row in collection order becomes the non-additional row for that date.
                var nextRowWithSameDate = rowsWithSameDate.FirstOrDefault();
                if (nextRowWithSameDate != null)
                {
                    nextRowWithSameDate.IsAdditionalDate = false;
                }

                if (rowExists)
                {
                    employeePresences.RemoveAt(rowIndex);
                }
            }
            else
            {
                // The replacement keeps the date, times and available working time but starts as a
                // new, unsaved view model with no entity behind it.
                var rowWithResetData = new EmployeePresenceEntryViewModel();
                rowWithResetData.InitNew(null, employeePresenceRow.ParentViewModel);
                rowWithResetData.Date = employeePresenceRow.Date;
                rowWithResetData.TimeFrom = employeePresenceRow.TimeFrom;
                rowWithResetData.TimeTo = employeePresenceRow.TimeTo;
                rowWithResetData.Break = 0;
                rowWithResetData.ActualWorkingTime = 0;
                rowWithResetData.AvailableWorkingTime = employeePresenceRow.AvailableWorkingTime;

                // The new row is registered in ViewModelCache, as CreateEmployeePresenceRow does
                // for its rows.
                ViewModelCache.CacheViewModel(rowWithResetData);

                if (rowExists)
                {
                    employeePresences.RemoveAt(rowIndex);
                }

                
                // Insert requires rowIndex to be at most Count, otherwise it throws
                // ArgumentOutOfRangeException. This matters when the row was not in the collection
                // and nothing was removed first.
                employeePresences.Insert(rowIndex, rowWithResetData);
            }
        }

        /// <summary>
        /// The difference is truncated to whole minutes, the break is subtracted, and negative
        /// results are clamped to 0. Example: 08:00 to 08:20 with a 30-minute break gives -10,
        /// which returns 0.
        /// </summary>
        public static long CalculateActualWorkingTime(DateTime timeFrom, DateTime timeTo, long breakTime)
        {
            var timeDifference = timeTo - timeFrom;
            var result = (long) timeDifference.TotalMinutes - breakTime;
            if (result < 0)
            {
                return 0;
            }


            return result;
        }

        /// <summary>
        /// Returns true only when the new start time is allowed. Some accepted cases also adjust
        /// currentRow.TimeTo or Break as a side effect.
        /// </summary>
        public static bool ValidateTimeFrom(ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, EmployeePresenceEntryViewModel currentRow, DateTime newTimeFrom, int rowIndex, bool resetTime)
        {
            // A rowIndex equal to Count still passes this check.
            if (employeePresences.Count < rowIndex)
            {
                return false;
            }

            // Resetting an additional row moves its end to midnight of the new start's date and
            // clears the break, and it skips all other checks.
            if (resetTime && currentRow.IsAdditionalDate)
            {
                currentRow.TimeTo = new DateTime(newTimeFrom.Year, newTimeFrom.Month, newTimeFrom.Day, 0, 0, 0);
                currentRow.Break = 0;
                return true;
            }


            // A start at midnight is never compared with the end. A later start on an unsaved row,
            // where EntityId is null, moves the end to midnight of that day instead of being
            // rejected.
            if (newTimeFrom.TimeOfDay != TimeSpan.Zero && newTimeFrom > currentRow.TimeTo)
            {
                // when the user wants to reset it for the first select, it should be at the end the same date
                if (currentRow.EntityId == null)
                {
                    currentRow.TimeTo = new DateTime(newTimeFrom.Year, newTimeFrom.Month, newTimeFrom.Day, 0, 0, 0);
                    return true;
                }

                ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeFrom_StartDateHigherEndDate"));
                return false;
            }

            // The first row has no previous row to compare against.
            if (rowIndex == 0)
            {
                return true;
            }

            var previousRow = employeePresences.ElementAt(rowIndex - 1);
            if (previousRow == null)
            {
                return false;
            }

            // The new start must not be earlier than the previous row's end. This comparison does
            // not check whether both rows share a date.
            if (newTimeFrom < previousRow.TimeTo)
            {
                ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeFrom_StartDateLowerPreviousEndDate"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The neighbouring rows are read with ElementAtOrDefault, so indexes outside the
        /// collection yield null and count as no neighbour.
        /// </summary>
        public static bool ValidateTimeTo(ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, EmployeePresenceEntryViewModel currentRow, DateTime newTimeTo, int rowIndex, bool resetTime)
        {
            if (employeePresences.Count < rowIndex)
            {
                return false;
            }

            // When resetTime is true, an end before the start is allowed at this step.
            if (!resetTime && newTimeTo < currentRow.TimeFrom)
            {
                ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_EndDateLessThanStartDate"));
                return false;
            }

            EmployeePresenceEntryViewModel previousRow = null;
            if (rowIndex != 0)
            {
                previousRow = employeePresences.ElementAtOrDefault(rowIndex - 1);
            }

            var noRowToCompare = previousRow == null;

            var nextRow = employeePresences.ElementAtOrDefault(rowIndex + 1);
            if (nextRow == null && noRowToCompare)
            {
                return true;
            }

            // The next row only matters when it falls on the same date as the new end. There it
            // forbids a reset, and it forbids an end later than that row's start.
            if (nextRow != null)
            {
                var row = nextRow;
                var isSameDate = row.Date.Date == newTimeTo.Date.Date;

                if (isSameDate && resetTime)
                {
                    ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeFromTo_Reset_HasNextDate"));
                    return false;
                }

                if (newTimeTo > row.TimeFrom && isSameDate)
                {
                    ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_EndDateHigherNextStartDate"));
                    return false;
                }
            }

            if (noRowToCompare)
            {
                return true;
            }

            // The remaining checks apply only when a previous row exists.
            var previousRowSameDate = previousRow.Date.Date == newTimeTo.Date.Date;

            // Rejects the new end when currentRow.TimeFrom equals currentRow.Date exactly and the
            // previous row has the new end's date.
            if (currentRow.Date == currentRow.TimeFrom && previousRowSameDate && previousRowSameDate)
            {
                ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_NoStartDate"));
                return false;
            }

            // An end at midnight skips this check. Otherwise the new end may not fall before the
            // previous row's end on the same date.
            if (newTimeTo.TimeOfDay != TimeSpan.Zero && newTimeTo < previousRow.TimeTo && previousRowSameDate)
            {
                ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidTimeTo_EndDateLowerPreviousEndDate"));
                return false;
            }


            return true;
        }

        /// <summary>
        /// An unchanged or negative break returns false without adding an error, so callers see no
        /// change and a rejection alike.
        /// </summary>
        public static bool ValidateBreak(EmployeePresenceEntryViewModel currentRow, long newBreak)
        {
            if (currentRow.Break == newBreak || newBreak < 0)
            {
                return false;
            }

            var differenceBetweenDateInMinutes = (long)(currentRow.TimeTo - currentRow.TimeFrom).TotalMinutes;
            // An end at midnight accepts any non-negative break without comparing it to the span.
            if (currentRow.TimeTo.TimeOfDay == TimeSpan.Zero)
            {
                return true;
            }

            // A break may use up the whole span. Example: 09:00 to 10:00 is 60 minutes, so a break
            // of 60 passes and a break of 61 is rejected.
            if (newBreak > differenceBetweenDateInMinutes)
            {
                ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|EmployeePresencesView_Exception_InvalidBreak"));
                return false;
            }


            return true;
        }

        /// <summary>
        /// Overtime is shown only on the last row of the list, so the list should be ordered the
        /// way GetEmployeePresencesForDate orders it. All other rows of the date are cleared to
        /// null.
        /// </summary>
        public static void SetOvertimeForLastRow(List<EmployeePresenceEntryViewModel> employeePresencesForDate)
        {
            foreach (var employeePresence in employeePresencesForDate)
            {
                employeePresence.Overtime = null;
            }

            if (employeePresencesForDate.Count == 0)
            {
                return;
            }

            employeePresencesForDate.Last().Overtime = CalculateOverTimeOfSameDate(employeePresencesForDate);
        }

        /// <summary>
        /// Overtime is the summed actual working time of the date minus the first row's available
        /// time. Example: rows of 240 and 200 minutes against 480 available give -40. The result is
        /// null for an empty list or when the first row is unsaved.
        /// </summary>
        public static long? CalculateOverTimeOfSameDate(List<EmployeePresenceEntryViewModel> employeePresencesOfDate)
        {
            var totalWorkingTime = employeePresencesOfDate.Sum(ep => ep.ActualWorkingTime);
            // Sum over an empty list is 0, so this check rather than the sum is what yields null
            // here.
            if (employeePresencesOfDate.Count == 0)
            {
                return null;
            }
            var firstRow = employeePresencesOfDate.First();
            var availableWorkingTime = firstRow.AvailableWorkingTime;
            long? result = totalWorkingTime - availableWorkingTime;

            if (firstRow.EntityId == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Matches rows on the date part only and orders them by start time. OrderBy is stable, so
        /// rows with equal starts keep their collection order.
        /// </summary>
        public static List<EmployeePresenceEntryViewModel> GetEmployeePresencesForDate(ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, EmployeePresenceEntryViewModel employeePresenceRow)
        {
            return employeePresences
                .Where(ep => ep.Date.Date == employeePresenceRow.Date.Date)
                .OrderBy(ep => ep.TimeFrom)
                .ToList();
        }

        /// <summary>
        /// Only has an effect when the row's parent is a recording view model. The row's actual
        /// working time is subtracted from both month totals, so calling this twice for one row
        /// subtracts it twice.
        /// </summary>
        public static void RecalculateTotalOvertime(EmployeePresenceEntryViewModel clickedEmployeePresenceRow)
        {
            if (clickedEmployeePresenceRow.ParentViewModel is EmployeePresenceRecordingViewModel employeePresenceRecordingViewModel)
            {
                employeePresenceRecordingViewModel.TotalOvertimeForCurrentMonth = employeePresenceRecordingViewModel.TotalOvertimeForCurrentMonth - clickedEmployeePresenceRow.ActualWorkingTime;
                employeePresenceRecordingViewModel.ActualWorkingTimeSummary -= clickedEmployeePresenceRow.ActualWorkingTime;
            }
        }

        public static void RemoveEmployeePresence(ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, EmployeePresenceEntryViewModel clickedEmployeePresenceRow, int rowIndex)
        {
            // Leaves the collection unchanged when rowIndex is past the end or is 0, so the first
            // row is never removed by this method.
            if (employeePresences.Count() - 1 < rowIndex || rowIndex - 1 < 0)
            {
                return;
            }

            // The row leaves the collection first. Its entity is then deleted only when the row
            // has been saved.
            employeePresences.RemoveAt(rowIndex);
            DeleteEmployeePresenceEntity(clickedEmployeePresenceRow);
        }

        /// <summary>
        /// Unsaved rows have no EntityId, so nothing is sent for them.
        /// </summary>
        private static void DeleteEmployeePresenceEntity(EmployeePresenceEntryViewModel employeePresenceToDelete)
        {
            if (employeePresenceToDelete.EntityId != null)
            {
                ViewModelService.DeleteEntity(employeePresenceToDelete.EntityId, true);
            }
        }

        /// <summary>
        /// Adds a row after the last row of the given date. The new row starts one hour after that
        /// row's end and lasts one hour. Example: a last end of 17:00 gives 18:00 to 19:00, while a
        /// last end of 22:30 would run past midnight and returns null. The method also returns null
        /// when rowsWithCurrentDate is empty.
        /// </summary>
        public static EmployeePresenceEntryViewModel CreateEmployeePresenceRow(ObservableCollection<EmployeePresenceEntryViewModel> employeePresences, IEnumerable<EmployeePresenceEntryViewModel> rowsWithCurrentDate, DateTime date, int rowIndex)
        {
            var lastRow = rowsWithCurrentDate.LastOrDefault();
            if (lastRow == null)
            {
                return null;
            }

            var timeFrom = lastRow.TimeTo.AddHours(1);
            var timeTo = timeFrom.AddHours(1);

            if (timeFrom.Date.Date > date.Date || timeTo.Date.Date > date.Date)
            {
                return null;
            }

            // Overtime is cleared on the existing rows because the new row, as the new last row of
            // the date, carries the date's overtime.
            foreach (var row in rowsWithCurrentDate)
            {
                row.Overtime = null;
            }

            var employeePresence = new EmployeePresenceEntryViewModel();
            employeePresence.InitNew(null, lastRow.ParentViewModel);
            employeePresence.Date = date;
            employeePresence.TimeFrom = timeFrom;
            employeePresence.TimeTo = timeTo;
            employeePresence.IsAdditionalDate = true;
            // This overtime is computed from the existing rows only; the new row's own working
            // time is not included.
            employeePresence.Overtime = CalculateOverTimeOfSameDate(rowsWithCurrentDate.ToList());
            employeePresence.AvailableWorkingTime = lastRow.AvailableWorkingTime;

            ViewModelCache.CacheViewModel(employeePresence);

            // The row is inserted after as many positions as the date has rows. This lands after
            // the date's block when rowIndex points at the block's first row.
            employeePresences.Insert(rowIndex + rowsWithCurrentDate.Count(), employeePresence);

            return employeePresence;
        }

        /// <summary>
        /// Formats any value whose string form parses as a date and time as 24-hour HH:mm; anything
        /// else gives an empty string. The value must not be null, because ToString is called on it
        /// directly.
        /// </summary>
        public static string ConvertToDisplayValue(object value)
        {
            if (DateTime.TryParse(value.ToString(), out var actualTimeValue))
            {
                return actualTimeValue.ToString("HH:mm");
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns a count of minutes into hours and minutes with a sign prefix. Example: "75" gives
        /// "01:15" and "-135" gives "-02:15". D2 only sets a minimum width, so 6000 minutes gives
        /// "100:00".
        /// </summary>
        public static string ConvertTimeValue(string value)
        {
            if (long.TryParse(value, out var actualTimeValue))
            {
                var stringFormat = "{0:D2}:{1:D2}";
                if (actualTimeValue < 0)
                {
                    actualTimeValue = Math.Abs(actualTimeValue);
                    stringFormat = "-{0:D2}:{1:D2}";
                }

                return string.Format(stringFormat, (int)(actualTimeValue / 60), (int)(actualTimeValue - ((int)(actualTimeValue / 60) * 60)));
            }

            return string.Empty;
        }

        /// <summary>
        /// Parses typed time text onto the date of `parameter`. Empty input gives midnight of that
        /// date, while invalid input gives null.
        /// </summary>
        public static DateTime? ConvertFromDisplayValue(string enteredString, DateTime parameter)
        {
            try
            {
                if (string.IsNullOrEmpty(enteredString))
                {
                    return parameter.Date;
                }

                // Separators are normalised first, so "8.30" and "8-30" reach the checks below as
                // "8:30".
                enteredString = ReplaceCommonCharacters(enteredString);

                if (enteredString.Contains(":"))
                {
                    // At most two parts of up to two characters each are allowed, with hours up to
                    // 23 and minutes up to 59. Input such as "8:" fails because its minute part is
                    // empty.
                    var splittedTime = enteredString.Split(':').ToList();

                    if (splittedTime.Count > 2 ||
                        splittedTime.Any(part => part.Length > 2) ||
                        !long.TryParse(splittedTime[0], out var hours) || hours > 23 ||
                        !long.TryParse(splittedTime[1], out var minutes) || minutes > 59)
                    {
                        return null;
                    }
                }
                else if (long.TryParse(enteredString, out var convertedValue) && enteredString.Length < 5)
                {
                    switch (enteredString.Length)
                    {
                        case 1:
                            enteredString = string.Format("{0}:00", convertedValue);
                            break;
                        case 2:
                            if (convertedValue > 23)
                            {
                                return null;
                            }

                            enteredString = enteredString + ":00";
                            break;
                        case 3:
                            enteredString = enteredString.Insert(1, ":");
                            break;
                        case 4:
                            enteredString = enteredString.Insert(2, ":");

                            var splittedTime = enteredString.Split(':');
                            if (!long.TryParse(splittedTime[0], out var hours) || hours > 23)
                            {
                                return null;
                            }

                            if (!long.TryParse(splittedTime[1], out var minutes) || hours > 59)
                            {
                                return null;
                            }

                            break;
                        default:
                            return null;
                    }
                }
                else
                {
                    return null;
                }

                // A span over 24 hours falls back to midnight of the date. Otherwise the parsed
                // time of day is added to that date.
                if (TimeSpan.TryParse(enteredString, out var resultTimeSpan))
                {
                    if (resultTimeSpan.TotalHours > 24)
                    {
                        return parameter.Date;
                    }

                    return parameter.Date + resultTimeSpan;
                }

                return null;
            }
            catch (Exception)
            {
                // Any exception gives null, the same result as invalid input, so callers cannot
                // tell the two apart.
                return null;
            }
        }

        /// <summary>
        /// Maps five common separators to ':'. Because '-' is among them, a leading minus sign
        /// never survives as a sign.
        /// </summary>
        private static string ReplaceCommonCharacters(string enteredString)
        {
            enteredString = enteredString.Replace(",", ":");
            enteredString = enteredString.Replace(";", ":");
            enteredString = enteredString.Replace(".", ":");
            enteredString = enteredString.Replace("-", ":");
            enteredString = enteredString.Replace("_", ":");
            return enteredString;
        }
    }
}
