/*
 * Imports a project file in two background phases that share one read-write conversation, which is
 * opened by the calling thread. The first phase asks the replication service for a temp path,
 * uploads the local file there, and runs "ShowDifferencesFromXmiToProject" on the uploaded copy.
 * When the first phase completes, the recently imported file setting is saved. If the service
 * returned a conflict browser, it is shown as a dialog. If the user accepts, a second worker runs
 * "ImportProject" with the user's selections. If no conflict browser was returned, the
 * conversation is committed at once. Every path ends in HandleSucceeded, HandleException or the
 * cancel branch, and each of them clears IsImportInProgress and commits or rolls back the
 * conversation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ImportProjectDialogDoImportCommand : ExecuteCmd<ImportProjectDialogModel>
    {
        /// <summary>
        /// Also returned by ModelServiceId, so the settings save and all import operations target
        /// the same service id.
        /// </summary>
        private const string SaveSettingModelServiceId = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
        private const string SaveSettingOperationId = "SaveRecentlyImportedXmiFileSetting";

        protected override string ModelServiceId
        {
            get { return SaveSettingModelServiceId; }
        }

        protected override string OperationId
        {
            get { return "ShowDifferencesFromXmiToProject"; }
        }

        public override void Execute(ImportProjectDialogModel contextViewModel, object contextView)
        {
            // limit changes caused by user actions to ModifyConversation mode
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            
            // Import PIM
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += (s, e) => ExecuteDispatched(contextViewModel, conversation, e);
            backgroundWorker.RunWorkerCompleted +=
                (s, e) => ExecuteDispatchedCompleted(contextViewModel, contextView, conversation, e);
            backgroundWorker.RunWorkerAsync();
        }

        private void ExecuteDispatched(
            ImportProjectDialogModel dialogModel, ConversationData conversation, DoWorkEventArgs e)
        {
            try
            {
                dialogModel.IsImportInProgress = true;
                dialogModel.OperationFailed = false;
                dialogModel.OperationSucceeded = false;
                dialogModel.OperationCanceled = false;

                // Import project can be very time expensive (acm export), attach the command to the current conversation.
                var dialogEntityId = new SimpleElementViewModel();
                dialogEntityId.Init(dialogModel.EntityId);
                var tmpFile = (TempFileViewModel)ViewModelService.ExecuteOperation(
                    ModelServiceId, "GetTempFilePathForImport", dialogEntityId, dialogEntityId,
                    new List<ViewModel>(), false, conversation);

                using (var fileStream = new FileStream(dialogModel.FilePath, FileMode.Open, FileAccess.Read))
                {
                    //The stream can not be used with functional services since they are executed in a transaction.
                    //Therefore the data will first be uploaded to the service and then be downloaded in an operation.
                    ViewModelService.PutLargeData(fileStream, tmpFile.FilePath, conversation);
                }

                // A separate model is used so that dialogModel.FilePath keeps the user's local
                // path, while the copy points at the uploaded temp file the service reads from.
                var importProjectDialog = new ImportProjectDialogModel();
                importProjectDialog.Init(
                    dialogModel.EntityId, dialogModel.OwnerEntityId);
                importProjectDialog.FilePath = tmpFile.FilePath;

                // The result becomes e.Result for the completion handler. A null result means
                // there are no differences to review.
                e.Result = ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, importProjectDialog, importProjectDialog,
                    new List<ViewModel>(), false, conversation);
            }
            catch (Exception ex)
            {
                HandleException(dialogModel, conversation, ex);
                // Rethrowing puts the exception into e.Error, so ExecuteDispatchedCompleted
                // returns early and does not run HandleException a second time.
                throw;
            }
        }

        private void ExecuteDispatchedCompleted(
            ImportProjectDialogModel dialogModel, object contextView, ConversationData conversation,
            RunWorkerCompletedEventArgs e)
        {
            // A failure in the first phase was already handled inside the worker before it was
            // rethrown, so there is nothing left to do here.
            if (e.Cancelled || e.Error != null)
            {
                return;
            }

            try
            {
                // Runs inside the same conversation before the dialog is shown, so it is included
                // in whatever commit or rollback later ends that conversation.
                ViewModelService.ExecuteOperation(
                    SaveSettingModelServiceId, SaveSettingOperationId, dialogModel,
                    dialogModel, new List<ViewModel>() {dialogModel}, false, conversation);

                if (null != e.Result)
                {
                    var conflictBrowser = (ConflictBrowserViewModel) e.Result;
                    // The conflict browser needs the conversation because its selection handler
                    // queries conflict details within it.
                    conflictBrowser.Conversation = conversation;
                    bool dialogResult = ViewModelService.ViewService.ShowDialog(conflictBrowser, contextView);
                    if (dialogResult)
                    {
                        // Computed on this thread from the user's selections, before the second
                        // worker starts, and passed to the second completion handler.
                        bool refreshStereoTypeCacheOnComplete = RefreshStereoTypeCacheOnComplete(conflictBrowser);
                        // Let the conflict browser do its work
                        var backgroundWorker = new BackgroundWorker();
                        backgroundWorker.WorkerSupportsCancellation = true;

                        // ImportSystemDispatched has no catch block, so an exception from
                        // "ImportProject" reaches ImportSystemDispatchedCompleted as e.Error.
                        backgroundWorker.DoWork +=
                            (sender, args) => ImportSystemDispatched(conflictBrowser, conversation, args);
                        backgroundWorker.RunWorkerCompleted +=
                            (sender, args) => ImportSystemDispatchedCompleted(
                                dialogModel, refreshStereoTypeCacheOnComplete, 
                                conversation, args);

                        backgroundWorker.RunWorkerAsync();
                    }
                    else 
                    {
                        // Declining the dialog undoes everything done in the conversation so far,
                        // including the upload-related operations and the settings save.
                        dialogModel.OperationCanceled = true;
                        dialogModel.OperationStatus = LocalizationService.Localize("ImportProjectDialog_OperationCanceled");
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

        private void ImportSystemDispatched(
            ConflictBrowserViewModel conflictBrowser, ConversationData conversation, DoWorkEventArgs e)
        {
            ViewModelService.ExecuteOperation(
                ModelServiceId, "ImportProject", conflictBrowser, conflictBrowser, new List<ViewModel>(),
                false, conversation);
        }                

        private void ImportSystemDispatchedCompleted(
            ImportProjectDialogModel dialogModel, bool refreshStereoTypeCacheOnComplete, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            // Success requires both no cancellation and no error. Any other outcome rolls back
            // through HandleException.
            if (!e.Cancelled && e.Error == null)
            {
                HandleSucceeded(conversation, dialogModel, refreshStereoTypeCacheOnComplete);
            }
            else
            {
                HandleException(dialogModel, conversation, e.Error);
            }
        }

        /// <summary>
        /// The optional flag defaults to false, so the path with no differences never refreshes the
        /// stereotype cache.
        /// </summary>
        private static void HandleSucceeded(
            ConversationData conversation, ImportProjectDialogModel dialogModel, bool refreshStereoTypeCacheOnComplete = false)
        {
            // The commit comes first, so the cache refresh and the success status happen only
            // after the conversation's changes are committed.
            ViewModelService.CommitConversation(conversation);
            if (refreshStereoTypeCacheOnComplete)
            {
                WorkspaceService.RefreshStereoTypeCache(true);
            }
            dialogModel.OperationSucceeded = true;
            dialogModel.OperationStatus = LocalizationService.Localize("ImportProjectDialog_OperationSucceeded");
            dialogModel.IsImportInProgress = false;
        }

        private static void HandleException(
            ImportProjectDialogModel dialogModel, ConversationData conversation, Exception ex)
        {
            // Rolls back the shared conversation and then builds the status from the localized
            // failure text, a line break, and the exception message passed to the localizer as a
            // key.
            ViewModelService.RollbackConversation(conversation);
            dialogModel.OperationFailed = true;
            dialogModel.OperationStatus = LocalizationService.Localize("ImportProjectDialog_OperationFailed");
            dialogModel.OperationStatus += Environment.NewLine;
            dialogModel.OperationStatus +=
                LocalizationManager.Instance.Localize(ex.Message);

            // Cleared last, after the status text has been set.
            dialogModel.IsImportInProgress = false;
        }

        /// <summary>
        /// True when added or changed elements were selected and an added or changed entity is a
        /// hierarchical query for a stereotype.
        /// </summary>
        private bool RefreshStereoTypeCacheOnComplete(
            ConflictBrowserViewModel conflictBrowserViewModel)
        {
            // With no conflict browser there are no selections to inspect, so no refresh is
            // requested.
            if (conflictBrowserViewModel == null)
            {
                return false;
            }

            // Workspaces have to be stereotype cache refreshed for newly added hierarchical queries
            if (conflictBrowserViewModel.SelectedAddedElements > 0 &&
                ContainsRelevantEntitiesForRefreshOfStereoTypeCache(conflictBrowserViewModel.AddedConflictEntityViewModels))
            {
                return true;
            }

            // Workspaces have to be stereotype cache refreshed for changed hierarchical queries
            if (conflictBrowserViewModel.SelectedChangedElements > 0 && 
                ContainsRelevantEntitiesForRefreshOfStereoTypeCache(conflictBrowserViewModel.ChangedConflictEntityViewModels) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans the whole list rather than only the selected entries and returns on the first
        /// exact match of the full type name. An empty list yields false.
        /// </summary>
        private bool ContainsRelevantEntitiesForRefreshOfStereoTypeCache(
                IList<ConflictEntityViewModel> conflictEntityViewModelsToCheck)
        {
            foreach (var conflictEntity in conflictEntityViewModelsToCheck)
            {
                if (conflictEntity.EntityType ==
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
