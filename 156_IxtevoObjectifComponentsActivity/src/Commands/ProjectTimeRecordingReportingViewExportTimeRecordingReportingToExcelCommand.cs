/*
 * Exports a project time-recording report to an Excel file chosen by the user. Execute asks for a
 * save path and requires an .xlsx ending. It has the TimeRecordingReportingService build the
 * workbook as a temporary file and streams that file into the chosen path. It then asks
 * RevisionService to delete the temporary file and starts the saved file with Process.Start.
 * ExportToTempFile covers the generation step and throws when the service returns no file info.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(500)]
   [CommandRequiredAccessRight(AccessKind.None)]
   public class ProjectTimeRecordingReportingViewExportTimeRecordingReportingToExcelCommand : ExecuteCmd<ProjectTimeRecordingReportingViewModel>
   {
      private const string DELETE_SERVICE = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
      private const string DELETE_OPERATION = "DeleteTmpFile";
      protected override string ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.TimeRecordingReportingService"; }
      }

      protected override string OperationId
      {
         get { return "ExportTimeRecordingReportingToExcel"; }
      }

      protected override List<ViewModel> GetViewModelsToRefresh(ProjectTimeRecordingReportingViewModel contextViewModel)
      {
         return new List<ViewModel> { contextViewModel };
      }

      protected override bool GetExecuteAsync(ProjectTimeRecordingReportingViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      /// <summary>
      /// Nothing happens when the save dialog is cancelled. The view model's Name is the suggested
      /// file name, and the dialog overwrites it through ref with the chosen path.
      /// </summary>
      public override void Execute(ProjectTimeRecordingReportingViewModel contextViewModel,object contextView)
      {
         var name = contextViewModel.Name;
         if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("TimeRecordingReportingView_ExcelExport_SaveExcelFileDialogFilter"), ref name))
         {
            // The check is case-sensitive, so "Report.XLSX" throws the localized "no Excel file"
            // exception before any export runs.
            if (!name.EndsWith(
                "." + "xlsx"))
            {
               throw new System.Exception(LocalizationService.BuildMessage("TimeRecordingReportingView_ExcelExport_NoExcelFile"));
            }

            // The server-side export must succeed first. Failure throws from ExportToTempFile
            // before the local file is created.
            var result =ExportToTempFile(contextViewModel);
            
            var conversationData = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            // FileMode.Create truncates an existing file at the chosen path. GetLargeData then
            // copies the temporary file's content into it within the read-write conversation
            // started above.
            using (var stream = new FileStream(name, FileMode.Create))
            {
                if (result != null)
                {
                    ViewModelService.GetLargeData(stream, result.FilePath, conversationData);
                }
            }

            // The temporary file info returned by the export is passed as both arguments of the
            // delete operation.
            ViewModelService.ExecuteOperation(DELETE_SERVICE, DELETE_OPERATION, result,result, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), Enumerable.Empty<ViewModel>(), true);
         
            // This runs only after the stream has been disposed, so the written file is closed
            // when it is started.
            Process.Start(name);
      }
      }

      /// <summary>
      /// Runs the export with the report view model as both target and context. It returns the
      /// FileInfoViewModel describing the generated temporary file, or throws a localized exception
      /// when the result is null or of another type.
      /// </summary>
      public FileInfoViewModel ExportToTempFile(ProjectTimeRecordingReportingViewModel contextViewModel)
      {
          var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), Enumerable.Empty<ViewModel>(), false) as FileInfoViewModel;
          if (result == null)
          {
              throw new Exception(LocalizationService.BuildMessage("TimeRecordingReportingView_ExcelExport_CouldNotGenerate"));
          }

          return result;
      }
   }
}
