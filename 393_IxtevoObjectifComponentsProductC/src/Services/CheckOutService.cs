/*
 * Client-side check-out, check-in and undo for file and directory products. The server-side work
 * is done through named operations sent with ViewModelService.ExecuteOperation, and progress goes
 * to the output provider as a started line that later gets a Succeeded, Failed or Canceled suffix.
 * The EntityId overloads load a view model and hand it to a view-model overload. Methods that take
 * a ConversationData work inside the caller's conversation and neither commit nor roll back. The
 * others start their own read-write conversation, commit on success and roll back on failure. Word
 * and Excel files can be opened with close handlers that check the file back in, and static lists
 * keep the Office objects referenced while the files are open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Application = Microsoft.Office.Interop.Word.Application;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
    public static partial class CheckOutService
    {
        /// <summary>
        /// Word event sources whose DocumentBeforeClose handler is still pending; the static list
        /// keeps each one reachable until OnWordClose removes it.
        /// </summary>
        private static readonly List<ApplicationEvents4_Event> WordCloseEvents = new List<ApplicationEvents4_Event>();
        /// <summary>
        /// Workbooks opened by OpenExcelFileWithCloseEvent. Each is removed once
        /// CheckIfExcelFileIsClosed can open its file exclusively; a workbook whose file never
        /// frees within the retry limit stays in the list.
        /// </summary>
        private static readonly List<Workbook> ExcelSheets = new List<Workbook>();
        /// <summary>
        /// PowerPoint applications, removed by OnPowerPointClose when their tracked presentation
        /// closes.
        /// </summary>
        private static readonly List<Microsoft.Office.Interop.PowerPoint.Application> PowerPointApplications = new List<Microsoft.Office.Interop.PowerPoint.Application>();

        /// <summary>
        /// Service id passed as the first argument to every ExecuteOperation call below; the
        /// operation-id constants that follow select the operation within it.
        /// </summary>
        private const string CheckOutServiceId = @"Ixtevo.Objectif.Components.ProductComponent.ProductServices.CheckOutService";
        private const string CheckOutDirectoryOperationId = @"CheckOutDirectory";
        private const string CheckInDirectoryOperationId = @"CheckInDirectory";
        private const string UndoCheckoutDirectoryOperationId = @"UndoCheckoutDirectory";
        private const string UndoCheckoutDirectoryForUserOperationId = @"UndoCheckoutDirectoryForUser";
        private const string CheckOutFileOperationId = @"CheckOutFile";
        private const string CheckInFileOperationId = @"CheckInFile";
        private const string SetCheckOutPropertiesOperationId = @"SetCheckOutProperties";
        private const string ResetCheckOutPropertiesOperationId = @"ResetCheckOutProperties";
        private const string CheckoutDirectoryAndLockFilesOperationId = @"CheckoutDirectoryAndLockFiles";

        /// <summary>
        /// Loads the directory view model with manual subscription and no conversation (null), then
        /// hands it to the overload below, which needs a non-null conversation.
        /// </summary>
        public static void CheckOutDirectory(EntityId directoryProductEntityId, bool recursive, string checkOutPath, ConversationData conversationData)
        {
            if (directoryProductEntityId == null)
            {
                throw new ArgumentNullException("directoryProductEntityId");
            }
            CheckOutDirectory(ViewModelService.QueryViewModel<DirectoryProductViewModel>(directoryProductEntityId, SubscriptionMode.Manual, null), recursive, checkOutPath, conversationData);
        }

        /// <summary>
        /// Checks a directory out inside the caller's conversation and neither commits nor rolls
        /// back, so the caller owns the outcome.
        /// </summary>
        public static void CheckOutDirectory(DirectoryProductViewModel directoryProductViewModel, bool recursive, string checkOutPath, ConversationData conversationData)
        {
            if (directoryProductViewModel == null)
            {
                throw new ArgumentNullException("directoryProductViewModel");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            // This started line is completed later by AddToLastMessage with Succeeded or Failed;
            // warnings about skipped files follow after the Succeeded suffix as a separate
            // message.
            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_CheckOutDirectory_Started", directoryProductViewModel.Name));

            try
            {
                // Binds product queries and operations to the caller's conversation before the
                // operation runs.
                ProductConversationService.UseConversationForProducts(conversationData);

                // The parameter view model carries the recursion flag, this machine's name and the
                // local target folder to the server operation.
                var queryCheckOutPropertiesViewModel = new QueryCheckOutPropertiesViewModel();
                queryCheckOutPropertiesViewModel.InitNew(directoryProductViewModel.EntityId);
                queryCheckOutPropertiesViewModel.Recursive = recursive;
                queryCheckOutPropertiesViewModel.ComputerName = Environment.MachineName;
                // Environment variables in the path are expanded, so "%TEMP%\Checkout" becomes the
                // full temp folder path; a path without variables stays unchanged.
                queryCheckOutPropertiesViewModel.LocalPath = Environment.ExpandEnvironmentVariables(checkOutPath);

                // One operation both checks the directory out and locks its files. The result is
                // cast with as, so a different result type gives null and the warning block below
                // is skipped.
                var checkOutDirectoryInfoViewModel = ViewModelService.ExecuteOperation(CheckOutServiceId, CheckoutDirectoryAndLockFilesOperationId, directoryProductViewModel, queryCheckOutPropertiesViewModel, new List<ViewModel>(), false, conversationData) as CheckOutDirectoryInfoViewModel;

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                // Success is still reported when some files were not checked out; those files are
                // then listed as warnings, each with its relative path and the user recorded as
                // having it checked out.
                if (checkOutDirectoryInfoViewModel != null && checkOutDirectoryInfoViewModel.NotCheckedOutFiles.Count > 0)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize("CheckOutDirectory_NotCheckoutFilesInfo"));
                    var productFileString = LocalizationService.Localize("CheckOutDirectory_NotCheckoutFiles_FileInfo");
                    // Each skipped file is appended on a new line to the same warning message, so
                    // all of them appear under one heading.
                    foreach (var file in checkOutDirectoryInfoViewModel.NotCheckedOutFiles)
                    {
                        var str = string.Format(productFileString, file.RelativeFilePath, file.CheckOutUser);
                        OutputProvider.Instance.AddToLastMessage(MessageType.Warning, Environment.NewLine + str);
                    }
                }
            }
            catch (Exception)
            {
                // Appends the failure suffix and rethrows the exception unchanged; rolling back
                // the conversation is left to the caller.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Runs the undo operation in the given conversation. onlyUserFiles picks between undoing
        /// only the current user's check-outs and undoing all of them. The directory view model is
        /// passed as both target and parameter.
        /// </summary>
        private static void UndoCheckOutDirectory(DirectoryProductViewModel directoryProductViewModel, ConversationData conversationData, bool onlyUserFiles)
        {
            if (directoryProductViewModel == null)
            {
                throw new ArgumentNullException("directoryProductViewModel");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            ProductConversationService.UseConversationForProducts(conversationData);

            ViewModelService.ExecuteOperation(CheckOutServiceId, onlyUserFiles ? UndoCheckoutDirectoryForUserOperationId : UndoCheckoutDirectoryOperationId, directoryProductViewModel, directoryProductViewModel, new List<ViewModel>(), false, conversationData);
        }

        /// <summary>
        /// Loads the directory view model without a conversation; the new-file and
        /// new-empty-directory flags go unchanged to the upload.
        /// </summary>
        public static void CheckInAndUploadDirectory(EntityId directoryProductEntityId, bool includeNewFiles, bool includeNewEmptyDirectories)
        {
            if (directoryProductEntityId == null)
            {
                throw new ArgumentNullException("directoryProductEntityId");
            }
            CheckInAndUploadDirectory(ViewModelService.QueryViewModel<DirectoryProductViewModel>(directoryProductEntityId, SubscriptionMode.Manual, null), includeNewFiles, includeNewEmptyDirectories);
        }

        /// <summary>
        /// Unlike CheckOutDirectory, this method owns its conversation: it starts one, commits
        /// after the upload and rolls back on any exception.
        /// </summary>
        private static void CheckInAndUploadDirectory(DirectoryProductViewModel directoryProductViewModel, bool includeNewFiles, bool includeNewEmptyDirectories)
        {
            if (directoryProductViewModel == null)
            {
                throw new ArgumentNullException("directoryProductViewModel");
            }

            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_CheckInDirectory_Started", directoryProductViewModel.Name));

            // Start conversation to rollback all changes.
            var conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);
            // A null conversation ends in a NotSupportedException with the multiple-conversations
            // message, before anything has been changed.
            if (conversationData == null)
            {
                // This should not /happen.
                throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
            }

            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                // The upload's changes are made inside this conversation, so an exception from it
                // or from the commit undoes them through the rollback below.
                UploadService.UploadDirectoryAndOverwrite(directoryProductViewModel, conversationData, includeNewFiles, includeNewEmptyDirectories, true);

                ProductConversationService.CommitProductConversation(conversationData);
            }
            catch (OperationCanceledException)
            {
                // A cancellation rolls back and returns without an exception; the started line
                // gets no suffix in that case.
                ProductConversationService.RollbackProductConversation(conversationData);
            }
            catch (Exception)
            {
                // Other failures roll back and rethrow; this method appends no Failed suffix
                // itself.
                ProductConversationService.RollbackProductConversation(conversationData);
                throw;
            }
        }

        /// <summary>
        /// Loads the directory view model by id and hands it to the interactive overload, which may
        /// ask an admin which check-outs to undo.
        /// </summary>
        public static void UndoCheckOutDirectory(EntityId directoryProductEntityId)
        {
            if (directoryProductEntityId == null)
            {
                throw new ArgumentNullException("directoryProductEntityId");
            }
            UndoCheckOutDirectory(ViewModelService.QueryViewModel<DirectoryProductViewModel>(directoryProductEntityId, SubscriptionMode.Manual, null));
        }

        public static void UndoCheckOutDirectory(DirectoryProductViewModel directoryProductViewModel)
        {
            if (directoryProductViewModel == null)
            {
                throw new ArgumentNullException("directoryProductViewModel");
            }

            // Non-admins always undo only their own check-outs; the dialog below is shown only to
            // users who are admins in the current context.
            var onlyUserFiles = true;
            if (WorkspaceService.CurrentUserIsAdminInContext())
            {
                var confirm = LocalizationService.Localize("DirectoryProductCommandsUndoCheckOutCommand_ConfirmQuestion");
                var question = LocalizationService.Localize("DirectoryProductCommandsUndoCheckOutCommand_ConfirmCaption");
                // Yes keeps the own-files mode and No widens the undo to every user's files. Any
                // other result, such as cancel, returns before anything is logged or changed.
                var dialogResult = ViewModelService.ViewService.ConfirmOrCancel(confirm, question, DialogResult.Yes);
                if (dialogResult == DialogResult.Yes)
                {
                    onlyUserFiles = true;
                }
                else if (dialogResult == DialogResult.No)
                {
                    onlyUserFiles = false;
                }
                else
                {
                    return;
                }
            }

            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_UndoCheckOutDirectory_Started", directoryProductViewModel.Name));

            // Start conversation to rollback all changes.
            var conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);
            if (conversationData == null)
            {
                // This should not /happen.
                throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
            }

            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                UndoCheckOutDirectory(directoryProductViewModel, conversationData, onlyUserFiles);

                ProductConversationService.CommitProductConversation(conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (Exception)
            {
                // Rolls back, appends Failed to the started line and rethrows.
                ProductConversationService.RollbackProductConversation(conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Loads the file view model by id; the private overload decides from the lock state
        /// whether the undo may go ahead.
        /// </summary>
        public static void UndoCheckOutFile(EntityId fileProductEntityId)
        {
            if (fileProductEntityId == null)
            {
                throw new ArgumentNullException("fileProductEntityId");
            }
            UndoCheckOutFile(ViewModelService.QueryViewModel<FileProductViewModel>(fileProductEntityId, SubscriptionMode.Manual, null));
        }

        private static void UndoCheckOutFile(FileProductViewModel fileProductViewModel)
        {
            if (fileProductViewModel == null)
            {
                throw new ArgumentNullException("fileProductViewModel");
            }

            // Four outcomes: a lock by the current user goes ahead; another user's lock goes ahead
            // only for a file admin who confirms; another user's lock without admin rights fails;
            // an unlocked file is reported as canceled with an error.
            if (fileProductViewModel.IsLocked)
            {
                if (fileProductViewModel.IsLockedByCurrentUser)
                {
                    OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_UndoCheckOut", fileProductViewModel.Name));
                }
                else if (fileProductViewModel.CurrentUserIsAdminForFile)
                {
                    // Declining this confirmation returns without any output message and without
                    // touching the file.
                    var dialog = ViewModelService.ViewService.Confirm(string.Format(LocalizationService.Localize("CheckOutService_UndoCheckOut_ConfirmQuestion"), fileProductViewModel.Name), LocalizationService.Localize("CheckOutService_UndoCheckOut_ConfirmCaption"), fileProductViewModel);
                    if (dialog)
                    {
                        OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_UndoCheckOut", fileProductViewModel.Name));
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_UndoCheckOut", fileProductViewModel.Name));
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                    // The error names the lock holder when a full name is known; otherwise a
                    // generic locked-by-other text is used.
                    OutputProvider.Instance.AddMessage(MessageType.Error, string.IsNullOrEmpty(fileProductViewModel.CheckOutUserFullName)
                        ? LocalizationService.BuildMessage("CheckOutService_Exceptions_LockedByOtherUser", fileProductViewModel.Name)
                        : LocalizationService.BuildMessage("CheckOutService_Exceptions_LockedByFollowingUser", fileProductViewModel.Name, fileProductViewModel.CheckOutUserFullName));
                    return;
                }
            }
            else
            {
                // An unlocked file has nothing to undo, so the line is marked Canceled and an
                // error states that the file is not locked.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_UndoCheckOut", fileProductViewModel.Name));
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Canceled"));
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("CheckOutService_Exceptions_NotLocked", fileProductViewModel.Name));
                return;
            }

            // Start conversation to rollback all changes.
            var conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);
            if (conversationData == null)
            {
                // This should not /happen.
                throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
            }

            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                // First simulate a check in.
                ViewModelService.ExecuteOperation(CheckOutServiceId, CheckInFileOperationId, fileProductViewModel, fileProductViewModel, new List<ViewModel>(), false, conversationData);
                // The check-in operation runs without any upload call, so local content is not
                // sent. Resetting the check-out properties then undoes what SetCheckOutProperties
                // stored in CheckOutFile.
                ViewModelService.ExecuteOperation(CheckOutServiceId, ResetCheckOutPropertiesOperationId, fileProductViewModel, fileProductViewModel, new List<ViewModel>(), false, conversationData);

                ProductConversationService.CommitProductConversation(conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (Exception)
            {
                ProductConversationService.RollbackProductConversation(conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Both public overloads pass the view model's Name, which the private method uses only for
        /// the started line.
        /// </summary>
        public static void CheckOutFile(FileProductDialogViewModel fileProductViewModel, string checkOutPath, ConversationData conversationData)
        {
            CheckOutFile(fileProductViewModel, fileProductViewModel.Name, checkOutPath, conversationData);
        }

        public static void CheckOutFile(FileProductViewModel fileProductViewModel, string checkOutPath, ConversationData conversationData)
        {
            CheckOutFile(fileProductViewModel, fileProductViewModel.Name, checkOutPath, conversationData);
        }

        /// <summary>
        /// Checks out one file inside the caller's conversation without committing. checkOutPath is
        /// stored as the local path, and CheckOutAndDownloadFile passes the full file path, folder
        /// plus name.
        /// </summary>
        private static void CheckOutFile(ViewModel fileViewModel, string fileName, string checkOutPath, ConversationData conversationData)
        {
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_CheckOut", fileName));

            // When called through the two public overloads, exactly one of these casts is
            // non-null, and the ternaries below read each property from that one.
            var fileProductViewModelAsFileProductViewModel = fileViewModel as FileProductViewModel;
            var fileProductViewModelAsFileProductDialogViewModel = fileViewModel as FileProductDialogViewModel;

            var isLocked = fileProductViewModelAsFileProductViewModel != null ? fileProductViewModelAsFileProductViewModel.IsLocked : fileProductViewModelAsFileProductDialogViewModel.IsLocked;
            var isLockedByCurrentUser = fileProductViewModelAsFileProductViewModel != null ? fileProductViewModelAsFileProductViewModel.IsLockedByCurrentUser : fileProductViewModelAsFileProductDialogViewModel.IsLockedByCurrentUser;
            var name = fileProductViewModelAsFileProductViewModel != null ? fileProductViewModelAsFileProductViewModel.Name : fileProductViewModelAsFileProductDialogViewModel.Name;
            var checkOutUserFullName = fileProductViewModelAsFileProductViewModel != null ? fileProductViewModelAsFileProductViewModel.CheckOutUserFullName : fileProductViewModelAsFileProductDialogViewModel.CheckOutUserFullName;

            // Only a lock held by someone else blocks the check-out; an unlocked file or one
            // already checked out by the current user goes ahead. A blocked file returns without
            // an exception, so the outcome shows only in the output.
            if (isLocked && !isLockedByCurrentUser)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                OutputProvider.Instance.AddMessage(MessageType.Error, string.IsNullOrEmpty(checkOutUserFullName)
                    ? LocalizationService.BuildMessage("CheckOutService_Exceptions_LockedByOtherUser", name)
                    : LocalizationService.BuildMessage("CheckOutService_Exceptions_LockedByFollowingUser", name, checkOutUserFullName));
                return;
            }

            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                // The check-out operation runs first, then a second operation stores the machine
                // and local path for the check-out. Both run in the caller's conversation.
                ViewModelService.ExecuteOperation(CheckOutServiceId, CheckOutFileOperationId, fileViewModel, fileViewModel, new List<ViewModel>(), false, conversationData);

                var viewModel = new QueryCheckOutPropertiesViewModel();
                viewModel.InitNew(fileViewModel.EntityId);
                viewModel.ComputerName = Environment.MachineName;
                viewModel.LocalPath = Environment.ExpandEnvironmentVariables(checkOutPath);

                ViewModelService.ExecuteOperation(CheckOutServiceId, SetCheckOutPropertiesOperationId, fileViewModel, viewModel, new List<ViewModel>(), false, conversationData);

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Returns the local file path: either an existing checked-out copy or the result of the
        /// download. canceled reports whether the download was canceled.
        /// </summary>
        public static string CheckOutAndDownloadFile(EntityId fileProductEntityId, ConversationData conversationData, out bool canceled)
        {
            if (fileProductEntityId == null)
            {
                throw new ArgumentNullException("fileProductEntityId");
            }
            return CheckOutAndDownloadFile(ViewModelService.QueryViewModel<FileProductViewModel>(fileProductEntityId, SubscriptionMode.Manual, null), conversationData, out canceled);
        }

        /// <summary>
        /// Chooses the target folder, which is the current user's working folder by default or the
        /// folder of this user's earlier check-out, then checks out and downloads.
        /// </summary>
        private static string CheckOutAndDownloadFile(FileProductViewModel fileProductViewModel, ConversationData conversationData, out bool canceled)
        {
            canceled = false;

            // Query target folder... if the file is already checked out which time does it use.
            var getFileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(fileProductViewModel.EntityId, SubscriptionMode.ManualSubscriptionWithoutUpdate, conversationData);

            var path = getFileProductViewModel.CurrentUserWorkingFolderPath;
            // For a file this user already has checked out, the recorded path is reused; a blank
            // path falls back to the working folder.
            if (getFileProductViewModel.IsCheckedOutByCurrentUser && !string.IsNullOrWhiteSpace(getFileProductViewModel.CheckOutPath))
            {
                // If the earlier local copy still exists, it is returned as is: no check-out
                // operation, no download, and canceled stays false.
                if (File.Exists(getFileProductViewModel.CheckOutPath))
                {
                    return getFileProductViewModel.CheckOutPath;
                }

                try
                {
                    // A recorded "C:\Work\plan.docx" that no longer exists gives the folder
                    // "C:\Work", so the file is downloaded again to where it was. If
                    // GetDirectoryName throws, for example on invalid path characters, the empty
                    // catch keeps the working folder.
                    path = Path.GetDirectoryName(getFileProductViewModel.CheckOutPath);
                }
                catch
                {
                }
            }

            return CheckOutAndDownloadFile(fileProductViewModel, getFileProductViewModel, path, conversationData, out canceled);
        }

        /// <summary>
        /// Variant for callers that already have a GetFileProductViewModel and a target folder; the
        /// file view model is loaded by id without a conversation.
        /// </summary>
        public static string CheckOutAndDownloadFile(EntityId fileProductEntityId, GetFileProductViewModel getFileProductViewModel, string path, ConversationData conversationData, out bool canceled)
        {
            if (fileProductEntityId == null)
            {
                throw new ArgumentNullException("fileProductEntityId");
            }
            return CheckOutAndDownloadFile(ViewModelService.QueryViewModel<FileProductViewModel>(fileProductEntityId, SubscriptionMode.Manual, null), getFileProductViewModel, path, conversationData, out canceled);
        }

        /// <summary>
        /// Checks the file out with its full local path, then downloads it into the folder. Both
        /// steps use the caller's conversation, which is not committed here.
        /// </summary>
        private static string CheckOutAndDownloadFile(FileProductViewModel fileProductViewModel, GetFileProductViewModel getFileProductViewModel, string path, ConversationData conversationData, out bool canceled)
        {
            if (fileProductViewModel == null)
            {
                throw new ArgumentNullException("fileProductViewModel");
            }
            if (conversationData == null)
            {
                throw new ArgumentNullException("conversationData");
            }

            ProductConversationService.UseConversationForProducts(conversationData);

            // The stored check-out path is the folder joined with the product name, so "C:\Work"
            // and "plan.docx" give "C:\Work\plan.docx".
            CheckOutFile(fileProductViewModel, Path.Combine(path, fileProductViewModel.Name), conversationData);

            // Conflict Dialog for CheckOut without the option renaming the file.
            var conflictDialogViewModel = CreateConflictDialogForCheckOut(false);

            // The conflict dialog is the single-file variant, offering overwrite or skip with no
            // rename and no don't-ask-again box. The download's return value and canceled flag are
            // passed straight back.
            return DownloadService.DownloadFile(getFileProductViewModel, path, conversationData, conflictDialogViewModel, out canceled, true);
        }

        /// <summary>
        /// Interactive entry point, so the compare dialog is enabled; check-ins triggered by Office
        /// close events pass false instead.
        /// </summary>
        public static void CheckInFile(EntityId fileProductEntityId)
        {
            if (fileProductEntityId == null)
            {
                throw new ArgumentNullException("fileProductEntityId");
            }
            CheckInFile(ViewModelService.QueryViewModel<FileProductViewModel>(fileProductEntityId, SubscriptionMode.Manual, null), true);
        }

        /// <summary>
        /// Owns its conversation: check-out, upload, check-in and reset run in it and are committed
        /// together, or rolled back together on failure.
        /// </summary>
        private static void CheckInFile(FileProductViewModel fileProductViewModel, bool showCompareFileDialog)
        {
            if (fileProductViewModel == null)
            {
                throw new ArgumentNullException("fileProductViewModel");
            }

            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("CheckOutService_CheckIn", fileProductViewModel.Name));

            // A file locked by another user is rejected with an output error only, before any
            // conversation starts.
            if (fileProductViewModel.IsLocked && !fileProductViewModel.IsLockedByCurrentUser)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                OutputProvider.Instance.AddMessage(MessageType.Error, string.IsNullOrEmpty(fileProductViewModel.CheckOutUserFullName)
                    ? LocalizationService.BuildMessage("CheckOutService_Exceptions_LockedByOtherUser", fileProductViewModel.Name)
                    : LocalizationService.BuildMessage("CheckOutService_Exceptions_LockedByFollowingUser", fileProductViewModel.Name, fileProductViewModel.CheckOutUserFullName));
                return;
            }

            // Start conversation to rollback all changes.
            var conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);
            if (conversationData == null)
            {
                // This should not /happen.
                throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
            }

            try
            {
                ProductConversationService.UseConversationForProducts(conversationData);

                // The check-out operation runs first, so an unlocked file and a file already
                // checked out by the current user go through the same sequence.
                ViewModelService.ExecuteOperation(CheckOutServiceId, CheckOutFileOperationId, fileProductViewModel, fileProductViewModel, new List<ViewModel>(), false, conversationData);

                var getFileProductViewModel = UploadService.UploadFile(fileProductViewModel, conversationData, showCompareFileDialog);

                // The check-in operation gets both the file view model and the view model returned
                // by the upload as its parameter list.
                ViewModelService.ExecuteOperation(CheckOutServiceId, CheckInFileOperationId, fileProductViewModel, new List<ViewModel> { fileProductViewModel, getFileProductViewModel }, new List<ViewModel>(), false, conversationData);
                // Clears the check-out properties once the file is checked in.
                ViewModelService.ExecuteOperation(CheckOutServiceId, ResetCheckOutPropertiesOperationId, fileProductViewModel, fileProductViewModel, new List<ViewModel>(), false, conversationData);

                ProductConversationService.CommitProductConversation(conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (OperationCanceledException)
            {
                // A cancellation rolls everything back and returns without an exception, leaving
                // the started line without a suffix.
                ProductConversationService.RollbackProductConversation(conversationData);
            }
            catch (Exception)
            {
                ProductConversationService.RollbackProductConversation(conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Builds the overwrite prompt for download conflicts during check-out.
        /// multipleFilesConflict turns on the don't-ask-again box and switches the message between
        /// the multi-file and single-file texts; DontAskAgain always starts false.
        /// </summary>
        internal static FileProductAskOverwriteDialogModel CreateConflictDialogForCheckOut(bool multipleFilesConflict)
        {
            var conflictDialogViewModel = new FileProductAskOverwriteDialogModel
            {
                DontAskAgain = false,
                ShowDontAskAgainCheckBox = multipleFilesConflict
            };
            conflictDialogViewModel.InitNew(null);

            conflictDialogViewModel.DialogTitleLocalizationKey = @"FileProductAskOverwriteDialog_Title_CheckOut";
            conflictDialogViewModel.HeadlineTextLocalizationKey = @"FileProductAskOverwriteDialog_Headline_Conflict";
            conflictDialogViewModel.ConflictMessageLocalizationKey = multipleFilesConflict
                ? @"FileProductAskOverwriteDialog_Description_Conflict_CheckOut_MultipleFilesConflict"
                : @"FileProductAskOverwriteDialog_Description_Conflict_CheckOut_SingleFileConflict";
            conflictDialogViewModel.ShowHeadline = true;
            conflictDialogViewModel.ShowIcon = true;
            conflictDialogViewModel.ShowOverwriteButton = true;
            // Rename is hidden, so a conflict can only end in overwrite or skip.
            conflictDialogViewModel.ShowRenameButton = false;
            conflictDialogViewModel.ShowSkipButton = true;
            return conflictDialogViewModel;
        }

        /// <summary>
        /// statement is the local file path. Only Word and Excel extensions get a close handler.
        /// The result is true when the file was opened that way, and false for empty input, any
        /// other extension, or an Office application that is not registered.
        /// </summary>
        public static bool OpenFileWithExitEvent(string statement, EntityId filePruoductEntityId)
        {
            if (string.IsNullOrEmpty(statement))
            {
                return false;
            }

            var fileExtension = Path.GetExtension(statement);
            // The comparison is exact and case-sensitive: "plan.docx" matches, while "PLAN.DOCX"
            // does not and yields false.
            if (fileExtension == ".doc" || fileExtension == ".docx")
            {
                return OpenWordFileWithCloseEvent(statement, filePruoductEntityId);
            }
            if (fileExtension == ".xls" || fileExtension == ".xlsx")
            {
                return OpenExcelFileWithCloseEvent(statement, filePruoductEntityId);
            }
            return false;
        }

        /// <summary>
        /// Opens the file in a new visible Word and checks it in when Word closes that document.
        /// False when Word is not installed; the caller then opens the file some other way.
        /// </summary>
        private static bool OpenWordFileWithCloseEvent(string path, EntityId fileProductEntityId)
        {
            // GetTypeFromProgID returns null instead of throwing when the ProgID is not
            // registered.
            var wordType = Type.GetTypeFromProgID("Word.Application");
            if (wordType == null)
            {
                return false;
            }

            // Activator creates a Word application instance from the ProgID, and it is made
            // visible so the user can edit the document in it.
            var wordApplication = (Application)Activator.CreateInstance(wordType);
            wordApplication.Visible = true;
            object fileName = path;
            // Type.Missing fills every optional COM parameter of Documents.Open, which takes all
            // its arguments by reference; only the file name is given.
            object missing = Type.Missing;
            var document = wordApplication.Documents.Open(ref fileName, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing);

            // The event interface is another view of the same COM object, and this cast is what
            // allows subscribing to DocumentBeforeClose.
            var wordEvent = (ApplicationEvents4_Event)wordApplication;
            WordCloseEvents.Add(wordEvent);
            // The handler fires for every document closing in this Word instance, and only the one
            // whose FullName matches the opened document triggers the check-in. cancel is left
            // untouched, so the close goes ahead.
            wordEvent.DocumentBeforeClose += (Document closingDocument, ref bool cancel) =>
            {
                if (closingDocument.FullName == document.FullName)
                {
                    // The check-in runs inside BeforeClose, before Word has finished closing the
                    // document.
                    OnWordClose(wordEvent, fileProductEntityId);
                }
            };
            return true;
        }

        /// <summary>
        /// Opens the file in a new visible Excel and checks it in once Excel has released the
        /// closed workbook. False when Excel is not installed.
        /// </summary>
        private static bool OpenExcelFileWithCloseEvent(string path, EntityId fileProductEntityId)
        {
            // Same registration check as for Word: null means Excel is not available and false is
            // returned.
            var excelType = Type.GetTypeFromProgID("Excel.Application");
            if (excelType == null)
            {
                return false;
            }

            var excelApplication = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(excelType);
            excelApplication.Visible = true;
            // Excel's Workbooks.Open takes just the path here; its other parameters are optional.
            var workbook = excelApplication.Workbooks.Open(path);
            ExcelSheets.Add(workbook);
            // BeforeClose only schedules a delayed check, because the file may still be held when
            // the event fires.
            workbook.BeforeClose += (ref bool cancel) => OnExcelClose(workbook, path, fileProductEntityId);
            return true;
        }

        /// <summary>
        /// Loads a fresh view model so the check-in sees the current lock state, and checks in
        /// without the compare dialog.
        /// </summary>
        private static void OnClosedFile(EntityId fileProductEntityId)
        {
            if (fileProductEntityId == null)
            {
                throw new ArgumentNullException("fileProductEntityId");
            }
            CheckInFile(ViewModelService.QueryViewModel<FileProductViewModel>(fileProductEntityId, SubscriptionMode.Manual, null), false);
        }

        /// <summary>
        /// Stops tracking the Word event source, then checks the file in.
        /// </summary>
        private static void OnWordClose(ApplicationEvents4_Event wordEvent, EntityId fileProductEntityId)
        {
            WordCloseEvents.Remove(wordEvent);
            OnClosedFile(fileProductEntityId);
        }

        private static void OnExcelClose(Workbook excelDoc, string path, EntityId fileProductEntityId)
        {
            // Wait because of BeforeClose does not confirm temporary lock.
            var timer = new Timer(5000) { AutoReset = false, Enabled = true };
            // The timer fires once after 5 s (AutoReset false) and is started by Enabled. Its
            // Elapsed handler runs on a thread-pool thread, so the retry loop and the check-in run
            // off the thread that raised BeforeClose.
            timer.Elapsed +=
                delegate { CheckIfExcelFileIsClosed(excelDoc, path, fileProductEntityId); };
        }

        /// <summary>
        /// Checks the file in only when the closed presentation is the tracked one, compared by
        /// FullName, and then drops the application from PowerPointApplications.
        /// </summary>
        private static void OnPowerPointClose(Microsoft.Office.Interop.PowerPoint.Presentation closedPresentation, Microsoft.Office.Interop.PowerPoint.Presentation presentation,
            Microsoft.Office.Interop.PowerPoint.Application powerpointApp, EntityId fileProductEntityId)
        {
            if (closedPresentation.FullName != presentation.FullName)
            {
                return;
            }

            PowerPointApplications.Remove(powerpointApp);
            OnClosedFile(fileProductEntityId);
        }

        /// <summary>
        /// counter counts the failed attempts made so far and starts at 0.
        /// </summary>
        private static void CheckIfExcelFileIsClosed(Workbook excelDoc, string path, EntityId fileProductEntityId, int counter = 0)
        {
            // Runs periodically and releases the file and checks in the file
            var isFileClosed = true;

            try
            {
                // Opening read-write with FileShare.None succeeds only when no other handle holds
                // the file. Any exception, including a missing file or denied access, counts as
                // still open.
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }
            catch (Exception)
            {
                isFileClosed = false;
            }

            // Once the file is free, the workbook is no longer tracked and the file is checked in.
            if (isFileClosed)
            {
                ExcelSheets.Remove(excelDoc);
                OnClosedFile(fileProductEntityId);
                return;
            }

            // Blocks the timer's thread for 5 s between attempts.
            System.Threading.Thread.Sleep(5000);
            counter++;
            // Gives up after 12 failed attempts, the first about 5 s after BeforeClose and the
            // last about 60 s after. The attempt with counter 11 fails, counter becomes 12, and
            // the method returns after one more sleep. The file is then not checked in and stays
            // in ExcelSheets.
            if (counter >= 12)
            {
                return;
            }

            // Each retry is a recursive call, and the recursion goes at most 12 calls deep.
            CheckIfExcelFileIsClosed(excelDoc, path, fileProductEntityId, counter);
        }
    }
}
