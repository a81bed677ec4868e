using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
    /// <summary>
    /// Service for uploading files and directories to server.
    /// </summary>
    public static class UploadService
    {
        #region Nested types

        /// <summary>
        /// Helper class to bundle files and directories of <c>NoticeDirectoryViewModel</c> to avoid worst case cubic time complexity during recursive tree traversal.
        /// </summary>
        private class NoticeInfo
        {
            public NoticeInfo()
            {
                Directories = new Dictionary<string, QueryDirectoryProductViewModel>();
                Files = new Dictionary<string, QueryFileProductViewModel>();
            }

            public IDictionary<string, QueryDirectoryProductViewModel> Directories { get; private set; }

            public IDictionary<string, QueryFileProductViewModel> Files { get; private set; }
        }

        #endregion

        #region Internal members

        private static readonly Regex FileNameRegex = new Regex(@"\((\d*)\)");

        private const double MegaByte = 1048576;

        #endregion

        #region Service identifiers

        public const string UploadProductServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.UploadProductService";

        public const string GetTempFilePathOperationId = "GetTempFilePath";
        public const string UploadProductsOperationId = "UploadDirectoryAndFileProducts";
        public const string UploadProductsAndCheckInOperationId = "UploadDirectoryAndFileProductsAndCheckIn";
        public const string CheckForConflictsOperationId = "CheckForConflicts";
        public const string CheckInFileProductsOperationId = "CheckInFileProducts";

        public const string CheckOutServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.CheckOutService";

        public const string SetCheckOutPropertiesOperationId = "SetCheckOutProperties";
        public const string LockFileProductOperationId = "LockFileProduct";
        public const string UnlockFileProductOperationId = "UnlockFileProduct";

        public const string GetCheckOutHierarchyOperationId = "GetCheckOutHierarchy";

        public const string AnnounceUploadOperationId = "AnnounceUpload";

        public const string HandleSatisfiedRequirementsOperationId = "HandleSatisfiedRequirements";
        public const string HandleSatisfiedRequirementsForFileOperationId = "HandleSatisfiedRequirementsForFile";

        #endregion

        public static void Init()
        {
            ZipPackager.Init();
        }
        #region Public methods

        /// <summary>
        /// Opens file dialogs to select files and uploads the selection to server.
        /// </summary>
        /// <param name="fileProductViewModel">Context file product.</param>
        /// <param name="conversationData">Conversation the operations should be processed in.</param>
        /// <param name="showCompareFileDialog">Defines wether the compare file dialog for satisfy requirements is shown</param>
        /// <returns>Updated context file product.</returns>
        public static GetFileProductViewModel UploadFile(FileProductViewModel fileProductViewModel, ConversationData conversationData, bool showCompareFileDialog = true)
        {
            if (fileProductViewModel == null)
            {
                throw new ArgumentNullException("fileProductViewModel");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            // The server view model supplies the working folder and local name used when the
            // product has no check-out path.
            var contextViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(
                fileProductViewModel.EntityId, OperationControlFlags.NoOperation, conversationData);

            var filePath = fileProductViewModel.CheckOutPath;

            if (string.IsNullOrEmpty(filePath))
            {
                // The user's own working folder takes precedence over the default folder.
                if (!string.IsNullOrEmpty(contextViewModel.CurrentUserWorkingFolderPath))
                {
                    filePath = Path.Combine(contextViewModel.CurrentUserWorkingFolderPath, contextViewModel.LocalFileName);
                }
                else
                {
                    filePath = Path.Combine(contextViewModel.DefaultWorkingFolderPath, contextViewModel.LocalFileName);
                }
            }

            // Expand environment variables of path; only variables enclosed in percentage signs are matched
            if (!string.IsNullOrEmpty(filePath))
            {
                filePath = Environment.ExpandEnvironmentVariables(filePath);
            }

            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                throw new FileNotFoundException(LocalizationService.BuildMessage("CheckOutService_Exceptions_FileNotFound", filePath ?? string.Empty));
            }

            var fileInfo = new FileInfo(filePath);
            string errorMessage;
            // Fails before any dialog or transfer when the local file exceeds the product's size
            // limit.
            if (
                !AssertFileValidWithCheckInError(fileInfo.Length, fileProductViewModel.MaxFileSize, out errorMessage))
            {
                throw new Exception(errorMessage);
            }
            // The returned copy holds the server-side values from before the upload. The context
            // model itself is removed from the factory inside UploadFile.
            GetFileProductViewModel input = InitGetFileProductViewModelFrom(contextViewModel);
            UploadFile(contextViewModel, filePath, conversationData, showCompareFileDialog);
            return input;
        }

        public static GetFileProductViewModel InitGetFileProductViewModelFrom(GetFileProductViewModel inputFileProductViewModel)
        {
            var returnFileProductViewModel = new GetFileProductViewModel();
            returnFileProductViewModel.Init(inputFileProductViewModel.EntityId, inputFileProductViewModel.OwnerEntityId);
            returnFileProductViewModel.FileCreationDate = inputFileProductViewModel.FileCreationDate;
            returnFileProductViewModel.FileAccessDate = inputFileProductViewModel.FileAccessDate;
            returnFileProductViewModel.FileModificationDate = inputFileProductViewModel.FileModificationDate;
            returnFileProductViewModel.FileSizeInBytes = inputFileProductViewModel.FileSizeInBytes;
            returnFileProductViewModel.FileAttributes = inputFileProductViewModel.FileAttributes;
            returnFileProductViewModel.Checksum = inputFileProductViewModel.Checksum;
            returnFileProductViewModel.LocalFileName = inputFileProductViewModel.LocalFileName;
            return returnFileProductViewModel;
        }


        /// <summary>
        /// Uploads a file to server.
        /// </summary>
        /// <param name="getFileProductViewModel">Context file product.</param>
        /// <param name="path">File that should be uploaded to server.</param>
        /// <param name="conversationData">Conversation in which the upload occurs.</param>
        /// <param name="showCompareFileDialog">Defines wether the compare file dialog for satisfy requirements is shown</param>
        private static void UploadFile(GetFileProductViewModel getFileProductViewModel, string path, ConversationData conversationData, bool showCompareFileDialog = true)
        {
            if (getFileProductViewModel == null)
            {
                throw new ArgumentNullException("getFileProductViewModel");
            }
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }
            var fileUploadCanceledByUserDialogIsDisplayed = false;
            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                CompareFileDialogModel compareDialog = null;
                Type compareFileViewModelType;
                // Refrain from showing the "try to satisfy requirements" if an organization is active.
                if (WorkspaceService.GetActiveOrganization() is null && showCompareFileDialog && ViewModelFactory.TryGetViewModelTypeByFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel", out compareFileViewModelType))
                {
                    compareDialog = ViewModelService.QueryViewModel<CompareFileDialogModel>(getFileProductViewModel, OperationControlFlags.None);
                    try
                    {
                        // Closing the dialog without confirming cancels the whole upload. The flag
                        // suppresses the second cancel warning.
                        if (!ViewModelService.ViewService.ShowDialog(compareDialog))
                        {
                            // user cancel
                            fileUploadCanceledByUserDialogIsDisplayed = true;
                            throw new OperationCanceledException();
                        }
                    }
                    finally
                    {
                        // The dialog model is removed from the factory whether it was confirmed or
                        // cancelled. It remains usable afterwards for HandleSatisfiedRequirements.
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(compareDialog);
                    }
                }

                // Load file
                string newChecksum;
                using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Hex string of the MD5 digest, in the same format as the stored Checksum, so
                    // the two compare as strings.
                    newChecksum = BitConverter.ToString(MD5.Create().ComputeHash(fileStream));
                }
                // Unchanged content is not sent again. Requirement handling below still runs.
                if (getFileProductViewModel.Checksum != newChecksum)
                {
                    var fileInfo = new FileInfo(path);
                    UpdateFileProductProperties(getFileProductViewModel, fileInfo, newChecksum, conversationData);
                    // The file is opened a second time, because the hashing read the first stream
                    // to its end.
                    using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        ViewModelService.PutLargeData(fileStream, getFileProductViewModel.EntityId, "Content", conversationData);
                    }
                }

                // handle satisfy requirements

                HandleSatisfiedRequirements(compareDialog, conversationData);
            }
            catch (OperationCanceledException)
            {
                // Report error for "uploadFile" which invoked ViewModelService.ExecuteOperation(CheckOutService, LockFileProduct)
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Canceled"));
                // Notify user that file upload is cancelled, if it wasn't shown at least once till now.
                if (!fileUploadCanceledByUserDialogIsDisplayed)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("UploadService_UploadFile_CanceledByUser"));
                }
                throw;
            }
            finally
            {
                // The context model is always removed from the factory, also on failure, so the
                // caller must not rely on it afterwards.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(getFileProductViewModel);
            }
        }

        /// <summary>
        /// Updates file procuct view model with physical file procerties.
        /// </summary>
        /// <param name="getFileProductViewModel">File product view model.</param>
        /// <param name="fileInfo">Physical file properties.</param>
        /// <param name="checksum">File checksum.</param>
        /// <param name="conversationData">Conversation in which update occurs.</param>
        private static void UpdateFileProductProperties(GetFileProductViewModel getFileProductViewModel, FileInfo fileInfo, string checksum, ConversationData conversationData)
        {
            if (getFileProductViewModel == null)
            {
                throw new ArgumentNullException("getFileProductViewModel");
            }
            if (fileInfo == null)
            {
                throw new ArgumentNullException("fileInfo");
            }
            if (checksum == null)
            {
                throw new ArgumentNullException("checksum");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }
            getFileProductViewModel.FileCreationDate = fileInfo.CreationTimeUtc;
            getFileProductViewModel.FileAccessDate = fileInfo.LastAccessTimeUtc;
            getFileProductViewModel.FileModificationDate = fileInfo.LastWriteTimeUtc;
            getFileProductViewModel.FileSizeInBytes = fileInfo.Length;
            getFileProductViewModel.FileAttributes = (int)fileInfo.Attributes;
            getFileProductViewModel.Checksum = checksum;
            // The local name is stored without its extension.
            getFileProductViewModel.LocalFileName = Path.GetFileNameWithoutExtension(fileInfo.FullName);
            ViewModelService.UpdateViewModelAndQueryResult(getFileProductViewModel, getFileProductViewModel, false, conversationData);
        }

        #endregion

        #region Handle overwrite rename files

        public static void UploadDirectoryAndOverwrite(DirectoryProductViewModel contextViewModel, ConversationData conversationData, bool includeNewFiles, bool includeNewEmptyDirectories, bool checkIn)
        {
            string tempFilePath = string.Empty;
            var fileUploadCanceledByUserDialogIsDisplayed = false;
            var compareDialogShouldBeShown = true;
            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_CheckInDirectory_Step_One"));

                var queryDirectory = (QueryDirectoryProductViewModel)ViewModelService.ExecuteOperation(CheckOutServiceId, GetCheckOutHierarchyOperationId, contextViewModel, contextViewModel, new List<ViewModel>(), false, conversationData);
                var noticeDirectory = CreateNoticeForDirectory(queryDirectory, includeNewEmptyDirectories);

                var compareDialog = (CompareDirectoryDialogModel)ViewModelService.ExecuteOperation(UploadProductServiceId, AnnounceUploadOperationId, contextViewModel, noticeDirectory, new List<ViewModel>(), false, conversationData);
                compareDialog.UsedConversationData = conversationData;

                // The dialog is shown only when something changed, or when unmodified files
                // checked out by this user could be checked in. Otherwise the cancel path reports
                // "no conflicts" instead of a user cancel.
                compareDialogShouldBeShown = compareDialog.RootDirectory != null && (compareDialog.RootDirectory.ChildChanged || compareDialog.RootDirectory.HasNotModifiedFilesCheckedOutByCurrentUser);
                if (!compareDialogShouldBeShown)
                {
                    // Reuses the cancel path to stop early. compareDialogShouldBeShown is false
                    // here, which selects the "no conflicts" message in the catch block.
                    throw new OperationCanceledException();
                }

                if (!ViewModelService.ViewService.ShowDialog(compareDialog))
                {
                    // user cancel
                    fileUploadCanceledByUserDialogIsDisplayed = true;
                    throw new OperationCanceledException();
                }
                var settings = new CompareDirectorySettingsViewModel();
                settings.InitNew(contextViewModel.EntityId);
                settings.AllColumnsVisible = compareDialog.AllColumnsVisible;
                settings.IsFilteringUnchangedProducts = compareDialog.IsFilteringUnchangedProducts;
                settings.IsRequirementsExpanded = compareDialog.IsRequirementsExpanded;

                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductSettingsService", "SaveCompareDirectorySettings", contextViewModel, settings, new List<ViewModel>(), false, conversationData);
                var tempFilePathViewModel = (QueryTempFilePathViewModel)ViewModelService.ExecuteOperation(UploadProductServiceId, GetTempFilePathOperationId, contextViewModel, contextViewModel, new List<ViewModel>(), false, conversationData);

                // The local zip is written to a local temp file. The finally block deletes it on
                // every path, including failure.
                tempFilePath = Path.GetTempFileName();
                ZipPackager zipPackager;

                // The packager is disposed before the file is reopened for reading, so the zip is
                // complete and no longer locked by the writer.
                using (zipPackager = new ZipPackager(tempFilePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    CreateZipPackageForCheckIn(queryDirectory, compareDialog.RootDirectory, ((ObjectifSessionInfo)ViewModelService.SessionInfo).DatabaseUserEntityId, "./" + contextViewModel.Name, zipPackager);
                }

                using (Stream stream = new FileStream(tempFilePath, FileMode.Open))
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                    OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_CheckInDirectory_Step_Two"));
                    ViewModelService.PutLargeData(stream, tempFilePathViewModel.TempFilePath, conversationData);
                }

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_CheckInDirectory_Step_Three"));

                var filesToCheckInWithoutUpdate = new List<EntityId>();

                // Selected files that are unmodified but checked out by the current user are
                // passed on, so the server can check them in without new content.
                if (compareDialog.RootDirectory != null)
                {
                    filesToCheckInWithoutUpdate = compareDialog.RootDirectory.GetAllChildren(true).OfType<CompareFileViewModel>()
                        .Where(cf => cf.IsSelected && cf.NotModifiedCheckedOutByCurrentUser).Select(cf => cf.EntityId).ToList();
                }

                if (includeNewFiles)
                {
                    var queryUploadDirectoryAndFilesViewModel = new QueryUploadDirectoriesAndFilesViewModel();
                    queryUploadDirectoryAndFilesViewModel.InitNew(contextViewModel.EntityId);
                    queryUploadDirectoryAndFilesViewModel.NewOwnerEntityId = contextViewModel.OwnerEntityId;
                    queryUploadDirectoryAndFilesViewModel.UploadFilePath = tempFilePathViewModel.TempFilePath;
                    queryUploadDirectoryAndFilesViewModel.FilesToCheckInWithoutUpdate = filesToCheckInWithoutUpdate;

                    ViewModelService.ExecuteOperation(UploadProductServiceId, checkIn ? UploadProductsAndCheckInOperationId : UploadProductsOperationId, contextViewModel, queryUploadDirectoryAndFilesViewModel, new List<ViewModel>(), false, conversationData);
                }
                else // only check in and maybe delete
                {
                    var queryCheckInFilesViewModel = new QueryCheckInFilesViewModel();
                    queryCheckInFilesViewModel.InitNew(contextViewModel.EntityId);
                    queryCheckInFilesViewModel.RootDirectoryProductEntityId = contextViewModel.EntityId;
                    queryCheckInFilesViewModel.UploadFilePath = tempFilePathViewModel.TempFilePath;

                    ViewModelService.ExecuteOperation(UploadProductServiceId, CheckInFileProductsOperationId, contextViewModel, queryCheckInFilesViewModel, new List<ViewModel>(), false, conversationData);
                }

                // Deletes run after the upload or check-in call, so removed products are processed
                // after the upload.
                HandleDeleteSelectedProducts(contextViewModel, conversationData, compareDialog);

                HandleSatisfiedRequirements(compareDialog, conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (OperationCanceledException)
            {
                // When no dialog was needed, the "no conflicts" result is appended instead of a
                // cancel warning, and the exception is still rethrown to the caller.
                if (!compareDialogShouldBeShown)
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("CheckInDirectory_NoConflicts"));
                    throw;
                }
                // Report error for UploadService.UploadDirectoryAndOverwrite
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Canceled"));
                // The warning is only added when the cancel did not come from the user closing the
                // dialog.
                if (!fileUploadCanceledByUserDialogIsDisplayed)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("UploadService_UploadDirectoryAndOverwrite_CanceledByUser"));
                }
                throw;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
            finally
            {
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
            }
        }

        /// <summary>
        /// Handles the case when at least one Requirement was tried to satisfy during the recent operation
        /// </summary>
        /// <param name="compareDialog"> the result of the upload</param>
        /// <param name="conversationData"> the conversation</param>
        private static void HandleSatisfiedRequirements(CompareDirectoryDialogModel compareDialog, ConversationData conversationData)
        {
            // Without any satisfied requirements there is nothing to link, so no server call is
            // made.
            if (compareDialog is null || !compareDialog.SatisfiedRequirements.Any())
            {
                return;
            }

            var satisfiedRequirementsViewmodel = new SatisfiedRequirementsContextViewModel();
            satisfiedRequirementsViewmodel.InitNew(null);

            // Only the topmost selected nodes are sent: a fully selected directory stands for all
            // of its content.
            foreach (var selectedViewModel in GetSelectedProductsForSatisfyRship(compareDialog.RootDirectory))
            {   // add crucial data binding (path)
                if (selectedViewModel is CompareDirectoryViewModel directory)
                {
                    directory.LocalPath = GetLocalPath(directory);
                    satisfiedRequirementsViewmodel.AddSelectedDirectory(directory);
                }
                else if (selectedViewModel is CompareFileViewModel file)
                {
                    file.LocalPath = GetLocalPath(file);
                    satisfiedRequirementsViewmodel.AddSelectedFile(file);
                }
            }

            foreach (var satisfiedRelationship in compareDialog.SatisfiedRequirements)
            {
                satisfiedRequirementsViewmodel.AddSatisfiedRequirement(satisfiedRelationship);
            }

            // Requirements are only sent together with at least one selected product.
            if (!satisfiedRequirementsViewmodel.SelectedDirectories.Any() && !satisfiedRequirementsViewmodel.SelectedFiles.Any())
            {
                return;
            }

            ViewModelService.ExecuteOperation(UploadProductServiceId, HandleSatisfiedRequirementsOperationId,
                compareDialog, satisfiedRequirementsViewmodel, new List<ViewModel>(), false,
                conversationData);
        }

        /// <summary>
        /// Handles the case when after upload of a file at least one of its Requirements was tried to be satisfied.
        /// </summary>
        /// <param name="compareDialog"> the result of the upload</param>
        /// <param name="conversationData">the conversation</param>
        public static void HandleSatisfiedRequirements(CompareFileDialogModel compareDialog,
            ConversationData conversationData)
        {
            if (compareDialog is null || !compareDialog.SatisfiedRequirements.Any())
            {
                return;
            }

            var satisfiedRequirementsViewmodel = new SatisfiedRequirementsContextViewModel();
            satisfiedRequirementsViewmodel.InitNew(null);

            // Only the entity id of the uploaded file is sent, through a placeholder compare view
            // model.
            var actuallyUploadedFile = new CompareFileViewModel();
            actuallyUploadedFile.Init(compareDialog.EntityId, null);
            satisfiedRequirementsViewmodel.AddSelectedFile(actuallyUploadedFile);

            foreach (var satisfiedRequirement in compareDialog.SatisfiedRequirements)
            {
                satisfiedRequirementsViewmodel.AddSatisfiedRequirement(satisfiedRequirement);
            }

            // Since one file is always added above, this check does not stop the call in the shown
            // code.
            if (!satisfiedRequirementsViewmodel.SelectedDirectories.Any() &&
                !satisfiedRequirementsViewmodel.SelectedFiles.Any())
            {
                return;
            }

            ViewModelService.ExecuteOperation(UploadProductServiceId, HandleSatisfiedRequirementsForFileOperationId,
                compareDialog, satisfiedRequirementsViewmodel, new List<ViewModel>(), false,
                conversationData);
        }

        /// <summary>
        /// Calculates the local full path of a product file.
        /// </summary>
        /// <param name="compareFile"> The compare file view model corresponding to the product file</param>
        /// <returns> the local path as string</returns>
        private static string GetLocalPath(CompareFileViewModel compareFile)
        {
            if (compareFile is null)
            {
                return null;
            }

            var fileName = compareFile.Name;
            var localPathDir = GetLocalPath(compareFile.ParentViewModel as CompareDirectoryViewModel);
            // Joined with a backslash. The directory part starts with "\\", so a file "a.txt"
            // under root "R" gives "\\R\\a.txt".
            var localPathComplete = localPathDir + "\\" + fileName;
            return localPathComplete;
        }

        /// <summary>
        /// Calculates the local path of a product directory, the root directory is the root of the productstructure
        /// </summary>
        /// <param name="compareDirectory"> the compare directory corresponding to the product directory</param>
        /// <returns> the local path as string</returns>
        private static string GetLocalPath(CompareDirectoryViewModel compareDirectory)
        {
            if (compareDirectory is null)
            {
                return null;
            }

            var result = new StringBuilder();
            var traverser =
            compareDirectory; // need to traverse the structure from this directory to the root directory
            while (traverser != null)
            {
                // Name and separator are prepended on each step toward the root. Example: R > S
                // gives "\\R\\S".
                result.Insert(0, traverser.Name);
                result.Insert(0, '\\');
                traverser = traverser.ParentViewModel as CompareDirectoryViewModel;
            }

            return result.ToString();
        }

        /// <summary>
        /// Gets all selected products to uploaded which are to be used as satisfactions for Requirements
        /// </summary>
        /// <param name="directory">A Directory</param>
        /// <returns>All directories and files which are selected and are not under a selected directory</returns>
        private static IEnumerable<ViewModel> GetSelectedProductsForSatisfyRship(CompareDirectoryViewModel directory)
        {
            // A directory that is unselected (false), removed or null contributes nothing.
            if (directory is null || directory.IsSelectedThreeState == false || directory.IsRemoved)
            {
                yield break;
            }

            // A fully selected directory is returned by itself, without its children. Only a
            // partial selection (null) descends.
            if (directory.IsSelectedThreeState == true)
            {
                yield return directory;
                yield break;
            }

            foreach (var subDirectory in directory.SubDirectories)
            {
                foreach (var subDirViewModel in GetSelectedProductsForSatisfyRship(subDirectory))
                {
                    yield return subDirViewModel;
                }
            }

            foreach (var subFile in directory.SubFiles)
            {
                if (subFile.IsSelected && !subFile.IsRemoved)
                {
                    yield return subFile;
                }
            }
        }

        private static void HandleDeleteSelectedProducts(DirectoryProductViewModel contextViewModel, ConversationData conversationData, CompareDirectoryDialogModel compareDialog)
        {
            // Both directories and files come from the whole dialog subtree, not only from the
            // root level.
            var compareDialogDescendants = compareDialog.GetAllChildren(true);
            List<ViewModel> filesToBeDeleted = new List<ViewModel>();

            // sammel alle zum löschen vorgesehenen directories
            filesToBeDeleted.AddRange(compareDialogDescendants.OfType<CompareDirectoryViewModel>()
                .Where(dir => dir.IsRemoved && dir.IsSelectedThreeState.GetValueOrDefault()));

            // collect files to delete
            foreach (var file in compareDialogDescendants.OfType<CompareFileViewModel>().Where(file => file.IsRemoved && file.IsSelected))
            {
                // A removed file that is locked is not deleted. The user gets a warning naming the
                // lock holder instead.
                if (file.IsLocked)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("CheckOutService_CheckInDirectory_FileProductCheckedOutByOtherUser_Delete", new[] { file.Name, file.LockedByUser }));
                }
                else
                {
                    filesToBeDeleted.Add(file);
                }
            }
            // No server call is made when nothing qualifies for deletion.
            if (filesToBeDeleted.Any())
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteElementsService", "DeleteElements", contextViewModel,
                    filesToBeDeleted, new List<ViewModel>(), false, conversationData);
            }
        }

        private static NoticeDirectoryViewModel CreateNoticeForDirectory(QueryDirectoryProductViewModel rootDirectory, bool includeNewEmptyDirectories)
        {
            if (rootDirectory == null)
            {
                throw new ArgumentNullException("rootDirectory");
            }
            // An unnamed root is rejected before any traversal.
            if (string.IsNullOrEmpty(rootDirectory.Name))
            {
                throw new ArgumentException(@"Name of root directory is not valid", "rootDirectory");
            }

            // Indexes all server paths once, so the per-directory checks below are dictionary
            // lookups instead of repeated tree scans.
            var noticeInfo = InitNoticeInfo(rootDirectory);

            var notice = new NoticeDirectoryViewModel();
            notice.InitNew(null);
            notice.Name = rootDirectory.Name;
            // Working folder paths can contain %VAR% references, so they are expanded before any
            // file-system use.
            notice.FullPath = Environment.ExpandEnvironmentVariables(rootDirectory.WorkingFolderPath);
            CreateRootNoticeHierarchy(rootDirectory, noticeInfo, includeNewEmptyDirectories, ref notice);

            return notice;
        }

        /// <summary>
        /// Collects all files and directories of a <c>QueryDirectoryProductViewModel</c> in a <c>NoticeInfo</c> object.
        /// </summary>
        /// <param name="rootDirectory">Directory that contains files and subdirectories.</param>
        /// <returns>Bundled information of files and subdirectories contained in <paramref name="rootDirectory"/>.</returns>
        private static NoticeInfo InitNoticeInfo(QueryDirectoryProductViewModel rootDirectory)
        {
            var result = new NoticeInfo();

            var products = rootDirectory.GetAllChildren(true).ToList();
            foreach (var directory in products.OfType<QueryDirectoryProductViewModel>())
            {
                QueryDirectoryProductViewModel otherDirectory;

                // Two products mapped to the same expanded working folder cannot be uploaded. The
                // error names both product paths.
                if (result.Directories.TryGetValue(Environment.ExpandEnvironmentVariables(directory.WorkingFolderPath), out otherDirectory))
                {
                    var path1 = GetDirectoryPath(directory);
                    var path2 = GetDirectoryPath(otherDirectory);
                    throw new NotSupportedException(LocalizationService.BuildMessage("UploadService_CheckIn_SameDirPath_Failure", new[] { path1, path2 }));
                }

                result.Directories.Add(Environment.ExpandEnvironmentVariables(directory.WorkingFolderPath), directory);
            }

            foreach (var file in products.OfType<QueryFileProductViewModel>())
            {
                var path = Environment.ExpandEnvironmentVariables(file.FullPath);

                QueryFileProductViewModel otherFile;
                // The same rule applies to files: duplicate expanded local paths abort the
                // check-in.
                if (result.Files.TryGetValue(path, out otherFile))
                {
                    var filePath1 = GetFilePath(file);
                    var filePath2 = GetFilePath(otherFile);
                    throw new NotSupportedException(LocalizationService.BuildMessage("UploadService_CheckIn_SameFilePath_Failure", new[] { filePath1, filePath2 }));
                }

                result.Files.Add(path, file);
            }

            return result;
        }

        private static string GetFilePath(QueryFileProductViewModel file)
        {
            // Builds the product path from names alone, root first, for the error message only.
            var result = file.Name;
            var directory = file.ParentViewModel as QueryDirectoryProductViewModel;
            while (directory != null)
            {
                result = directory.Name + '\\' + result;
                directory = directory.ParentViewModel as QueryDirectoryProductViewModel;
            }
            return Environment.ExpandEnvironmentVariables(result);
        }

        private static string GetDirectoryPath(QueryDirectoryProductViewModel dir)
        {
            var result = dir.Name;
            var parentDir = dir.ParentViewModel as QueryDirectoryProductViewModel;
            while (parentDir != null)
            {
                result = parentDir.Name + '\\' + result;
                parentDir = parentDir.ParentViewModel as QueryDirectoryProductViewModel;
            }
            return Environment.ExpandEnvironmentVariables(result);
        }

        private static void CreateNoticeHierarchy(string directoryPath, bool includeNewEmptyDirectories, ref NoticeDirectoryViewModel rootDirectory)
        {
            if (rootDirectory == null)
            {
                throw new ArgumentNullException("rootDirectory");
            }

            directoryPath = Environment.ExpandEnvironmentVariables(directoryPath);

            // handle files inside current directory
            foreach (var childFileEntry in Directory.EnumerateFiles(directoryPath))
            {
                var childFile = Environment.ExpandEnvironmentVariables(childFileEntry);
                var fileInfo = new FileInfo(childFile);
                var notice = rootDirectory.CreateItemInSubFiles(true);
                notice.Name = Path.GetFileName(childFile);
                notice.FileExtension = Path.GetExtension(childFile);
                notice.FileModificationDate = fileInfo.LastWriteTimeUtc;
                notice.FileSize = fileInfo.Length;
                // Unlike the other hashing in this file, this opens without FileShare.ReadWrite,
                // so a file held open for writing by another program makes it fail.
                using (var fileStream = new FileStream(childFile, FileMode.Open, FileAccess.Read))
                {
                    notice.Checksum = BitConverter.ToString(MD5.Create().ComputeHash(fileStream));
                }
            }

            // handle directories inside current directory
            foreach (var childDirectory in Directory.EnumerateDirectories(directoryPath))
            {
                // An empty child directory is skipped unless empty directories were requested.
                if (includeNewEmptyDirectories || Directory.EnumerateFileSystemEntries(childDirectory).Any())
                {
                    var notice = rootDirectory.CreateItemInSubDirectories(true);
                    notice.Name = Path.GetFileName(childDirectory);
                    CreateNoticeHierarchy(childDirectory, includeNewEmptyDirectories, ref notice);
                }
            }
        }

        private static void CreateRootNoticeHierarchy(QueryDirectoryProductViewModel contextDirectory, NoticeInfo noticeInfo, bool includeNewEmptyDirectories,
            ref NoticeDirectoryViewModel rootDirectory)
        {
            var rootDirPath = Environment.ExpandEnvironmentVariables(contextDirectory.WorkingFolderPath);
            // The existence of the root folder is passed down, so the scan for local-only entries
            // is skipped when the folder is missing.
            CreateNoticeHierarchy(contextDirectory, noticeInfo, Directory.Exists(rootDirPath), includeNewEmptyDirectories, ref rootDirectory);

            // Remove root directory if it is empty.
            if (!Directory.Exists(rootDirPath) && !rootDirectory.SubDirectories.Any() && !rootDirectory.SubFiles.Any())
            {
                // A null notice tells the server that there is nothing to upload. The caller
                // passes it to AnnounceUpload as it is.
                rootDirectory = null; // Doing so will indicate that there is no content to be uploaded
            }
        }

        /// <summary>
        /// Invokes the recursive methods to create notice products.
        /// </summary>
        /// <param name="contextDirectory">Current directory with checked out state.</param>
        /// <param name="noticeInfo">Information of all directories and files within current directory.</param>
        /// <param name="contextDirectoryExists">Flag whether current directory exists.</param>
        /// <param name="includeNewEmptyDirectories">Defines if new and empty directories should be included in the result.</param>
        /// <param name="rootDirectory">View model that contains created notice products</param>
        private static void CreateNoticeHierarchy(QueryDirectoryProductViewModel contextDirectory, NoticeInfo noticeInfo, bool contextDirectoryExists,
            bool includeNewEmptyDirectories, ref NoticeDirectoryViewModel rootDirectory)
        {
            if (contextDirectory == null)
            {
                throw new ArgumentNullException("contextDirectory");
            }
            // Files go before directories. Both sibling passes fill the same notice node.
            ProcessFilesOfDirectory(contextDirectory, noticeInfo, contextDirectoryExists, ref rootDirectory);
            ProcessDirectoriesOfDirectory(contextDirectory, noticeInfo, contextDirectoryExists, includeNewEmptyDirectories, ref rootDirectory);
        }

        /// <summary>
        /// Creates notice products of all QueryFileProducts of current directory and temporary created files of the current directory too.
        /// </summary>
        /// <param name="contextDirectory">Checked out directory.</param>
        /// <param name="noticeInfo">Information about existing files in current directory.</param>
        /// <param name="contextDirectoryExists">Flag that indicates wether the current or context directory exists.</param>
        /// <param name="rootDirectory">Notice container in which the new notice products should be added.</param>
        private static void ProcessFilesOfDirectory(QueryDirectoryProductViewModel contextDirectory, NoticeInfo noticeInfo, bool contextDirectoryExists,
            ref NoticeDirectoryViewModel rootDirectory)
        {
            var remoteFileList = new List<string>();
            var remoteFileNameList = new List<string>();

            // handle existing files
            foreach (var file in contextDirectory.QueryFileProducts)
            {
                var path = Environment.ExpandEnvironmentVariables(file.FullPath);
                var fileInfo = new FileInfo(path);
                // Server files missing locally are left out of the notice, so the server sees them
                // as absent.
                if (fileInfo.Exists)
                {
                    if (!remoteFileList.Contains(path))
                    {
                        remoteFileList.Add(path);
                    }
                    if (!remoteFileNameList.Contains(fileInfo.Name))
                    {
                        remoteFileNameList.Add(fileInfo.Name);
                    }
                    CreateNoticeFile(fileInfo, ref rootDirectory);
                }
            }

            // Without a local folder there are no extra local files to scan.
            if (!contextDirectoryExists)
            {
                return;
            }

            // handle temporary files of directory
            foreach (var file in Directory.EnumerateFiles(Environment.ExpandEnvironmentVariables(contextDirectory.WorkingFolderPath)))
            {
                var path = Environment.ExpandEnvironmentVariables(file);
                var fileInfo = new FileInfo(path);
                // A local file is not new if it is known anywhere in the tree, known here by path,
                // or shares a name with a server file in this directory.
                if (noticeInfo.Files.ContainsKey(fileInfo.FullName) || remoteFileList.Contains(fileInfo.FullName) || remoteFileNameList.Contains(fileInfo.Name))
                {
                    continue;
                }
                // Files starting with "~$" that carry any of these attributes are treated as
                // temporary and skipped. The skip is logged as a warning.
                if (fileInfo.Name.StartsWith("~$") && (fileInfo.Attributes & (FileAttributes.Hidden | FileAttributes.Archive | FileAttributes.NotContentIndexed)) > 0)
                {
                    OutputProvider.Instance.LogWarning("Skipped file {0}", fileInfo.FullName);
                    continue;
                }
                CreateNoticeFile(new FileInfo(path), ref rootDirectory);
            }
        }

        /// <summary>
        /// Creates notice products of all QueryDirectoryProducts of current directory and temporary created directories of the context directory too.
        /// </summary>
        /// <param name="contextDirectory">Checked out directory.</param>
        /// <param name="noticeInfo">Information about existing files in current directory.</param>
        /// <param name="contextDirectoryExists">Flag that indicates wether the current or context directory exists.</param>
        /// <param name="includeNewEmptyDirectories">Defines if new empty directories shall be included.</param>
        /// <param name="rootDirectory">Notice container in which the new notice products should be added.</param>
        private static void ProcessDirectoriesOfDirectory(QueryDirectoryProductViewModel contextDirectory, NoticeInfo noticeInfo, bool contextDirectoryExists,
            bool includeNewEmptyDirectories, ref NoticeDirectoryViewModel rootDirectory)
        {
            var remoteDirList = new List<string>();
            var remoteDirNameList = new List<string>();

            // handle existing directories
            foreach (var directory in contextDirectory.QueryDirectoryProducts)
            {
                // expand variables in path, to achieve absolute terms
                var path = Environment.ExpandEnvironmentVariables(directory.WorkingFolderPath);

                // hold information about current directory
                remoteDirList.Add(path);
                remoteDirNameList.Add(directory.Name);

                // Server directories are still recursed into when they are missing locally, so
                // their contents appear in the notice as absent.
                var directoryExists = Directory.Exists(path);

                // handle processing recursion
                var notice = rootDirectory.CreateItemInSubDirectories(true);
                notice.Name = directory.Name;
                notice.FullPath = path;
                CreateNoticeHierarchy(directory, noticeInfo, directoryExists, includeNewEmptyDirectories, ref notice);

                // remove empty directories
                if (!notice.SubDirectories.Any() && !notice.SubFiles.Any())
                {
                    if (!directoryExists || !includeNewEmptyDirectories)
                    {
                        rootDirectory.RemoveItemFromSubDirectories(notice);
                    }
                }
            }

            if (!contextDirectoryExists)
            {
                return;
            }

            // handle temporary directories of directory
            foreach (var directory in Directory.EnumerateDirectories(Environment.ExpandEnvironmentVariables(contextDirectory.WorkingFolderPath)))
            {
                // Enumerated paths are matched against the expanded keys of the server index.
                if (noticeInfo.Directories.ContainsKey(directory))
                {
                    continue;
                }
                var name = Path.GetFileName(directory);
                // A local directory with the same name as a server directory here is not treated
                // as new.
                if (remoteDirList.Contains(directory) || remoteDirNameList.Contains(name))
                {
                    continue;
                }

                // Unless empty directories were requested, a local folder with no entries is
                // skipped before anything is created for it.
                if (!(includeNewEmptyDirectories || Directory.EnumerateFileSystemEntries(directory).Any()))
                {
                    continue;
                }
                var notice = rootDirectory.CreateItemInSubDirectories(true);
                notice.Name = Path.GetFileName(directory);
                notice.FullPath = directory;
                CreateNoticeHierarchy(directory, includeNewEmptyDirectories, ref notice);

                // The new node is removed again if the recursion found nothing to add, unless
                // empty directories were requested.
                if (notice.SubDirectories.Any() || notice.SubFiles.Any() || includeNewEmptyDirectories)
                {
                    continue;
                }
                rootDirectory.RemoveItemFromSubDirectories(notice);
            }
        }

        /// <summary>
        /// Creates one notice product within a given notice container which describes a single file.
        /// </summary>
        /// <param name="fileInfo">File information to be added to notice container.</param>
        /// <param name="rootDirectory">Notice container in which the new notice product should be added.</param>
        private static void CreateNoticeFile(FileInfo fileInfo, ref NoticeDirectoryViewModel rootDirectory)
        {
            var notice = rootDirectory.CreateItemInSubFiles(true);
            notice.Name = Path.GetFileName(fileInfo.FullName);
            notice.FileExtension = Path.GetExtension(fileInfo.FullName);
            notice.FileModificationDate = fileInfo.LastWriteTimeUtc;
            notice.FileSize = fileInfo.Length;
            // FileShare.ReadWrite lets files that are open in another program still be hashed.
            using (var fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                notice.Checksum = BitConverter.ToString(MD5.Create().ComputeHash(fileStream));
            }
        }

        #region Directory upload zip package

        private static void CreateZipPackageForCheckIn(QueryDirectoryProductViewModel queryDirectoryProductViewModel,
            CompareDirectoryViewModel compareDictionary, EntityId currentDatabaseUserEntityId,
            string currentDirectory, ZipPackager zipPackager)
        {
            CreateZipPackageForCheckIn(queryDirectoryProductViewModel, compareDictionary, currentDatabaseUserEntityId,
                currentDirectory, zipPackager, new List<string>());
        }

        private static void CreateZipPackageForCheckIn(QueryDirectoryProductViewModel checkInViewModel,
            CompareDirectoryViewModel compareDictionary, EntityId currentDatabaseUserEntityId,
            string currentDirectory, ZipPackager zipPackager, List<string> handledFiles)
        {
            // A null compare node means there is no selection information for this subtree, so
            // nothing under it is packed. This is also the case when the recursion passes a
            // subdirectory that has no matching compare entry.
            if (compareDictionary == null)
                return;

            // handle existing files
            foreach (var file in checkInViewModel.QueryFileProducts)
            {
                var fileName = file.Name;
                var fileFullPath = Environment.ExpandEnvironmentVariables(file.FullPath);

                // determine if specific file should be included in check in
                var correspondingFile = compareDictionary.SubFiles.SingleOrDefault(
                        item => string.Equals(item.Name, fileName, StringComparison.InvariantCultureIgnoreCase));
                // An unselected file is recorded as handled so the new-file scan does not pick it
                // up again as new.
                if (correspondingFile != null &&
                    !correspondingFile.IsSelected)
                {
                    // ignore any file that is not selected
                    handledFiles.Add(fileFullPath);
                    continue;
                }

                // Files checked out by another user are not packed. They are recorded as handled
                // so the new-file scan also skips them.
                if (file.CheckOutUserId != null &&
                    !file.CheckOutUserId.EqualsIgnoreVersion(currentDatabaseUserEntityId))
                {
                    // cannot be included since it is checked out by other user.
                    // it is not included to set it as conflicted
                    handledFiles.Add(fileFullPath);
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("CheckOutService_CheckInDirectory_FileProductCheckedOutByOtherUser", new[] { fileName, file.CheckOutUserFullName }));
                    continue;
                }

                if (!File.Exists(fileFullPath))
                {
                    // No warning is given for a file the user chose to remove, because its absence
                    // is expected.
                    if (correspondingFile == null || !correspondingFile.IsRemoved)
                    {
                        OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("CheckOutService_Exceptions_FileNotFound", file.FullPath));
                    }
                    continue;
                }

                using (var stream = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // check if server object differs from file
                    if (BitConverter.ToString(MD5.Create().ComputeHash(stream)) != file.Checksum)
                    {
                        zipPackager.AddFile(fileFullPath, fileName, currentDirectory);
                    }
                    // Every file that reaches this point is marked handled, changed or not, so the
                    // new-file scan ignores it.
                    handledFiles.Add(fileFullPath);
                }
            }

            // handle existing directories with recursive call.
            foreach (var checkInDirectoryProduct in checkInViewModel.QueryDirectoryProducts)
            {
                // expand path if necessary
                var directoryName = checkInDirectoryProduct.Name;
                var childFullpath = Environment.ExpandEnvironmentVariables(checkInDirectoryProduct.WorkingFolderPath);

                // first check subdir of compareDictionary
                var currentSubdir = compareDictionary.SubDirectories.SingleOrDefault(
                    dir => string.Equals(dir.Name, directoryName, StringComparison.InvariantCultureIgnoreCase));

                // if subdir can't be found or is not Selected just Add it WITHOUT ITS SubFiles and don't handle them
                // a "subdir" could contain subfiles that could be newer than the ones in our productstructure
                // this cannot be changed due to backward compatibility 
                if ((currentSubdir != null) && (currentSubdir.IsSelectedThreeState == false))
                {
                    handledFiles.Add(childFullpath);
                }
                else
                {
                    zipPackager.AddDirectory(directoryName, currentDirectory);
                    handledFiles.Add(childFullpath);

                    // recursive call to go through all sub directories.
                    CreateZipPackageForCheckIn(checkInDirectoryProduct, currentSubdir, currentDatabaseUserEntityId,
                        currentDirectory + "/" + directoryName, zipPackager, handledFiles);
                }
            }

            // check for new files and directories
            var newFilesInDir = GetNewFilesForCheckIn(checkInViewModel, compareDictionary, currentDirectory, handledFiles, zipPackager);
            // The new entries are recorded in the shared list so that parent levels treat them as
            // handled.
            handledFiles.AddRange(newFilesInDir);
        }

        private static IEnumerable<string> GetNewFilesForCheckIn(
            QueryDirectoryProductViewModel checkInDirectoryProduct, CompareDirectoryViewModel compareDictionary,
            string currentDirectory, IList<string> addedFiles, ZipPackager zipPackager)
        {
            var newFilesInDir = new List<string>();

            // choose all files and directories in the directory only
            string[] directoryChildren = null;
            var expandedWorkingFolderPath = Environment.ExpandEnvironmentVariables(checkInDirectoryProduct.WorkingFolderPath);
            if (Directory.Exists(expandedWorkingFolderPath))
            {
                directoryChildren = Directory.GetFileSystemEntries(expandedWorkingFolderPath, "*", SearchOption.TopDirectoryOnly);
            }
            else
            {
                // Nothing new can exist when the working folder is missing on disk.
                return newFilesInDir;
            }
            foreach (var directoryOrFile in directoryChildren)
            {
                if (!(IsNewDirectoryMarkedForImport(directoryOrFile, compareDictionary.SubDirectories) ||
                      IsNewFileMarkedForImport(directoryOrFile, compareDictionary.SubFiles)))
                {
                    // the file/directory was not newly added or was not marked for check in
                    continue;
                }

                // a "new" File may be new, but an old file may already/simultaneously be checked in while this check in/upload is running
                if (!addedFiles.Contains(directoryOrFile) && !newFilesInDir.Contains(directoryOrFile) && File.Exists(directoryOrFile))
                {
                    // add to new files to check in & rename if already existing

                    // renaming
                    var shortFileName = Path.GetFileName(directoryOrFile);
                    var shortDirectoryName = Path.GetDirectoryName(directoryOrFile);

                    // This only detects a clash with a path that was already packed for this
                    // directory. The clash occurs when a rename earlier in the loop produced this
                    // same name.
                    if (addedFiles.Any(file => Path.GetFileName(file) == shortFileName && Path.GetDirectoryName(file) == shortDirectoryName) || newFilesInDir.Any(file => Path.GetFileName(file) == shortFileName && Path.GetDirectoryName(file) == shortDirectoryName))
                    {
                        // rename, if a file with the same name was already added
                        var newFileName = GetUnconflictedFileName(directoryOrFile, directoryChildren);
                        // Path.Combine is necessary to avoid path traversal crash (added newFileName to newFilesInDir)
                        // directoryOrFile may end on backslash even if it is a file though??
                        var newDirectoryOrFile = Path.Combine(shortDirectoryName, newFileName);
                        newFilesInDir.Add(newDirectoryOrFile);

                        // zip the File with new name
                        zipPackager.AddFile(directoryOrFile, newFileName, currentDirectory);
                    }
                    else
                    {	// no renaming
                        newFilesInDir.Add(directoryOrFile);
                        zipPackager.AddFile(directoryOrFile, currentDirectory);
                    }
                }
                // also check for NEW directories
                else if (checkInDirectoryProduct.QueryDirectoryProducts.All(dir => Path.GetFileName(dir.Name) != Path.GetFileName(directoryOrFile)) && Directory.Exists(directoryOrFile))
                {
                    newFilesInDir.Add(directoryOrFile);
                    var directoryName = Path.GetFileName(directoryOrFile);

                    // zip the Directory
                    zipPackager.AddDirectory(directoryName, currentDirectory);

                    // zip its subfiles if they are selected for import
                    foreach (var newSubFileSubDir in Directory.GetFileSystemEntries(directoryOrFile, "*", SearchOption.AllDirectories))
                    {
                        var isNewSubFileSubDirMarked = false;
                        if (File.Exists(newSubFileSubDir))
                        {
                            // Marking is matched by name anywhere in the compare subtree, not by
                            // relative path. Two new files with the same name in different folders
                            // share the decision of whichever compare entry matches.
                            isNewSubFileSubDirMarked = IsNewFileMarkedForImport(newSubFileSubDir, compareDictionary.GetAllChildren(true).OfType<CompareFileViewModel>());
                        }
                        else if (Directory.Exists(newSubFileSubDir))
                        {
                            isNewSubFileSubDirMarked = IsNewDirectoryMarkedForImport(newSubFileSubDir, compareDictionary.GetAllChildren(true).OfType<CompareDirectoryViewModel>());
                        }
                        if (isNewSubFileSubDirMarked)
                        { // get the subfile/subdir's location relative to the marked directory to get its local path in order to zip it properly
                            // This relies on every entry path starting with directoryOrFile. The
                            // remainder begins with a backslash.
                            var relativeFileOrDirPath = newSubFileSubDir.Substring(directoryOrFile.Length);
                            var lastSlashIndex = relativeFileOrDirPath.LastIndexOf('\\');
                            // For a direct child, the last backslash is at index 0, so the target
                            // is the new directory itself.
                            var pathToFileOrDir = lastSlashIndex > 0 ? relativeFileOrDirPath.Substring(0, lastSlashIndex) : string.Empty;
                            // Zip paths use forward slashes, so the relative Windows path is
                            // converted before it is appended.
                            HandleNewDirectoryForCheckIn(newSubFileSubDir, zipPackager, currentDirectory + "/" + directoryName + pathToFileOrDir.Replace('\\', '/'));
                        }
                    }
                }
            }
            return newFilesInDir;
        }

        private static bool IsNewFileMarkedForImport(string directoryOrFile, IEnumerable<CompareFileViewModel> subFiles)
        {
            string fileName = Path.GetFileName(directoryOrFile);
            var isMarkedNewAddedFile = subFiles.Any(file => file.IsCreated && file.IsSelected && string.Equals(file.Name, Path.GetFileName(fileName), StringComparison.InvariantCultureIgnoreCase));
            return isMarkedNewAddedFile;
        }

        private static bool IsNewDirectoryMarkedForImport(string directoryQualifiedName, IEnumerable<CompareDirectoryViewModel> subDirectories)
        {
            string directoryName = Path.GetFileName(directoryQualifiedName);
            var isMarkedNewAddedDirectory = subDirectories.Any(d => d.IsCreated && d.IsSelectedThreeState != false &&
                                String.Equals(d.Name, directoryName, StringComparison.InvariantCultureIgnoreCase));
            return isMarkedNewAddedDirectory;
        }

        private static void HandleNewDirectoryForCheckIn(string directoryOrFile, ZipPackager zipPackager, string currentDirectory)
        {
            if (File.Exists(directoryOrFile))
            {
                zipPackager.AddFile(directoryOrFile, currentDirectory);
            }
            else
            {
                // check if directory exists
                if (Directory.Exists(directoryOrFile))
                {
                    var directoryName = Path.GetFileName(directoryOrFile);
                    zipPackager.AddDirectory(directoryName, currentDirectory);
                }
            }
        }

        /// <summary>
        /// Generates a new file name for a given filename, which is not existing in list of other files.
        /// </summary>
        /// <param name="fileName">The original file name to be checked.</param>
        /// <param name="otherFiles">The list of other existing files.</param>
        /// <returns>Modified file name with a counter of which the result name is not used in list of other files.</returns>
        private static string GetUnconflictedFileName(string fileName, IEnumerable<string> otherFiles)
        {
            int counter;
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);
            var parentDirectory = Path.GetDirectoryName(fileName);

            var newFileName = new StringBuilder(Path.GetFileNameWithoutExtension(fileName));

            var match = FileNameRegex.Match(fileNameWithoutExtension);
            if (match.Success)
            {
                // The captured digits may be empty, because the pattern allows "()". Int32.Parse
                // then throws, and it also throws when the digits overflow an int.
                counter = Int32.Parse(match.Groups[1].Value) + 1;
                // The whole name is the "(n)" group, e.g. "(3)". The name is cleared so only the
                // new counter remains, giving "(4)" without a leading space.
                if (newFileName.Length == match.Groups[1].Length + 2)
                {
                    newFileName.Clear();
                }
                else
                {
                    // Removes "(n)" together with a space directly in front of it. Example:
                    // "report (3)" becomes "report", and the counter becomes 4.
                    int removeStart = match.Index > 0 && newFileName[match.Index - 1] == ' ' ? match.Index - 1 : match.Index;
                    newFileName.Remove(removeStart, match.Index + match.Length - removeStart);
                }
            }
            else
            {
                counter = 2;
            }

            // Counts up until no sibling in the same parent directory has that "name (n)" stem.
            // The extension is ignored here, so "a (2).txt" also blocks "a (2).doc".
            while (otherFiles.Where(file => Path.GetDirectoryName(file) == parentDirectory).
                Any(file => Path.GetFileNameWithoutExtension(file) == string.Format("{0} ({1})", newFileName, counter)))
            {
                counter++;
            }

            // An empty base name yields "(n)" with no space in front of it.
            if (newFileName.Length > 0)
            {
                newFileName.Append(string.Format(" ({0})", counter));
            }
            else
            {
                newFileName.Append(string.Format("({0})", counter));
            }

            if (extension != string.Empty)
            {
                newFileName.Append(extension);
            }

            return newFileName.ToString();
        }


        #endregion

        /// <summary>
        /// Opens file dialogs to select files and uploads the selection to server.
        /// </summary>
        /// <param name="contextViewModel">Context directory product.</param>
        /// <param name="fileNames">Files or directories that should be uploaded.</param>
        /// <param name="recursive">Indicates wether directories should be uploaded recursively or not.</param>
        /// <param name="emptyDirectories">Indicates wether empty directories should be uploaded or not.</param>
        /// <param name="createNewRootDirectory">Indicates if it is necessary to crate a root folder</param>
        /// <param name="importDialog">the conflict resolution dialog view model</param>
        /// <param name="postUploadAction">An action that is performed by this method under consideration of the entities which were uploaded to the server</param>
        /// <returns>True, if upload succeded.</returns>
        public static bool UploadFromFileSystem(ViewModel contextViewModel, IList<string> fileNames, bool recursive,
            bool emptyDirectories, bool createNewRootDirectory, ImportFileProductsDialogViewModel importDialog = null, Action<IEnumerable<ViewModel>, ConversationData> postUploadAction = null)
        {
            IList<ViewModel> processedFiles = new List<ViewModel>();
            return UploadFromFileSystem(contextViewModel, fileNames, recursive, emptyDirectories,
                createNewRootDirectory, false, processedFiles, importDialog, postUploadAction);
        }

        public static bool SilentUploadFromFileSystem(ViewModel contextViewModel, IList<string> fileNames, bool recursive,
            bool emptyDirectories, bool createNewRootDirectory, ImportFileProductsDialogViewModel importDialog = null, Action<IEnumerable<ViewModel>, ConversationData> postUploadAction = null)
        {
            IList<ViewModel> processedFiles = new List<ViewModel>();
            return UploadFromFileSystem(contextViewModel, fileNames, recursive, emptyDirectories,
                createNewRootDirectory, false, processedFiles, importDialog, postUploadAction, true);
        }

        public static bool UploadFromFileSystem(ViewModel contextViewModel, IList<string> fileNames, bool recursive,
            bool emptyDirectories, bool createNewRootDirectory, bool queryProcessedFiles,
            IList<ViewModel> processedFiles, ImportFileProductsDialogViewModel importDialog = null, Action<IEnumerable<ViewModel>, ConversationData> postUploadAction = null, bool isSilent = false)
        {
            if (contextViewModel == null)
            {
                throw new ArgumentNullException("contextViewModel");
            }
            if (fileNames == null)
            {
                throw new ArgumentNullException("fileNames");
            }

            ConversationData conversationData = null;

            try
            {
                // The conversation runs in rollback mode, and every failure below rolls it back
                // explicitly.
                conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);
                if (conversationData == null)
                {
                    throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
                }
                UploadFromFileSystem(contextViewModel, fileNames, recursive, emptyDirectories,
                    createNewRootDirectory, conversationData, queryProcessedFiles, processedFiles, importDialog, isSilent);

                if (postUploadAction != null)
                {
                    // The post-upload action runs inside the same conversation, before the commit,
                    // so its changes are committed or rolled back together with the upload.
                    postUploadAction(processedFiles.OfType<ViewModel>(), conversationData);
                }

                ProductConversationService.CommitProductConversation(conversationData);

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return true;
            }
            catch
            {
                // modifications via executing operations were committed to the server if an object modification is permitted while there already exist another transaction.
                // those commited changes have to be rolled back explicitely.
                if (conversationData != null)
                {
                    ProductConversationService.RollbackProductConversation(conversationData);
                }
                throw;
            }
        }

        private static void UploadFromFileSystem(ViewModel contextViewModel, IList<string> fileNames, bool recursive,
            bool emptyDirectories, bool createNewRootDirectory, ConversationData conversationData, bool queryProcessedFiles,
            IList<ViewModel> processedFiles, ImportFileProductsDialogViewModel importDialog, bool isSilent)
        {
            if (contextViewModel == null)
            {
                throw new ArgumentNullException("contextViewModel");
            }
            if (fileNames == null)
            {
                throw new ArgumentNullException("fileNames");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            // Should just match the text displayed on client.
            if (recursive)
            {
                // Recursive upload always includes empty directories.
                emptyDirectories = true;
            }
            string tempFile = string.Empty;
            ZipPackager zipper = null;
            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                if (fileNames.Count == 1 && Directory.Exists(fileNames.First()))
                {
                    OutputProvider.Instance.AddMessage(
                        LocalizationService.BuildMessage("DirectoryImportService_UploadFiles_OneDirectory",
                            Path.GetFileName(fileNames.First())));
                }
                else
                {
                    OutputProvider.Instance.AddMessage(
                        LocalizationService.BuildMessage("DirectoryImportService_UploadFiles_Misc"));
                }

                // Create a temporary ZIP file with all selected file products and their selected parents but not their siblings.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryImportService_UploadDirectory_Step_One"));
                tempFile = Path.GetTempFileName();
                zipper = new ZipPackager(tempFile, FileMode.Create, FileAccess.ReadWrite);

                // Each file product and directory product get represented as product model, which later can be transfered to ixtevo server and supports a conflict detection.
                // Create product model and get conflictive products.
                var queryProducts = CreateProductsHierarchy(fileNames, contextViewModel, createNewRootDirectory,
                    recursive, emptyDirectories);
                var conflictedProducts = (QueryProductsViewModel) ViewModelService.ExecuteOperation(
                    UploadProductServiceId, CheckForConflictsOperationId, contextViewModel, queryProducts,
                    new List<ViewModel>(), false, conversationData);

                // Create dialog models and initialize lists for returning uploaded products to presentation layer.
                var singleFileConflictModel = CreateFileConflictDialogForImport(true);
                var singleDirectoryConflictModel = CreateDirectoryConflictDialogForImport(true);

                var processedConflicts = new List<EntityId>();
                var newFiles = new List<EntityId>();
                var filesToCheckInWithoutUpdate = new List<EntityId>();
                bool breakHandlingFiles = false;

                // Silent mode answers every conflict in advance with Overwrite, and the dialogs
                // are never shown.
                if (isSilent)
                {
                    singleFileConflictModel.DontAskAgain = true;
                    singleFileConflictModel.UserDecision = HandleDoubleFileProductKind.Overwrite;
                    singleDirectoryConflictModel.DontAskAgain = true;
                    singleDirectoryConflictModel.UserDecision = HandleDoubleDirectoryProductKind.Merge;
                }

                // Handle all conflicting file products. Do nothing about non-conflicting file products.
                foreach (var queryFileProduct in conflictedProducts.QueryFileProducts)
                {

                    var result = HandleFileConflict(queryFileProduct, conflictedProducts, zipper,
                        singleFileConflictModel, filesToCheckInWithoutUpdate, newFiles, processedConflicts,
                        conversationData);
                    // Null means the dialog was cancelled (None), which aborts the whole upload.
                    if (!result.HasValue)
                    {
                        throw new OperationCanceledException();
                    }
                    // A "skip all" answer stops the file loop. Directories with conflicts are then
                    // skipped as well, further below.
                    if (result == false && singleFileConflictModel.DontAskAgain)
                    {
                        breakHandlingFiles = true;
                        break;
                    }
                }

                // If upload is not canceled by user, every non-handled file is passed to ixtevo server via ZIP.
                // The server will, after extracting from archive, handle given files (in case of overwrite, the server will rename existing files in order to keep existing version history).
                if (!breakHandlingFiles)
                {
                    // Handle all files that weren't query nor overwritten, but still have to be uploaded.
                    foreach (var queryFileProduct in conflictedProducts.QueryFileProducts)
                    {
                        if (queryFileProduct.EntityId != null && !processedConflicts.Contains(queryFileProduct.EntityId) && ! newFiles.Contains(queryFileProduct.EntityId))
                        {
                            newFiles.Add(queryFileProduct.EntityId);
                        }
                    }
                }

                foreach (var queryDirectoryProduct in conflictedProducts.QueryDirectoryProducts)
                {
                    // if decisionis to skip files then break, because this will te the same for the directories
                    if (singleFileConflictModel.DontAskAgain && singleFileConflictModel.UserDecision == HandleDoubleFileProductKind.Skip)
                    {
                        break;
                    }

                    if (singleDirectoryConflictModel.DontAskAgain && singleDirectoryConflictModel.UserDecision == HandleDoubleDirectoryProductKind.Skip)
                    {
                        continue;
                    }

                    bool? returnValue = HandleDirectoryConflict(queryDirectoryProduct, conflictedProducts, ref zipper, singleDirectoryConflictModel, conversationData);
                    if (!returnValue.HasValue)
                    {
                        throw new OperationCanceledException();
                    }
                    // If decision is to "create", add directory. Otherwise, skip current directory. Also, recursion has to be restrictively invoked.
                    if (returnValue == false) { continue; }

                    zipper.AddDirectory(queryDirectoryProduct.Name, queryDirectoryProduct.RootPath);
                    if (!HandleDirectoryAndFileConflictRecursive(queryDirectoryProduct, zipper, singleDirectoryConflictModel, singleFileConflictModel, filesToCheckInWithoutUpdate, newFiles, processedConflicts, conversationData))
                    {
                        throw new OperationCanceledException();
                    }
                }

                // Upload directory and its subdirectories, which don't have any conflicts.
                HandleUnconflictedFiles(queryProducts, conflictedProducts, zipper, recursive, emptyDirectories, conversationData);

                // With an empty package, newly created files are queried here directly. The empty
                // zip is still sent below.
                if (zipper.IsEmpty())
                {
                    if (queryProcessedFiles && processedFiles != null)
                    {
                        if (newFiles != null && newFiles.Count > 0)
                        {
                            QueryFilesToProcess(contextViewModel, newFiles, processedFiles, conversationData);
                        }
                    }
                }
                // Closed before reading, so the temp file holds a complete archive. The finally
                // block closes it a second time.
                zipper.Close();
                // Task of this section is to transmit prepared file to ixtevo server and process uploaded file server-side.

                // Invoke service to get temporary file name on ixtevo server used to temporarily store uploaded ZIP archive.
                var queryTempFilePathViewModel = (QueryTempFilePathViewModel)ViewModelService.ExecuteOperation(UploadProductServiceId, GetTempFilePathOperationId, contextViewModel, contextViewModel, new List<ViewModel>(), false, conversationData);

                // Get content of ZIP archive and transfer content to ixtevos temporary file.
                using (Stream stream = new FileStream(tempFile, FileMode.Open, FileAccess.Read))
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                    OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryImportService_UploadDirectory_Step_Two"));
                    ViewModelService.PutLargeData(stream, queryTempFilePathViewModel.TempFilePath, conversationData);
                }

                // Process content of extracted ZIP archive on ixtevo server.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryImportService_UploadDirectory_Step_Three"));

                // Create upload model for transferring needed parameters to ixtevo server for handling non-conflicting changes.
                var queryUploadDirectoryAndFilesViewModel = new QueryUploadDirectoriesAndFilesViewModel();
                queryUploadDirectoryAndFilesViewModel.InitNew(contextViewModel.EntityId);
                queryUploadDirectoryAndFilesViewModel.UploadFilePath = queryTempFilePathViewModel.TempFilePath;
                queryUploadDirectoryAndFilesViewModel.NewOwnerEntityId = contextViewModel.EntityId;
                queryUploadDirectoryAndFilesViewModel.FilesToCheckInAfterUpload = filesToCheckInWithoutUpdate;

                // Notice ProductService that processed files should be queried after service call.
                queryUploadDirectoryAndFilesViewModel.QueryFilesAfterUpload = queryProcessedFiles && processedFiles != null;
                queryUploadDirectoryAndFilesViewModel.ImportFileProductsDialogView = importDialog;

                if (queryUploadDirectoryAndFilesViewModel.QueryFilesAfterUpload)
                {
                    queryUploadDirectoryAndFilesViewModel.FilesToQueryAfterUpload = newFiles;
                }

                // Server will process ixtevo objects now.
                var updateResults =
                    ViewModelService.ExecuteOperation(UploadProductServiceId, UploadProductsOperationId, contextViewModel,
                        queryUploadDirectoryAndFilesViewModel, new List<ViewModel>(), false, conversationData)
                    as ElementsWithCurrentStateIdViewModel;

                // Make sure that processed files are returned to presentation layer.
                if (queryProcessedFiles)
                {
                    if (updateResults?.Elements != null && processedFiles != null)
                    {
                        foreach (var updateResult in updateResults?.Elements)
                        {
                            processedFiles.Add(updateResult);
                        }
                    }
                }

                // Finalize upload handling, log result and set return value.
                foreach (var queryFileProduct in conflictedProducts.QueryFileProducts)
                {
                    // Conflicted files that the server did not return are still reported, as they
                    // were sent, so callers see every conflicted item.
                    if (!processedFiles.Any(vm => vm.EntityId != null && vm.EntityId.EqualsIgnoreVersion(queryFileProduct.EntityId)))
                    {
                        processedFiles.Add(queryFileProduct);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Canceled"));
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("DirectoryImportService_MergeDirectories_CanceledByUser"));
                throw;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
            finally
            {
                // Cleanup internal ZIP packager.
                zipper?.Close();

                // Make sure to delete temporary file, used by ZipPackager, afterwards. The temporary file, transfered to ixtevo server and removed from local file system.
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }
        }

        private static void QueryFilesToProcess(ViewModel contextViewModel,
            List<EntityId> filesToQueryAfterUpload, IList<ViewModel> processedFiles, ConversationData conversationData)
        {
            IList <SimpleElementViewModel> simpleElements = new List<SimpleElementViewModel>();
            foreach (var fileProductEntityId in filesToQueryAfterUpload)
            {
                if (fileProductEntityId?.EntitySuperTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")
                {
                    var simpleElement = new SimpleElementViewModel();
                    simpleElement.Init(fileProductEntityId, null);
                    simpleElements.Add(simpleElement);
                }
            }
            if (!simpleElements.Any())
            {
                return;
            }
            var queryFileProductResults =
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductService",
                    "QueryFileProductsAsElementWithCurrentStateId", contextViewModel,
                    simpleElements, new List<ViewModel>(), false, conversationData)
                    as ElementsWithCurrentStateIdViewModel;
            if (queryFileProductResults?.Elements != null && processedFiles != null)
            {
                foreach (var queryResult in queryFileProductResults?.Elements)
                {
                    processedFiles.Add(queryResult);
                }
            }
        }

        /// <summary>
        /// Query product model that contains all file products and directory products related to the uploading files and directories.
        /// </summary>
        /// <param name="fileNames">A list of files and directories to get product model for.</param>
        /// <param name="contextViewModel">Product model is required for this product.</param>
        /// <param name="createNewRootDirectory">Indicates whether a new root directory is required for the product model.</param>
        /// <param name="recursive">Indicates whether product model should handle subdirectories and its objects recursively.</param>
        /// <param name="emptyDirectories">Indicates whether empty directories should be uploaded or not.</param>
        /// <returns>Product model of given files and directories.</returns>
        private static QueryProductsViewModel CreateProductsHierarchy(IEnumerable<string> fileNames, ViewModel contextViewModel, bool createNewRootDirectory, bool recursive, bool emptyDirectories)
        {
            if (fileNames == null)
            {
                throw new ArgumentNullException("fileNames");
            }
            if (contextViewModel == null)
            {
                throw new ArgumentNullException("contextViewModel");
            }

            var queryProducts = new QueryProductsViewModel();
            queryProducts.InitNew(contextViewModel.EntityId);

            // While iterating over "fileNames" for every object, its independend. Files can directly be converted to products, while directories have to be iterated too.
            foreach (var fileName in fileNames)
            {
                if (File.Exists(fileName))
                {
                    // For a single file, the full path is the product name and its folder is the
                    // root path.
                    InitFileProductData(queryProducts.CreateItemInQueryFileProducts(true), fileName, Path.GetDirectoryName(fileName));
                }
                else if (Directory.Exists(fileName))
                {
                    if (createNewRootDirectory)
                    {
                        var newDirectory = queryProducts.CreateItemInQueryDirectoryProducts(true);
                        // Directory names hold full paths here. Later code applies
                        // Path.GetDirectoryName to them to find zip locations.
                        newDirectory.Name = fileName;
                        newDirectory.RootPath = Path.GetDirectoryName(fileName);

                        CreateDirectoryHierarchy(fileName, newDirectory, recursive, emptyDirectories);
                    }
                    else
                    {
                        CreateDirectoryHierarchy(fileName, queryProducts, recursive, emptyDirectories);
                    }
                }
            }

            return queryProducts;
        }

        /// <summary>
        /// Creates a product model of given products.
        /// </summary>
        /// <param name="fileName">The name of reference product to get product model out of.</param>
        /// <param name="contextQueryProducts">The context product model to put all products in.</param>
        /// <param name="recursive">Defines if product model should include recursive creation of product models.</param>
        /// <param name="ignoreDirectories">Indicates if directories have to be ignored by product model or not.</param>
        private static void CreateDirectoryHierarchy(string fileName, QueryProductsViewModel contextQueryProducts, bool recursive, bool ignoreDirectories)
        {
            // Handle invalid objects.
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (contextQueryProducts == null)
            {
                throw new ArgumentNullException("contextQueryProducts");
            }

            // Invoke this method recursively with subdirectories and add its products to context hierarchy.
            // Scan for file objects with iteration of given directory. Stop iterating directory, if given directory should not call this function for its subdirectories.
            foreach (var directoryOrFile in Directory.GetFileSystemEntries(fileName, "*", SearchOption.TopDirectoryOnly))
            {
                if (File.Exists(directoryOrFile))
                {
                    InitFileProductData(contextQueryProducts.CreateItemInQueryFileProducts(true), directoryOrFile,
                        Path.GetDirectoryName(directoryOrFile));
                }
                else if (ignoreDirectories && Directory.Exists(directoryOrFile))
                {
                    var newDirectory = contextQueryProducts.CreateItemInQueryDirectoryProducts(true);
                    newDirectory.Name = directoryOrFile;
                    newDirectory.RootPath = Path.GetDirectoryName(directoryOrFile);

                    if (recursive)
                    {
                        CreateDirectoryHierarchy(directoryOrFile, newDirectory, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a product model of given products.
        /// </summary>
        /// <param name="fileName">The name of reference product to get product model out of.</param>
        /// <param name="contextQueryDirectoryProduct">The context product model to put all products in.</param>
        /// <param name="recursive">Defines if product model should include recursive creation of product models.</param>
        /// <param name="ignoreDirectories">Indicates if directories have to be ignored by product model or not.</param>
        private static void CreateDirectoryHierarchy(string fileName, QueryDirectoryProductViewModel contextQueryDirectoryProduct, bool recursive, bool ignoreDirectories)
        {
            // Handle invalid objects.
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (contextQueryDirectoryProduct == null)
            {
                throw new ArgumentNullException("contextQueryDirectoryProduct");
            }

            // Invoke this method recursively with subdirectories and add its products to context hierarchy.
            // Scan for file objects with iteration of given directory. Stop iterating directory, if given directory should not call this function for its subdirectories.
            foreach (var directoryOrFile in Directory.GetFileSystemEntries(fileName, "*", SearchOption.TopDirectoryOnly))
            {
                if (File.Exists(directoryOrFile))
                {
                    InitFileProductData(contextQueryDirectoryProduct.CreateItemInQueryFileProducts(true), directoryOrFile,
                        contextQueryDirectoryProduct.RootPath);
                }
                else if (ignoreDirectories && Directory.Exists(directoryOrFile))
                {
                    var newDirectory = contextQueryDirectoryProduct.CreateItemInQueryDirectoryProducts(true);
                    newDirectory.Name = directoryOrFile;
                    // Nested entries keep the root path of the top-level selection, so zip
                    // locations stay relative to that root.
                    newDirectory.RootPath = contextQueryDirectoryProduct.RootPath;

                    if (recursive)
                    {
                        CreateDirectoryHierarchy(directoryOrFile, newDirectory, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Handles all file products and directory products, which don't have any conflicts.
        /// </summary>
        /// <param name="queryProducts">Root product model which describes all file products and directories which the user wants to upload.</param>
        /// <param name="conflictedQueryProducts">Root product model which describes the same file products and directories, but only those which are conflictive.</param>
        /// <param name="zipPackage">Internal ZIP package used to pass files and folders to ixtevo server for further processing.</param>
        /// <param name="recursive">Indicates whether product model has to be iterated recursively or not.</param>
        /// <param name="ignoreSubDirectories">Indicates wether empty directories should be uploaded or not.</param>
        /// <param name="conversation">The actual set conversation data, if null no pings are emitted</param>
        private static void HandleUnconflictedFiles(QueryProductsViewModel queryProducts, QueryProductsViewModel conflictedQueryProducts, ZipPackager zipPackage, bool recursive, bool ignoreSubDirectories, ConversationData conversation)
        {
            // Verify arguments.
            if (queryProducts == null)
            {
                throw new ArgumentNullException("queryProducts");
            }
            if (zipPackage == null)
            {
                throw new ArgumentNullException("zipPackage");
            }

            // For every file product that doesn't have a conflict, due to conflictedQueryProducts doesn't have any file product with the same name, just .
            foreach (var queryFileProduct in queryProducts.QueryFileProducts)
            {
                // Conflicts are matched by full path name. Files that are not listed as conflicted
                // are packed with their original names.
                if (conflictedQueryProducts == null || conflictedQueryProducts.QueryFileProducts.All(file => file.Name != queryFileProduct.Name))
                {
                    zipPackage.AddFile(queryFileProduct.Name, null, Path.GetDirectoryName(queryFileProduct.Name));
                }
            }

            // Ping the conversation in order to keep it open.
            if (conversation != null)
            {
                ViewModelService.Ping(conversation);
            }

            // For every directory product that doesn't have a conflict and is therefore existing in conflictedQueryProducts.
            foreach (var queryDirectoryProduct in queryProducts.QueryDirectoryProducts)
            {
                if (conflictedQueryProducts == null || conflictedQueryProducts.QueryDirectoryProducts.All(dir => dir.Name != queryDirectoryProduct.Name))
                {
                    zipPackage.AddDirectory(queryDirectoryProduct.Name, Path.GetDirectoryName(queryDirectoryProduct.Name));
                }

                // conflictedQueryProducts must not be null here, although the checks above allow
                // it.
                HandleUnconflictedFiles(queryDirectoryProduct, conflictedQueryProducts.QueryDirectoryProducts.FirstOrDefault(dir => dir.Name == queryDirectoryProduct.Name), ref zipPackage, recursive, ignoreSubDirectories, Path.GetDirectoryName(queryDirectoryProduct.Name), conversation);
            }
        }

        /// <summary>
        /// Handles all file products and directory products, which don't have any conflicts.
        /// </summary>
        /// <param name="parentQueryDirectoryProduct">Root product model which describes all file products and directories which the user wants to upload.</param>
        /// <param name="conflictedQueryDirectoryProduct">Root product model which describes the same file products and directories, but only those which are conflictive.</param>
        /// <param name="zipPackage">Internal ZIP package used to pass files and folders to ixtevo server for further processing.</param>
        /// <param name="recursive">Indicates whether product model has to be iterated recursively or not.</param>
        /// <param name="ignoreSubDirectories">Indicates wether empty directories should be uploaded or not.</param>
        /// <param name="rootDirectory">directory that contains the other files and directories.</param>
        /// <param name="conversation">The actual set conversation data, if null no pings are emitted</param>
        private static void HandleUnconflictedFiles(QueryDirectoryProductViewModel parentQueryDirectoryProduct, QueryDirectoryProductViewModel conflictedQueryDirectoryProduct, ref ZipPackager zipPackage, bool recursive, bool ignoreSubDirectories, string rootDirectory, ConversationData conversation)
        {
            // Verify arguments.
            if (parentQueryDirectoryProduct == null)
            {
                throw new ArgumentNullException("parentQueryDirectoryProduct");
            }
            if (zipPackage == null)
            {
                throw new ArgumentNullException("zipPackage");
            }

            if (rootDirectory == null)
            {
                rootDirectory = Path.GetDirectoryName(parentQueryDirectoryProduct.Name);
            }

            // For every file product that doesn't have a conflict, due to conflictedQueryProducts doesn't have any file product with the same name, just .
            foreach (var queryFileProduct in parentQueryDirectoryProduct.QueryFileProducts)
            {
                if (conflictedQueryDirectoryProduct == null || conflictedQueryDirectoryProduct.QueryFileProducts.All(file => file.Name != queryFileProduct.Name))
                {
                    zipPackage.AddFile(queryFileProduct.Name, null, rootDirectory);
                }
            }

            // Ping the conversation in order to keep it open.
            if (conversation != null)
            {
                ViewModelService.Ping(conversation);
            }

            // Ignore handling subdirectories.
            if (!ignoreSubDirectories)
            {
                return;
            }

            // For every directory product that doesn't have a conflict and is therefore existing in conflictedQueryProducts.
            foreach (var queryDirectoryProduct in parentQueryDirectoryProduct.QueryDirectoryProducts)
            {
                if (conflictedQueryDirectoryProduct == null || conflictedQueryDirectoryProduct.QueryDirectoryProducts.All(dir => dir.Name != queryDirectoryProduct.Name))
                {
                    zipPackage.AddDirectory(queryDirectoryProduct.Name, rootDirectory);
                }

                // Once no conflict node exists for a subtree, every item below it is packed
                // without further lookups.
                if (recursive && (conflictedQueryDirectoryProduct == null))
                {
                    HandleUnconflictedFiles(queryDirectoryProduct, null, ref zipPackage, true, true, rootDirectory, conversation);
                }
                else if (recursive)
                {
                    HandleUnconflictedFiles(queryDirectoryProduct, conflictedQueryDirectoryProduct.QueryDirectoryProducts.FirstOrDefault(dir => dir.Name == queryDirectoryProduct.Name), ref zipPackage, true, true, rootDirectory, conversation);
                }
            }
        }

        private static bool HandleDirectoryAndFileConflictRecursive(QueryDirectoryProductViewModel queryDirectoryProduct, ZipPackager zipPackage, DirectoryProductAskOverwriteDialogModel directoryConflictDialogModel, FileProductAskOverwriteDialogModel fileConflictDialogModel, List<EntityId> filesToCommitAfterUpload, List<EntityId> filesToQueryAfterUpload, List<EntityId> processedConflicts, ConversationData conversationData)
        {
            // Verify arguments.
            if (queryDirectoryProduct == null)
            {
                throw new ArgumentNullException("queryDirectoryProduct");
            }
            if (zipPackage == null)
            {
                throw new ArgumentNullException("zipPackage");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            // For every conflicted file product.
            foreach (var queryFileProduct in queryDirectoryProduct.QueryFileProducts)
            {
                // A null dialog model means "accept". A Skip answer (false) does not stop the loop
                // here; only a cancel does.
                var result = (fileConflictDialogModel == null) ? true : HandleFileConflict(queryFileProduct, queryFileProduct.ParentViewModel, zipPackage, fileConflictDialogModel, filesToCommitAfterUpload, filesToQueryAfterUpload, processedConflicts, conversationData);

                if (!result.HasValue)
                {
                    return false;
                }
            }

            // A permanent "skip all files" answer also stops descending into subdirectories.
            if (fileConflictDialogModel != null && fileConflictDialogModel.DontAskAgain == true && fileConflictDialogModel.UserDecision == HandleDoubleFileProductKind.Skip)
            {
                return true;
            }

            foreach (var directoryConflict in queryDirectoryProduct.QueryDirectoryProducts)
            {
                var returnValue = directoryConflictDialogModel == null ? true : HandleDirectoryConflict(directoryConflict, directoryConflict.ParentViewModel, ref zipPackage, directoryConflictDialogModel, conversationData);
                if (!returnValue.HasValue)
                {
                    return false;
                }
                if (returnValue == true)
                {
                    zipPackage.AddDirectory(directoryConflict.Name, directoryConflict.RootPath);
                    if (!HandleDirectoryAndFileConflictRecursive(directoryConflict, zipPackage, directoryConflictDialogModel, fileConflictDialogModel, filesToCommitAfterUpload, filesToQueryAfterUpload, processedConflicts, conversationData))
                    {
                        return false;
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// Receives file which should be uploaded to the version system.
        /// </summary>
        /// <param name="queryFileProduct">File which should be uploaded by the user.</param>
        /// <param name="parentViewModel">Context view model, needed for invokation of lock operation.</param>
        /// <param name="zipPackager">Internal packager to pass file through ZIP to ixtevo server for later processing.</param>
        /// <param name="conflictDialogModel">Helper class, which represents the current state of conflict resolution dialog for user file conflicts.</param>
        /// <param name="filesToCommitAfterUpload">Stores previously conflicted files, which should be committed automatically after ixtevo server handled file upload.</param>
        /// <param name="filesToQueryAfterUpload">Stores previously conflicted files, which should be queried automatically after ixtevo server handled file upload.</param>
        /// <param name="processedConflicts">Array of file conflicts, which have already been processed for particular file by user.</param>
        /// <param name="conversationData">The conversation data on which the upload is done.</param>
        /// <returns>True, if action was successful. False, if user didn't want to execute action for this file. Null, if upload is to be canceled (i.e. "FileProductAskOverwriteDialogModel" dialog has been canceled)</returns>
        private static bool? HandleFileConflict(QueryFileProductViewModel queryFileProduct, ViewModel parentViewModel, ZipPackager zipPackager, FileProductAskOverwriteDialogModel conflictDialogModel, List<EntityId> filesToCommitAfterUpload, List<EntityId> filesToQueryAfterUpload, List<EntityId> processedConflicts, ConversationData conversationData)
        {
            // Verify arguments.
            if (queryFileProduct == null)
            {
                throw new ArgumentNullException("queryFileProduct");
            }
            if (parentViewModel == null)
            {
                throw new ArgumentNullException("parentViewModel");
            }
            if (zipPackager == null)
            {
                throw new ArgumentNullException("zipPackager");
            }
            if (conflictDialogModel == null)
            {
                throw new ArgumentNullException("conflictDialogModel");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            HandleDoubleFileProductKind? action = null;
            // use answer to "ask again?" from ixtevo server, if it is already given for import.
            if (conflictDialogModel.DontAskAgain)
            {
                action = conflictDialogModel.UserDecision;
            }

            // Handle action with dispatched call to gui layer, if an action wasn't given before.
            if (!action.HasValue)
            {
                action = GetActionForFileConflictDispatched(conflictDialogModel, queryFileProduct.Name);
            }

            // Make sure conflict has been handled.
            processedConflicts.Add(queryFileProduct.EntityId);

            // Distinguish between user decision.
            if (action.HasValue)
            {
                switch (action.Value)
                {
                    // For single files, overwrite existing file, via adding file to internal ZIP package. For ixtevo server, it doesn't matter, wether file is new or already existing.
                    // Rename procedure will never be handled on this side, server has to handle it on its own.
                    // The server known, wether current operation is upload or import operation and rename file if necessary.
                    //
                    // As of version 11, check out cannot be executed without concurrent handling on server, because it would mean to connect to database twice on same thread which would lead to locking of server.
                    // Also, ixtevo has to store a reference to uploaded file produc within internal file structure.
                    case HandleDoubleFileProductKind.Overwrite:
                        try
                        {
                            // Lock current file product, since ixtevo server can't handle database conenction of importing products (lock) and concurrent database connection of ZIP processing (check out).
                            // Set current user's working directory and local name to make sure, that server places checked out file as expected.
                            ViewModelService.ExecuteOperation(CheckOutServiceId, LockFileProductOperationId,
                                parentViewModel, queryFileProduct, new List<ViewModel>(), false, conversationData);

                            var setProperties = new QueryCheckOutPropertiesViewModel();
                            setProperties.InitNew(queryFileProduct.EntityId);
                            // Null values let the check-out service use its own defaults.
                            setProperties.ComputerName = null; // <- Instructs CheckOutService to use environment value.
                            setProperties.LocalPath = null;
                            setProperties.Recursive = false;

                            ViewModelService.ExecuteOperation(CheckOutServiceId, SetCheckOutPropertiesOperationId, queryFileProduct, setProperties, new List<ViewModel>(), false, conversationData);

                            // Pass content of object to ZIP archive.
                            zipPackager.AddFile(queryFileProduct.Name, null, queryFileProduct.RootPath);

                            // Set internal flag to commit currently processed file directly after processing it on server for next request.
                            if (!queryFileProduct.IsCheckedByCurrentUser && !string.IsNullOrWhiteSpace(queryFileProduct.FullPath))
                            {
                                try
                                {
                                    var fileInfo = new FileInfo(queryFileProduct.FullPath);
                                    if (fileInfo.Exists)
                                    {
                                        filesToCommitAfterUpload.Add(queryFileProduct.EntityId);
                                    }
                                }
                                catch
                                {
                                    // Ignore file name checks of files, which don't have any working path (e.g. for files that are not accessible on file system with current user context).

                                }
                            }

                            // Store reference to local ID for later automatic query. Due to checked out files don't have any file name anymore after upload, it has to be stored as additional state.
                            filesToQueryAfterUpload.Add(queryFileProduct.EntityId);
                        }
                        catch (Exception ex)
                        {
                            // A failure to overwrite one file is logged, and the upload continues
                            // with the other files.
                            OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("DirectoryImportService_MergeDirectories_CannotOverwriteFile", Path.GetFileName(queryFileProduct.Name), ex.Message));
                        }
                        break;

                    // Rename procedure is not handled here, every file will only be added to local ZIP archive.
                    // The server known if current operation is upload or import operation and rename file if necessary.
                    case HandleDoubleFileProductKind.Rename:
                        // Rename file name to new name by copying origin file to new name and adding this to upload package.
                        var newFileName = queryFileProduct.NewName;
                        // The new name comes from the product as the conflict check filled it in.
                        // The server places the renamed copy.
                        zipPackager.AddFile(queryFileProduct.Name, newFileName, queryFileProduct.RootPath);
                        break;

                    // Skipping connflicts is not be handled on ixtevo server, due to the ixtevo server has no information about alreadye existing FileProducts
                    case HandleDoubleFileProductKind.Skip:
                        // Disable further checks for files, since user wants to skip upload for every other conflicted file.
                        filesToQueryAfterUpload.Add(queryFileProduct.EntityId);
                        // False makes the caller stop when the decision applies to all files.
                        return false;

                    case HandleDoubleFileProductKind.Cancel:
                        return null;
                }
            }
            return true;
        }


        /// <summary>
        /// Handles a directory conflict on view model layer.
        /// On server side, directory conflicts does not have any effect, the directories and their child-directories simple get merged on remote filesystem.
        /// </summary>
        /// <param name="queryDirectoryProduct">The conflicted directory product.</param>
        /// <param name="parentViewModel">the context parent view model.</param>
        /// <param name="zipPackager">Internal packager to pass file through ZIP to ixtevo server for later processing.</param>
        /// <param name="conflictDialogModel">Helper class, which represents the current state of conflict resolution dialog for user file conflicts.</param>
        /// <param name="conversationData">The conversation used for querying.</param>
        private static bool? HandleDirectoryConflict(QueryDirectoryProductViewModel queryDirectoryProduct, ViewModel parentViewModel, ref ZipPackager zipPackager, DirectoryProductAskOverwriteDialogModel conflictDialogModel, ConversationData conversationData)
        {
            // Verify arguments.
            if (queryDirectoryProduct == null)
            {
                throw new ArgumentNullException("queryDirectoryProduct");
            }
            if (parentViewModel == null)
            {
                throw new ArgumentNullException("parentViewModel");
            }
            if (zipPackager == null)
            {
                throw new ArgumentNullException("zipPackager");
            }
            if (conflictDialogModel == null)
            {
                throw new ArgumentNullException("conflictDialogModel");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            // Here, we already know that the current directory product has a conflict. Otherwise it wouldn't get passed into this function.

            HandleDoubleDirectoryProductKind? action = null;
            // use answer to "ask again?" from ixtevo server, if it is already given for import.
            if (conflictDialogModel.DontAskAgain)
            {
                action = conflictDialogModel.UserDecision;
            }

            // Handle action with dispatched call to gui layer, if an action wasn't given before.
            if (!action.HasValue)
            {
                action = GetActionForDirectoryConflictDispatched(conflictDialogModel, queryDirectoryProduct.Name);
            }

            // Distinguish between user decision.
            if (action.HasValue)
            {
                switch (action.Value)
                {
                    // Overwrite existing files and add new files to directory.
                    // This won't have any effect for ixtevo server, due to the filesystem gets overwritten even without any conflict solving by server.
                    case HandleDoubleDirectoryProductKind.Merge:
                        // Merge: the directory and its content are packed. The server merges with
                        // the existing tree.
                        return true;

                    // Skip files, which were about to overwrite.
                    // Skipping conflictive directories are currently not be handled on ixtevo server, due to the ixtevo server has no information about already existing directoryProducts.
                    // There should be an additional merge operation, which could be a nice feature.
                    case HandleDoubleDirectoryProductKind.Skip:
                        return false;

                    case HandleDoubleDirectoryProductKind.Cancel:
                        return null;
                }
            }
            // A missing decision counts as skip.
            return false;
        }


        /// <summary>
        /// Gets action which should occur for the next directory conflict dispatched by GUI.
        /// </summary>
        /// <param name="conflictDialogModel">Dialog model of conflict detection dialog.</param>
        /// <param name="filePath">Filename of current directory which causes the conflict.</param>
        /// <returns>Action which should occur for the next file conflict dispatched by GUI.</returns>
        private static HandleDoubleDirectoryProductKind GetActionForDirectoryConflictDispatched(
            DirectoryProductAskOverwriteDialogModel conflictDialogModel, string filePath)
        {
            if (conflictDialogModel == null)
            {
                throw new ArgumentNullException("conflictDialogModel");
            }

            if (conflictDialogModel.DontAskAgain)
            {
                return conflictDialogModel.UserDecision;
            }

            var action = HandleDoubleDirectoryProductKind.Cancel;
            // The dialog must run on the UI thread. This call assumes Dispatch blocks until the
            // lambda has finished, because the decision is read afterwards.
            ViewModelService.ViewService.Dispatch(
                () =>
                {
                    // Setup conflict detection dialog for passing filename of conflictive file.
                    conflictDialogModel.DirectoryPath = filePath;
                    conflictDialogModel.DirectoryName = Path.GetFileName(filePath);

                    // Block current thread until user interaction with GUI has been finished.
                    ViewModelService.ViewService.ShowDialog(conflictDialogModel);

                    // GUI will interrupt while showing dialog, afterwards inform this function about action with setting up "UserDecision" field.
                    action = conflictDialogModel.UserDecision;
                });

            // Return action that GUI dispatched to view model layer.
            return action;
        }

        /// <summary>
        /// Gets action which should occur for the next file conflict dispatched by GUI.
        /// </summary>
        /// <param name="conflictDialogModel">Dialog model of conflict detection dialog.</param>
        /// <param name="filePath">Filename of current file which causes the conflict.</param>
        /// <returns>Action which should occur for the next file conflict dispatched by GUI.</returns>
        private static HandleDoubleFileProductKind GetActionForFileConflictDispatched(
            FileProductAskOverwriteDialogModel conflictDialogModel, string filePath)
        {
            if (conflictDialogModel == null)
            {
                throw new ArgumentNullException("conflictDialogModel");
            }

            if (conflictDialogModel.DontAskAgain)
            {
                return conflictDialogModel.UserDecision;
            }

            var action = HandleDoubleFileProductKind.Cancel;
            ViewModelService.ViewService.Dispatch(
                () =>
                {
                    // Setup conflict detection dialog for passing filename of conflictive file.
                    conflictDialogModel.FilePath = filePath;
                    conflictDialogModel.FileName = Path.GetFileName(filePath);

                    // Block current thread until user interaction with GUI has been finished.
                    ViewModelService.ViewService.ShowDialog(conflictDialogModel);

                    // GUI will interrupt while showing dialog, afterwards inform this function about action with setting up "UserDecision" field.
                    action = conflictDialogModel.UserDecision;
                });

            // Return action that GUI dispatched to view model layer.
            return action;
        }

        /// <summary>
        /// Creates view model for GUI dialog that informs the user about directory conflicts, which will occur if upload will be continued.
        /// </summary>
        /// <param name="multiple">Modifies dialog behaviour to whether this dialog will be called once (single) or more often (multiple), normally adds "never ask again" checkbox to dialog.</param>
        /// <returns>ViewModel of conflict detection dialog, ready to be dispatched & initialized.</returns>
        public static DirectoryProductAskOverwriteDialogModel CreateDirectoryConflictDialogForImport(bool multiple)
        {
            // The "don't ask again" state lives on the model, so one instance shared across
            // conflicts keeps the decision for the rest of the run.
            var result = new DirectoryProductAskOverwriteDialogModel { DontAskAgain = false, ShowDontAskAgainCheckBox = multiple };
            result.InitNew(null);

            result.DialogTitleLocalizationKey = "DirectoryProductAskOverwriteDialog_Title_Import";
            result.ConflictMessageLocalizationKey = "DirectoryProductAskOverwriteDialog_Description_Conflict_Import";
            result.ShowHeadline = true;
            result.ShowIcon = true;
            result.ShowMergeButton = true; // Enable "Merge" button
            result.ShowSkipButton = true; // Enable "Skip" button

            return result;
        }

        /// <summary>
        /// Creates importfiledialog view model for GUI dialog that informs the user about directory conflicts, which will occur if upload will be continued.
        /// </summary>
        /// <param name="targetViewModel">the model of the folder in which the new files or the files to be overwritten lie.</param>
        /// <param name="fileProductNames">the names of the file products involved.</param>
        /// <param name="isImportOfDirectory">true if this import is resulting from a directory import</param>
        public static ImportFileProductsDialogViewModel CreateImportFileProductsDialogView(ViewModel targetViewModel, List<string> fileProductNames, bool isImportOfDirectory = false)
        {
            var result = ViewModelService.InitViewModel<ImportFileProductsDialogViewModel>(targetViewModel.EntityId, OperationControlFlags.None, null);
            result.FileProductNames = new List<string>(fileProductNames);
            result.IsImportOfDirectory = isImportOfDirectory;
            result.IsDirty = true;
            return result;
        }

        /// <summary>
        /// Gets all file product names that are in the subdirectories of the selection.
        /// </summary>
        /// <param name="paths">the absolute paths that were selected in the import upload dialog</param>
        /// <returns>the file product names that are in the selected paths and their subdirectories, if not existing on server. There will be no duplicates</returns>
        public static List<string> GetFileProductNames(IList<string> paths)
        {
            var fileProductNames = new List<string>();
            foreach (var absolutePath in paths)
            {
                // Throws if a path does not exist. Directories expand to all nested files; file
                // paths are added as they are, so duplicates in the input are kept.
                if (File.GetAttributes(absolutePath).HasFlag(FileAttributes.Directory))
                {
                    fileProductNames.AddRange(GetFilesInDirectoriesAndSubDirectories(absolutePath));
                }
                else
                    fileProductNames.Add(absolutePath);
            }
            return fileProductNames;
        }

        /// <summary>
        /// Gets the file names of all the files in the directory and all subfolders
        /// </summary>
        /// <param name="directoryPath">the directory and the subfolders that will be searched for files</param>
        private static List<string> GetFilesInDirectoriesAndSubDirectories(string directoryPath)
        {
            var fileNames = new List<string>();
            if (!Directory.Exists(directoryPath))
            {
                return fileNames;
            }

            // Breadth-first walk. Folders that cannot be read, or whose paths are too long, are
            // skipped instead of aborting the walk.
            var directories = new Queue<string>();
            directories.Enqueue(directoryPath);
            while (directories.Count != 0)
            {
                var current = directories.Dequeue();
                try
                {
                    var newFiles = Directory.EnumerateFiles(current);
                    fileNames.AddRange(newFiles);
                }
                catch (UnauthorizedAccessException)
                {
                    //the right are missing but it should continue with the other directories
                }
                catch (PathTooLongException)
                {
                }
                try
                {
                    foreach (var directory in Directory.GetDirectories(current))
                    {
                        directories.Enqueue(directory);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // When subfolders cannot be listed, only that branch is dropped.
                    continue;
                }
                catch (PathTooLongException)
                {
                    continue;
                }
            }

            return fileNames;
        }

        /// <summary>
        /// Creates view model for GUI dialog that informs the user about files conflicts, which will occur if upload will be continued.
        /// </summary>
        /// <param name="multiple">Modifies dialog behaviour to whether this dialog will be called once (single) or more often (multiple), normally adds "never ask again" checkbox to dialog.</param>
        /// <returns>ViewModel of conflict detection dialog, ready to be dispatched & initialized.</returns>
        public static FileProductAskOverwriteDialogModel CreateFileConflictDialogForImport(bool multiple)
        {
            var result = new FileProductAskOverwriteDialogModel { DontAskAgain = false, ShowDontAskAgainCheckBox = multiple };
            result.InitNew(null);

            result.DialogTitleLocalizationKey = "FileProductAskOverwriteDialog_Title_Import";
            result.HeadlineTextLocalizationKey = "FileProductAskOverwriteDialog_Headline_Conflict";
            result.ConflictMessageLocalizationKey = "FileProductAskOverwriteDialog_Description_Conflict_Import";
            result.ShowHeadline = true;
            result.ShowIcon = true;
            result.ShowOverwriteButton = true; // Enable "Overwrite" button.
            result.ShowRenameButton = true; // Enable "Rename" button.
            result.ShowSkipButton = true; // Enable "Skip" button.

            return result;
        }

        /// <summary>
        /// Initializes <c>QueryFileProductViewModel</c> with its path and size properties.
        /// </summary>
        /// <param name="file">File product data that should be updated.</param>
        /// <param name="fileOrDirectory">File or directory that should be referenced in file product.</param>
        /// <param name="rootPath">Root directory that contains referenced file or directory.</param>
        private static void InitFileProductData(QueryFileProductViewModel file, string fileOrDirectory, string rootPath)
        {
            var fileInfo = new FileInfo(fileOrDirectory);
            file.Name = fileOrDirectory;
            file.RootPath = rootPath;
            file.FileSize = fileInfo.Length;
        }

        #region Max file size validations

        public static bool AssertFileValidWithCheckInError(long fileSize, double? maxFileSize,
            out string errorMessage)
        {
            errorMessage = null;
            if (IsFileSizeCorrect(fileSize, maxFileSize))
            {
                return true;
            }

            // Reached only when IsFileSizeCorrect returned false, which requires maxFileSize to
            // have a value, so .Value cannot throw here.
            var maxSize = GetDisplayFileSizeInMegaBytes(maxFileSize.Value);
            var displaySize = GetFileSizeWithMaxSizeFileCorrection(GetDisplayFileSizeInMegaBytes(fileSize), maxSize);
            errorMessage = string.Format(
                LocalizationManager.Instance.LocalizeString("ValidationError_MaxFileSizeLimit_CheckInWithSizeException", true, false, false),
                displaySize, maxSize);
            return false;
        }

        public static bool AssertNewFileValidWithUploadValidationError(string fileName, long fileSize,
            double? maxFileSize, out string errorMessage)
        {
            errorMessage = null;
            if (IsFileSizeCorrect(fileSize, maxFileSize))
            {
                return true;
            }

            // Reached only when the size check failed, which implies maxFileSize has a value.
            var maxSize = GetDisplayFileSizeInMegaBytes(maxFileSize.Value);
            var displaySize = GetFileSizeWithMaxSizeFileCorrection(GetDisplayFileSizeInMegaBytes(fileSize), maxSize);
            // The message is built as a pipe-separated key plus arguments rather than as localized
            // text, so the receiver of the message is expected to resolve the key.
            errorMessage = string.Format("_MESSAGE_|ValidationError_MaxFileSizeLimit_UploadWithNameAndSizeException|{0}|{1}|{2}", fileName, displaySize, maxSize);
            return false;
        }

        public static double GetDisplayFileSizeInMegaBytes(this double fileSizeInMegaBytes)
        {
            //This is just for rounding up to two digits after decimal point for display
            return Math.Round(fileSizeInMegaBytes, 2);
        }

        public static double GetDisplayFileSizeInMegaBytes(this long fileSizeinBytes)
        {
            // Bytes to megabytes, rounded to two decimals. Example: 1572864 bytes gives 1.5.
            return Math.Round((fileSizeinBytes / MegaByte), 2);
        }

        public static double GetFileSizeWithMaxSizeFileCorrection(this double fileSize, double maxFileSize)
        {
            // This correction prevents actual file size to be equal to displayed MaxSize
            return (fileSize > maxFileSize) ? fileSize : maxFileSize + 0.01;
        }

        public static bool IsFileSizeCorrect(this long fileSize, double? maxFileSize)
        {
            // With no limit configured, every size is accepted.
            if (!maxFileSize.HasValue)
            {
                //There will no validation for model with no max file Size
                return true;
            }
            // Limit is in megabytes and the size in bytes, so the limit is scaled by 1048576
            // first. Example: a limit of 2.5 allows up to 2621440 bytes. A size exactly equal to
            // the scaled limit still passes.
            return fileSize <= (maxFileSize.Value * MegaByte);
        }

        #endregion

        #endregion
    }
}
