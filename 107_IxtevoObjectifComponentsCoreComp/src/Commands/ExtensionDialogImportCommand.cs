/*
 * Imports an extension from the zip file named by the dialog's ImportFilePath. Execute clears the
 * previous failure state and opens a read-write conversation. It gets a server-side temp path from
 * the replication service, uploads the local file there, and asks the extension service for import
 * conflicts. If conflicts come back, a dialog lets the user confirm or abort. On success the
 * import runs, the conversation commits and the dialog closes. On any exception the failure flag
 * and a localized message are set on the dialog model and the conversation is rolled back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(3300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ExtensionDialogImportCommand : ExecuteCmd<ExtensionDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService";

        protected override string OperationId => "ImportExtension";

        protected override List<ViewModel> GetViewModelsToRefresh(ExtensionDialogModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override void Execute(ExtensionDialogModel contextViewModel, object contextView)
        {
            // Reset so that a message left by an earlier failed attempt does not remain after a
            // retry.
            contextViewModel.HasImportOperationFailed = false;
            contextViewModel.ImportOperationStatusMessage = null;

            ConversationData temporaryConversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            // An extension that already has an EntityId owns its localizable texts; a new one
            // without an id falls back to OwnerEntityId.
            EntityId localizableTextsOwner = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;

            try
            {
                // The returned TempFileViewModel names the server location that the upload below
                // writes to.
                TempFileViewModel tempImportFile = (TempFileViewModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService", "GetTempFilePathForImport", contextViewModel, localizableTextsOwner, contextViewModel, new List<ViewModel>(), conversationData: temporaryConversation);

                // FileMode.Open throws when the path is missing or null; the catch then shows that
                // error as the dialog's status message.
                using (var stream = new FileStream(contextViewModel.ImportFilePath, FileMode.Open, FileAccess.Read))
                {
                    ViewModelService.PutLargeData(stream, tempImportFile.FilePath, temporaryConversation);
                }

                // The "as" cast yields null when the service returns no conflict model, and in
                // that case the import proceeds without asking the user.
                var importConflicts = ViewModelService.ExecuteOperation(ModelServiceId, "CheckForImportConflicts", contextViewModel, localizableTextsOwner, tempImportFile, new List<ViewModel>(), conversationData: temporaryConversation) as ExtensionImportConflictDialogModel;
                if (importConflicts != null)
                {
                    var proceedWithImport = RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(importConflicts, contextView, contextViewModel);
                    if (!proceedWithImport)
                    {
                        // A declined conflict dialog rolls back the conversation and returns;
                        // the dialog stays open.
                        ViewModelService.RollbackConversation(temporaryConversation);
                        return;
                    }
                }

                // The import reads the same uploaded temp file inside the same conversation, so a
                // rollback discards both steps.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, localizableTextsOwner, tempImportFile, new List<ViewModel>(), conversationData: temporaryConversation);

                // The commit, clearing IsDirty and closing the view happen only after the import
                // succeeded. On failure the dialog stays open and shows the status message.
                ViewModelService.CommitConversation(temporaryConversation);
                contextViewModel.IsDirty = false;
                ViewModelService.ViewService.CloseView(contextView);
            }
            catch (Exception ex)
            {
                contextViewModel.HasImportOperationFailed = true;
                // The exception message is passed to the localizer as a key. A non-string result
                // becomes a null status message because of the "as" cast.
                contextViewModel.ImportOperationStatusMessage = LocalizationManager.Instance.Localize(ex.Message) as string;
                ViewModelService.RollbackConversation(temporaryConversation);
            }
        }

        /// <summary>
        /// The cast to ExtensionDialogModel runs inside the task, so a wrong view model type faults
        /// the task and is reported by the continuation.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute((ExtensionDialogModel)contextViewModel, contextView);
            });
            task.ContinueWith(delegate (Task a)
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var item in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(item);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
