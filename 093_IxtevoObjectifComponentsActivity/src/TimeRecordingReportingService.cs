/*
 * Produces an Excel workbook of planned versus actual working time per project user, through the
 * one operation that ExecuteCommand accepts. The export re-runs the tree query of the supplied
 * reporting view data without a row limit and turns its grid columns into report column
 * descriptions. It then builds a two-level row hierarchy of users, with their activities and cost
 * centers beneath. Working-time cells are matched to columns by a period prefix built from each
 * interval's start date, so CreateColumnKey must produce the same text the query put into its
 * column keys. Failures inside the export are logged and yield null.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    #region Using directives

    using log4net;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    #endregion

    /// <summary>
    /// Modelservice der fr die Erstellung der Zeiterfassungs Abweichungs Berichte zustndig ist.
    /// </summary>
    public class TimeRecordingReportingService : IModelService
    {
        #region static fields

        /// <summary>Der allgemeine Logger.</summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(TimeRecordingReportingService));

        #endregion static fields

        #region IModelService Members

        /// <summary>
        /// Fhrt die Aktionen einzelnen Aktionen (Standards) aus.
        /// </summary>
        /// <param name="operationId">The operation ID.</param>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>
        /// ViewData
        /// </returns>
        /// <exception cref="Exception">
        /// </exception>
        public ViewData ExecuteCommand(
            string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            // Operation ids are compared by exact, case-sensitive string equality.
            if (operationId == "ExportTimeRecordingReportingToExcel")
            {
                viewData = this.ExportTimeRecordingReportingToExcel(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any other id, including null, fails the call instead of returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return viewData;
        }

        #endregion IModelService Members

        /// <summary>Versucht einen Excel Report anhand der ViewData zu erstellen.<br /><br /><br /></summary>
        /// <param name="session">Der aktuelle Riasession Wrapeer.</param>
        /// <param name="contextEntity">der Ausgangskontext in den die aktion ausgefhrt wird</param>
        /// <param name="inputViewDatas">Die bergabedaten.</param>
        /// <param name="filter">Der gesetzte Filter.</param>
        /// <returns>nicht verwendete Rckgabepartameter </returns>
        public ViewData ExportTimeRecordingReportingToExcel(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input of the reporting view data type is used; other inputs are
            // ignored, and without one the method quietly returns null.
            ProjectTimeRecordingReportingViewData viewData = inputViewDatas.OfType<ProjectTimeRecordingReportingViewData>().FirstOrDefault();

            if (viewData == null)
            {
                return null;
            }

            // The file name is a fresh GUID in "N" format (32 hex digits, no hyphens), so parallel
            // exports into the shared temp folder get distinct files.
            string tempPath = Path.GetTempPath();
            string fileName = Guid.NewGuid().ToString("N");
            // The mail flag and the 150-row limit are only handed to ExcelReportGenerator below;
            // this method does not apply them itself.
            bool doNotSendReportPerMail = false;
            int reportMaxRowsLimit = 150;
            Color headerBackgroundColor = (Color)new ColorConverter().ConvertFromString("#666666");
            Color alternatingRowEvenColor = (Color)new ColorConverter().ConvertFromString("#f2f2f2");
            Color alternatingRowOddColor = (Color)new ColorConverter().ConvertFromString("#cccccc");
            Color headerForegroundColor = (Color)new ColorConverter().ConvertFromString("#000000");

            // The font comes from the entity the report belongs to, looked up by the input's
            // EntityId, and its family and size are passed to the generator for every cell.
            object parentEntity = EntityService.QueryEntity(session, viewData.EntityId);
            FontViewData defaultFont = DefaultFontService.GetDefaultFontForContext(session, parentEntity);

            // The thread's culture and UI culture are captured before any work so that the finally
            // block can put them back. Any change made while the report is generated then stays
            // local to this call.
            CultureInfo srcCultureInfo = Thread.CurrentThread.CurrentCulture;
            CultureInfo srcCultureUiInfo = Thread.CurrentThread.CurrentUICulture;

            // Column headers and period keys are always formatted with German rules, whatever
            // culture the session uses.
            CultureInfo cultureInfo = new CultureInfo("de-DE");
            // The time scale and interval bounds are read from the input before viewData is
            // replaced by the query result below. They therefore come from the caller's settings,
            // not from the re-queried data.
            TimeScaleUnit timeScaleUnit = (TimeScaleUnit)viewData.ScaledCostSettings.TimeScaleUnit;
            DateTime? reportStartDate = viewData.ScaledCostSettings.IntervalStartDate;
            DateTime? reportEndDate = viewData.ScaledCostSettings.IntervalEndDate;

            // no row limit set
            viewData = TreeQueryServiceFactory.QueryViewData(
                session,
                viewData.ViewDataId,
                viewData.QueryId,
                int.MaxValue,
                filter,
                viewData,
                0) as ProjectTimeRecordingReportingViewData;

            // The query result is cast with "as", so a result of another type ends the export with
            // null, just like no result.
            if (viewData == null)
            {
                return null;
            }

            // Everything from here on runs under one catch: a duplicate column key, an unsupported
            // time scale or an I/O error all end in a logged error and a null result.
            try
            {
                // Columns are built first, because CreateResultRows fills each row by looking up
                // these keys.
                Dictionary<string, ReportColumnInfo> columns = GetColumns(
                    session,
                    viewData.GridColumns.Items,
                    cultureInfo,
                    reportStartDate,
                    reportEndDate);

                List<HierarchicalReportRowData> rows = CreateResultRows(viewData, columns, timeScaleUnit, cultureInfo);

                // The file goes into the user's temp folder and is not deleted here; the returned
                // FilePath is the caller's only handle to it.
                FileInfo fileInfo = new FileInfo(Path.Combine(tempPath, fileName) + ".xlsx");
                // A clash is practically impossible with a new GUID, but if the file exists it is
                // not overwritten. The throw is caught below and the method returns null.
                if (fileInfo.Exists)
                {
                    throw new Exception("Unable to create new ExcelFile. File already exists");
                }

                // The using block disposes the stream before the file is inspected again, so the
                // length read below reflects everything the generator wrote.
                using (FileStream fs = new FileStream(fileInfo.FullName, FileMode.Create))
                {
                    ExcelReportGenerator excelReportGenerator = new ExcelReportGenerator(
                        reportMaxRowsLimit,
                        doNotSendReportPerMail,
                        headerBackgroundColor,
                        alternatingRowEvenColor,
                        alternatingRowOddColor,
                        headerForegroundColor);
                    excelReportGenerator.ExportHierarchical(columns, rows, fs, defaultFont.FontFamily, defaultFont.FontSize);
                }

                // FileInfo caches the state from the earlier Exists check, which was false.
                // Without Refresh, Exists and Length would still describe the missing file.
                fileInfo.Refresh();

                // If no file appeared, control falls through to the final return null.
                if (fileInfo.Exists)
                {
                    return new FileInfoViewData()
                    {
                        FilePath = fileInfo.FullName,
                        Name = fileInfo.Name,
                        FileSizeInBytes = fileInfo.Length,
                    };
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with their stack trace and swallowed, so callers only see
                // a null result.
                _logger.Error(ex.Message, ex);
            }
            finally
            {
                // Runs on success, on a caught failure and on the early return inside the try.
                Thread.CurrentThread.CurrentCulture = srcCultureInfo;
                Thread.CurrentThread.CurrentUICulture = srcCultureUiInfo;
            }

            return null;
        }


        /// <summary>
        /// Maps each grid column with a key to a report column description, keyed by that column
        /// key. Columns with a null key are left out of the report. A repeated key makes
        /// Dictionary.Add throw, which the export's catch turns into a null result.
        /// </summary>
        private static Dictionary<string, ReportColumnInfo> GetColumns(
            RiaSession session,
            List<GridColumnViewData> columns,
            CultureInfo cultureInfo,
            DateTime? reportStartDate,
            DateTime? reportEndDate)
        {
            // Each entry starts as a STRING column with the default style; the switch below only
            // overrides the types it knows.
            Dictionary<string, ReportColumnInfo> result = new Dictionary<string, ReportColumnInfo>();
            foreach (GridColumnViewData col in columns)
            {
                if (col.Key != null)
                {
                    ReportColumnInfo reportColInfo = new ReportColumnInfo()
                    {
                        DisplayName = col.DisplayName,
                        Datatype = ReportCellDataType.STRING,
                        Key = col.Key,
                        CellStyleFormat = ReportCellStyleFormat.DEFAULT,
                    };

                    // Working-time columns repeat once per period, so their headers get the period
                    // appended. With a key of "All||ActualWorkingTime" and no interval dates, a
                    // display name X becomes "X - All".
                    if (reportColInfo.Key.Contains("WorkingTimeDifference")
                        || reportColInfo.Key.Contains("PlannedWorkingTime")
                        || reportColInfo.Key.Contains("ActualWorkingTime"))
                    {
                        reportColInfo.DisplayName = $"{reportColInfo.DisplayName} - {GetDateTimeStringFromKey(reportColInfo.Key, cultureInfo, reportStartDate, reportEndDate)}";
                    }

                    // Long, Double and any unlisted kind fall through to the default and stay
                    // STRING.
                    switch (col.TreeQueryPropertyTypeKind)
                    {
                        case TreeQueryPropertyTypeKind.Integer:
                            reportColInfo.Datatype = ReportCellDataType.INTEGER;
                            break;
                        case TreeQueryPropertyTypeKind.Decimal:
                            reportColInfo.Datatype = ReportCellDataType.NUMBER;
                            reportColInfo.CellStyleFormat = ReportCellStyleFormat.DECIMAL_2_CELL;
                            break;
                        // Both date-time variants are exported as numbers. A date-only column gets
                        // the two-decimal number style, and any other format gets the date-time
                        // cell style.
                        case TreeQueryPropertyTypeKind.DateTime:
                            reportColInfo.Datatype = ReportCellDataType.NUMBER;
                            if (col.DateTimeFormat == DateTimeFormat.Date)
                            {
                                reportColInfo.CellStyleFormat = ReportCellStyleFormat.DECIMAL_2_CELL;
                            }
                            else
                            {
                                reportColInfo.CellStyleFormat = ReportCellStyleFormat.DATETIME_CELL;
                            }

                            break;
                        case TreeQueryPropertyTypeKind.Text:
                            reportColInfo.Datatype = ReportCellDataType.TEXT;
                            break;
                        case TreeQueryPropertyTypeKind.Boolean:
                            reportColInfo.Datatype = ReportCellDataType.BOOLEAN;
                            break;
                        case TreeQueryPropertyTypeKind.LocalizableString:
                            reportColInfo.Datatype = ReportCellDataType.LOCALIZABLE_STRING;
                            break;
                        case TreeQueryPropertyTypeKind.Icon:
                            reportColInfo.Datatype = ReportCellDataType.ICON;
                            break;
                        // Enum columns stay strings, but they carry the column's enum values for
                        // the generator.
                        case TreeQueryPropertyTypeKind.Enum:
                            reportColInfo.Datatype = ReportCellDataType.STRING;
                            reportColInfo.EnumValues = col.EnumValues;
                            break;
                        case TreeQueryPropertyTypeKind.Unknown:
                        case TreeQueryPropertyTypeKind.BlobSizeKiloBytes:
                            reportColInfo.Datatype = ReportCellDataType.STRING;
                            break;
                        case TreeQueryPropertyTypeKind.Long:
                        case TreeQueryPropertyTypeKind.Double:
                        default:
                            break;
                    }

                    result.Add(col.Key, reportColInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one top-level row per project user, in query order. Under each user it adds that
        /// user's activities and then that user's cost centers as child rows. Rows below the second
        /// level are never created.
        /// </summary>
        private List<HierarchicalReportRowData> CreateResultRows(
            ProjectTimeRecordingReportingViewData viewData,
            Dictionary<string, ReportColumnInfo> columns,
            TimeScaleUnit timeScaleUnit,
            CultureInfo cultureInfo)
        {
            List<HierarchicalReportRowData> result = new List<HierarchicalReportRowData>();

            // Projektuser
            foreach (ProjectTimeRecordingReportingProjectUserTreeViewData user in viewData.ProjectUsers.Items)
            {
                // Users and activities pass their AdditionalValues for column lookup.
                HierarchicalReportRowData resultRow = CreateResultRow(user, columns, timeScaleUnit, cultureInfo, user.Name, user.AdditionalValues, user.WorkingTimePerInterval?.Items);

                result.Add(resultRow);

                foreach (ProjectTimeRecordingReportingActivityTreeViewData activity in user.Activities.Items)
                {
                    HierarchicalReportRowData childRow0 = CreateResultRow(activity, columns, timeScaleUnit, cultureInfo, activity.Name, activity.AdditionalValues, activity.WorkingTimePerInterval?.Items);
                    resultRow.ChildRows.Add(childRow0);
                }

                foreach (ProjectTimeRecordingReportingCostCenterTreeViewData costCen in user.CostCenters.Items)
                {
                    // Cost centers pass no additional values, so their non-interval columns come
                    // only from Name or from matching properties on the view data.
                    HierarchicalReportRowData childRow1 = CreateResultRow(costCen, columns, timeScaleUnit, cultureInfo, costCen.Name, null, costCen.WorkingTimePerInterval?.Items);
                    resultRow.ChildRows.Add(childRow1);
                }
            }

            return result;
        }

        /// <summary>
        /// Fills one row's cells keyed by column key. Interval cells come first, then Name, then
        /// additional values, and finally public properties found by reflection. Columns matched by
        /// none of these stay absent from Data rather than being set to null. ChildRows always
        /// starts as an empty list, so callers can add to it directly.
        /// </summary>
        private static HierarchicalReportRowData CreateResultRow(
            ViewData rowViewData,
            Dictionary<string, ReportColumnInfo> columns,
            TimeScaleUnit timeScaleUnit,
            CultureInfo cultureInfo,
            string name,
            Dictionary<string, object> additionalValues,
            List<WorkingTimePerIntervalViewData> workingTimePerIntervals)
        {
            HierarchicalReportRowData result = new HierarchicalReportRowData();
            result.ChildRows = new List<HierarchicalReportRowData>();

            Dictionary<string, object> resultData = new Dictionary<string, object>();

            if (workingTimePerIntervals != null)
            {
                foreach (WorkingTimePerIntervalViewData intervalTime in workingTimePerIntervals)
                {
                    // Only the calendar date of the interval start is used, so a time of day
                    // cannot change the period key.
                    DateTime startDate = intervalTime.IntervalStartDate.Date;

                    string columnKey = CreateColumnKey(startDate, timeScaleUnit, cultureInfo);

                    // Every column is tested against every interval. The prefix ties a column to
                    // the interval's period, and the suffix picks which of the three values goes
                    // into it.
                    foreach (KeyValuePair<string, ReportColumnInfo> columnInfoEntry in columns)
                    {
                        // With a Month scale and an interval in month 3, the prefix is "03 "
                        // followed by the year. A key that begins with it and ends in
                        // "|ActualWorkingTime" receives that interval's actual time.
                        if (columnInfoEntry.Key.EndsWith("|ActualWorkingTime") && columnInfoEntry.Key.StartsWith(columnKey))
                        {
                            // Values are rounded to two decimals; Math.Round rounds exact
                            // midpoints to the even digit by default. Two intervals that produce
                            // the same prefix would add the same key twice and throw.
                            resultData.Add(columnInfoEntry.Key, Math.Round(intervalTime.ActualWorkingTime, 2));
                        }
                        else if (columnInfoEntry.Key.EndsWith("|PlannedWorkingTime") && columnInfoEntry.Key.StartsWith(columnKey))
                        {
                            resultData.Add(columnInfoEntry.Key, Math.Round(intervalTime.PlannedWorkingTime, 2));
                        }
                        else if (columnInfoEntry.Key.EndsWith("|WorkingTimeDifference") && columnInfoEntry.Key.StartsWith(columnKey))
                        {
                            resultData.Add(columnInfoEntry.Key, Math.Round(intervalTime.WorkingTimeDifference, 2));
                        }
                    }
                }
            }

            // This pass only touches columns the interval pass left empty, so a value taken from
            // an interval is never overwritten.
            foreach (var col in columns)
            {
                if (!resultData.ContainsKey(col.Key))
                {
                    // Name is the one column taken from the argument, not from the view data.
                    if (col.Key == "Name")
                    {
                        resultData.Add(col.Key, name);
                    }
                    else
                    {
                        // Square brackets are dropped before lookup, so a key written as "[X]" is
                        // looked up as "X".
                        var key = col.Key.Replace("[", "").Replace("]", "");
                        if (additionalValues != null && additionalValues.ContainsKey(key))
                        {
                            // This returns the same entry that ContainsKey just found; a null
                            // value is stored as null in the cell.
                            KeyValuePair<string, object> value = additionalValues.Where(x => x.Key == key).FirstOrDefault();
                            resultData.Add(col.Key, value.Value);
                        }
                        else
                        {
                            // The fallback uses a public instance property with that exact name on
                            // the row's runtime type. A column with no such property gets no cell.
                            PropertyInfo info = rowViewData.GetType()?.GetProperty(key);
                            if (info != null)
                            {
                                resultData.Add(col.Key, info.GetValue(rowViewData, null));
                            }
                        }
                    }
                }
            }

            result.Data = resultData;
            return result;
        }

        /// <summary>
        /// Formats the period part of a column key from an interval start date. The text must match
        /// the keys the query produced, or the interval values find no column.
        /// </summary>
        private static string CreateColumnKey(DateTime intervalStartDate, TimeScaleUnit timeScaleUnit, CultureInfo cultureInfo)
        {
            string columnPart;
            switch (timeScaleUnit)
            {
                case TimeScaleUnit.Day:
                    columnPart = intervalStartDate.Date.ToString("d", cultureInfo);
                    break;
                case TimeScaleUnit.Week:
                    // With CalendarWeekRule.FirstDay, week 1 is the week containing the first day
                    // of the year, counted from the culture's first weekday. The year shown is the
                    // calendar year of the interval start.
                    var weekOfYear = cultureInfo.Calendar.GetWeekOfYear(intervalStartDate, CalendarWeekRule.FirstDay, cultureInfo.DateTimeFormat.FirstDayOfWeek);
                    columnPart = $"{weekOfYear.ToString("d2")} {intervalStartDate.Year}";
                    break;
                case TimeScaleUnit.Month:
                    // Month and week numbers are zero-padded to two digits, for example "03",
                    // followed by a space and the year.
                    columnPart = $"{intervalStartDate.Month.ToString("d2")} {intervalStartDate.Year}";
                    break;
                case TimeScaleUnit.Quarter:
                    columnPart = $"Q{TimeScaleCalculator.GetQuarterOfDate(intervalStartDate)} {intervalStartDate.Year}";
                    break;
                case TimeScaleUnit.Year:
                    columnPart = intervalStartDate.Year.ToString();
                    break;
                // The whole-range scale has the single prefix "All", which
                // GetDateTimeStringFromKey turns back into a date range for the header.
                case TimeScaleUnit.Complete:
                    columnPart = "All";
                    break;
                default:
                    // Any other time scale throws, with the enum's name as the message, and the
                    // export's catch turns this into a null result.
                    throw new NotSupportedException(nameof(TimeScaleUnit));
            }

            return columnPart;
        }

        /// <summary>
        /// Derives the period text that GetColumns appends to a working-time column header, from
        /// the column key alone.
        /// </summary>
        private static string GetDateTimeStringFromKey(string columnKey, CultureInfo cultureInfo, DateTime? reportStartDate, DateTime? reportEndDate)
        {
            // The "All" prefix is checked case-insensitively. It only becomes an explicit
            // start-to-end date range when both bounds are set; otherwise it falls through and
            // yields "All".
            if (columnKey.StartsWith("All||", StringComparison.InvariantCultureIgnoreCase) && reportStartDate.HasValue && reportEndDate.HasValue)
            {
                return string.Format("{0} - {1}", reportStartDate.Value.Date.ToString("d", cultureInfo), reportEndDate.Value.Date.ToString("d", cultureInfo));
            }

            // Removing "||" and then the measure name leaves only the period. For example,
            // "All||PlannedWorkingTime" with a missing bound yields "All".
            string datePart = columnKey.Replace("||", "");
            if (datePart.Contains("ActualWorkingTime"))
            {
                return datePart.Replace("ActualWorkingTime", "");
            }
            else if (datePart.Contains("PlannedWorkingTime"))
            {
                return datePart.Replace("PlannedWorkingTime", "");
            }
            else if (datePart.Contains("WorkingTimeDifference"))
            {
                return datePart.Replace("WorkingTimeDifference", "");
            }
            else
            {
                return datePart;
            }
        }
    }
}
