/*
 * Exports the selected employee presence recording to an Excel file and opens it. Execute checks
 * the context, asks for a target path in a save dialog and, with a wait cursor shown, calls
 * Export. Export builds six column definitions and a flat list of row data that share the same
 * string keys, then passes both to CreateExcelFile, which streams them through
 * ExcelReportGenerator. The rows are the month's entries sorted by date and start time, followed
 * by an empty spacer row and two bold summary rows for actual and planned totals. Any exception
 * inside Export goes to the output and error providers instead of propagating.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Linq;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Globalization;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class EmployeePresenceRecordingViewExportPresenceRecordingCommand : ViewModelCommand<EmployeePresenceRecordingViewModel>
    {
        public override void Execute(EmployeePresenceRecordingViewModel contextViewModel, object contextView)
        {
            // Without a recording there is nothing to export, so only an error message is shown
            // and no file is written.
            if (contextViewModel == null)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("EmployeePresencesView_Exception_NoExportSelected"));
                return;
            }

            // Default file name offered in the dialog: the name, the user's full name and the
            // current month joined by single spaces.
            string fileName = contextViewModel.Name + " " + contextViewModel.DatabaseUserFullName + " " + contextViewModel.CurrentMonth;

            // ShowSaveFileDialog writes the chosen path back into fileName through ref; a false
            // result ends the command without exporting.
            if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("EmployeePresencesView_Message_SaveFileDialogFilter"), ref fileName))
            {
                // An empty path is rejected even after a true dialog result, because a FileStream
                // cannot be opened on it.
                if (string.IsNullOrEmpty(fileName))
                    return;

                // The wait cursor is reset right after Export. Export catches its own exceptions,
                // so the reset is also reached after a failed export.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(EmployeePresenceRecordingViewModel));
                Export(contextViewModel, fileName);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Column keys are shared by CreateColumnInfos and every row builder, and the row Data
        /// dictionaries use the same strings. The keys must stay distinct, because each dictionary
        /// is filled with Add, which throws on a duplicate key.
        /// </summary>
        string EmployeePresenceDate = "employeePresenceDate";
        string EmployeePresenceTimeFrom = "employeePresenceTimeFrom";
        string EmployeePresenceTimeTo = "employeePresenceTimeTo";
        string EmployeePresenceBreak = "employeePresenceBreak";
        string EmployeePresenceActualWorkingTime = "employeePresenceActualWorkingTime";
        string EmployeePresenceActualOvertime = "employeePresenceActualOvertime";

        /// <summary>
        /// Builds the columns and rows, writes the workbook to filePath and opens it. Any
        /// exception, including one from opening the file, is caught and logged here.
        /// </summary>
        private void Export(EmployeePresenceRecordingViewModel contextViewModel, string filePath)
        {
            try
            {
                //Setup report structure
                Dictionary<string, ReportColumnInfo> columnInfos = CreateColumnInfos();
                // ToList takes a snapshot of the entries, so sorting and row creation work on a
                // fixed list.
                List<HierarchicalReportRowData> hierarchicalReportRowDatas = CreateHierarchicalReportRowDatas(contextViewModel.EmployeePresences.ToList(), contextViewModel);

                FileInfoViewModel fileInfoViewModel = CreateExcelFile(contextViewModel, columnInfos, hierarchicalReportRowDatas, filePath);
                // Process.Start with a file path opens the finished workbook in the application
                // associated with its extension.
                Process.Start(filePath);
            }
            catch (Exception exc)
            {
                // Appends the localized failure text to the last output message and passes the
                // exception to the error provider. Nothing is rethrown.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize(nameof(LocalizationResources.OutputProvider_Failed)));
                ErrorProvider.Instance.AddError(exc);
            }
        }

        /// <summary>
        /// Defines six report columns with localized headers. Each column pairs a cell style with
        /// the data type that the rows store under that key.
        /// </summary>
        private Dictionary<string, ReportColumnInfo> CreateColumnInfos()
        {
            Dictionary<string, ReportColumnInfo> result = new Dictionary<string, ReportColumnInfo>();
            ReportColumnInfo columnInfo;

            columnInfo = new ReportColumnInfo { Key = EmployeePresenceDate, DisplayName = LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_HeaderText_Date)).ToString(), CellStyleFormat = ReportCellStyleFormat.Date, Datatype = ReportCellDataType.DateTime };
            result.Add(EmployeePresenceDate, columnInfo);
            columnInfo = new ReportColumnInfo { Key = EmployeePresenceTimeFrom, DisplayName = LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_HeaderText_TimeFrom)).ToString(), CellStyleFormat = ReportCellStyleFormat.Time, Datatype = ReportCellDataType.TimeSpan };
            result.Add(EmployeePresenceTimeFrom, columnInfo);
            columnInfo = new ReportColumnInfo { Key = EmployeePresenceTimeTo, DisplayName = LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_HeaderText_TimeTo)).ToString(), CellStyleFormat = ReportCellStyleFormat.Time, Datatype = ReportCellDataType.TimeSpan };
            result.Add(EmployeePresenceTimeTo, columnInfo);
            // The break column is typed as text/object because it holds both the entries' Break
            // values and the label strings of the two summary rows.
            columnInfo = new ReportColumnInfo { Key = EmployeePresenceBreak, DisplayName = LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_HeaderText_Break)).ToString(), CellStyleFormat = ReportCellStyleFormat.Text, Datatype = ReportCellDataType.Object };
            result.Add(EmployeePresenceBreak, columnInfo);
            columnInfo = new ReportColumnInfo { Key = EmployeePresenceActualWorkingTime, DisplayName = LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_HeaderText_Duration)).ToString(), CellStyleFormat = ReportCellStyleFormat.Time, Datatype = ReportCellDataType.TimeSpan };
            result.Add(EmployeePresenceActualWorkingTime, columnInfo);
            columnInfo = new ReportColumnInfo { Key = EmployeePresenceActualOvertime, DisplayName = LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_HeaderText_Overtime)).ToString(), CellStyleFormat = ReportCellStyleFormat.Time, Datatype = ReportCellDataType.TimeSpan };
            result.Add(EmployeePresenceActualOvertime, columnInfo);

            return result;
        }

        /// <summary>
        /// Produces one row per entry, ordered by Date and then TimeFrom, then appends an empty row
        /// and the two summary rows. With no entries the result is just those three rows.
        /// </summary>
        private List<HierarchicalReportRowData> CreateHierarchicalReportRowDatas(List<EmployeePresenceEntryViewModel> employeePresenceEntries, EmployeePresenceRecordingViewModel contextViewModel)
        {
            List<HierarchicalReportRowData> result = new List<HierarchicalReportRowData>();

            //in month
            foreach (EmployeePresenceEntryViewModel employeePresenceEntryViewModel in employeePresenceEntries.OrderBy(st => st.Date).ThenBy(st=>st.TimeFrom))
            {
                HierarchicalReportRowData reportRowData = CreateReportRowDataForPresenceEntries(contextViewModel, employeePresenceEntryViewModel);
                result.Add(reportRowData);
            }

            HierarchicalReportRowData reportRowDataEmptyRow = CreateReportRowDataEmptyRow();
            HierarchicalReportRowData reportRowDataSummaryFirstRow = CreateReportRowDataForSummaryFirstRow(contextViewModel);
            HierarchicalReportRowData reportRowDataSummarySecondRow = CreateReportRowDataForSummarySecondRow(contextViewModel);


            result.Add(reportRowDataEmptyRow);
            result.Add(reportRowDataSummaryFirstRow);
            result.Add(reportRowDataSummarySecondRow);

            return result;
        }

        /// <summary>
        /// A row with an empty Data dictionary and no children, placed as a blank spacer between
        /// the entries and the summaries.
        /// </summary>
        private HierarchicalReportRowData CreateReportRowDataEmptyRow()
        {
            HierarchicalReportRowData result = new HierarchicalReportRowData();
            result.Data = new Dictionary<string, object>();
            result.ChildRows = new List<HierarchicalReportRowData>();

            return result;
        }

        /// <summary>
        /// First summary row: a label in the break column, the month's actual working time, and the
        /// formatted overtime total, all shown in bold.
        /// </summary>
        private HierarchicalReportRowData CreateReportRowDataForSummaryFirstRow(EmployeePresenceRecordingViewModel contextViewModel)
        {
            HierarchicalReportRowData result = new HierarchicalReportRowData();
            result.Data = new Dictionary<string, object>();
            result.ChildRows = new List<HierarchicalReportRowData>();

            result.Data.Add(EmployeePresenceBreak, LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_TextBox_ActualWorkingTimeSum_Actual)).ToString());
            // The summary is counted in minutes, and multiplying by TicksPerMinute turns it into a
            // TimeSpan. For example, 9630 minutes becomes 6 days 16:30.
            TimeSpan actualWorkingTimeSum = new TimeSpan(contextViewModel.ActualWorkingTimeSummary * TimeSpan.TicksPerMinute);
            result.Data.Add(EmployeePresenceActualWorkingTime, actualWorkingTimeSum);
            TimeSpan? total = contextViewModel.TotalOvertimeForCurrentMonth.HasValue
                ? new TimeSpan(contextViewModel.TotalOvertimeForCurrentMonth.Value * TimeSpan.TicksPerMinute)
                : null;
            // Overtime is written as a string of sign, whole hours and minutes, which keeps
            // negative totals and totals above 24 hours intact. For example, -125 minutes gives
            // TotalHours -2.083, truncated to 02, and Minutes -5, so the text is "-02:05". A total
            // of 1500 minutes gives "25:00", and a null total gives "00:00".
            result.Data.Add(EmployeePresenceActualOvertime, total != null ? (total.Value < TimeSpan.Zero ? "-" : "") + ((long)Math.Abs(total.Value.TotalHours)).ToString("00") + ":" + Math.Abs(total.Value.Minutes).ToString("00") : "00:00");
            result.RowWeight = ReportRowWeight.Bold;

            return result;
        }

        /// <summary>
        /// Second summary row: the planned label and the month's available working time, converted
        /// from minutes to a TimeSpan. The overtime column is left empty.
        /// </summary>
        private HierarchicalReportRowData CreateReportRowDataForSummarySecondRow(EmployeePresenceRecordingViewModel contextViewModel)
        {
            HierarchicalReportRowData result = new HierarchicalReportRowData();
            result.Data = new Dictionary<string, object>();
            result.ChildRows = new List<HierarchicalReportRowData>();

            result.Data.Add(EmployeePresenceBreak, LocalizationService.Localize(nameof(LocalizationKeys.EmployeePresencesView_TextBox_ActualWorkingTimeSum_Planned)).ToString());
            TimeSpan totalPlannedTime = new TimeSpan(contextViewModel.AvailableWorkingTimeSummary * TimeSpan.TicksPerMinute);
            result.Data.Add(EmployeePresenceActualWorkingTime, totalPlannedTime);
            result.RowWeight = ReportRowWeight.Bold;

            return result;
        }

        /// <summary>
        /// Creating the HRDs for EmployeePresence
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="employeePresenceEntry"></param>
        /// <returns></returns>
        private HierarchicalReportRowData CreateReportRowDataForPresenceEntries(EmployeePresenceRecordingViewModel contextViewModel, EmployeePresenceEntryViewModel employeePresenceEntry)
        {
            CultureInfo currentCulture = LocalizationManager.Instance.CurrentCulture;
            HierarchicalReportRowData result = new HierarchicalReportRowData();
            result.Data = new Dictionary<string, object>();
            result.ChildRows = new List<HierarchicalReportRowData>();

            result.Data.Add(EmployeePresenceDate, employeePresenceEntry.Date);
            result.Data.Add(EmployeePresenceTimeFrom, employeePresenceEntry.TimeFrom);
            result.Data.Add(EmployeePresenceTimeTo, employeePresenceEntry.TimeTo);
            result.Data.Add(EmployeePresenceBreak, employeePresenceEntry.Break);
            // ActualWorkingTime is in minutes. Building a DateTime from the ticks and taking
            // TimeOfDay keeps only the part below 24 hours: 510 minutes gives 08:30, while 1500
            // minutes would give 01:00. A negative value makes the DateTime constructor throw, and
            // Export reports that.
            DateTime actualWorkingTimeSum = new DateTime(employeePresenceEntry.ActualWorkingTime * TimeSpan.TicksPerMinute);
            result.Data.Add(EmployeePresenceActualWorkingTime, actualWorkingTimeSum.TimeOfDay);
            // Entries without overtime get no overtime cell at all, so that column stays blank for
            // them.
            if (employeePresenceEntry.Overtime.HasValue)
            {
                result.Data.Add(EmployeePresenceActualOvertime, employeePresenceEntry.Overtime);
            }

            // Parses the hex text into the numeric color that the row's BackgroundColor takes. It
            // is the same hex value used for the header background in CreateExcelFile.
            long lightGrey = long.Parse("f2f2f2", NumberStyles.HexNumber);

            // Non-working days and entries with zero available working time get the shaded
            // background; all other rows keep the default background.
            if (contextViewModel.IsWorkingDay(employeePresenceEntry.Date) == false || employeePresenceEntry.AvailableWorkingTime == 0)
            {
                result.BackgroundColor = lightGrey;
            }



            return result;
        }
        /// <summary>
        /// Writes the rows as an Excel workbook to filePath and returns a description of the
        /// written file, or null if the file cannot be found afterwards.
        /// </summary>
        private FileInfoViewModel CreateExcelFile(EmployeePresenceRecordingViewModel contextViewModel, Dictionary<string, ReportColumnInfo> columnInfos, List<HierarchicalReportRowData> reportRowDatas, string filePath)
        {
            // The layout is fixed: every column is 150 wide and cell borders are off. The border
            // and header colors are parsed from hex strings with ColorConverter.
            int columnWidth = 150;
            bool drawBorders = false;
            Color? nullableBorderColor = (Color)new ColorConverter().ConvertFromString("#666666");
            Color? nullableHeaderBackgroundColor = (Color)new ColorConverter().ConvertFromString("#f2f2f2");
            Color? nullableHeaderForegroundColor = (Color)new ColorConverter().ConvertFromString("#f2f2f2");
            Color? nullableHeaderBorderColor = null;

            string fontFamilyKey;
            double fontSize;
            // Font family and size come from the default font service for this view model's
            // EntityId and are passed on to the generator.
            WorkspaceComponent.WorkspaceViewModels.Services.DefaultFontService.GetDefaultFontFamilyAndSize(contextViewModel.EntityId, out fontFamilyKey, out fontSize);

            FileInfo fileInfo = new FileInfo(filePath);

            // FileMode.Create overwrites an existing file. The using block closes the stream
            // before the file's existence and length are read.
            using (FileStream fileStream = new FileStream(fileInfo.FullName, FileMode.Create))
            {
                ExcelReportGenerator generator = new ExcelReportGenerator(columnWidth, drawBorders, nullableBorderColor, nullableHeaderBackgroundColor, nullableHeaderForegroundColor, nullableHeaderBorderColor);

                generator.ExportHierarchical(columnInfos, reportRowDatas, fileStream, fontFamilyKey, fontSize);
            }

            if (fileInfo.Exists)
            {
                // On success the result carries the full path, the file name and the size in
                // bytes.
                FileInfoViewModel fileInfoViewModel = new FileInfoViewModel();

                fileInfoViewModel.FilePath = fileInfo.FullName;
                fileInfoViewModel.Name = fileInfo.Name;
                fileInfoViewModel.FileSizeInBytes = fileInfo.Length;

                return fileInfoViewModel;
            }

            return null;
        }


    }
}
