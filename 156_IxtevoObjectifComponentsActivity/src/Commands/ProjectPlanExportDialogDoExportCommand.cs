/*
 * Exports a project, organization or activity plan from the export dialog to an XPS or PDF file
 * and opens it with the shell. Both Execute and ExportToTempFile first repair an inverted selected
 * time range. They then copy the dialog's Gantt settings onto every plan that is set, and call a
 * ProjectPlanService operation on the first non-null plan. Execute writes the rendered XPS bytes
 * directly, or converts them to PDF in memory, to a name that does not overwrite existing files.
 * BeginExecute runs Execute on a background task and clears IsWorking when the task ends.
 * Exceptions are reported through ErrorProvider instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoPdf;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ProjectPlanExportDialogDoExportCommand : ViewModelCommand<ProjectPlanExportDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation used to render the plan as XPS bytes; ExportToTempFile uses
        /// another operation on the same service.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";
        private const string ServiceOperationId = "RenderProjectPlanAsXps";

        public override void Execute(ProjectPlanExportDialogModel contextViewModel, object contextView)
        {
            // IsWorking stays true for the whole export and is cleared at the end of Execute,
            // whether or not it succeeded.
            this.IsWorking = true;
            // Fix EndTime
            if (contextViewModel.GanttViewSettings != null &&
                contextViewModel.GanttViewSettings.FurtherSettings != null &&
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart != null &&
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd != null &&
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart >= contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd)
            {
                // An end at or before the start is replaced by start plus 7 days. For example, a
                // start on day 10 and an end on day 8 become an end on day 17.
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd =
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart + TimeSpan.FromDays(7);
            }
            // Every non-null plan receives the same settings object, so the rendering service sees
            // them whichever plan it is given.
            if (contextViewModel.ProjectPlan != null)
            {
                contextViewModel.ProjectPlan.GanttViewExportSettings = contextViewModel.GanttViewSettings;
            }
            if (contextViewModel.OrganizationPlan != null)
            {
                contextViewModel.OrganizationPlan.GanttViewExportSettings = contextViewModel.GanttViewSettings;
            }
            if (contextViewModel.ActivityProjectPlan != null)
            {
                contextViewModel.ActivityProjectPlan.GanttViewExportSettings = contextViewModel.GanttViewSettings;
            }
            // Generate Document
            try
            {
                // The cast to ViewModel gives the ?? chain a common type. Priority is project
                // plan, then organization plan, then activity plan.
                var viewModel = contextViewModel.ProjectPlan ?? contextViewModel.OrganizationPlan ?? (ViewModel)contextViewModel.ActivityProjectPlan;
                var model = ViewModelService.ExecuteOperation(ProjectPlanExportDialogDoExportCommand.ModelServiceId, ProjectPlanExportDialogDoExportCommand.ServiceOperationId, viewModel, contextViewModel, new ViewModel[0]) as ProjectPlanRenderResultViewModel;
                // Only XPS and PDF are handled; any other format renders but writes nothing.
                switch (contextViewModel.DocumentSettings.SelectedFileFormat)
                {
                    case ActivityViewDatas.Enums.ProjectPlanExportFileFormat.Xps:
                        this.WriteRenderResultToXpsFileAndOpen(model, contextViewModel.DocumentSettings.FolderPath, contextViewModel.DocumentSettings.FileName);
                        break;
                    case ActivityViewDatas.Enums.ProjectPlanExportFileFormat.Pdf:
                        this.WriteRenderResultToPdfFileAndOpen(model, contextViewModel.DocumentSettings.FolderPath, contextViewModel.DocumentSettings.FileName);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures in rendering or file writing are reported to the user and not rethrown,
                // so IsWorking is still reset below.
                Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(ex);
            }
            this.IsWorking = false;
        }

        /// <summary>
        /// Same preparation as Execute, but the service writes the export and returns file info;
        /// IsWorking is reset before returning.
        /// </summary>
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.FileInfoViewModel ExportToTempFile(ProjectPlanExportDialogModel contextViewModel)
        {
            this.IsWorking = true;
            // Fix EndTime
            if (contextViewModel.GanttViewSettings != null &&
                contextViewModel.GanttViewSettings.FurtherSettings != null &&
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart != null &&
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd != null &&
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart >= contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd)
            {
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd =
                contextViewModel.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart + TimeSpan.FromDays(7);
            }
            if (contextViewModel.ProjectPlan != null)
            {
                contextViewModel.ProjectPlan.GanttViewExportSettings = contextViewModel.GanttViewSettings;
            }
            if (contextViewModel.OrganizationPlan != null)
            {
                contextViewModel.OrganizationPlan.GanttViewExportSettings = contextViewModel.GanttViewSettings;
            }
            if (contextViewModel.ActivityProjectPlan != null)
            {
                contextViewModel.ActivityProjectPlan.GanttViewExportSettings = contextViewModel.GanttViewSettings;
            }
            // Generate Document
            try
            {
                var viewModel = contextViewModel.ProjectPlan ?? contextViewModel.OrganizationPlan ?? (ViewModel)contextViewModel.ActivityProjectPlan;
                // Here the service itself produces the export and returns its file info, so no
                // local file writing happens.
                var resultDocumentInfoMode = ViewModelService.ExecuteOperation(ModelServiceId, "ExportProjectPlan", viewModel, contextViewModel, new ViewModel[0]) as Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.FileInfoViewModel;

                this.IsWorking = false;
                return resultDocumentInfoMode;
            }
            catch (Exception ex)
            {
                Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(ex);
            }
            this.IsWorking = false;
            return null;
        }

        private void WriteRenderResultToXpsFileAndOpen(ProjectPlanRenderResultViewModel renderResult, string folderPath, string fileName)
        {
            // The ".xps" extension is appended before the uniqueness check, so an existing file is
            // never overwritten.
            string str = EnsureUniqueFileName(Path.Combine(folderPath, fileName) + ".xps").FullName;
            try
            {
                File.WriteAllBytes(str, renderResult.DocumentByteArray);
                WpfViewService.ApplicationService.ShellExecute(str, null);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }
        private void WriteRenderResultToPdfFileAndOpen(ProjectPlanRenderResultViewModel renderResult, string folderPath, string fileName)
        {
            try
            {
                string pdfPath;
                // The rendered bytes are always XPS; PDF output converts them from an in-memory
                // stream.
                using (Stream xpsStream = new MemoryStream(renderResult.DocumentByteArray))
                {
                    var pdfStream = PdfService.ConvertXpsToPdf(xpsStream);
                    pdfPath = EnsureUniqueFileName(Path.Combine(folderPath, fileName) + ".pdf").FullName;
                    // The converter's stream may be left at its end after writing, so it is
                    // rewound when possible before copying.
                    if (pdfStream.CanSeek)
                    {
                        pdfStream.Seek(0, SeekOrigin.Begin);
                    }
                    using (FileStream fileStream = File.Create(pdfPath))
                    {
                        pdfStream.CopyTo(fileStream);
                    }
                }
                // The file is opened only after both streams are disposed, so the file on disk is
                // complete.
                WpfViewService.ApplicationService.ShellExecute(pdfPath, null);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Returns the first free path. If "Plan.pdf" exists, it tries "Plan (1).pdf", then "Plan
        /// (2).pdf", and so on, always from the original base name. The loop has no upper bound.
        /// </summary>
        private FileInfo EnsureUniqueFileName(string path)
        {
            string directoryName = Path.GetDirectoryName(path);
            string filenameWithoutExtension = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            for (int i = 1; ; i++)
            {
                if (!File.Exists(path))
                    return new FileInfo(path);
                path = Path.Combine(directoryName, filenameWithoutExtension + " (" + i.ToString() + ")" + extension);
            }
        }


        #region IAsyncViewModelCommand Members

        /// <summary>
        /// Execute runs on a thread-pool task. The continuation reports exceptions that escape
        /// Execute's own handler and always clears IsWorking, including after a fault.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            var task = Task.Factory.StartNew(() =>
            {
                this.Execute((ProjectPlanExportDialogModel)(object)contextViewModel, contextView);
            });
            task.ContinueWith((Task t) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                this.IsWorking = false;
            });
        }

        #endregion
    }
}
