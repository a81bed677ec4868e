/*
 * Exports an organization, on a background worker, to a file chosen in the export dialog. The
 * replication service produces the export within a read-only conversation, and the result is
 * streamed into the local file. The service's temporary export file is then deleted and the
 * conversation committed. Progress and outcome reach the user only through the dialog model's
 * flags and status text, and the completion handler clears the in-progress flag.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExportOrganizationDialogDoExportCommand : ExecuteCmd<ExportOrganizationDialogModel>
    {
        #region Private Fields

        /// <summary>
        /// Held in a field and replaced by each call to Execute.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        #endregion Private Fields

        #region Properties

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }

        protected override string OperationId
        {
            get { return "ExportOrganization"; }
        }

        #endregion Properties

        #region ExecuteCmd Methods

        protected override List<ViewModel> GetViewModelsToRefresh(ExportOrganizationDialogModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ExportOrganizationDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion ExecuteCmd Methods

        #region ViewModelCommand Methods

        public override void Execute(ExportOrganizationDialogModel contextViewModel, object contextView)
        {
            // A new worker is created for each call. DoWork runs the export off the calling
            // thread, and RunWorkerCompleted clears the progress flag.
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerSupportsCancellation = true;

            _backgroundWorker.DoWork += (s, e) =>
            {
                ExecuteDispatched(contextViewModel);
            };
            _backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ExecuteDispatchedCompleted(contextViewModel, e);
            };
            _backgroundWorker.RunWorkerAsync();
        }

        #endregion ViewModelCommand Methods

        #region Miscellaneous

        private void ExecuteDispatchedCompleted(ExportOrganizationDialogModel dialogModel, RunWorkerCompletedEventArgs e)
        {
            dialogModel.IsExportInProgress = false;
        }

        private void ExecuteDispatched(ExportOrganizationDialogModel dialogModel)
        {
            // The outcome flags are reset at the start so that a previous run's success or failure
            // does not show during this one.
            dialogModel.IsExportInProgress = true;
            dialogModel.OperationFailed = false;
            dialogModel.OperationSucceeded = false;

            var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);

            try
            {
                // The returned model's FilePath is where the service wrote the export. It is read
                // back by GetLargeData and deleted afterwards, while dialogModel.FilePath stays
                // the user's target path.
                ExportOrganizationDialogModel exportOrganizationDialogModel = (ExportOrganizationDialogModel)ViewModelService.ExecuteOperation(
                                    ModelServiceId, OperationId, dialogModel, dialogModel, new List<ViewModel>(),
                                    conversationData: conversation);

                // FileMode.Create overwrites any existing file at the target path. The stream is
                // closed before the temporary file is deleted.
                using (var fileStream = new FileStream(dialogModel.FilePath, FileMode.Create, FileAccess.Write))
                {
                    ViewModelService.GetLargeData(fileStream, exportOrganizationDialogModel.FilePath, conversation);
                }

                ViewModelService.ExecuteOperation(ModelServiceId,"DeleteTempExportFile", exportOrganizationDialogModel, exportOrganizationDialogModel, new List<ViewModel>(), conversationData: conversation);

                ViewModelService.CommitConversation(conversation);
                dialogModel.OperationSucceeded = true;
                dialogModel.OperationStatus = LocalizationService.Localize("ExportOrganizationDialog_OperationSucceeded");
            }
            catch (Exception exception)
            {
                // A failure in any step above rolls the conversation back and appends the
                // localized exception message to the failure status. The exception is not
                // rethrown.
                ViewModelService.RollbackConversation(conversation);
                dialogModel.OperationFailed = true;
                dialogModel.OperationStatus = LocalizationService.Localize("ExportOrganizationDialog_OperationFailed");
                dialogModel.OperationStatus += Environment.NewLine;
                dialogModel.OperationStatus += LocalizationManager.Instance.Localize(exception.Message);
            }
        }

        #endregion Miscellaneous
    }
}
