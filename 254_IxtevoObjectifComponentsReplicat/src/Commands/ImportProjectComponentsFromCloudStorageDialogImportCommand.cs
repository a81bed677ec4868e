/*
 * Imports a project component picked from cloud storage in two background steps that share one
 * read-write conversation. The first worker downloads the component's .sxmi file into a new local
 * temp folder and uploads it to a server temp path. It then runs the difference operation, which
 * returns a conflict browser. Back on completion, the conflict browser is shown as a dialog:
 * confirming starts a second worker that runs the import, and dismissing rolls the conversation
 * back. Results reach the dialog through HandleSucceeded, HandleException or the cancel branch,
 * which set the status flags and message and clear IsImportInProgress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Net;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPositionAttribute(400)]
    [CommandRequiredAccessRightAttribute(AccessKind.None)]
    public class ImportProjectComponentsFromCloudStorageDialogImportCommand
      : ExecuteCmd<ImportProjectComponentsFromCloudStorageDialogModel>
    {
        /// <summary>
        /// Service id used for both the difference operation and the later "ImportProject"
        /// operation.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }

        /// <summary>
        /// Used only for the first step; the import step passes its operation name as a literal.
        /// </summary>
        protected override string OperationId
        {
            get { return "ShowDifferencesFromXmiToProject"; }
        }

        /// <summary>
        /// Only the dialog model itself is listed for refresh after the command runs.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ImportProjectComponentsFromCloudStorageDialogModel contextViewModel)
        {
            return new List<ViewModel>
                   {
                       contextViewModel
                   };
        }

        protected override bool GetExecuteAsync(ImportProjectComponentsFromCloudStorageDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ImportProjectComponentsFromCloudStorageDialogModel contextViewModel, object contextView)
        {
            // With nothing selected the command returns before a conversation is started, so there
            // is nothing to commit or roll back.
            if (contextViewModel.SelectedComponentFromCloudStorage == null)
            {
                return;
            }

            // This conversation is passed to both workers and every server call, so the upload,
            // the diff and the import form one unit that is later committed or rolled back as a
            // whole.
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            var backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            backgroundWorker.DoWork += (s, e) => ExecuteDispatched(contextViewModel, conversation, e);
            // The completion handler receives the same conversation and view, because it may open
            // the conflict dialog and start the second worker.
            backgroundWorker.RunWorkerCompleted += (s, e) => ExecuteDispatchedCompleted(contextViewModel, contextView, conversation, e);
            backgroundWorker.RunWorkerAsync();
        }

        private void ExecuteDispatched(ImportProjectComponentsFromCloudStorageDialogModel dialogModel, ConversationData conversation, DoWorkEventArgs e)
        {
            // The outcome flags are cleared on every run, so a result from an earlier import does
            // not stay visible while this one is running.
            dialogModel.IsImportInProgress = true;
            dialogModel.OperationFailed = false;
            dialogModel.OperationSucceeded = false;
            dialogModel.OperationCanceled = false;

            try
            {
                // Get Component from URL
                string targetDir = Path.Combine(Path.GetTempPath(), string.Format("Component_{0}_{1}", dialogModel.SelectedComponentFromCloudStorage.Name, Guid.NewGuid().ToString("N")));
                // The folder name joins the component name with a 32-digit hex GUID ("N" format),
                // e.g. Name "Risk" gives a folder such as "Component_Risk_" followed by 32 hex
                // digits, so repeated imports of one component never share a folder.
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                // The local copy is named after the component, e.g. "Risk.sxmi", although the
                // remote file is always named Component.sxmi.
                string localComponentFile = Path.Combine(targetDir, string.Format("{0}.sxmi", dialogModel.SelectedComponentFromCloudStorage.Name));

                using (var webClient = new System.Net.WebClient())
                {
                    // BaseUrl has no trailing slash, so "/Component.sxmi" is appended to form the
                    // file address; DownloadFile blocks until the file is written or throws.
                    webClient.DownloadFile(string.Format("{0}/Component.sxmi", dialogModel.SelectedComponentFromCloudStorage.BaseUrl), localComponentFile);
                }

                // The server-side temp path is obtained first, so the upload and the later
                // operation refer to the same location.
                string serverSidePath = TempFileService.GetTempFilePath();

                using (var fileStream = new FileStream(localComponentFile, FileMode.Open, FileAccess.Read))
                {
                    // The stream is closed as soon as the upload returns, so the local file is not
                    // held open during the diff.
                    ViewModelService.PutLargeData(fileStream, serverSidePath, conversation);
                }

                // The server path is stored on the selected item as well, so it stays with the
                // component after the upload.
                dialogModel.SelectedComponentFromCloudStorage.XMIFilePathOnServer = serverSidePath;

                // Create Model
                var importProject = new ImportProjectDialogModel();
                // The same owner entity id is passed for both Init arguments; FilePath then points
                // the import model at the uploaded file.
                importProject.Init(dialogModel.OwnerEntityId, dialogModel.OwnerEntityId);
                importProject.FilePath = serverSidePath;

                // The result, a conflict browser or null, goes to e.Result and is read by
                // ExecuteDispatchedCompleted.
                e.Result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, importProject, importProject, Enumerable.Empty<ViewModel>(), false, conversation);
            }
            catch (Exception ex)
            {
                // Rollback and failure status are set here, in the worker, so the completion
                // handler skips its work when e.Error is set.
                HandleException(dialogModel, conversation, ex);
                throw ex;
            }
        }

        private void ExecuteDispatchedCompleted(ImportProjectComponentsFromCloudStorageDialogModel dialogModel, object contextView, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            // A failed first step was already reported inside the worker, so only a clean finish
            // is handled here.
            if (!e.Cancelled && e.Error == null)
            {
                try
                {
                    // A null result means there are no differences to resolve, so the conversation
                    // is committed right away.
                    if (e.Result != null)
                    {
                        // The conflict browser gets the shared conversation, so the choices made
                        // in it belong to the same unit of work.
                        var conflictBrowser = (ConflictBrowserViewModel)e.Result;
                        conflictBrowser.Conversation = conversation;

                        if (ViewModelService.ViewService.ShowDialog(conflictBrowser, contextView))
                        {
                            // The import runs on a second worker so the UI stays responsive; the
                            // status is settled by ImportComponentDispatchedCompleted.
                            var importWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                            importWorker.DoWork += (sender, args) => ImportComponentDispatched(conflictBrowser, conversation, args);
                            importWorker.RunWorkerCompleted += (sender, args) => ImportComponentDispatchedCompleted(dialogModel, conversation, args);
                            importWorker.RunWorkerAsync();
                        }
                        else
                        {
                            // Closing the conflict dialog without confirming discards the upload
                            // and the diff by rolling the conversation back.
                            dialogModel.OperationCanceled = true;
                            dialogModel.ImportOperationStatusMessage = LocalizationService.Localize("ImportProjectDialog_OperationCanceled");
                            dialogModel.IsImportInProgress = false;
                            ViewModelService.RollbackConversation(conversation);
                        }
                    }
                    else
                    {
                        HandleSucceeded(conversation, dialogModel);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(dialogModel, conversation, ex);
                }
            }
        }

        private void ImportComponentDispatched(ViewModel conflictBrowser, ConversationData conversation, DoWorkEventArgs e)
        {
            // Runs the import with the conflict browser as the model, so the choices made in the
            // dialog drive what is imported; the return value is not used.
            ViewModelService.ExecuteOperation(ModelServiceId, "ImportProject", conflictBrowser, conflictBrowser, new List<ViewModel>(), false, conversation);
        }

        private void ImportComponentDispatchedCompleted(ImportProjectComponentsFromCloudStorageDialogModel dialogModel, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                HandleSucceeded(conversation, dialogModel);
            }
            else
            {
                // Errors from the import step are reported here, and HandleException rolls the
                // conversation back.
                HandleException(dialogModel, conversation, e.Error);
            }
        }

        private static void HandleSucceeded(ConversationData conversation, ImportProjectComponentsFromCloudStorageDialogModel dialogModel)
        {
            // The commit comes before the flags are set, so OperationSucceeded is shown only after
            // the commit has returned.
            ViewModelService.CommitConversation(conversation);
            dialogModel.OperationSucceeded = true;
            dialogModel.ImportOperationStatusMessage = LocalizationService.Localize("ImportProjectDialog_OperationSucceeded");
            dialogModel.IsImportInProgress = false;
        }

        private static void HandleException(ImportProjectComponentsFromCloudStorageDialogModel dialogModel, ConversationData conversation, Exception ex)
        {
            ViewModelService.RollbackConversation(conversation);
            dialogModel.OperationFailed = true;
            dialogModel.ImportOperationStatusMessage = LocalizationService.Localize("ImportProjectDialog_OperationFailed");
            dialogModel.ImportOperationStatusMessage += Environment.NewLine;
            // The exception message is run through the localization manager and added on a new
            // line under the generic failure text.
            dialogModel.ImportOperationStatusMessage += LocalizationManager.Instance.Localize(ex.Message, false, true, false)?.ToString();
            dialogModel.IsImportInProgress = false;
        }
    }
}
