/*
 * Merges changes from a project template into a selected project variant in two background stages
 * that share one read-write conversation. The first worker asks the replication service for the
 * differences between the chosen variant and the template source. If it returns a conflict
 * browser, the user reviews it in a dialog. Accepting starts a second worker that applies the
 * merge, while declining rolls the conversation back. A null result and a finished merge end in
 * HandleSucceeded, and failures end in HandleException; these commit or roll back the conversation
 * and set the dialog's flags and status text.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UpdateTemplateVariantDialogMergeToProjectCommand
        : ViewModelCommand<UpdateTemplateVariantDialogModel>
    {
        #region ViewModelCommand Overrides

        public override void Execute(UpdateTemplateVariantDialogModel contextViewModel, object contextView)
        {
            // The conversation is opened on the calling thread and passed to every later step,
            // including the second worker. The difference query and the merge therefore run in the
            // same conversation until it is committed or rolled back.
            var conversation = ViewModelService
                .StartConversation(ConversationMode.ReadWrite);
            var backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            backgroundWorker.DoWork += (s, e) =>
            {
                ExecuteDispatched(contextViewModel, conversation, e);
            };
            backgroundWorker.RunWorkerCompleted += (s, e) =>
            {
                ExecuteDispatchedCompleted(contextViewModel, contextView, conversation, e);
            };
            backgroundWorker.RunWorkerAsync();
        }

        #endregion ViewModelCommand Overrides

        #region Private Methods

        private void ExecuteDispatched(UpdateTemplateVariantDialogModel dialogModel,
            ConversationData conversation, DoWorkEventArgs e)
        {
            try
            {
                // All outcome flags are cleared first so that only the result of this run is
                // shown.
                dialogModel.IsMergeInProgress = true;
                dialogModel.OperationFailed = false;
                dialogModel.OperationSucceeded = false;
                dialogModel.OperationCanceled = false;

                // The variant is matched by entity id, ignoring the version. The source is the
                // first selected child of the project template, or the template itself when
                // nothing is selected.
                var projectToCompare = dialogModel.TemplateVariants.FirstOrDefault(
                    tv => tv.EntityId.EqualsIgnoreVersion(dialogModel.SelectedProjectId));
                var sourceViewModel = dialogModel.ProjectTemplate.GetSelectedChildren().FirstOrDefault() ??
                                      dialogModel.ProjectTemplate;

                // The result is either a ConflictBrowserViewModel to review or null. It reaches
                // the completion handler through e.Result.
                e.Result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel,
                new List<ViewModel>
                {
                    projectToCompare,
                    sourceViewModel
                },
                new List<Filter>(), new List<ViewModel>(), conversationData: conversation);
            }
            catch (Exception exception)
            {
                // The failure is handled here (rollback and status text) and then rethrown. The
                // completion handler therefore sees e.Error and skips its own work instead of
                // handling the failure a second time.
                HandleException(dialogModel, conversation, exception);
                throw;
            }
            
        }

        private void ExecuteDispatchedCompleted(UpdateTemplateVariantDialogModel dialogModel, object contextView,
            ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            // Runs only when the first stage was neither cancelled nor failed. A failed first
            // stage was already handled in ExecuteDispatched.
            if (!e.Cancelled && e.Error == null)
                try
                {
                    if (e.Result != null)
                    {
                        var conflictBrowser = (ConflictBrowserViewModel)e.Result;
                        // The browser carries the open conversation and the ProjectToCompare
                        // import type into the merge operation.
                        conflictBrowser.ImportType = ImportType.ProjectToCompare;
                        conflictBrowser.Conversation = conversation;
                        // A true result from the dialog starts the merge on a new worker. Any
                        // other result marks the run cancelled, clears the progress flag and rolls
                        // the conversation back.
                        if (ViewModelService.ViewService.ShowDialog(conflictBrowser, contextView))
                        {
                            var backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                            backgroundWorker.DoWork += (sender, args) =>
                            {
                                MergeProjectDispatched(conflictBrowser, conversation, args);
                            };
                            backgroundWorker.RunWorkerCompleted += (sender, args) =>
                            {
                                MergeProjectDispatchedCompleted(dialogModel, conversation, args);
                            };
                            backgroundWorker.RunWorkerAsync();
                        }
                        else
                        {
                            dialogModel.OperationCanceled = true;
                            dialogModel.OperationStatus =
                                LocalizationService.Localize("UpdateTemplateVariantDialog_OperationCanceled");
                            dialogModel.IsMergeInProgress = false;
                            ViewModelService.RollbackConversation(conversation);
                        }
                    }
                    else
                    {
                        // A null result commits at once, without showing a dialog or merging.
                        HandleSucceeded(conversation, dialogModel);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(dialogModel, conversation, ex);
                }                                      
        }

        private void MergeProjectDispatched(ConflictBrowserViewModel conflictBrowser, ConversationData conversation, DoWorkEventArgs e)
        {
            // The merge is sent with the conflict browser as both input and context, inside the
            // shared conversation. Any exception reaches the completion handler through e.Error.
            ViewModelService.ExecuteOperation(ModelServiceId, UpdateProjectFromTemplateXmiStreamOperationId,
                conflictBrowser, conflictBrowser,
                new List<ViewModel>(),
                conversationData: conversation);
        }

        private void MergeProjectDispatchedCompleted(UpdateTemplateVariantDialogModel dialogModel,
            ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            // A successful merge commits. A cancelled or failed merge goes to HandleException with
            // e.Error.
            if (!e.Cancelled && e.Error == null)
            {
                HandleSucceeded(conversation, dialogModel);
            }
            else
            {
                HandleException(dialogModel, conversation, e.Error);
            }
        }

        /// <summary>
        /// Ends the shared conversation with a commit; HandleException is its rollback counterpart.
        /// </summary>
        private static void HandleSucceeded(ConversationData conversation,
            UpdateTemplateVariantDialogModel dialogModel)
        {
            ViewModelService.CommitConversation(conversation);
            dialogModel.OperationSucceeded = true;
            dialogModel.OperationStatus = LocalizationService.Localize("UpdateTemplateVariantDialog_OperationSucceeded");
            dialogModel.IsMergeInProgress = false;
        }

        private static void HandleException(UpdateTemplateVariantDialogModel dialogModel,
            ConversationData conversation, Exception ex)
        {
            // Rolls back before updating the dialog, then appends the localized exception message
            // on a new line after the generic failure text.
            ViewModelService.RollbackConversation(conversation);
            dialogModel.OperationFailed = true;
            dialogModel.OperationStatus = LocalizationService.Localize("UpdateTemplateVariantDialog_OperationFailed");
            dialogModel.OperationStatus += Environment.NewLine;
            dialogModel.OperationStatus += LocalizationManager.Instance.Localize(ex.Message);
            dialogModel.IsMergeInProgress = false;
        }

        #endregion Private Methods

        #region Private Properties      

        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }

        private string OperationId
        {
            get { return "ShowDifferencesFromTemplateToProject"; }
        }

        private string UpdateProjectFromTemplateXmiStreamOperationId
        {
            get { return "UpdateProjectFromTemplateXmiStream"; }
        }

        #endregion Private Properties
    }
}
