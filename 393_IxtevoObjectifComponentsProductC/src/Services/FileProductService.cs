namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Handles download operation in background for single files
    /// </summary>
    public static class FileProductService
    {
        private const string ProductSettingsServiceId =
            "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductSettingsService";

        private const string SaveRecentlyUsedPathSettingOperationId = "SaveRecentlyUsedPathSetting";

        private const string SaveFileProductDownloadSettingsOperationId = "SaveFileProductDownloadSettings";

        /// <summary>
        /// Open a file product
        /// </summary>
        /// <param name="fileProductId">The id of the file product</param>
        public static void OpenFile(EntityId fileProductId)
        {
            // An empty or null result means nothing was downloaded, and nothing is opened.
            var file = DownloadService.TryDownloadFile(fileProductId);
            if (!string.IsNullOrEmpty(file))
            {
                var fileInfo = new FileInfo(file);
                WpfViewService.ApplicationService.ShellExecute(file, string.Empty, showWindow: true);
            }
        }

        /// <summary>
        /// Gets the file of the given file product. Assumes that the fileproduct is a file product revision.
        /// </summary>
        /// <param name="fileProductId">The file product id</param>
        /// <param name="contextViewModel">The view model that causes this operation</param>
        /// <param name="contextView">The context view</param>
        /// <returns>The full path of the file</returns>
        internal static string GetFile(EntityId fileProductId, ViewModel contextViewModel, object contextView)
        {
            string localPath = string.Empty;
            if (fileProductId == null)
            {
                return localPath;
            }

            // The dialog model is queried fresh and must be removed from the factory afterwards,
            // whether or not the dialog was confirmed.
            var getFileProductDialogViewModel = ViewModelService.QueryViewModel<GetFileProductDialogViewModel>(fileProductId, 1);
            getFileProductDialogViewModel.IsCheckOutDialog = false;
            
            if (ViewModelService.ViewService.ShowDialog(getFileProductDialogViewModel, contextView))
            {
                // Cancelling the dialog leaves localPath empty, which callers treat as no file.
                localPath = TryGetFile(contextViewModel, getFileProductDialogViewModel);
            }

            // Remove the dialog model from the ViewModelFactory
            ViewModelFactory.RemoveViewModelInstanceFromFactory(getFileProductDialogViewModel, true);

            return localPath;
        }

        private static string TryGetFile(ViewModel contextViewModel, GetFileProductDialogViewModel dialogModel)
        {
            var localPath = string.Empty;
            // Settings are saved before the download, so a failed download still keeps the chosen
            // path and working-folder choice.
            try
            {
                SaveFileProductDownloadAndRecentlyUsedPathSettings(contextViewModel, dialogModel);
                localPath = DownloadService.TryDownloadFile(dialogModel);
            }
            catch (Exception exception)
            {
                // Failures are reported through the error provider and return an empty path
                // instead of propagating to the caller.
                var ex = new Exception(LocalizationService.BuildMessage("DownloadService_DownloadFile_Failure", exception.Message), exception);
                ErrorProvider.Instance.AddError(ex);
            }

            return localPath;
        }

        private static void SaveFileProductDownloadAndRecentlyUsedPathSettings(ViewModel contextViewModel, GetFileProductDialogViewModel dialogModel)
        {
            // The settings operation receives the dialog model, every recently used path setting,
            // then a new download settings model, in that order.
            var operationCompareConfiguration = new List<ViewModel>() { dialogModel };
            operationCompareConfiguration.AddRange(dialogModel.RecentlyUsedPathSettings);

            var downloadSettingsVM = new FileProductDownloadSettingsViewModel();
            // The download settings are keyed by the context view model's entity, not by the file
            // product id.
            downloadSettingsVM.InitNew(contextViewModel.EntityId);
            downloadSettingsVM.UseWorkingFolders = dialogModel.UseWorkingFolders;
            operationCompareConfiguration.Add(downloadSettingsVM);

            ViewModelService.ExecuteOperation(ProductSettingsServiceId, "SaveFileProductDownloadAndRecentlyUsedPathSettings", contextViewModel, operationCompareConfiguration, new List<ViewModel>(), executeAsync: true, conversationData: null);
        }

        /// <summary>
        /// Opens the given fileproduct in VS Code
        /// </summary>
        /// <param name="fileProductEntityId">the file product entity id</param>
        /// <param name="useCheckoutPath">true, if the current working folder should be used when the file is already checked out</param>
        public static void OpenFileWithVisualStudioCode(EntityId fileProductEntityId, bool useCheckoutPath = true)
        {
            var getFileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(fileProductEntityId);
            var isRevision = getFileProductViewModel.IsRevisionViewModel;

            string currentUserWorkingFolderPath, filePath;
            GetFileProductPath(getFileProductViewModel, out currentUserWorkingFolderPath, out filePath, useCheckoutPath);

            // The folder is created up front, so a revision's random temp folder or a missing
            // working folder exists before download.
            if (!Directory.Exists(currentUserWorkingFolderPath))
            {
                Directory.CreateDirectory(currentUserWorkingFolderPath);
            }

            string fileName;
            // A checked-out file is opened in place only for the latest version when it still
            // exists on disk; otherwise a copy is downloaded into the working folder.
            if (!isRevision && useCheckoutPath && getFileProductViewModel.IsCheckedOutByCurrentUser && File.Exists(filePath))
            {
                fileName = filePath;
            }
            else
            {
                var dialogModel = ViewModelService.QueryViewModel<GetFileProductDialogViewModel>(fileProductEntityId, 1);
                dialogModel.LocalPath = currentUserWorkingFolderPath;
                fileName = DownloadService.TryDownloadFile(dialogModel, true);
            }

            // An empty or whitespace name means the download did not produce a file, so the editor
            // is not started.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            ShellExecuteService.ShellExecuteOpenWithVSCode(ShellExecuteService.CreatePathWithDoubleQuotes(fileName));
        }

        /// <summary>
        /// Determines the FileProduct path. Assumes that the fileproduct is the latest file product.
        /// </summary>
        /// <param name="getFileProductViewModel">The subject viewmodel</param>
        /// <param name="currentUserWorkingFolderPath">The path of the file</param>
        /// <param name="completeFilePath">The complete path of the file including the file name</param>
        /// <param name="interpetCheckoutPath">true, if we should use the filepath from the last checkout if the file is checked out by the current user, default is true</param>
        public static void GetFileProductPath(GetFileProductViewModel getFileProductViewModel, out string currentUserWorkingFolderPath, out string completeFilePath, bool interpetCheckoutPath = true)
        {
            currentUserWorkingFolderPath = string.Empty;
            completeFilePath = string.Empty;

            if (getFileProductViewModel.IsRevisionViewModel)
            {
                // Revisions get a fresh random folder under the temp path each call, e.g.
                // "%TEMP%\\abcd1234.xyz", and completeFilePath stays empty.
                currentUserWorkingFolderPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                currentUserWorkingFolderPath = Environment.ExpandEnvironmentVariables(currentUserWorkingFolderPath);
                return;
            }

            currentUserWorkingFolderPath = getFileProductViewModel.CurrentUserWorkingFolderPath;
            currentUserWorkingFolderPath = Environment.ExpandEnvironmentVariables(currentUserWorkingFolderPath);
            completeFilePath = Path.Combine(currentUserWorkingFolderPath, getFileProductViewModel.LocalFileName);
            completeFilePath = Environment.ExpandEnvironmentVariables(completeFilePath);

            if (!interpetCheckoutPath)
            {
                return;
            }

            // The checkout location overrides the working folder only when the current user holds
            // the checkout and a path is recorded.
            if (!getFileProductViewModel.IsCheckedOutByCurrentUser || string.IsNullOrWhiteSpace(getFileProductViewModel.CheckOutPath))
            {
                return;
            }

            var filePath = Path.GetDirectoryName(getFileProductViewModel.CheckOutPath);
            // A checkout path without a directory part, such as a bare file name, keeps the
            // working-folder paths computed above.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            currentUserWorkingFolderPath = filePath;
            currentUserWorkingFolderPath = Environment.ExpandEnvironmentVariables(currentUserWorkingFolderPath);
            completeFilePath = getFileProductViewModel.CheckOutPath;
            completeFilePath = Environment.ExpandEnvironmentVariables(completeFilePath);
        }

        /// <summary>
        /// Gets the server file product id of the given view model, if it provides one
        /// </summary>
        /// <param name="attachRshipView">The view model to read the id from</param>
        /// <returns>The file product id or null</returns>
        public static EntityId GetFileProductId(ViewModel attachRshipView)
        {
            // The id is read by reflection, so any view model type exposing a ServerFileProductId
            // property works; an absent property or a non-EntityId value yields null.
            var property = attachRshipView.GetType().GetProperty("ServerFileProductId");
            if (property != null)
            {
                return property.GetValue(attachRshipView) as EntityId;
            }

            return null;
        }

        /// <summary>
        /// Opens the working folder of the given file product
        /// </summary>
        /// <param name="serverFileProductId">the file product view to open working folder to</param>
        public static void OpenWorkingFolder(EntityId serverFileProductId)
        {
            string directoryPath, filePath;
            var getFileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(serverFileProductId);
            GetFileProductPath(getFileProductViewModel, out directoryPath, out filePath);

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // An existing file is shown selected in Explorer; the path is quoted so spaces do not
            // split the /select argument.
            if (File.Exists(filePath))
            {
                WpfViewService.ApplicationService.ShellExecute("explorer.exe", $@"/select,""{filePath}""", showWindow: true);
            }
            else
            {
                WpfViewService.ApplicationService.ShellExecute(directoryPath, string.Empty, showWindow: true);
            }
        }
    }
}
