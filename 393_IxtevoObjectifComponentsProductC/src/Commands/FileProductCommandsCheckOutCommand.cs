/*
 * Checks out a FileProduct and downloads it to a local path chosen in a dialog, inside a
 * read-write product conversation that is then committed or rolled back. Execute shows the
 * GetFileProductDialogViewModel in check-out mode. Only a confirmed dialog starts the
 * conversation, a background task that saves the dialog's path and download settings, and
 * CheckOutService.CheckOutAndDownloadFile. At the end the dialog model is removed from the
 * view-model factory in every handled case. CanExecute blocks the command only for a context that
 * implements ICheckOutFileProductView and is locked.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // Automatisch generierter Command des Typs: FileProductCommandsCheckOutCommand

    /// <summary>
    /// FileProductCommandsCheckOutCommand 
    /// </summary>
    /// <remarks>
    /// Generischer Command für den Elementtyp Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct.
    /// </remarks>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(FileProduct))]
    [CommandPosition(1200)]
    public class FileProductCommandsCheckOutCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        /// <summary>
        /// These are the service and operation ids that SaveSettings passes to
        /// ViewModelService.ExecuteOperation.
        /// </summary>
        private const string ProductSettingsServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductSettingsService";
        private const string SaveRecentlyUsedPathSettingOperationId = "SaveRecentlyUsedPathSetting";
        private const string SaveFileProductDownloadSettingsOperationId = "SaveFileProductDownloadSettings";

        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // QueryViewModel supplies the dialog model here, not InitViewModel, and the model is
            // released again at the end of Execute.
            var dialogModel = ViewModelService.QueryViewModel<GetFileProductDialogViewModel>(
                DevianceContextEntityId);
            dialogModel.IsCheckOutDialog = true;
            // A cancelled dialog skips the whole conversation and goes straight to the factory
            // cleanup below.
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // Declared outside the try so the catch can roll back a conversation that was
                // already started.
                ConversationData data = null;
                try
                {
                    data = ProductConversationService.StartProductConversation(
                        ConversationMode.ReadWrite);

                    // A null conversation becomes a NotSupportedException with a localised
                    // message. The catch below then reports it without a rollback, since data is
                    // still null.
                    if (data == null)
                    {
                        throw new NotSupportedException(
                            LocalizationService.BuildMessage(
                                "Services_Exception_MultipleConversations"));
                    }
                    // Settings are saved on a separate task that is started but never awaited.
                    // Saving runs alongside the check-out, and its outcome does not affect commit
                    // or rollback.
                    var saveSettings = new Task(() =>
                                                SaveSettings(contextViewModel, dialogModel));
                    saveSettings.Start();
                    bool operationAborted;
                    CheckOutService.CheckOutAndDownloadFile(DevianceContextEntityId,
                        dialogModel.GetFileProductView, dialogModel.LocalPath, data, out operationAborted);

                    // operationAborted decides the outcome: false commits the conversation, true
                    // rolls it back.
                    if(!operationAborted)
                    {
                        ProductConversationService.CommitProductConversation(data);
                    }
                    else
                    {
                        ProductConversationService.RollbackProductConversation(data);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception after the conversation started rolls it back before the
                    // failure is written to OutputProvider with the exception message.
                    if (data != null)
                    {
                        ProductConversationService.RollbackProductConversation(data);
                    }
                    OutputProvider.Instance.AddMessage(MessageType.Error,
                        LocalizationService.BuildMessage(
                            "CheckOutService_CheckOutAndDownloadFile_Failure",
                            exception.Message));
                }
            }
            // Runs for confirmed and cancelled dialogs alike, and also after a failure handled by
            // the catch.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        private void SaveSettings(ViewModel contextViewModel, GetFileProductDialogViewModel dialogModel)
        {
            // Every exception from either save is caught and discarded, so a failed settings save
            // is not reported. The two saves run in order; if the first throws, the second is
            // skipped.
            try
            {
                // The list holds the dialog model first, followed by each entry of its
                // RecentlyUsedPathSettings.
                var viewModels = new List<ViewModel>();
                viewModels.Add(dialogModel);
                viewModels.AddRange(dialogModel.RecentlyUsedPathSettings);

                 ViewModelService.ExecuteOperation(
                    ProductSettingsServiceId,
                    SaveRecentlyUsedPathSettingOperationId,
                    contextViewModel,
                    viewModels);

                // A new settings view model for the same entity carries only the dialog's
                // UseWorkingFolders choice.
                var fileProductDownloadSettingsViewModel = new FileProductDownloadSettingsViewModel();
                fileProductDownloadSettingsViewModel.InitNew(DevianceContextEntityId);
                fileProductDownloadSettingsViewModel.UseWorkingFolders = dialogModel.UseWorkingFolders;

                 ViewModelService.ExecuteOperation(
                    ProductSettingsServiceId,
                    SaveFileProductDownloadSettingsOperationId,
                    contextViewModel,
                    fileProductDownloadSettingsViewModel);
            }
            catch (Exception)
            {
            }
        }

        /// <summary/>
        /// <param name="contextViewModel"/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Returns true for a null or non-matching context. It returns false only when the
            // context implements ICheckOutFileProductView and IsLocked is true. The base
            // CanExecute is not consulted.
            var fileProductModel = contextViewModel as ICheckOutFileProductView;
            return fileProductModel == null || !fileProductModel.IsLocked;
        }

        /// <summary>
        /// Asynchron
        /// </summary>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute handles its own conversation errors inside its try. The ErrorProvider branch
            // here therefore only sees exceptions thrown outside that block, such as from the
            // dialog or the factory cleanup.
            var execTask = Task.Factory.StartNew(() =>
                Execute(contextViewModel, contextView));
            execTask.ContinueWith((Task task) =>
            {
                if (execTask.IsFaulted && (execTask.Exception != null))
                {
                    foreach (var ex in execTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                IsWorking = false; 
            });
        }
    }
}
