/*
 * Exports a hierarchical query grid to an Excel, Word, PDF or CSV file by having a server
 * operation render it and then copying the rendered file to a local path. Execute drives the
 * interactive path: a save dialog, the format chosen from the file extension, an optional CSV
 * separator dialog, and then a wait cursor around the private Export. ExportToTempFile calls
 * Export without a target path, so the server-side file description is returned instead of being
 * downloaded. Export reports each stage to the shared output log and passes exceptions to the
 * error provider instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using CultureInfo = System.Globalization.CultureInfo;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(800), CommandRequiredAccessRight]
    public class HierarchicalQueryGridViewExportDataGridCommand : ViewModelCommand<HierarchicalQueryGridViewModel>
    {
        #region Private Constants

        /// <summary>
        /// ExecuteOperation resolves operations by these service and operation names. This pair
        /// renders the export, and the DELETE pair removes the server-side temporary file after it
        /// has been downloaded.
        /// </summary>
        private const string SERVICE = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService";
        private const string OPERATION = "ExportHierarchicalQuery";

        private const string DELETE_SERVICE = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        private const string DELETE_OPERATION = "DeleteTmpFile";

        #endregion Private Constants

        #region Public Methods

        public override void Execute(HierarchicalQueryGridViewModel contextViewModel, object contextView)
        {
            var dynamicHierarchicalQuery = contextViewModel.ParentViewModel as DynamicHierarchicalQueryGridViewModel;
            // The suggested file name is the grid name. When the parent is a dynamic hierarchical
            // query with a context element name, that name is added in parentheses; for example,
            // grid "Tasks" with element "Site A" gives "Tasks (Site A)".
            string name = string.IsNullOrWhiteSpace(dynamicHierarchicalQuery?.ContextElementName) ? contextViewModel.Name : $"{contextViewModel.Name} ({dynamicHierarchicalQuery?.ContextElementName})";
            var localizedFilter = LocalizationService.Localize("ExportHierarchicalDataGrid_SaveFileDialogFilter");
            // name is passed by ref, so after a confirmed dialog it holds the chosen path.
            // Cancelling ends the command without exporting anything.
            if (!WpfViewService.ApplicationService.ShowSaveFileDialog(localizedFilter, ref name))
            {
                return;
            }

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            bool csvExport = false;
            // The separator model is created for every format and always passed to Export, but the
            // user only sees it for CSV.
            var selectCSVSeparatorViewModel = new SelectCSVSeparatorDialogModel();
            selectCSVSeparatorViewModel.InitNew();

            ExportFormatKind exportMode;
            // The format is chosen by a case-sensitive match on the extension, so any extension
            // not listed here, such as .XLSX, ends up in the CSV branch.
            if (name.EndsWith(".xlsx"))
            {
                exportMode = ExportFormatKind.Excel;
            }
            else if (name.EndsWith(".docx"))
            {
                exportMode = ExportFormatKind.Word;
            }
            else if (name.EndsWith(".pdf"))
            {
                exportMode = ExportFormatKind.Pdf;
            }
            else
            {
                exportMode = ExportFormatKind.Csv;
                // A CSV export needs the separator dialog to be confirmed; a false result stops
                // the command before any server call.
                csvExport = ViewModelService.ViewService.ShowDialog(selectCSVSeparatorViewModel, contextView);
                if (!csvExport)
                {
                    return;
                }
            }

            // The wait cursor is reset in finally, so it is restored even when an exception
            // escapes the export.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(QueryGridViewModel));
            try
            {
                var export = new ExportGridViewModel();
                export.InitNew();
                export.ExportMode = exportMode;
                // This is the current local offset from UTC in whole minutes; for example,
                // UTC+02:00 gives 120. It travels with the zone id and the IETF culture tag to the
                // rendering operation.
                export.TimeZoneOffsetInMinutes = (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
                export.TimeZoneId = TimeZoneInfo.Local.Id;
                export.CultureString = CultureInfo.GetCultureInfo(LocalizationService.GetCurrentCulture().Name).IetfLanguageTag;

                Export(contextViewModel, dynamicHierarchicalQuery, export, name, selectCSVSeparatorViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// This is the non-interactive entry point: the caller supplies ready export settings.
        /// Because no target path is given, the result is the server's FileInfoViewModel, or null
        /// when rendering failed.
        /// </summary>
        public FileInfoViewModel ExportToTempFile(HierarchicalQueryGridViewModel contextViewModel, ExportGridViewModel exportSettings, SelectCSVSeparatorDialogModel additionalViewModel = null)
        {
            var dynamicHierarchicalQuery = contextViewModel.ParentViewModel as DynamicHierarchicalQueryGridViewModel;
            return Export(contextViewModel, dynamicHierarchicalQuery, exportSettings, null, additionalViewModel);
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns a FileInfoViewModel only when filePath is empty and rendering succeeded. When
        /// filePath is set, it downloads the file, deletes the temporary copy, opens the file and
        /// returns null.
        /// </summary>
        private FileInfoViewModel Export(HierarchicalQueryGridViewModel context, DynamicHierarchicalQueryGridViewModel dynamicHierarchicalQuery, ExportGridViewModel exportSettings, string filePath = null, SelectCSVSeparatorDialogModel additionalViewModel = null)
        {
            var timeBefore = DateTime.Now;

            GetMessages(exportSettings.ExportMode, out string exportMsg, out string saveMsg);

            OutputProvider.Instance.AddMessage(exportMsg);

            // The export settings always come first in the list. The separator model and an entity
            // context for the dynamic query's context entity are appended only when they exist.
            var viewModels = new List<ViewModel> { exportSettings };
            if (additionalViewModel is not null)
            {
                viewModels.Add(additionalViewModel);
            }
            if (dynamicHierarchicalQuery?.DynamicQueryContextEntityId != null)
            {
                var entityContextViewModel = new EntityContextViewModel();
                entityContextViewModel.Init(dynamicHierarchicalQuery.DynamicQueryContextEntityId);
                viewModels.Add(entityContextViewModel);
            }

            try
            {
                //use the service for exporting and retrieve the content for the data
                var result = ViewModelService.ExecuteOperation(
                    SERVICE,
                    OPERATION,
                    context,
                    viewModels);
                // Getting a ResultViewModel back instead of a file description means the server
                // reported an error. Its StringResult is localized and logged as an error line.
                if (result is ResultViewModel errorResult)
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));

                    if (LocalizationService.Localize(errorResult.StringResult) is string exportResultMessage)
                    {
                        OutputProvider.Instance.AddMessage(MessageType.Error, exportResultMessage);
                    }

                    return null;
                }

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                // Starts a new log line for the saving step, which the later AddToLastMessage
                // calls complete.
                OutputProvider.Instance.AddMessage(saveMsg);

                var fileInfoViewModel = result as FileInfoViewModel;
                // A missing file description or an empty server path marks the saving step as
                // failed.
                if (fileInfoViewModel == null || string.IsNullOrWhiteSpace(fileInfoViewModel.FilePath))
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                    return null;
                }

                if (string.IsNullOrEmpty(filePath))
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                    return fileInfoViewModel;
                }

                //now we want to save the file
                var conversation = ViewModelService.StartConversation();
                // FileMode.Create creates the local file or overwrites an existing one. The using
                // block closes it before the temporary file is deleted and the file is opened.
                using (var inputStream = new FileStream(filePath, FileMode.Create))
                {
                    ViewModelService.GetLargeData(inputStream, fileInfoViewModel.FilePath, conversation);
                }

                //and finally delete the temporary file
                ViewModelService.ExecuteOperation(
                    DELETE_SERVICE,
                    DELETE_OPERATION,
                    fileInfoViewModel,
                    fileInfoViewModel,
                    Enumerable.Empty<Filter>(),
                    Enumerable.Empty<ViewModel>(),
                    true);

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("OutputProvider_Duration", (DateTime.Now - timeBefore).ToString()));

                Process.Start(filePath);
            }
            catch (Exception ex)
            {
                // Any exception, whether from the service calls, the file stream or Process.Start,
                // marks the current step as failed and goes to the error provider. The method then
                // returns null.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                ErrorProvider.Instance.AddError(ex);
            }

            return null;
        }

        /// <summary>
        /// Picks the localized output lines for the rendering and saving steps. The default branch
        /// covers both Excel and CSV, so a CSV export is reported with the Excel messages.
        /// </summary>
        private void GetMessages(ExportFormatKind exportMode, out string exportMsg, out string saveMsg)
        {
            switch (exportMode)
            {
                case ExportFormatKind.Word:
                    exportMsg = LocalizationService.BuildMessage("WordExport_Output_ExportingData");
                    saveMsg = LocalizationService.BuildMessage("WordExport_Output_SavingData");
                    break;

                case ExportFormatKind.Pdf:
                    exportMsg = LocalizationService.BuildMessage("PDFExport_Output_ExportingData");
                    saveMsg = LocalizationService.BuildMessage("PDFExport_Output_SavingData");
                    break;

                default:
                    exportMsg = LocalizationService.BuildMessage("ExcelExport_Output_ExportingData");
                    saveMsg = LocalizationService.BuildMessage("ExcelExport_Output_SavingData");
                    break;
            }
        }
        #endregion Private Methods
    }
}
