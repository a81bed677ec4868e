/*
 * Merges a selected organization template into the context organization in two background steps
 * that share one read-write conversation. The first worker finds the organization chosen in the
 * dialog and runs the difference operation for it, which returns a conflict browser. On completion
 * the browser is marked for a template-to-organization merge and shown; confirming starts a second
 * worker that runs the update from the template XMI stream, and dismissing rolls back.
 * HandleSucceeded and HandleException set the dialog's flags and status text, clear
 * IsMergeInProgress and commit or roll back the conversation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class UpdateOrganizationTemplateVariantDialogMergeToOrganizationCommand
      : ViewModelCommand<UpdateOrganizationTemplateVariantDialogModel>
    {
        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }

        private string ShowDifferencesFromTemplateToContextOrganizationOperationId
        {
            get { return "ShowDifferencesFromTemplateToContextOrganization"; }
        }

        private string UpdateOrganizationFromTemplateXmiStreamOperationId
        {
            get { return "UpdateOrganizationFromTemplateXmiStream"; }
        }

        public override void Execute(UpdateOrganizationTemplateVariantDialogModel contextViewModel, object contextView)
        {
            // The conversation is shared by the diff, the conflict dialog and the merge, so
            // everything is committed or rolled back as one unit.
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            var backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            backgroundWorker.DoWork += (s, e) => ExecuteDispatched(contextViewModel, conversation, e);
            backgroundWorker.RunWorkerCompleted += (s, e) => ExecuteDispatchedCompleted(contextViewModel, contextView, conversation, e);
            backgroundWorker.RunWorkerAsync();
        }

        private void ExecuteDispatched(UpdateOrganizationTemplateVariantDialogModel dialogModel, ConversationData conversation, DoWorkEventArgs e)
        {
            try
            {
                // Flags are reset inside the try, so an exception while resetting them is also
                // reported through HandleException.
                dialogModel.IsMergeInProgress = true;
                dialogModel.OperationFailed = false;
                dialogModel.OperationSucceeded = false;
                dialogModel.OperationCanceled = false;

                // The organization is matched by entity id regardless of version, so an id from an
                // older version of the entity still matches.
                UpdateOrganizationTemplateOrganizationViewModel selectedOrganization = dialogModel.Organizations.FirstOrDefault(tv => tv.EntityId.EqualsIgnoreVersion(dialogModel.SelectedOrganizationId));

                // The selected organization is both the model and the only item in the view model
                // list; the filter array is empty. The result is passed to the completion handler
                // through e.Result.
                e.Result = ViewModelService.ExecuteOperation(
                    this.ModelServiceId,
                    this.ShowDifferencesFromTemplateToContextOrganizationOperationId,
                    selectedOrganization,
                    new List<ViewModel> { selectedOrganization },
                    new Filter[] { },
                    new List<ViewModel>(),
                    false,
                    conversation);
            }
            catch (Exception ex)
            {
                // Failure is reported and the conversation rolled back here, so the completion
                // handler does nothing when e.Error is set.
                HandleException(dialogModel, conversation, ex);
                throw ex;
            }
        }

        private void ExecuteDispatchedCompleted(UpdateOrganizationTemplateVariantDialogModel dialogModel, object contextView, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            // Only a clean first step is handled; errors were already reported inside the worker.
            if (!e.Cancelled && e.Error == null)
            {
                try
                {
                    // A null result means there are no differences, so the conversation is
                    // committed right away.
                    if (e.Result != null)
                    {
                        var conflictBrowser = (ConflictBrowserViewModel)e.Result;
                        // The import type is set before the dialog is shown, so the conflict
                        // browser presents a template-to-organization merge.
                        conflictBrowser.ImportType = ImportType.MergeFromTemplateToContextOrganization;
                        conflictBrowser.Conversation = conversation;

                        if (ViewModelService.ViewService.ShowDialog(conflictBrowser, contextView))
                        {
                            // The merge runs on a second worker; its outcome is settled in
                            // MergeProjectDispatchedCompleted.
                            var importWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                            importWorker.DoWork += (sender, args) => MergeProjectDispatched(conflictBrowser, conversation, args);
                            importWorker.RunWorkerCompleted += (sender, args) => MergeProjectDispatchedCompleted(dialogModel, conversation, args);
                            importWorker.RunWorkerAsync();
                        }
                        else
                        {
                            // Dismissing the conflict dialog cancels the merge and discards the
                            // work in the conversation.
                            dialogModel.OperationCanceled = true;
                            dialogModel.OperationStatus = LocalizationService.Localize("UpdateOrganizationTemplateVariantDialog_OperationCanceled");
                            dialogModel.IsMergeInProgress = false;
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

        private void MergeProjectDispatched(ConflictBrowserViewModel conflictBrowser, ConversationData conversation, DoWorkEventArgs e)
        {
            // Applies the template to the organization using the choices in the conflict browser,
            // inside the shared conversation; the return value is not used.
            ViewModelService.ExecuteOperation(this.ModelServiceId, this.UpdateOrganizationFromTemplateXmiStreamOperationId, conflictBrowser, conflictBrowser, new List<ViewModel>(), false, conversation);
        }

        private void MergeProjectDispatchedCompleted(UpdateOrganizationTemplateVariantDialogModel dialogModel, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                HandleSucceeded(conversation, dialogModel);
            }
            else
            {
                // Errors from the merge are reported here, and HandleException rolls the
                // conversation back.
                HandleException(dialogModel, conversation, e.Error);
            }
        }

        private static void HandleSucceeded(ConversationData conversation, UpdateOrganizationTemplateVariantDialogModel dialogModel)
        {
            // The commit comes before the success flags, so success is shown only after the commit
            // has returned.
            ViewModelService.CommitConversation(conversation);
            dialogModel.OperationSucceeded = true;
            dialogModel.OperationStatus = LocalizationService.Localize("UpdateOrganizationTemplateVariantDialog_OperationSucceeded");
            dialogModel.IsMergeInProgress = false;
        }

        private static void HandleException(UpdateOrganizationTemplateVariantDialogModel dialogModel, ConversationData conversation, Exception ex)
        {
            ViewModelService.RollbackConversation(conversation);
            dialogModel.OperationFailed = true;
            dialogModel.OperationStatus = LocalizationService.Localize("UpdateOrganizationTemplateVariantDialog_OperationFailed");
            dialogModel.OperationStatus += Environment.NewLine;
            // The exception message is localized and added on its own line under the generic
            // failure text.
            dialogModel.OperationStatus += LocalizationManager.Instance.Localize(ex.Message, false, true, false)?.ToString();
            dialogModel.IsMergeInProgress = false;
        }
    }
}
