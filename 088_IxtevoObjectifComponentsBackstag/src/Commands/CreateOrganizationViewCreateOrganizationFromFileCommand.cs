/*
 * Creates an organization from a local file on a background worker, with the dialog model carrying
 * the inputs and status. Execute opens a read-write conversation and hands it to ExecuteDispatched
 * on the worker and to HandleExecuteDispatchedCompleted when the worker finishes.
 * ExecuteDispatched uploads the file to a temp path with PutLargeData and points the dialog's
 * XMIFilePath at that copy for the service operation, then restores the local path. On failure the
 * conversation is rolled back and the dialog shows a localized error. On success the completion
 * step commits, then either closes the dialog and opens the new organization's workspace or clears
 * the dialog's inputs.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Security.Cryptography;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(1300)]
    public class CreateOrganizationViewCreateOrganizationFromFileCommand : ExecuteCmd<CreateOrganizationViewModel>
    {
        /// <summary>
        /// Created anew on each Execute call, with fresh DoWork and completion handlers bound to
        /// that call's conversation.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Assigned on the worker by ExecuteDispatched and read by
        /// HandleExecuteDispatchedCompleted; it is set only when the operation returns without
        /// throwing, and the completion step returns early on error, so it is read only after a
        /// successful run.
        /// </summary>
        private ViewModel _newOrganizationView;

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateOrganizationService";

        protected override string OperationId => "CreateOrganizationFromXmi";

        /// <summary>
        /// Only the dialog's own view model is refreshed after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(CreateOrganizationViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(CreateOrganizationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(CreateOrganizationViewModel contextViewModel, object contextView)
        {
            // The same conversation is used for the upload and the operation, and later for the
            // commit in HandleSucceeded or the rollback in HandleException.
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };

            // No path argument is passed, so the dialog's own XMIFilePath is the source file.
            _backgroundWorker.DoWork += (s, e) => { ExecuteDispatched(contextViewModel, contextView, conversation); };
            // An exception rethrown from DoWork reaches this handler in e.Error, which makes it
            // skip the success path.
            _backgroundWorker.RunWorkerCompleted += (s, e) => { ExecuteDispatchedCompleted(contextViewModel, contextView, conversation, e); };
            _backgroundWorker.RunWorkerAsync();
        }
        
        /// <summary>
        /// A non-null xmiFilePath replaces the dialog's path as the source file; the dialog's path
        /// is still restored afterwards.
        /// </summary>
        public void ExecuteDispatched(CreateOrganizationViewModel dialogModel, object contextView, ConversationData conversation, string xmiFilePath = null)
        {
            // Kept so finally can put the user's local path back after it is swapped for the
            // uploaded temp path.
            var originalXMIFilePath = dialogModel.XMIFilePath;
            try
            {
                // Status flags are cleared so an earlier result does not linger;
                // IsCreationInProgress also makes CanExecute return false while this runs.
                dialogModel.IsCreationInProgress = true;
                dialogModel.OperationFailed = false;
                dialogModel.OperationSucceeded = false;
                dialogModel.OperationCanceled = false;

                var remoteXmiFilePath = TempFileService.GetTempFilePath();

                // FileMode.Open throws when the file does not exist, and that exception takes the
                // HandleException path.
                using (var fileStream = new FileStream(xmiFilePath ?? originalXMIFilePath, FileMode.Open,
                           FileAccess.Read))
                {
                    ViewModelService.PutLargeData(fileStream, remoteXmiFilePath, conversation);
                }

                // The operation reads its input from the dialog model, so the path must point at
                // the uploaded copy during the call.
                dialogModel.XMIFilePath = remoteXmiFilePath;

                var additionalParams = Enumerable.Empty<ViewModel>();
                // Runs synchronously because this already runs on the worker; a result that is not
                // an OrganizationViewModel throws InvalidCastException and is handled like any
                // other failure.
                _newOrganizationView = (OrganizationViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel,
                    dialogModel, additionalParams,
                    executeAsync: false, conversationData: conversation
                );
            }
            catch (Exception e)
            {
                // Rolls back and shows the error in the dialog; the rethrow then lets the worker
                // report e.Error.
                HandleException(dialogModel, conversation, e);
                throw e;
            }
            finally
            {
                // Runs on both success and failure, so the dialog shows the local path again
                // either way.
                dialogModel.XMIFilePath = originalXMIFilePath;
            }

            // Reached only when nothing above threw.
            WorkspaceService.RefreshWorkspace();
        }

        public void ExecuteDispatchedCompleted(CreateOrganizationViewModel dialogModel, object contextView, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            HandleExecuteDispatchedCompleted(dialogModel, contextView, conversation, e);
        }

        public bool HandleExecuteDispatchedCompleted(CreateOrganizationViewModel dialogModel, object contextView, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            var openOrg = false;
            // Cancelled or failed runs return false without committing; the failure cleanup
            // already happened in HandleException.
            if (e.Cancelled || e.Error != null)
            {
                return openOrg;
            }

            // The commit happens here on completion, not on the worker.
            HandleSucceeded(dialogModel, conversation);
            if (dialogModel.OpenOrganization)
            {
                ViewModelService.ViewService.CloseView(contextView);
                // The result is whatever OpenOrganizationWorkspace reports; the dialog is already
                // closed by then.
                openOrg = WorkspaceService.OpenOrganizationWorkspace(_newOrganizationView.EntityId);
            }
            else
            {
                // reset dialog that create are initiated
                dialogModel.XMIFilePath = string.Empty;
                dialogModel.Name = string.Empty;
                dialogModel.ShortName = string.Empty;
                dialogModel.CreateAsTemplate = false;
                
                // Backstage content is refreshed only when it is a user board; any other content
                // is left as it is.
                if (ApplicationService.Backstage.BackstageContent is UserBoardViewModel)
                {
                    ViewModelService.RefreshViewModel(ApplicationService.Backstage.BackstageContent);
                }
            }

            return openOrg;
        }

        public override bool CanExecute(CreateOrganizationViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Disabled while a creation is running or when the dialog is set to create from a
            // template.
            return contextViewModel.IsValid && !contextViewModel.IsCreationInProgress && !contextViewModel.CreateFromTemplate;
        }

        private void HandleException(CreateOrganizationViewModel dialogModel, ConversationData conversation,
            Exception ex)
        {
            // Rolls back first, before any status is set on the dialog.
            ViewModelService.RollbackConversation(conversation);
            // show error message
            dialogModel.OperationFailed = true;
            dialogModel.OperationStatus = LocalizationService.Localize("CreateOrganizationDialog_OperationFailed");
            dialogModel.OperationStatus += Environment.NewLine;
            // The exception message goes through LocalizationManager and is appended on a new line
            // after the generic failure text; a null result adds nothing after the newline.
            dialogModel.OperationStatus +=
                LocalizationManager.Instance.Localize(ex.Message, false, true, false)?.ToString();
            // Clearing the flag lets CanExecute allow another attempt.
            dialogModel.IsCreationInProgress = false;
        }

        private static void HandleSucceeded(CreateOrganizationViewModel dialogModel, ConversationData conversation)
        {
            ViewModelService.CommitConversation(conversation);

            // show success message
            dialogModel.OperationSucceeded = true;
            dialogModel.OperationStatus = LocalizationService.Localize("CreateOrganizationDialog_OperationSucceeded");
            // Clearing the flag lets CanExecute allow another creation.
            dialogModel.IsCreationInProgress = false;
        }
    }
}
