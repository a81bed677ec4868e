/*
 * Holds the query component's commands for the query type dialog, the query instance dialog, the
 * query grid and the pattern view. Each command's Execute calls server operations through
 * ViewModelService, naming the service and operation as strings. It shows dialogs through the view
 * service and writes the results back into the context view model. The export command picks a
 * format from the file extension, has the server build a file, streams its bytes to the chosen
 * local path, deletes the server copy and opens the result. The three save commands run Execute on
 * a background task from BeginExecute, setting IsWorking around the work and sending task
 * exceptions to ErrorProvider.
 */
#pragma warning disable

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
   using System;
   using System.Linq;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

   /// <summary>
   /// Lets the user assign a detail query type to a query type dialog and stores the chosen id,
   /// name and navigation property on it. It is listed at position 700 and needs write access.
   /// </summary>
   [CommandPositionAttribute(700)]
   [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write)]
   public class QueryTypeDialogAssignDetailQueryTypeCommand : ViewModelCommand<QueryTypeDialogModel>
   {
      /// <summary>
      /// The service and operation below build the selection dialog model that lists the available
      /// detail query types.
      /// </summary>
      protected string BrowserServiceId => "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryTypeService";
      protected string QueryBrowserOperationId => "GetAvailableDetailQueryTypes";
   
      public override void Execute(QueryTypeDialogModel contextViewModel, object contextView)
      {
         // An empty list is passed as the browser context, so the operation gets only the dialog
         // model as context.
         var browserContext = new System.Collections.Generic.List<ViewModel>();
         // The result is cast straight to QueryTypeSelectionDialogModel, so this command depends
         // on the operation returning that type.
         var modelListWindow = (QueryTypeSelectionDialogModel)ViewModelService.ExecuteOperation(this.BrowserServiceId, this.QueryBrowserOperationId, contextViewModel, contextViewModel, browserContext, false, null);
         
         // The current assignment is preselected only when a detail query type id is already set.
         if (contextViewModel.DetailQueryTypeId != null)
         {
            // An entry must match both the id and the navigation property; an entry with the same
            // id but another navigation property is not chosen, and if none matches
            // SelectedElement is set to null.
            modelListWindow.SelectedElement = modelListWindow.AvailableDetailQueryTypes.FirstOrDefault(qtd => qtd.QueryTypeId == contextViewModel.DetailQueryTypeId && qtd.NavigationProperty == contextViewModel.ToDetailNavigationProperty);
         }

         // The model is changed only when the dialog is confirmed; on cancel the previous
         // assignment stays as it was.
         if (ViewModelService.ViewService.ShowDialog(modelListWindow, contextView))
         {
            if (modelListWindow.SelectedElement != null)
            {
               contextViewModel.DetailQueryTypeId = modelListWindow.SelectedElement.QueryTypeId;
               contextViewModel.DetailQueryTypeName = modelListWindow.SelectedElement.Name;
               contextViewModel.ToDetailNavigationProperty = modelListWindow.SelectedElement.NavigationProperty;
            }
            else
            {
               // Confirming with no selection removes the assignment: the id becomes null and the
               // name and navigation property become empty strings.
               contextViewModel.DetailQueryTypeId = null;
               contextViewModel.DetailQueryTypeName = string.Empty;
               contextViewModel.ToDetailNavigationProperty = string.Empty;
            }
         }
      }
   }
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
   using System;
   using System.Linq;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
   using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;

   /// <summary>
   /// Opens the property selection view of the detail query instance and merges the user's choice
   /// into that instance's query properties. It needs write access.
   /// </summary>
   [CommandPositionAttribute(300)]
   [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write)]
   public class QueryInstanceDialogSelectDetailQueryPropertiesCommand : ViewModelCommand<QueryInstanceDialogModel>
   {
      public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
      {
         // Without a detail query instance there is nothing to edit, so the command does nothing.
         if (contextViewModel.DetailQueryInstance == null)
            return;

         // The selection view is synced with the current query properties before it is shown, so
         // the dialog opens with the existing properties marked.
         QueryPropertySelector.PreselectProperties(contextViewModel.DetailQueryInstance.QueryTypePropertySelectionView, contextViewModel.DetailQueryInstance.QueryProperties);

         // The merge runs only on confirm; on cancel the query properties are left unchanged even
         // though the selection view was already preselected.
         if (ViewModelService.ViewService.ShowDialog(contextViewModel.DetailQueryInstance.QueryTypePropertySelectionView, contextView))
            QueryPropertyMerger.MergeSelectedPropertiesToQueryProperties(contextViewModel.DetailQueryInstance, contextViewModel.DetailQueryInstance.QueryTypePropertySelectionView);
      }
   }
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
   using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using Ixtevo.RiaFramework.RiaServiceInterface;

   /// <summary>
   /// Exports the query grid to a file chosen by the user. It needs only read access, and its
   /// attribute marks it as independent of the session context.
   /// </summary>
   [CommandPositionAttribute(position: 400)]
   [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
   [IsSessionContextIndependent]
   public class QueryGridViewExportDataGridCommand : ViewModelCommand<QueryGridViewModel>
   {
      /// <summary>
      /// Server operation that builds the export file and returns its server path or a failure
      /// result.
      /// </summary>
      private const string SERVICE = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService";
      private const string OPERATION = "ExportQuery";

      /// <summary>
      /// Server operation used to remove the temporary export file after it has been downloaded.
      /// </summary>
      private const string DELETE_SERVICE = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
      private const string DELETE_OPERATION = "DeleteTmpFile";

      /// <summary>
      /// The flow runs as follows: the user picks a path, the format comes from the extension, CSV
      /// alone asks for a separator, and then Export runs under a wait cursor.
      /// </summary>
      public override void Execute(QueryGridViewModel contextViewModel, object contextView)
      {
         //get the file path and export method
         var file = contextViewModel.Name;
         // The file name starts as the grid's name, and the dialog writes the chosen path back
         // through the ref parameter.
         if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("ExportDataGrid_SaveFileDialogFilter"), ref file))
         {
            // An empty path is treated as cancel, and the command stops before any cursor change.
            if (file == string.Empty)
               return; //no filepath given or "cancel" pressed in the save file dialog

            // The separator model is always created and passed to Export, but it is shown to the
            // user only for CSV.
            var separator = new SelectCSVSeparatorDialogModel();
            separator.InitNew(null);

            ExportFormatKind exportMode;
            // Extensions are matched case-insensitively, so "Report.XLSX" gives Excel, while
            // "data.txt" or a name with no known extension falls through to CSV.
            if (file.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase)) 
            {
               exportMode = ExportFormatKind.Excel;
            }
            else if (file.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
            {
               exportMode = ExportFormatKind.Word;
            }
            else if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
               exportMode = ExportFormatKind.Xml;
            }
            else if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
            {
               exportMode = ExportFormatKind.Json;
            }
            else if (file.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
               exportMode = ExportFormatKind.Pdf;
            }
            else
            {
               exportMode = ExportFormatKind.Csv;
               // show seperator settings dialog
               if (!ViewModelService.ViewService.ShowDialog(separator, contextView, null))
               {
                  return;
               }
            }

            //show busy cursor and forbid cancelation by user
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(QueryGridViewModel));

            try
            {
               var exportSettings = new ExportGridViewModel();
               exportSettings.InitNew(null);
               exportSettings.ExportMode = exportMode;
               // The row information comes from the grid view currently shown for this model.
               exportSettings.RowsInfo = WpfViewService.ApplicationService.GetExportGridInfo(contextViewModel);
               // The local offset is taken at the current moment, so daylight saving is included;
               // for example, UTC+02:00 gives 120 and UTC-05:30 gives -330.
               exportSettings.TimeZoneOffsetInMinutes = (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
               exportSettings.TimeZoneId = TimeZoneInfo.Local.Id;
               // The IETF tag of the current UI culture, such as "de-DE", is sent so the server
               // can format values to match.
               exportSettings.CultureString = LocalizationService.GetCurrentCulture().IetfLanguageTag;
               Export(contextViewModel, exportSettings, file, separator);
            }
            finally
            {
               ViewModelService.CursorService.ResetOverrideCursor();
            }
         }
      }

      /// <summary>
      /// exports the query grid to a temporary file on the server
      /// </summary>
      /// <returns>FileInfoViewModel</returns>
      public FileInfoViewModel ExportToTempFile(QueryGridViewModel contextViewModel, ExportGridViewModel exportSettings, SelectCSVSeparatorDialogModel additionalViewModel = null)
      {
         return this.Export(contextViewModel, exportSettings, null, additionalViewModel);
      }

      /// <summary>
      /// method to export QueryGrids to Excel, Word, Json, Xml, Pdf or CSV
      /// can store a temporary file in the server
      /// </summary>
      private FileInfoViewModel Export(QueryGridViewModel context, ExportGridViewModel exportSettings, string filePath = null, SelectCSVSeparatorDialogModel additionalViewModel = null)
      {
         // The start time is used only for the duration message written after a successful local
         // save.
         var startTime = DateTime.Now;
         string exportMsg;
         string saveMsg;
         // The export message is logged now, and the save message is logged later once the server
         // returns a file, so each status suffix attaches to the right message.
         this.GetMessages(exportSettings.ExportMode, out exportMsg, out saveMsg);
         OutputProvider.Instance.AddMessage(exportMsg);

         // The export settings always come first in the list, and the CSV separator model is added
         // after them only when one is given.
         var additionalViewModels = new List<ViewModel>();
         additionalViewModels.Add(exportSettings);
         if (additionalViewModel != null)
         {
            additionalViewModels.Add(additionalViewModel);
         }
         try
         {
            //export to the chosen format
            //(object) => Type: FileInfoViewModel or ResultViewModel
            object data = ViewModelService.ExecuteOperation(SERVICE, OPERATION, context, additionalViewModels, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), Enumerable.Empty<ViewModel>(), false, null);

            // On failure the export message is marked failed, and the server's text is logged as
            // an error only if it localizes to a string. Null is returned.
            if (data is ResultViewModel result)
            {
               OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
               if (LocalizationService.Localize(result.StringResult) is string resultMessage)
               {
                  OutputProvider.Instance.AddMessage(MessageType.Error, resultMessage);
               }
               return null;
            }

            // The export step is marked succeeded, and a new save message is started for the
            // download step.
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            OutputProvider.Instance.AddMessage(saveMsg);

            //unpack result file and save it
            //(object) => Type: FileInfoViewModel
            var file = data as FileInfoViewModel;
            // A missing result or a blank server path marks the save step failed.
            if (file == null || string.IsNullOrWhiteSpace(file.FilePath))
            {
               OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
               return null;
            }

            // With no local path this is temp-file mode: the server file is neither downloaded nor
            // deleted, and it is returned to the caller.
            if (string.IsNullOrEmpty(filePath))
            {
               OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
               return file;
            }
            else
            {
               // A read-write conversation is opened for the large-data transfer of the server
               // file.
               var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
               //open output file and push the bytes of the generated file into it
               using (var excelFile = new FileStream(filePath, FileMode.Create))
               {
                  ViewModelService.GetLargeData(excelFile, file.FilePath, conversation);
               }

               //delete temp file
               ViewModelService.ExecuteOperation(DELETE_SERVICE, DELETE_OPERATION, file, file, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), Enumerable.Empty<ViewModel>(), true, null);

               OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
               // The elapsed time is logged as a TimeSpan string, for example "00:00:03.2500000".
               OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("OutputProvider_Duration", (DateTime.Now - startTime).ToString()));

               //start prepared file with associated program (i.e. work with exported files)
               System.Diagnostics.Process.Start(filePath);
               return null;
            }
         }
         catch (Exception ex)
         {
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
            ErrorProvider.Instance.AddError(ex);
            return null;
         }
      }
      /// <summary>
      /// Picks the localized export and save messages for the format; the default case covers CSV
      /// and any other value.
      /// </summary>
      private void GetMessages(ExportFormatKind exportMode, out string exportMsg, out string saveMsg)
      {
         switch (exportMode)
         {
            case ExportFormatKind.Excel:
               exportMsg = LocalizationService.BuildMessage("ExcelExport_Output_ExportingData");
               saveMsg = LocalizationService.BuildMessage("ExcelExport_Output_SavingData");
               break;

            case ExportFormatKind.Word:
               exportMsg = LocalizationService.BuildMessage("WordExport_Output_ExportingData");
               saveMsg = LocalizationService.BuildMessage("WordExport_Output_SavingData");
               break;

            case ExportFormatKind.Xml:
               exportMsg = LocalizationService.BuildMessage("XMLExport_Output_ExportingData");
               saveMsg = LocalizationService.BuildMessage("XMLExport_Output_SavingData");
               break;

            case ExportFormatKind.Json:
               exportMsg = LocalizationService.BuildMessage("JSONExport_Output_ExportingData");
               saveMsg = LocalizationService.BuildMessage("JSONExport_Output_SavingData");
               break;

            case ExportFormatKind.Pdf:
               exportMsg = LocalizationService.BuildMessage("PDFExport_Output_ExportingData");
               saveMsg = LocalizationService.BuildMessage("PDFExport_Output_SavingData");
               break;

            default:
               exportMsg = LocalizationService.BuildMessage("CsvExport_Output_ExportingData");
               saveMsg = LocalizationService.BuildMessage("CsvExport_Output_SavingData");
               break;
         }
      }
   }
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
   using System;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

   /// <summary>
   /// The attribute ties this command to the pattern view model. The base constructor gets
   /// "AdditionalChildren", and the base type is generic over the context, the
   /// QueryInstanceDialogModel dialog and SystemQueryViewModel.
   /// </summary>
   [CommandContextAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
   [CommandPositionAttribute(position: 100)]
   public class PatternQueryCommandsCreateQueryInstanceCommand : CreateViewWithDialogCmd<ViewModel, QueryInstanceDialogModel, SystemQueryViewModel>
   {
      public PatternQueryCommandsCreateQueryInstanceCommand()
         : base("AdditionalChildren")
      {
      }

      /// <summary>
      /// This override only calls the base, so the base decides whether execution is asynchronous.
      /// </summary>
      protected override bool GetExecuteAsync(ViewModel contextViewModel, QueryInstanceDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      /// <summary>
      /// Builds the query instance dialog model for the context, loaded to DialogModelQueryDepth,
      /// and shows it; the result of ShowDialog is not used here.
      /// </summary>
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         var dialogModel = ViewModelService.InitViewModel<QueryInstanceDialogModel>(contextViewModel, DialogModelQueryDepth, null);

         ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
      }
   }
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
   using System;
   using System.Collections.Generic;
   using System.Threading.Tasks;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Linq;
   using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

   /// <summary>
   /// Saves a new query type and replaces the open dialog's content with a fresh query type model,
   /// keeping the same window. It needs create access.
   /// </summary>
   [CommandPositionAttribute(1000)]
   [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Create)]
   public class QueryTypeDialogSaveAndNewCommand : ViewModelCommand<QueryTypeDialogModel>, IAsyncViewModelCommand
   {
      private const string ModelServiceId = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryTypeService";
      private const string OperationId = "QueryNew";
      private const string SaveOperationId = "SaveNew";

      public override void Execute(QueryTypeDialogModel contextViewModel, object contextView)
      {
         // The model is removed from the view model factory before saving, so it is no longer held
         // there once the window moves on to a new model.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

         var parentViewModels = new List<ViewModel>();
         // The parent is passed only when one exists, so a dialog without a parent saves with an
         // empty parent list.
         if (contextViewModel.ParentViewModel != null)
            parentViewModels.Add(contextViewModel.ParentViewModel);

         // SaveNew stores the dialog under its owner entity; it is always a new save, even if the
         // dialog was already saved.
         ViewModelService.ExecuteOperation(ModelServiceId, SaveOperationId, contextViewModel, contextViewModel.OwnerEntityId, contextViewModel, parentViewModels, false, null);

         // QueryNew creates a blank dialog model for the same owner, with no extra context view
         // models.
         var newDialogViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel.OwnerEntityId, new ViewModel[] { }, new ViewModel[] { }, false, null) as QueryTypeDialogModel;

         // The parent is carried over so the next save from the new dialog gets the same parent
         // list.
         newDialogViewModel.SetParentViewModel(contextViewModel.ParentViewModel);

         DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogViewModel);

         // The window switches to the new model without closing, and focus moves to its first
         // input.
         WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);
         WpfViewService.PaneService.FocusFirstElement(newDialogViewModel);
      }

      /// <summary>
      /// Runs Execute on a thread-pool task so the caller is not blocked. IsWorking stays true
      /// until the continuation runs, whether the task succeeded or failed.
      /// </summary>
      public void BeginExecute(ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;

         var asynchronousExec = Task.Factory.StartNew(() =>
         {
            Execute((QueryTypeDialogModel)contextViewModel, contextView);
         });

         asynchronousExec.ContinueWith((a) =>
         {
            // Each inner exception of a faulted task is reported on its own, instead of the
            // AggregateException that wraps them.
            if (asynchronousExec.IsFaulted && asynchronousExec.Exception != null)
            {
               foreach (var ex in asynchronousExec.Exception.InnerExceptions)
               {
                  ErrorProvider.Instance.AddError(ex);
               }
            }
            IsWorking = false;
         });
      }
   }
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
   using System;
   using System.Collections.Generic;
   using System.Threading.Tasks;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

   /// <summary>
   /// Inserts the query instance and swaps the dialog to a new instance in the same window. It
   /// needs create access.
   /// </summary>
   [CommandPositionAttribute(900)]
   [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Create)]
   public class QueryInstanceDialogSaveAndNewCommand : ViewModelCommand<QueryInstanceDialogModel>, IAsyncViewModelCommand
   {
      private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
      private const string OperationId = "InsertAndInitViewData";

      public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
      {
         // InsertAndInitViewData both saves the current dialog and returns the freshly initialized
         // dialog model to show next.
         var newDialogViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>(), false, null) as QueryInstanceDialogModel;

         DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogViewModel);

         WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);
         WpfViewService.PaneService.FocusFirstElement(newDialogViewModel);

         // Here the old model is removed from the factory only after the window has switched,
         // unlike the query type save-and-new, which removes it first.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
      }

      /// <summary>
      /// Same background pattern as the query type save-and-new: IsWorking is set, Execute runs on
      /// a task, and the continuation reports inner exceptions and clears IsWorking.
      /// </summary>
      public void BeginExecute(ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;

         var asynchronousExec = Task.Factory.StartNew(() =>
         {
            Execute((QueryInstanceDialogModel)contextViewModel, contextView);
         });

         asynchronousExec.ContinueWith((a) =>
         {
            if (asynchronousExec.IsFaulted && asynchronousExec.Exception != null)
            {
               foreach (var ex in asynchronousExec.Exception.InnerExceptions)
               {
                  ErrorProvider.Instance.AddError(ex);
               }
            }
            IsWorking = false;
         });
      }
   }
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
   using System;
   using System.Collections.Generic;
   using System.Threading.Tasks;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;

   /// <summary>
   /// Saves a query type and closes the dialog. The combined flags require both write and create
   /// rights.
   /// </summary>
   [CommandPositionAttribute(1100)]
   [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write | RiaFramework.RiaAccessScopes.AccessKind.Create)]
   public class QueryTypeDialogSaveCommand : ViewModelCommand<QueryTypeDialogModel>, IAsyncViewModelCommand
   {
      private const string ModelServiceId = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryTypeService";
      private const string SaveOperationId = "SaveNew";
      private const string SaveExistingOperationId = "SaveExisting";

      public override void Execute(QueryTypeDialogModel contextViewModel, object contextView)
      {
         ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

         var parentViewModels = new List<ViewModel>();
         if (contextViewModel.ParentViewModel != null)
            parentViewModels.Add(contextViewModel.ParentViewModel);

         // A null EntityId means the query type has never been stored, so SaveNew is used with the
         // owner and parent. Otherwise SaveExisting updates it with no extra context view models.
         if (contextViewModel.EntityId == null)
            ViewModelService.ExecuteOperation(ModelServiceId, SaveOperationId, contextViewModel, contextViewModel.OwnerEntityId, contextViewModel, parentViewModels, false, null);
         else
            ViewModelService.ExecuteOperation(ModelServiceId, SaveExistingOperationId, contextViewModel, contextViewModel, new List<ViewModel>(), false, null);

         // The dirty flag is cleared before closing, and IsWorking is reset here as well as in the
         // BeginExecute continuation.
         contextViewModel.IsDirty = false;
         this.IsWorking = false;
         ViewModelService.ViewService.CloseView(contextView);
      }


      /// <summary>
      /// Runs Execute in the background. Exceptions thrown by either save operation are reported
      /// here and the view is not closed, because CloseView is reached only after the save
      /// succeeds.
      /// </summary>
      public void BeginExecute(ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;

         var asynchronousExec = Task.Factory.StartNew(() =>
         {
            Execute((QueryTypeDialogModel)contextViewModel, contextView);
         });

         asynchronousExec.ContinueWith((a) =>
         {
            if (asynchronousExec.IsFaulted && asynchronousExec.Exception != null)
            {
               foreach (var ex in asynchronousExec.Exception.InnerExceptions)
               {
                  ErrorProvider.Instance.AddError(ex);
               }
            }
            IsWorking = false;
         });
      }
   }
}

#pragma warning restore
