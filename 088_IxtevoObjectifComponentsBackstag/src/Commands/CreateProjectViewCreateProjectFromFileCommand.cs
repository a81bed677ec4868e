/*
 * Creates a new project from an XMI file on a background worker. Execute opens a read-write
 * conversation and hands it to ExecuteDispatched. ExecuteDispatched copies the file to a temp
 * path, runs the CreateProjectFromXmi operation, commits, pins the new system and refreshes the
 * workspace. The resulting entity id is kept in a field so that HandleExecuteDispatchedCompleted,
 * raised when the worker finishes, can open the project. Failures roll back the conversation,
 * write a localized status into the view model and are rethrown, so the completion handler sees
 * them and skips the success path.
 */
using Constants = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CreateProjectViewCreateProjectFromFileCommand : ExecuteCmd<CreateProjectViewModel>
    {
        /// <summary>
        /// Created anew on each Execute. Its DoWork and RunWorkerCompleted handlers carry the view
        /// model, view and conversation through closures.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Set by ExecuteDispatched on the worker thread and read afterwards by the completion
        /// handler to open the new project.
        /// </summary>
        private EntityId _newSystemId;

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService"; }
        }

        protected override string OperationId
        {
            get { return "CreateProjectFromXmi"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(CreateProjectViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }
        
        protected override bool GetExecuteAsync(CreateProjectViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(CreateProjectViewModel contextViewModel, object contextView)
        {

            // The conversation is opened here, on the calling thread, and the same instance is
            // committed or rolled back inside the worker.
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerSupportsCancellation = true;
            // DoWork runs on a thread-pool thread. An exception thrown there is not raised here
            // but is handed to RunWorkerCompleted as e.Error.
            _backgroundWorker.DoWork += (s, e) => ExecuteDispatched(contextViewModel, contextView, conversation);
            // RunWorkerCompleted is raised through the synchronization context captured by
            // RunWorkerAsync, so when Execute is called from the UI thread the view can be closed
            // there.
            _backgroundWorker.RunWorkerCompleted += (s, e) => ExecuteDispatchedCompleted(contextViewModel, contextView, e);
            _backgroundWorker.RunWorkerAsync();
        }

        public void ExecuteDispatched(CreateProjectViewModel contextViewModel, object contextView,
            ConversationData conversation, string xmiFilePath = null)
        {
            // Reset all result flags before starting, so a status from a previous attempt does not
            // stay visible while this run is in progress.
            contextViewModel.OperationFailed = false;
            contextViewModel.OperationSucceeded = false;
            contextViewModel.OperationCanceled = false;
            contextViewModel.IsCreationInProgress = true;
            var affectedViewModels = new List<ViewModel>();

            // Keep the xmi file path, to restore it after moving the huge file.
            var originalXmiFilePath = contextViewModel.XMIFilePath;
            bool transactionSucceeded = false;

            try
            {
                // move xmi file to tempfile directory

                var newFilePath = TempFileService.GetTempFilePath();

                // When xmiFilePath is given, it is read instead of the path held by the view
                // model. The file is opened read-only, and the stream is closed as soon as its
                // content has been put into the temp path.
                using (var xmiFileStream = new FileStream(xmiFilePath ?? contextViewModel.XMIFilePath, FileMode.Open, FileAccess.Read))
                {
                    ViewModelService.PutLargeData(xmiFileStream, newFilePath, conversation);
                }

                // The operation reads the file from the view model, so the path is pointed at the
                // copied temp file for the duration of the call.
                contextViewModel.XMIFilePath = newFilePath;
                var contextModels = new List<ViewModel> { contextViewModel };

                // Runs the creation operation inside the same conversation that is committed below
                // or rolled back on failure, and keeps the returned entity id.
                _newSystemId = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                                                        contextModels, affectedViewModels, false, conversation).EntityId;
                
                // Serialization of the new system starts when committing a change.
                // This takes some time. To see this on a user interface, the user
                // interface must be able to react while this is done by the database server.
                ViewModelService.Commit(conversation);
                // Set only once Commit has returned, so pinning below happens only for a committed
                // project.
                transactionSucceeded = true;
            }
            catch (Exception ex)
            {
                // Roll back first, then record the failure in the view model. The rethrow ends the
                // worker with an error, so pinning and the workspace refresh below are skipped and
                // the completion handler returns early.
                ViewModelService.Rollback(conversation);
                HandleException(contextViewModel, ex);
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so the dialog shows the user's own path again
                // instead of the temp copy.
                contextViewModel.XMIFilePath = originalXmiFilePath;
            }

            // Example: a committed creation whose operation returned a null id skips pinning but
            // still refreshes the workspace.
            if (transactionSucceeded && _newSystemId != null)
            {
                UserBoardTileService.TryToPinNewProjectToUserBoard(_newSystemId);
            }

            // Let the backstage refresh the recently used lists
            WorkspaceService.RefreshWorkspace();
        }

        public void ExecuteDispatchedCompleted(CreateProjectViewModel contextViewModel, object contextView,
                                               RunWorkerCompletedEventArgs e)
        {
            HandleExecuteDispatchedCompleted(contextViewModel, contextView, e);
        }

        /// <summary>
        /// Returns true only when the project was opened. A canceled or failed worker returns false
        /// without touching the dialog, leaving the failure status written by HandleException in
        /// place.
        /// </summary>
        public bool HandleExecuteDispatchedCompleted(CreateProjectViewModel contextViewModel, object contextView, RunWorkerCompletedEventArgs e)
        {
            bool openProject = false;
            if (e.Cancelled || e.Error != null)
            {
                return openProject;
            }

            // The operation refreshed the backstage content, but the
            // refresh method does not refresh the tile on the UserBoardView.
            // So we must do it here to see the new system.
            HandleSucceeded(contextViewModel);
            // Only a user board currently shown as backstage content is refreshed; other content
            // is left alone.
            if (ApplicationService.Backstage.BackstageContent is UserBoardViewModel)
            {
                ViewModelService.RefreshViewModel(ApplicationService.Backstage.BackstageContent);
            }

            // There are three outcomes: open the new project and close the dialog, just close the
            // dialog, or keep the dialog open with its inputs cleared for another creation.
            // OpenProject takes precedence over CloseDialogAfterCreate.
            if (contextViewModel.OpenProject)
            {
                // The view is closed before the workspace is opened with the id stored by the
                // worker.
                ViewModelService.ViewService.CloseView(contextView);
                openProject = WorkspaceService.OpenProjectWorkspace(_newSystemId);
            }
            else if (contextViewModel.CloseDialogAfterCreate)
            {
                ViewModelService.ViewService.CloseView(contextView);
            }
            // only clean up the fields if needed. In case the dialog is closed, no clean-up is required.
            else
            {
                contextViewModel.Name = string.Empty;
                contextViewModel.ShortName = string.Empty;
                contextViewModel.CreateAsTemplate = false;
                contextViewModel.XMIFilePath = string.Empty;
            }

            return openProject;
        }

        /// <summary>
        /// Picks the localized stereotype label: Portfolio and Program use their own keys, and any
        /// other TargetStereoType falls back to the Project label. The status is the formatted
        /// failure text, a line break, then the localized exception message.
        /// </summary>
        private void HandleException(CreateProjectViewModel dialogModel, Exception ex)
        {
            dialogModel.OperationFailed = true;
            string systemStereotype = dialogModel.TargetStereoType == Constants.ProjectStereoType.Portfolio
                                          ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Portfolio")
                                          : dialogModel.TargetStereoType == Constants.ProjectStereoType.Program
                                                ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Program")
                                          : LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Project");

            dialogModel.OperationStatus = string.Format(LocalizationService.Localize("CreateSystemDialog_OperationFailed"), systemStereotype);
            dialogModel.OperationStatus += Environment.NewLine;
            dialogModel.OperationStatus += LocalizationManager.Instance.Localize(ex.Message, false, true, false);
            // Clearing the in-progress flag here is what ends the busy state on failure, since the
            // completion handler returns before HandleSucceeded.
            dialogModel.IsCreationInProgress = false;
        }

        /// <summary>
        /// Mirrors HandleException for the success case, with the same stereotype choice and the
        /// succeeded status text, but with no line break or exception message.
        /// </summary>
        private static void HandleSucceeded(CreateProjectViewModel dialogModel)
        {
            dialogModel.OperationSucceeded = true;
            string systemStereotype = dialogModel.TargetStereoType == Constants.ProjectStereoType.Portfolio
                                          ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Portfolio")
                                          : dialogModel.TargetStereoType == Constants.ProjectStereoType.Program
                                                ? LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Program")
                                          : LocalizationService.Localize("ValueStreamDialog_TabHeader_ValueStreamProject_Project");
            dialogModel.OperationStatus = string.Format(LocalizationService.Localize("CreateSystemDialog_OperationSucceeded"), systemStereotype);
            dialogModel.IsCreationInProgress = false;
        }
    }
}
