/*
 * Imports an extension archive into a target package. The archive comes either from a local file
 * or from a zip downloaded from cloud storage. The file is uploaded to a server temp path and
 * checked for conflicts, which the user may confirm in a dialog. The import then runs in one
 * read-only conversation, which is committed on success and rolled back on cancel or failure.
 * BeginExecute runs all of this on a worker task and keeps IsWorking set until it ends; the close
 * command reads IsWorking to block closing during an import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  [CommandPosition(1000)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ExtensionImportDialogImportCommand : ExecuteCmd<ExtensionImportDialogModel>, IAsyncViewModelCommand
  {
    /// <summary>
    /// The service that both CheckForImportConflicts and the import operation (OperationId) are
    /// sent to.
    /// </summary>
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService"; }
    }
    protected override string OperationId
    {
      get { return "ImportExtension"; }
    }

    /// <summary>
    /// Exactly one source branch runs. If neither flag is set, nothing happens.
    /// </summary>
    public override void Execute(ExtensionImportDialogModel contextViewModel, object contextView)
    {
      if (contextViewModel.IsImportFromFileSystem)
      {
        DoExecute(contextViewModel, contextViewModel.ImportFilePath, contextView);
      }
      else if (contextViewModel.IsImportFromCloudStorage)
      {
        // When cloud storage is chosen but no extension is selected, the method returns quietly
        // and leaves the status fields as they were.
        if (contextViewModel.SelectedExtensionFromCloudStorage == null)
          return;

        // The "N" format gives 32 hex digits without hyphens, so each call gets its own folder,
        // for example Extension_Foo_<32 hex digits>.
        var tmpId = Guid.NewGuid().ToString("N");
        var tmpDirectoryPath = Path.Combine(Path.GetTempPath(), $"Extension_{contextViewModel.SelectedExtensionFromCloudStorage.Name}_{tmpId}");
        if (!Directory.Exists(tmpDirectoryPath))
        {
          Directory.CreateDirectory(tmpDirectoryPath);
        }
        try
        {
          string filePathToImport = Path.Combine(tmpDirectoryPath, $"{contextViewModel.SelectedExtensionFromCloudStorage.Name}.zip");
          using (WebClient wc = new WebClient())
          {
            // The archive is fetched from the selected extension's BaseUrl with "/Extension.zip"
            // appended, and it is saved as <Name>.zip in the temp folder.
            wc.DownloadFile($"{contextViewModel.SelectedExtensionFromCloudStorage.BaseUrl}/Extension.zip", filePathToImport);
          }

          DoExecute(contextViewModel, filePathToImport, contextView);
        }
        catch (Exception ex)
        {
          OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Info, ex.Message);
          ErrorProvider.Instance.LogError(ex.Message, ex);
        }
      }
    }

    /// <summary>
    /// The success and failure flags and the message are cleared first, so that the outcome shown
    /// is always from this run.
    /// </summary>
    private void DoExecute(ExtensionImportDialogModel contextViewModel, string filePathToImport, object contextView)
    {
      contextViewModel.HasImportOperationFailed = false;
      contextViewModel.HasImportOperationSucceeded = false;
      contextViewModel.ImportOperationStatusMessage = null;

      var entityContext = new EntityContextViewModel();
      // The entity context is built for TargetPackageId rather than the project root.
      entityContext.Init(contextViewModel.TargetPackageId); // the import can be for a subpackage

      // Every operation below runs in this one conversation. Because of that, a rollback also
      // undoes the temp-file setup and the conflict check.
      var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);
      try
      {
        // The replication service supplies the server-side path to which the archive is uploaded.
        var tempFileViewModel = (TempFileViewModel) ViewModelService.ExecuteOperation(
          "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService",
          "GetTempFilePathForImport",
          entityContext, contextViewModel, new List<ViewModel>(), false, conversation);

        using (var source = new FileStream(filePathToImport, FileMode.Open, FileAccess.Read))
        {
          // The local file is streamed to the temp path. The stream is disposed before the
          // conflict check runs.
          ViewModelService.PutLargeData(source, tempFileViewModel.FilePath, conversation);
        }

        var conflictModel = ViewModelService.ExecuteOperation(
            ModelServiceId,
            "CheckForImportConflicts",
            entityContext, tempFileViewModel, new List<ViewModel>(), false, conversation)
          as ExtensionImportConflictDialogModel;
        // A null result means there are no conflicts and the import goes ahead. Otherwise, if the
        // user declines the conflict dialog, the conversation is rolled back and the status fields
        // stay cleared.
        if (conflictModel != null && !ViewModelService.ViewService.ShowDialog(conflictModel, contextView, contextViewModel))
        {
          ViewModelService.RollbackConversation(conversation);
          return;
        }

        ViewModelService.ExecuteOperation(
            ModelServiceId,
            OperationId,
            entityContext, tempFileViewModel, new List<ViewModel>(), false, conversation);

        // IsDirty is cleared only after a successful commit.
        ViewModelService.CommitConversation(conversation);
        contextViewModel.IsDirty = false;

        contextViewModel.HasImportOperationSucceeded = true;
        contextViewModel.ImportOperationStatusMessage =
          LocalizationService.Localize("ExtensionImportDialog_ImportStatusMessage_Succeeded");
      }
      catch (Exception ex)
      {
        // The exception message is passed to the localizer as its key, and the result sets the
        // failure status. The conversation is then rolled back.
        contextViewModel.HasImportOperationFailed = true;
        contextViewModel.ImportOperationStatusMessage =
          LocalizationManager.Instance.Localize(ex.Message, false, true) as string;
        ViewModelService.RollbackConversation(conversation);
      }
    }

    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      // IsWorking is set before the task starts, so CanClose returns false at once.
      IsWorking = true;
      var task = Task.Factory.StartNew(() =>
      {
        Execute((ExtensionImportDialogModel)contextViewModel, contextView);
      });
      // The continuation has no scheduler argument, so it runs on a pool thread. Every inner
      // exception of a faulted task is recorded, and IsWorking is cleared in every case.
      task.ContinueWith((t) =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (var exception in task.Exception.InnerExceptions)
          {
            ErrorProvider.Instance.AddError(exception);
          }
        }

        IsWorking = false;
      });
    }
  }
}
