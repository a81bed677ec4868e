/*
 * Exports an extension to a zip file chosen by the user. Execute asks for a save path, suggesting
 * the view model's name with invalid file name characters stripped. It then opens a read-write
 * conversation and runs the server export, which returns a temp file view model. It streams that
 * server-side temp file into the chosen local file, asks the replication service to delete the
 * temp file, and commits. Any failure inside that sequence rolls the conversation back and is
 * reported rather than rethrown. BeginExecute runs Execute on a background task and keeps
 * IsWorking set until it ends, and CanExecute requires a context view model plus the export right.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Extension")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExtensionCommandsExportCommand : GenericExecuteCmd, IAsyncViewModelCommand
    {
        /// <summary>
        /// The export/import right that CanExecute demands before the command can run.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_EXPORT_EXTENSIONS = ExportImportRights.ExportExtensions;

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService";

        protected override string OperationId => "ExportExtension";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            string zipFileFormat = LocalizationService.Localize("FileFormat_ZIP");
            string zipFileFormatAllFiles = LocalizationService.Localize("FileFormat_AllFiles");
            // The filter holds description and pattern pairs separated by '|', so the dialog
            // offers zip files first and all files second.
            string filter = $"{zipFileFormat} (*.zip)|*.zip|{zipFileFormatAllFiles} (*.*)|*.*";
            // TryGetName can give null, and then the suggested name is empty; this happens before
            // any output message is written.
            var filePath = EnsureValidFileName(ViewModelExtension.TryGetName(contextViewModel));
            
            // The dialog receives the suggested name through ref and writes back the chosen path.
            // A cancel returns before any conversation exists, so nothing has to be rolled back.
            if (!WpfViewService.ApplicationService.ShowSaveFileDialog(filter, ref filePath))
            {
                return;
            }
            // The export, the download and the temp file deletion share this conversation, which
            // is committed only after all three succeed.
            ConversationData temporaryConversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            // This Info message is completed later by AddToLastMessage with either the success
            // text or the failure text.
            OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.BuildMessage("ExtensionExport_Output_SavingData"));
            try
            {
                // The result must be a TempFileViewModel whose FilePath names the server-side temp
                // file. A result of another type or a null result throws, which lands in the catch
                // below.
                TempFileViewModel tempExportFile = (TempFileViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>(), conversationData: temporaryConversation);

                using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    // Copies the temp file's content into the local file within the same
                    // conversation.
                    ViewModelService.GetLargeData(stream, tempExportFile.FilePath, temporaryConversation);
                }

                // Deletion of the server temp file runs only after the download succeeded. If the
                // download throws, this step is skipped and the conversation is rolled back
                // instead.
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService", "DeleteTempExportFile", tempExportFile, tempExportFile, new List<ViewModel>(), conversationData: temporaryConversation);
                ViewModelService.CommitConversation(temporaryConversation);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (Exception ex)
            {
                // Errors are handled here and not rethrown, so BeginExecute's fault branch only
                // sees exceptions raised before the try, such as those from the dialog or from
                // StartConversation.
                ViewModelService.RollbackConversation(temporaryConversation);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                ErrorProvider.Instance.AddError(ex);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel != null && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_EXPORT_EXTENSIONS);
        }

        private string EnsureValidFileName(string fileName)
        {
            // Splitting on every invalid character and joining the pieces removes them; for
            // example "My:Ext/1" becomes "MyExt1", and null becomes an empty string.
            return string.Join(string.Empty, (fileName ?? string.Empty).Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Runs Execute on a thread pool task. The continuation reports every inner exception of a
        /// faulted task and clears IsWorking whether the task succeeded or not.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute(contextViewModel, contextView);
            });
            task.ContinueWith((x) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
