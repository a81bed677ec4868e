namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using System.Collections.Generic;

    /// <summary>
    /// Handles download operation in background for directories
    /// </summary>
    internal static class DirectoryProductService
    {
        private const string ProductSettingsServiceId =
            "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductSettingsService";

        /// <summary>
        /// Downloads a directory product
        /// </summary>
        /// <param name="directoryProductId">The directory product entity id</param>
        /// <param name="contextViewModel">The context viewmodel</param>
        /// <param name="contextView">The context view</param>
        /// <param name="isRevision">Indicates if the directory is a revision</param>
        /// <param name="openInExplorer">Indicates if the path should be opened in the explorer</param>
        public static void GetDirectory(EntityId directoryProductId, ViewModel contextViewModel, object contextView, bool isRevision = false, bool openInExplorer = false)
        {
            var dialogModel = ViewModelService.QueryViewModel<GetDirectoryProductDialogViewModel>(directoryProductId);
            // The dialog is configured as a plain download, not a checkout, and not as a new
            // working-folder path.
            dialogModel.MakeAsNewWorkingFolderPath = false;
            dialogModel.IsCheckOutDialog = false;
            dialogModel.DirectoryProductIsRevision = isRevision;

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // Explorer opens after the download attempt even if it failed, because
                // TryGetDirectory reports errors rather than throwing.
                TryGetDirectory(directoryProductId, contextViewModel, dialogModel);
                if (openInExplorer)
                {
                    WpfViewService.ApplicationService.ShellExecute(dialogModel.LocalPath, string.Empty, showWindow: true);
                }
            }

            // Remove the dialog model from the ViewModelFactory
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        private static void TryGetDirectory(EntityId directoryProductId, ViewModel contextViewModel, GetDirectoryProductDialogViewModel dialogModel)
        {
            // initialize as null, so we can just set it to null in the catch-clause and don't have to distinguish in the catch
            ConversationData conversation = null;
            try
            {
                var conversationMode = ConversationMode.ReadWrite;

                // CreateAlwaysNewConversation asks for a new conversation; a product conversation
                // already tracked makes this throw, which lands in the catch below.
                conversation = ProductConversationService.StartProductConversation(conversationMode);
                if (conversation == null)
                {
                    throw new NotSupportedException(LocalizationService.BuildMessage(
                        "Services_Exception_MultipleConversations"));
                }

                // Settings are saved outside the conversation, so rolling back the download does
                // not undo them.
                SaveDirectoryProductDownloadAndRecentlyUsedPathSettings(directoryProductId, contextViewModel, dialogModel);

                var commitConversation = DownloadService.DownloadDirectory(directoryProductId, dialogModel.LocalPath, dialogModel.Recursive, dialogModel.EmptyDirectories, false, dialogModel.UseWorkingFolders, conversation);

                // The download reports false only when the user cancelled, after DownloadService
                // has already rolled the conversation back (HandleUserCancel).
                if (commitConversation)
                {
                    ProductConversationService.CommitProductConversation(conversation);
                }
            }
            catch (Exception exception)
            {
                // Conversation is still null if starting it failed, so there is nothing to roll
                // back and the service state was not claimed here.
                if (conversation != null)
                {
                    ProductConversationService.RollbackProductConversation(conversation);
                }
                // Errors go to the output window, not the error provider used for single files.
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("DownloadService_DownloadDirectory_Failure", exception.Message));
            }
        }

        private static void SaveDirectoryProductDownloadAndRecentlyUsedPathSettings(EntityId directoryProductId, ViewModel contextViewModel, GetDirectoryProductDialogViewModel dialogModel)
        {
            var operationCompareConfiguration = new List<ViewModel>() { dialogModel };
            operationCompareConfiguration.AddRange(dialogModel.RecentlyUsedPathSettings);

            var downloadSettingsVM = new DirectoryProductDownloadSettingsViewModel();
            downloadSettingsVM.InitNew(directoryProductId);
            downloadSettingsVM.UseWorkingFolders = dialogModel.UseWorkingFolders;
            downloadSettingsVM.RecursiveCheckOut = dialogModel.RecursiveCheckOut;
            downloadSettingsVM.RecursiveDownload = dialogModel.Recursive;
            operationCompareConfiguration.Add(downloadSettingsVM);

            ViewModelService.ExecuteOperation(ProductSettingsServiceId, "SaveDirectoryProductDownloadAndRecentlyUsedPathSettings", contextViewModel, operationCompareConfiguration, new List<ViewModel>(), executeAsync: true, conversationData: null);
        }
    }
}
