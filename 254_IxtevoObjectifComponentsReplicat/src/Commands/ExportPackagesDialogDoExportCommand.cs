/*
 * Exports the dialog's packages to a local file on a BackgroundWorker so the caller is not
 * blocked. The worker asks the replication service to run "ExportProject" for the dialog model,
 * and the returned model's FilePath names a service-side file. That file is streamed into the
 * local file at the dialog's FilePath, and the service is then asked to delete its copy. All three
 * calls share one read-write conversation, which is committed on success or rolled back on any
 * exception. The dialog model's progress, success, failure and status properties report the
 * outcome to the view.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ExportPackagesDialogDoExportCommand : ExecuteCmd<ExportPackagesDialogModel>
    {
        /// <summary>
        /// Replaced on every Execute call, so it only refers to the most recent export.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }
        protected override string OperationId { get { return "ExportProject"; } }

        public override void Execute(ExportPackagesDialogModel contextViewModel, object contextView)
        {
            // Export on worker thread
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerSupportsCancellation = true;
            // DoWork runs on a thread-pool thread. ExecuteDispatched catches every exception
            // itself, so failures are reported through the dialog model rather than through the
            // worker's Error.
            _backgroundWorker.DoWork += (s, e) => ExecuteDispatched(contextViewModel);
            // Clears the in-progress flag only after the whole worker body has finished, whether
            // it succeeded or failed.
            _backgroundWorker.RunWorkerCompleted += (s, e) => ExecuteDispatchedCompleted(contextViewModel, e);
            _backgroundWorker.RunWorkerAsync();
        }

        private void ExecuteDispatchedCompleted(ExportPackagesDialogModel dialogModel, RunWorkerCompletedEventArgs e)
        {
            dialogModel.IsExportInProgress = false;
        }

        private void ExecuteDispatched(ExportPackagesDialogModel dialogModel)
        {
            dialogModel.IsExportInProgress = true;
            dialogModel.OperationFailed = false;
            dialogModel.OperationSucceeded = false;

            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                // Export project can be very time expensive (acm export), attach the command to the current conversation.
                var exportPackagesDialog = (ExportPackagesDialogModel)ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, dialogModel, dialogModel, new List<ViewModel>(), false, conversation);

                // FileMode.Create overwrites an existing file at the chosen path or creates a new
                // one. The local file is written before the service's temp file is deleted, so a
                // failed download skips the delete and rolls the conversation back.
                using (var fileStream = new FileStream(dialogModel.FilePath, FileMode.Create, FileAccess.Write))
                {
                    ViewModelService.GetLargeData(fileStream, exportPackagesDialog.FilePath, conversation);
                }

                //If the file was stored in the upload service then it should be removed after use
                ViewModelService.ExecuteOperation(
                    ModelServiceId, "DeleteTempExportFile", exportPackagesDialog, exportPackagesDialog, new List<ViewModel>(), false, conversation);

                // The conversation is committed only after the download and the cleanup call have
                // both returned.
                ViewModelService.CommitConversation(conversation);
                dialogModel.OperationSucceeded = true;
                dialogModel.OperationStatus = LocalizationService.Localize("ExportPackagesDialog_OperationSucceeded");
            }
            catch (Exception ex)
            {
                ViewModelService.RollbackConversation(conversation);
                dialogModel.OperationFailed = true;
                // The status becomes the localized failure text, a line break, and then either the
                // access-rights key or the exception message passed to the localizer as a key.
                dialogModel.OperationStatus = LocalizationService.Localize("ExportPackagesDialog_OperationFailed");
                dialogModel.OperationStatus += Environment.NewLine;
                if (ex is InsufficientAccessRightsException)
                {
                    dialogModel.OperationStatus += LocalizationManager.Instance.Localize(
                        "InsufficientAccessRightsException");
                }
                else
                {
                    dialogModel.OperationStatus += LocalizationManager.Instance.Localize(ex.Message);
                }
            }
        }
    }
}
