/*
 * Downloads file and directory products from the server to the local disk inside product
 * conversations, and settles clashes with existing local files through an overwrite dialog. Single
 * files pass through a chain of DownloadFile overloads. Each overload turns its input into a
 * GetFileProductViewModel, and the chain ends in the overload that takes a local path, which
 * compares MD5 checksums before streaming the content. For directories, a server operation builds
 * a zip, the zip is streamed into a local temp file, and its entries are extracted either below
 * one target folder or into per-directory working folders, with every entry matched back to the
 * query tree the server returned. The Try* entry points own the conversation: they start it,
 * commit or roll back depending on the outcome, and turn exceptions into error-provider entries. A
 * last group of helpers writes file content to GUID-named temp files, either for base64 transfer
 * or for callers that delete the file themselves.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
	/// <summary>
	/// Stateless static service; its members share only the constants and the logger declared at
	/// its end.
	/// </summary>
	public static class DownloadService
	{
		/// <returns>Path of target file or string.Empty on error</returns>
		public static string TryDownloadFile(GetFileProductDialogViewModel dialogModel, bool showSkipButton = false)
		{
			// Runs the local-path DownloadFile overload in its own conversation. It commits when
			// the download ran or the user answered Cancel (keep the local file), and rolls back
			// when the user chose Skip or something threw. Returns string.Empty on an exception,
			// and null when the user skipped, because the inner call returns null in that case.
			string result = string.Empty;
			ConversationData conversationData = null;
			try
			{
				// Set up conversation
				conversationData = ProductConversationService.StartProductConversation(ConversationMode.DbLockingReadWrite);

				// A null conversation is reported with the "multiple conversations" message, so a
				// failed start ends in the catch below and yields string.Empty.
				if (conversationData == null)
					throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));

				// Download file
				GetFileProductViewModel getFileProductViewModel = dialogModel.GetFileProductView;
				// Single-conflict dialog; the Skip button appears only when the caller asked for
				// it through showSkipButton.
				FileProductAskOverwriteDialogModel askOverwriteDialog = CreateConflictDialogForGettingLastVersion(false, showSkipButton);
				bool canceled;

				result = DownloadFile(getFileProductViewModel, dialogModel.LocalPath, conversationData, askOverwriteDialog, out canceled);

				if (!canceled)
					ProductConversationService.CommitProductConversation(conversationData);
				else
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			catch (Exception ex)
			{
				// The user-facing error wraps the original exception; the log call uses ?. because
				// GetFileProductView may itself be the null that caused the failure.
				Exception exception = new Exception(LocalizationService.BuildMessage("DownloadService_DownloadFile_Failure", ex.Message), ex);
				ErrorProvider.Instance.AddError(exception);
				ErrorProvider.Instance.LogError(string.Format("Failed to download file {0} to path {1} (localFileName = {2})", dialogModel.GetFileProductView?.Name, dialogModel.LocalPath, dialogModel.GetFileProductView?.LocalFileName), ex);

				// Roll back only when a conversation was actually started; a failed
				// StartProductConversation leaves it null.
				if (conversationData != null)
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			return result;
		}

		/// <summary>
		/// Same conversation handling as the dialog overload, but the file is resolved by entity
		/// id. It uses ConversationMode.ReadWrite instead of DbLockingReadWrite and the
		/// opening-file conflict dialog, and it reports errors without logging them. Through
		/// DownloadFile(EntityId, ...), a file the current user has checked out is opened in place
		/// when it exists locally.
		/// </summary>
		public static string TryDownloadFile(EntityId fileProductId)
		{
			string result = string.Empty;
			ConversationData conversationData = null;

			try
			{
				// Set up conversation
				conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);

				if (conversationData == null)
					throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));

				// Download file
				FileProductAskOverwriteDialogModel askOverwriteDialog = CreateConflictDialogForOpeningFile();
				bool canceled;

				result = DownloadFile(fileProductId, conversationData, askOverwriteDialog, out canceled);

				if (!canceled)
					ProductConversationService.CommitProductConversation(conversationData);
				else
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			catch (Exception ex)
			{
				Exception exception = new Exception(LocalizationService.BuildMessage("DownloadService_DownloadFile_Failure", ex.Message), ex);
				ErrorProvider.Instance.AddError(exception);

				if (conversationData != null)
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			return result;
		}

		/// <returns>Path of DocumentCompare directory or string.Empty on error</returns>
		public static string TryDownloadFileForDocumentCompare(EntityId sourceFileProductId, EntityId targetFileProductId, out string sourceFileName, out string targetFileName)
		{
			// Downloads two revisions side by side for comparison and returns their directory; the
			// out parameters receive the renamed local file names. Any exception is swallowed
			// after the rollback, which leaves string.Empty as the result.
			string result = string.Empty;
			sourceFileName = string.Empty;
			targetFileName = string.Empty;
			ConversationData conversationData = null;

			try
			{
				// Set up conversation
				conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);

				if (conversationData == null)
					throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));

				// Download file
				FileProductAskOverwriteDialogModel askOverwriteDialog = CreateConflictDialogForOpeningFile();

				bool canceled;

				if (sourceFileProductId == null || targetFileProductId == null)
					throw new ArgumentException("SourceEntityId or targetEntityId");

				if (conversationData == null)
					throw new ArgumentException("conversationData");

				if (askOverwriteDialog == null)
					throw new ArgumentException("conflictDialogModel");

				GetFileProductViewModel sourceGetFileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(sourceFileProductId, QueryMode.Default, conversationData);
				GetFileProductViewModel targetGetFileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(targetFileProductId, QueryMode.Default, conversationData);

				result = DownloadFileForDocumentCompare(sourceGetFileProductViewModel, targetGetFileProductViewModel, conversationData, askOverwriteDialog, out canceled, out sourceFileName, out targetFileName);

				if (!canceled)
					ProductConversationService.CommitProductConversation(conversationData);
				else
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			catch (Exception)
			{
				if (conversationData != null)
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			return result;
		}

		/// <returns>Path of DocumentCompare directory or string.Empty on error</returns>
		public static string DownloadFileForDocumentCompare(GetFileProductViewModel sourceGetFileProductViewModel, GetFileProductViewModel targetGetFileProductViewModel,
			ConversationData conversationData, FileProductAskOverwriteDialogModel conflictDialogModel, out bool canceled, out string sourceFileName, out string targetFileName)
		{
			// Builds <temp>\<fixed subfolder>\<context id>_RevisionCompare, renames both files
			// with a localized source or target suffix, deletes earlier copies and downloads both
			// files there without output messages. The returned directory is the same whether or
			// not either download was skipped.
			canceled = false;
			sourceFileName = string.Empty;
			targetFileName = string.Empty;

			if (sourceGetFileProductViewModel == null || targetGetFileProductViewModel == null)
				throw new ArgumentException("fileProductViewModel");

			if (conversationData == null)
				throw new ArgumentException("conversationData");

			if (conflictDialogModel == null)
				throw new ArgumentException("conflictDialogModel");

			// get tempPath
			string tempPath = Path.GetTempPath();

			// combine path
			string filePath = Path.Combine(tempPath, "ixteVo\\Documents");

			// The cast requires the concrete session info type. The context entity id makes the
			// folder per context; for example, id 42 gives "42_RevisionCompare".
			ObjectifSessionInfo objectifSessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			string tempDirectory = Path.Combine(filePath, objectifSessionInfo.ContextEntityId.Id + "_" + "RevisionCompare");

			// LocalFileName is changed on the view models themselves, so the names that
			// DownloadFile uses and that go back to the caller already carry the suffix.
			sourceGetFileProductViewModel.LocalFileName = GetNameForDocumentCompare(sourceGetFileProductViewModel.LocalFileName, true);
			targetGetFileProductViewModel.LocalFileName = GetNameForDocumentCompare(targetGetFileProductViewModel.LocalFileName, false);
			sourceFileName = sourceGetFileProductViewModel.LocalFileName;
			targetFileName = targetGetFileProductViewModel.LocalFileName;
			// Deleting earlier copies first means DownloadFile normally finds no existing file and
			// shows no conflict dialog. If a copy is still open, ClearFile only reports it, and
			// the checksum comparison and the dialog decide instead.
			ClearFile(Path.Combine(tempDirectory, sourceFileName));
			ClearFile(Path.Combine(tempDirectory, targetFileName));
			// showMessage false keeps these two downloads out of the output log.
			DownloadFile(sourceGetFileProductViewModel, tempDirectory, conversationData, conflictDialogModel, out canceled, false);
			DownloadFile(targetGetFileProductViewModel, tempDirectory, conversationData, conflictDialogModel, out canceled, false);

			return tempDirectory;
		}

		/// <summary>
		/// Inserts a localized source or target label before the extension. Example: "report.docx"
		/// with source true gives ".docx" and returns "report (L).docx", where L is the
		/// localization of "ConflictBrowserDialog_ColumnHeader_SourceRevision". Because the
		/// extension is stripped twice, "a.tar.gz" becomes "a (L).gz".
		/// </summary>
		public static string GetNameForDocumentCompare(string name, bool source)
		{
			string baseName     = "Revision";
			string locKey       = source? "ConflictBrowserDialog_ColumnHeader_Source": "ConflictBrowserDialog_ColumnHeader_Target";
			string extension	= Path.GetExtension(name);
			string localized	= LocalizationService.Localize(locKey + baseName);
			string fileName		= Path.GetFileNameWithoutExtension(name);
			return Path.GetFileNameWithoutExtension(fileName) + " (" + localized + ")" + extension;
		}

		/// <summary>
		/// Removes a file if it exists. A null or empty path throws. An IOException, such as a file
		/// held open elsewhere, becomes a GeneralError carrying the file-already-open message, and
		/// the method then returns normally; other exceptions propagate.
		/// </summary>
		private static void ClearFile(string path)
		{ 
			if (string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			try
			{
				if (File.Exists(path))
					File.Delete(path);
			}
			catch (IOException)
			{
                // The message string packs a localization key and the file name, separated by '|',
                // behind a _MESSAGE_ marker.
                string msg = string.Format("_MESSAGE_|WordComponent_Exceptions_FileAlreadyOpen|{0}", Path.GetFileName(path));
				ErrorProvider.Instance.AddError(new GeneralError(msg, string.Empty));
			}
		}

		/// <returns>path of downloaded file or null</returns>
		public static string DownloadFile(EntityId fileProductEntityId, ConversationData conversationData, FileProductAskOverwriteDialogModel conflictDialogModel, out bool canceled)
		{
			// Resolves the entity id to a GetFileProductViewModel in the given conversation and
			// continues with the overload that opens checked-out files in place.
			if (fileProductEntityId == null)
				throw new ArgumentException("fileProductEntityId");

			if (conversationData == null)
				throw new ArgumentException("conversationData");

			if (conflictDialogModel == null)
				throw new ArgumentException("conflictDialogModel");

			GetFileProductViewModel fileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(fileProductEntityId, QueryMode.Default, conversationData);

			return DownloadFile(fileProductViewModel, conversationData, conflictDialogModel, out canceled);
		}

		/// <returns>path of downloaded file or null</returns>
		public static string DownloadFile(Guid fileProductUuid, ConversationData conversationData, FileProductAskOverwriteDialogModel conflictDialogModel, out bool canceled)
		{
			// Looks the product up by UUID through a server operation instead of a query. An empty
			// GUID throws. The UUID travels as text in a freshly initialized ResultViewModel, and
			// a result that is not a FileProductViewModel becomes a FileNotFoundException.
			if(fileProductUuid == Guid.Empty)
				throw new ArgumentNullException(nameof(fileProductUuid));

			ResultViewModel resultModel = new ResultViewModel()
			{
				StringResult = fileProductUuid.ToString()
			};
			resultModel.InitNew(null);

			FileProductViewModel fileProductViewModel = ViewModelService.ExecuteOperation(ModelServiceId, GetFileProductViewFromUuidOperationId, resultModel, resultModel, Enumerable.Empty<ViewModel>(), false) as FileProductViewModel;

			if (fileProductViewModel == null)
				throw new FileNotFoundException();

			return DownloadFile(fileProductViewModel, conversationData, conflictDialogModel, out canceled);
		}

		/// <returns>path of downloaded file or null</returns>
		public static string DownloadFile(FileProductViewModel fileProductViewModel, ConversationData conversationData, FileProductAskOverwriteDialogModel conflictDialogModel, out bool canceled)
		{
			// Re-queries the same entity as a GetFileProductViewModel in the conversation, since
			// the next overload works on that type.
			if (fileProductViewModel == null)
				throw new ArgumentException("fileProductViewModel");

			if (conversationData == null)
				throw new ArgumentException("conversationData");

			if (conflictDialogModel == null)
				throw new ArgumentException("conflictDialogModel");

			GetFileProductViewModel getFileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(fileProductViewModel.EntityId, QueryMode.Default, conversationData);

			return DownloadFile(getFileProductViewModel, conversationData, conflictDialogModel, out canceled);
		}

		/// <returns>path of downloaded file or null</returns>
		public static string DownloadFile(GetFileProductViewModel getFileProductViewModel, ConversationData conversationData, FileProductAskOverwriteDialogModel conflictDialogModel, out bool canceled)
		{
			// canceled has to be assigned on every return path, including the early return for a
			// checked-out file below.
			canceled = false;

			if (getFileProductViewModel == null)
				throw new ArgumentException("fileProductViewModel");

			if (conversationData == null)
				throw new ArgumentException("conversationData");

			if (conflictDialogModel == null)
				throw new ArgumentException("conflictDialogModel");

			string path;
			string filePath;

			// path is used as the download directory and filePath as the full local file path
			// checked right after.
			FileProductService.GetFileProductPath(getFileProductViewModel, out path, out filePath, true);

			// If current user has checked out file return filePath for opening the file
			if (getFileProductViewModel.IsCheckedOutByCurrentUser && File.Exists(filePath))
				return filePath;

			// Every other case, including a checked-out file that is missing locally, downloads
			// into path.
			return DownloadFile(getFileProductViewModel, path, conversationData, conflictDialogModel, out canceled);
		}

		/// <returns>path of downloaded file or null</returns>
		public static string DownloadFile(GetFileProductViewModel getFileProductViewModel, string localPath, ConversationData conversationData, FileProductAskOverwriteDialogModel conflictDialogModel, out bool canceled, bool showMessage = true)
		{
			// Core single-file download. It expands environment variables and compares the MD5 of
			// any existing local file with the stored checksum. When they differ it asks through
			// the conflict dialog, then streams the content and copies the stored timestamps and
			// attributes. It returns the local file name even when the file was already current or
			// the user kept it. When the user chose Skip it returns null with canceled set. Every
			// exception is rethrown.
			if (getFileProductViewModel == null)
				throw new ArgumentNullException("getFileProductViewModel");
			if (localPath == null)
				throw new ArgumentNullException("localPath");
			if (conversationData == null)
				throw new ArgumentNullException("conversationData");
			if (conflictDialogModel == null)
				throw new ArgumentException("conflictDialogModel");

			canceled = false;
			// reportError is true only while the content is being written, so "Failed" is appended
			// to the output only for failures during the transfer itself.
			bool reportError = false;

			try
			{
				if (showMessage)
					OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("GetFileService_GetFile_Started", getFileProductViewModel.LocalFileName));

				// Ensure using the conversation for products
				ProductConversationService.UseConversationForProducts(conversationData);

				// Expansion is applied to localPath, to LocalFileName and to the combined name.
				// For example, localPath "%TEMP%\docs" and LocalFileName "a.txt" give "<expanded
				// temp>\docs\a.txt".
				localPath = Environment.ExpandEnvironmentVariables(localPath);

				// Combine to form the file name
				string fileName = Path.Combine(localPath, Environment.ExpandEnvironmentVariables(getFileProductViewModel.LocalFileName));
				fileName = Environment.ExpandEnvironmentVariables(fileName);	// Handle the case that getFileProductViewModel.LocalFileName has an
																				//  Environment.ExpandEnvironmentVariables-variable in it

				// create the directory
				if (!Directory.Exists(localPath))
					Directory.CreateDirectory(localPath);


				bool needDownload = true;
				if (File.Exists(fileName))
				{
					// BitConverter.ToString formats the hash as uppercase hex pairs joined by
					// dashes, so the stored Checksum must use exactly that form for the string
					// comparison below to match.
					string fileMd5;
					using (FileStream fileInput = new FileStream(fileName, FileMode.Open, FileAccess.Read))
						fileMd5 = BitConverter.ToString(MD5.Create().ComputeHash(fileInput));

					if (getFileProductViewModel.Checksum == fileMd5)
						needDownload = false;
					else
					{
						// The dialog answer decides the outcome. Cancel keeps the local file and
						// still returns its path; Skip aborts with canceled set and null; Rename
						// throws. Overwrite, or any other value, leaves needDownload true.
						switch (GetActionForFileConflictDispatched(conflictDialogModel, fileName))
						{
							case HandleDoubleFileProductKind.Cancel:
								needDownload = false;
								break;

							case HandleDoubleFileProductKind.Skip:
								canceled = true;
								OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Canceled"));
								OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("DownloadService_DownloadFile_CanceledByUser"));
								return null;

							case HandleDoubleFileProductKind.Rename:
								throw new NotImplementedException(LocalizationService.Localize("DownloadService_Exceptions_RenameNotAllowed"));
						}
					}
				}

				// download file if md5 checksum differs or file doesn't exist locally
				if (needDownload)
				{
					// FileMode.Create truncates an existing local file, so an overwrite replaces
					// its whole content.
					reportError = true;
					// Get file stream and write to physical disk file
					using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
						ViewModelService.GetLargeData(fileStream, getFileProductViewModel.EntityId, ContentPropertyName, conversationData);

					reportError = false;

					// Creation and write times come from the stored product, and the access time
					// is set to now. The attributes are applied last, after the write stream has
					// been closed.
					File.SetCreationTimeUtc(fileName, getFileProductViewModel.FileCreationDate);
					File.SetLastAccessTimeUtc(fileName, DateTime.UtcNow);
					File.SetLastWriteTimeUtc(fileName, getFileProductViewModel.FileModificationDate);
					File.SetAttributes(fileName, (FileAttributes) getFileProductViewModel.FileAttributes);
				}

				if (showMessage)
					OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

				return fileName;
			}
			catch (Exception)
			{
				if (reportError)
					OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
				throw;
			}
		}

		/// <summary>
		/// Downloads a history entry by querying a GetFileProductViewModel with the entry's
		/// EntityId and passing it straight to the local-path overload. The checked-out shortcut
		/// therefore does not apply, and output messages are shown.
		/// </summary>
		public static string DownloadFileRevision(FileProductHistoryEntryViewModel fileProductHistoryEntryViewModel, string localPath, ConversationData conversationData, FileProductAskOverwriteDialogModel conflictDialogModel, out bool canceled)
		{
			if (fileProductHistoryEntryViewModel == null)
				throw new ArgumentException("fileProductViewModel");

			if (conversationData == null)
				throw new ArgumentException("conversationData");

			if (conflictDialogModel == null)
				throw new ArgumentException("conflictDialogModel");

			GetFileProductViewModel fileProductViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(fileProductHistoryEntryViewModel.EntityId, QueryMode.Default, conversationData);

			return DownloadFile(fileProductViewModel, localPath, conversationData, conflictDialogModel, out canceled);
		}

		/// <returns>FileInfoViewModel with path of downloaded file and file size or null</returns>
		public static FileInfoViewModel GetFileInfoForDownload(EntityId entityId)
		{
			// Builds file metadata for a later download without touching the disk. Name and size
			// come from the stored product, FilePath stays null, and the query runs outside any
			// conversation.
			GetFileProductViewModel versionViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>(entityId, QueryMode.Default, null);
			FileInfoViewModel fileInfoViewModel = new FileInfoViewModel
			{
				Name = versionViewModel.LocalFileName,
				FilePath = null,
				FileSizeInBytes = versionViewModel.FileSizeInBytes
			};
			// Init binds the metadata object to the product's entity id.
			fileInfoViewModel.Init(versionViewModel.EntityId, null);
			return fileInfoViewModel;
		}

		/// <returns>FileInfoViewModel with zip path of downloaded dir and file size or null</returns>
		public static FileInfoViewModel CollectDirectoryToTempFile(EntityId entityId)
		{
			// Forces a recursive collection and returns the server-side zip info, or null when
			// zipping failed; nothing here deletes the zip on the server.
			GetDirectoryProductDialogViewModel dialogModel =
				ViewModelService.QueryViewModel<GetDirectoryProductDialogViewModel>(entityId, QueryMode.Default, null);

			FileInfoViewModel zipFileOnServer;

			// Setting Recursive on the queried dialog model also makes CollectAndZipDirectory
			// include empty directories.
			dialogModel.Recursive = true;
			if (TryDownloadDirectoryOnServer(dialogModel, out zipFileOnServer))
				return zipFileOnServer;

			return null;
		}

		/// <summary>
		/// Downloads the directory chosen in the dialog inside a new conversation and commits only
		/// when DownloadDirectory returns true. A false result (user abort) rolls back. An
		/// exception is reported, also rolls back, and yields false.
		/// </summary>
		public static bool TryDownloadDirectory(GetDirectoryProductDialogViewModel dialogModel)
		{
			bool result = false;
			ConversationData conversationData = null;

			try
			{
				// Set up conversation
				conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);

				if (conversationData == null)
					throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));

				// Download file
				bool alwaysOverwriteOnConflict = false;

				// alwaysOverwriteOnConflict is passed as the isCheckOut argument, so this path
				// always runs as a plain download, never as a checkout.
				result = DownloadDirectory(dialogModel.EntityId, dialogModel.LocalPath, dialogModel.Recursive, dialogModel.EmptyDirectories, alwaysOverwriteOnConflict, dialogModel.UseWorkingFolders, conversationData);

				if (result)
					ProductConversationService.CommitProductConversation(conversationData);
				else
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			catch (Exception ex)
			{
				Exception exception = new Exception(LocalizationService.BuildMessage("DownloadService_DownloadDirectory_Failure", ex.Message), ex);
				ErrorProvider.Instance.AddError(exception);

				if (conversationData != null)
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			return result;
		}

		/// <summary>
		/// Loads the directory product with locking off and outside the conversation, then
		/// delegates to the view-model overload; a null id throws.
		/// </summary>
		public static bool DownloadDirectory(EntityId directoryProductEntityId, string path, bool recursive, bool emptyDirectories,
			bool isCheckOut, bool useWorkingFolders, ConversationData conversationData)
		{
			if (directoryProductEntityId == null)
				throw new ArgumentNullException(nameof(directoryProductEntityId));

			DirectoryProductViewModel directoryViewModel = ViewModelService.QueryViewModel<DirectoryProductViewModel>(directoryProductEntityId, QueryMode.LockingOff, null);

			return DownloadDirectory(directoryViewModel, path, recursive, emptyDirectories, isCheckOut, useWorkingFolders, conversationData);
		}

		/// <summary>
		/// Has the server zip the directory in the classic zip format and hands back the server
		/// temp file without downloading it. The directory is queried before the conversation
		/// starts. The result is true only when the server returned a temp file with a non-blank
		/// path.
		/// </summary>
		public static bool TryDownloadDirectoryOnServer(GetDirectoryProductDialogViewModel dialogModel, out FileInfoViewModel zipFileOnServer)
		{
			bool result = false;
			ConversationData conversationData = null;

			zipFileOnServer = null;

			try
			{
				if (dialogModel.EntityId == null)
					throw new ArgumentNullException("directoryProductEntityId");

				DirectoryProductViewModel directoryViewModel = ViewModelService.QueryViewModel<DirectoryProductViewModel>(dialogModel.EntityId, QueryMode.LockingOff, null);

				// Set up conversation
				conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);

				if (conversationData == null)
					throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));

				ProductConversationService.UseConversationForProducts(conversationData);

				QueryProductsViewModel productsViewModel = CollectAndZipDirectory(directoryViewModel, dialogModel.Recursive, dialogModel.EmptyDirectories, true, conversationData);

				result = productsViewModel.TempFile != null && !string.IsNullOrWhiteSpace(productsViewModel.TempFile.FilePath);
				// zipFileOnServer is filled even when result is false, so callers should test the
				// return value first.
				zipFileOnServer = productsViewModel.TempFile;

				if (result)
					ProductConversationService.CommitProductConversation(conversationData);
				else
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			catch (Exception ex)
			{
				Exception exception = new Exception(LocalizationService.BuildMessage("DownloadService_DownloadDirectory_Failure", ex.Message), ex);
				ErrorProvider.Instance.AddError(exception);

				if (conversationData != null)
					ProductConversationService.RollbackProductConversation(conversationData);
			}
			return result;
		}

		/// <summary>
		/// Plain collection without any checkout data.
		/// </summary>
		public static QueryProductsViewModel CollectAndZipDirectory(DirectoryProductViewModel contextViewModel, bool recursive, bool emptyDirectories,
			bool useClassicZip, ConversationData conversationData)
		{
			return CollectAndZipDirectory(contextViewModel, recursive, emptyDirectories, useClassicZip, isCheckout: false, useWorkingFoldersForCheckout: false, checkoutPath: null, conversationData: conversationData);
		}

		/// <summary>
		/// Asks the server to collect the directory tree into a temp zip, with checkout data when
		/// requested, and returns its QueryProductsViewModel. The cast throws if the operation
		/// returns another type.
		/// </summary>
		public static QueryProductsViewModel CollectAndZipDirectory(DirectoryProductViewModel contextViewModel, bool recursive, bool emptyDirectories,
			bool useClassicZip, bool isCheckout, bool useWorkingFoldersForCheckout, string checkoutPath, ConversationData conversationData)
		{
			// A recursive collection always includes empty directories: recursive true with
			// emptyDirectories false still sends EmptyDirectories true.
			if (recursive)
				emptyDirectories = true;

			// Set query parameters as query viewmodel
			QueryDownloadDirectoryAndFilesViewModel queryViewModel = new QueryDownloadDirectoryAndFilesViewModel();
			// The query belongs to the directory's owner entity and names the directory itself as
			// the element to download.
			queryViewModel.InitNew(contextViewModel.OwnerEntityId);
			queryViewModel.Recursive = recursive;
			queryViewModel.EmptyDirectories = emptyDirectories;
			queryViewModel.EntityIdOfElementToDownload = contextViewModel.EntityId;
			queryViewModel.UseClassicZip = useClassicZip;


			//beim Checkout nach dem Ziel ist das Zielverzeichniss bekannt bevor die Files geliefert werden
			if (isCheckout)
			{
				queryViewModel.IsCheckOut = isCheckout;
				queryViewModel.UseWorkingFoldersForCheckout = useWorkingFoldersForCheckout;
				// The machine name and the target path are sent only with checkout requests.
				queryViewModel.CheckOutMachine = Environment.MachineName;
				queryViewModel.CheckOutPath = checkoutPath;
			}

			return (QueryProductsViewModel) ViewModelService.ExecuteOperation(ModelServiceId, DownloadProductsOperationId, queryViewModel, queryViewModel, new List<ViewModel>(), false, conversationData);
		}

		/// <summary>
		/// Works in three logged steps. The server zips the tree; the zip is streamed into a local
		/// temp file and the server copy is deleted; the entries are then extracted into path or
		/// into working folders. Returns false after rolling back the conversation when extraction
		/// stops, true otherwise. Exceptions append "Failed" to the output and are rethrown.
		/// </summary>
		public static bool DownloadDirectory(DirectoryProductViewModel contextViewModel, string path,
			bool recursive, bool emptyDirectories, bool isCheckOut, bool useWorkingFolders, ConversationData conversationData)
		{
			// fileName is declared outside the try so the finally block can delete the local temp
			// zip on every exit path.
			string fileName = string.Empty;

			try
			{
				// Ensure using the conversation for products
				ProductConversationService.UseConversationForProducts(conversationData);

				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryDownloadService_DownloadDirectory_Started", contextViewModel.Name));

				// Step 1

				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryDownloadService_DownloadDirectory_Step_One"));

				//向服务器端请求打包好的目录的ZIP文件
				//ZIP文件被存放到了服务器上临时文件夹中，获取其所在的服务器路径。
				QueryProductsViewModel productsViewModel = CollectAndZipDirectory(contextViewModel, recursive, emptyDirectories, false, isCheckOut, useWorkingFolders, path, conversationData);

				//zip文件生成在本端。
				fileName = Path.GetTempFileName();

				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

				// Step 2

				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryDownloadService_DownloadDirectory_Step_Two"));

				// Get file stream and write to physical disk file
				using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
					ViewModelService.GetLargeData(fileStream, productsViewModel.TempFile.FilePath, conversationData);

				// Delete temporary zip file on server after downloading
				ViewModelService.ExecuteOperation(ModelServiceId, DeleteTempFileOperationId, productsViewModel, productsViewModel, new List<ViewModel>(), false, conversationData);

				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

				// Step 3

				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryDownloadService_DownloadDirectory_Step_Three"));

				// Streams for the extraction
				using (ZipPackager zipPackager = new ZipPackager(fileName, FileMode.Open, FileAccess.Read))
				{
					// useWorkingFolders chooses between per-directory working folders and the
					// single target path; in both cases the same productsViewModel tree locates
					// every entry.
					if (useWorkingFolders)
					{
						// A false result comes from a Skip answer or from an entry without a
						// matching product; files extracted before that point stay on disk.
						if(!ExtractZipPackageToWorkingFolders(zipPackager, productsViewModel, isCheckOut))
						{
							//发生在合并目录阶段用户点击取消
							HandleUserCancel(conversationData);
							return false;
						}
					}
					else
					{
						//遍历目录，决定是替换已存在的，还是按照一般情况来弹出询问
						//实际文件解压
						if (!ExtractZipPackageToDirectory(path, zipPackager, productsViewModel, isCheckOut))
						{
							HandleUserCancel(conversationData);
							return false;
						}
					}
                }

				// The temp zip is deleted once the package is closed; the finally block repeats
				// the check for the early-return and error paths.
				if (File.Exists(fileName))
					File.Delete(fileName);

				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

				// Files the server did not check out are listed under one warning, with one
				// appended line per file built from its relative path and its checkout user.
				if (productsViewModel != null && productsViewModel.NotCheckedOutFiles.Count > 0)
				{
					OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize("CheckOutDirectory_NotCheckoutFilesInfo"));

					string text = LocalizationService.Localize("CheckOutDirectory_NotCheckoutFiles_FileInfo");

					foreach (CheckOutFileInfoViewModel checkOutFile in productsViewModel.NotCheckedOutFiles)
					{
						string line = string.Format(text, checkOutFile.RelativeFilePath, checkOutFile.CheckOutUser);
						OutputProvider.Instance.AddToLastMessage(MessageType.Warning, Environment.NewLine + line);
					}
				}

				return true;
			}
			catch (Exception)
			{
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
				throw;
			}
			finally
			{
				if (File.Exists(fileName))
					File.Delete(fileName);
			}
		}

        /// <summary>
        /// Marks the current output message as canceled, adds a warning and rolls back the
        /// conversation; called when extraction stops early.
        /// </summary>
        private static void HandleUserCancel(ConversationData conversationData)
        {
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Canceled"));
            OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("DirectoryDownloadService_MergeDirectories_CanceledByUser"));

            ProductConversationService.RollbackProductConversation(conversationData);
        }

        /// <summary>
        /// Extracts every entry below path, keeping the zip's layout under its top folder.
        /// Directories are created even when empty. Files are written when new, kept when the
        /// checksums match, or passed to the conflict dialog. Every target must stay inside path,
        /// except a file the current user has checked out, which goes to its CheckOutPath.
        /// </summary>
        private static bool ExtractZipPackageToDirectory(string path, ZipPackager zipPackager, QueryProductsViewModel contextViewModel, bool isCheckOut)
		{
			// One dialog model serves the whole loop, so a "don't ask again" answer is reused for
			// later conflicts.
			FileProductAskOverwriteDialogModel conflictDialogModel = isCheckOut ? CheckOutService.CreateConflictDialogForCheckOut(true) : CreateConflictDialogForGettingLastVersion(true);

			path = Environment.ExpandEnvironmentVariables(path);

			//遍历ZIP文件（服务器生成的）里的所有目录或文件。
			foreach (string zipFileName in zipPackager.GetDirectoriesAndFiles())
			{
				//遍历到了一个目录。直接按照服务器里的相对路径创建目录就行了
				//必须是直接创建目录的方式，因为如果此目录不含任何文件，依靠文件创建就会忽略了该目录。
				//理解为从上一级目录开始路径就可以了。
				string relativeFileName = zipFileName.Substring(zipFileName.Split('/')[1].Length + 1);

				// The entry name loses its top folder but keeps a leading slash. "/top/sub/a.txt"
				// splits into "", "top", "sub", "a.txt", so Substring(4) leaves "/sub/a.txt".
				// Entries ending in "/" are directories.
				if (zipFileName.EndsWith("/"))
				{
					// Slashes become backslashes and the leading one is dropped, so "/sub/"
					// becomes "sub\" below path.
					string directoryPath = Path.Combine(path, relativeFileName.Replace('/', '\\').Substring(1));
					// Rejects entries whose resolved location leaves path, for example through
					// ".." segments.
					EnsurePathIsInsideFolder(path, directoryPath);
					Directory.CreateDirectory(directoryPath);
				}
				else
				{
					//遍历到了一个文件。
					using (Stream fileStream = zipPackager.GetFileStream(zipFileName))
					{
						// The entry is matched by name against the first directory of the server's
						// query tree, descending one directory per path segment.
						QueryFileProductViewModel contextFileProductViewModel = GetQueryFileProduct(contextViewModel.QueryDirectoryProducts.First(), relativeFileName);

						// A file the current user already has checked out is written to its
						// recorded CheckOutPath instead of below path, and it skips the
						// containment check.
						string filePath = contextFileProductViewModel.IsAlreadyCheckedOutByCurrentUser ? contextFileProductViewModel.CheckOutPath : Path.Combine(path, relativeFileName.Replace('/', '\\').Substring(1));
						filePath = Environment.ExpandEnvironmentVariables(filePath);

						if (!contextFileProductViewModel.IsAlreadyCheckedOutByCurrentUser)
							EnsurePathIsInsideFolder(path, filePath);

						if (!File.Exists(filePath))
						{
							string directoryPath = Path.GetDirectoryName(filePath);
							if (!Directory.Exists(directoryPath))
								Directory.CreateDirectory(directoryPath);

							using (FileStream fsoutput = new FileStream(filePath, FileMode.Create, FileAccess.Write))
							{
								fileStream.CopyTo(fsoutput);
							}
						}
						else //file exists
						{
							//如果是checkout并且当前用户已经checkout了改文件，则跳过该文件
							if (isCheckOut && contextFileProductViewModel.IsAlreadyCheckedOutByCurrentUser)
								continue;

							// For an existing file, false from the conflict handling aborts the
							// whole extraction.
							if (!HandleQueryFileProduct(contextFileProductViewModel, filePath, fileStream, conflictDialogModel))
								return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Works like ExtractZipPackageToDirectory, but each directory goes to its own
		/// WorkingFolderPath. Each file goes to its working folder plus its original name, and is
		/// checked only against that working folder.
		/// </summary>
		private static bool ExtractZipPackageToWorkingFolders(ZipPackager zipPackager, QueryProductsViewModel contextViewModel, bool isCheckOut)
		{
			FileProductAskOverwriteDialogModel conflictDialogModel = isCheckOut ? CheckOutService.CreateConflictDialogForCheckOut(true) : CreateConflictDialogForGettingLastVersion(true);

			foreach (string zipFileName in zipPackager.GetDirectoriesAndFiles())
			{
				string relativeFileName = zipFileName.Substring(zipFileName.Split('/')[1].Length + 1);

				// The top entry "/top/" gives the relative name "/", which
				// GetQueryDirectoryProduct maps to the root directory product itself.
				if (zipFileName.EndsWith("/"))
				{
					// Directories must be created to ensure empty directories
					Directory.CreateDirectory(Environment.ExpandEnvironmentVariables(GetQueryDirectoryProduct(contextViewModel.QueryDirectoryProducts.First(), relativeFileName).WorkingFolderPath));
				}
				else
				{
					using (Stream fileStream = zipPackager.GetFileStream(zipFileName))
					{
						QueryFileProductViewModel contextFileProductViewModel = GetQueryFileProduct(contextViewModel.QueryDirectoryProducts.First(), relativeFileName);

						//the last part of the zip package path is the original file name (the file might has been renamed)
						string originalFileName = zipFileName.Split('/').Last();

                        // wenn checkout: => exakt der checkout-Pfad
                        // wenn nix checkout => (WorkingFolder des Directories der zu disem File gehört!!!) + originalFileName
                        string filePath = contextFileProductViewModel.IsAlreadyCheckedOutByCurrentUser ? contextFileProductViewModel.CheckOutPath : Path.Combine(contextFileProductViewModel.WorkingFolderPath, originalFileName);
                        filePath = Environment.ExpandEnvironmentVariables(filePath);

                        // The working folder is expanded here as well, so both sides of the check
                        // are compared as real paths.
                        if (!contextFileProductViewModel.IsAlreadyCheckedOutByCurrentUser)
                            EnsurePathIsInsideFolder(Environment.ExpandEnvironmentVariables(contextFileProductViewModel.WorkingFolderPath), filePath);

						if (!File.Exists(filePath))
						{
							string directoryPath = Path.GetDirectoryName(filePath);
							if (!Directory.Exists(directoryPath))
								Directory.CreateDirectory(directoryPath);

							using (FileStream fsoutput = new FileStream(filePath, FileMode.Create, FileAccess.Write))
								fileStream.CopyTo(fsoutput);
						}
						else
						{
							//如果是checkout并且当前用户已经checkout了改文件，则跳过该文件
							if (isCheckOut && contextFileProductViewModel.IsAlreadyCheckedOutByCurrentUser)
								continue;

							if (!HandleQueryFileProduct(contextFileProductViewModel, filePath, fileStream, conflictDialogModel))
								return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Throws InvalidDataException unless targetPath resolves to folderPath itself or to a
		/// location below it, compared case-insensitively after full-path normalization. Both sides
		/// end in a separator so that "C:\data" does not accept "C:\database\x": "C:\data\" is not
		/// a prefix of "C:\database\x\".
		/// </summary>
		private static void EnsurePathIsInsideFolder(string folderPath, string targetPath)
		{
			string separator = Path.DirectorySeparatorChar.ToString();
			// Combining with "." and calling GetFullPath resolves relative parts, so
			// "C:\data\..\x" is checked as "C:\x".
			string folderFullPath = Path.GetFullPath(Path.Combine(folderPath, "."));
			if (!folderFullPath.EndsWith(separator))
				folderFullPath += separator;

			// Adding a separator to the target as well lets the folder itself pass: "C:\data"
			// becomes "C:\data\".
			string targetFullPath = Path.GetFullPath(Path.Combine(targetPath, ".")) + separator;
			if (!targetFullPath.StartsWith(folderFullPath, StringComparison.OrdinalIgnoreCase))
				throw new InvalidDataException(string.Format("Zip entry '{0}' lies outside of the target folder '{1}'.", targetPath, folderPath));
		}

		/// <returns>returns contextVieModel if relativeFileName equals to "/" to determin the context of downloaded zip-file or null</returns>
		private static QueryDirectoryProductViewModel GetQueryDirectoryProduct(QueryDirectoryProductViewModel queryDirectoryProduct, string relativeFileName)
		{
			// Walks the query tree by segment names, comparing each segment with the last
			// backslash-separated part of a product's Name. For "/sub/inner/" the split gives "",
			// "sub", "inner", "" (four parts), so it descends into "sub" with "/inner/", whose
			// three parts select "inner". An intermediate segment without a match throws from
			// First; a missing last segment returns null.
			if (queryDirectoryProduct == null)
				return null;

			if (relativeFileName == "/")
				return queryDirectoryProduct;

			//Start at second index, because first is not the word before "/" but empty
			string[] splittedString = relativeFileName.Split('/');

			if (splittedString.Count() > 3)
			{
				return GetQueryDirectoryProduct(
					queryDirectoryProduct.QueryDirectoryProducts.First(
						dir => dir.Name.Split('\\').Last() == splittedString[1])
					, relativeFileName.Substring(splittedString[1].Length + 1));
			}


			return queryDirectoryProduct.QueryDirectoryProducts.FirstOrDefault(
				dir => dir.Name.Split('\\').Last() == splittedString[1]);
		}

		/// <summary>
		/// Same walk for files. "/sub/a.txt" has three parts, so the method descends into "sub"
		/// with "/a.txt", whose two parts select the file "a.txt" among QueryFileProducts, or null
		/// when none matches.
		/// </summary>
		private static QueryFileProductViewModel GetQueryFileProduct(QueryDirectoryProductViewModel queryDirectoryProduct, string relativeFileName)
		{
			if (queryDirectoryProduct == null)
				return null;

			string[] splittedString = relativeFileName.Split('/');

			//Start at second index, because first is not the word before "/" but empty
			if (splittedString.Count() > 2)
			{
				return GetQueryFileProduct(
					queryDirectoryProduct.QueryDirectoryProducts.First(
						dir => dir.Name.Split('\\').Last() == splittedString[1])
					, relativeFileName.Substring(splittedString[1].Length + 1));
			}

			return queryDirectoryProduct.QueryFileProducts.FirstOrDefault(
				file => file.Name.Split('\\').Last() == splittedString[1]);
		}

		/// <summary>
		/// Settles a clash between an existing local file and a zip entry. Matching checksums only
		/// reapply the stored attributes. Otherwise the dialog decides: Overwrite writes the entry
		/// and its attributes, with a write failure only reported as a warning, and Cancel keeps
		/// the local file; both return true. Skip, a null product and any other answer return false
		/// and stop the extraction; Rename throws.
		/// </summary>
		private static bool HandleQueryFileProduct(QueryFileProductViewModel contextViewModel, string filePath, Stream packageStream, FileProductAskOverwriteDialogModel conflictDialogModel)
		{
			if (contextViewModel == null)
				return false;

			//获取文件属性，方便后面设置给解压到本地的文件
			FileAttributes attributes = (FileAttributes)contextViewModel.FileAttributes;

			// calculate md5 of local file
			string fileMd5;
			using (FileStream fileInput = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				fileMd5 = BitConverter.ToString(MD5.Create().ComputeHash(fileInput));

			if (contextViewModel.Checksum == fileMd5)
			{
				File.SetAttributes(filePath, attributes);
				return true;
			}

			// Get action by triggering a dialog
			HandleDoubleFileProductKind doubleFileHandling = GetActionForFileConflictDispatched(conflictDialogModel, filePath);

			switch (doubleFileHandling)
			{
				case HandleDoubleFileProductKind.Overwrite:
					try
					{
						using (packageStream)
						{
							using (FileStream fsoutput = new FileStream(filePath, FileMode.Create))
							{
								packageStream.CopyTo(fsoutput);
							}
						}
						File.SetAttributes(filePath, attributes);
					}
					catch (Exception ex)
					{
						OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("DirectoryImportService_MergeDirectories_CannotOverwriteFile", new[] { Path.GetFileName(filePath), ex.Message }));
					}
					return true;

				case HandleDoubleFileProductKind.Rename:
					throw new NotImplementedException(LocalizationService.Localize("DownloadService_Exceptions_RenameNotAllowed"));

				case HandleDoubleFileProductKind.Cancel:
					return true;

				case HandleDoubleFileProductKind.Skip:
					return false;
			}
			return false;
		}

		//从用户获取如何做的决定（弹出一个对话框）。
		private static HandleDoubleFileProductKind GetActionForFileConflictDispatched(FileProductAskOverwriteDialogModel conflictDialogModel, string filePath)
		{
			// Returns the user's conflict decision, replaying the stored UserDecision without
			// showing a dialog once DontAskAgain is set. The dialog runs through the view
			// service's Dispatch and the decision is read after Dispatch returns, so Skip comes
			// back if the action has not run by then.
			if (conflictDialogModel == null)
				throw new ArgumentNullException("conflictDialogModel");

			HandleDoubleFileProductKind doubleFileHandling = HandleDoubleFileProductKind.Skip;

			ViewModelService.ViewService.Dispatch(new Action(() =>
				{
					if (conflictDialogModel.DontAskAgain)
						doubleFileHandling = conflictDialogModel.UserDecision;
					else
					{
						// FilePath and FileName are set before each showing so the shared dialog
						// model names the current file.
						conflictDialogModel.FilePath = filePath;
						conflictDialogModel.FileName = Path.GetFileName(filePath);
						ViewModelService.ViewService.ShowDialog(conflictDialogModel, null);
						doubleFileHandling = conflictDialogModel.UserDecision;
					}
				}));

			return doubleFileHandling;
		}

		/// <summary>
		/// Dialog for opening a single file: no "don't ask again" box, Skip shown, Rename hidden.
		/// InitNew runs before the localization keys are set.
		/// </summary>
		public static FileProductAskOverwriteDialogModel CreateConflictDialogForOpeningFile()
		{
			//创建一个对话框模型，方便被调用者调用 对话框.ShowDialog()
			FileProductAskOverwriteDialogModel conflictDialogModel = new FileProductAskOverwriteDialogModel
			{
				DontAskAgain = false,
				ShowDontAskAgainCheckBox = false
			};
			conflictDialogModel.InitNew(null);

			conflictDialogModel.DialogTitleLocalizationKey = "FileProductAskOverwriteDialog_Title_Open";
			conflictDialogModel.HeadlineTextLocalizationKey = "FileProductAskOverwriteDialog_Headline_Conflict_Opening";
			conflictDialogModel.ConflictMessageLocalizationKey = "FileProductAskOverwriteDialog_Description_Conflict_Opening";
			conflictDialogModel.ShowHeadline = true;
			conflictDialogModel.ShowIcon = true;
			conflictDialogModel.ShowSkipButton = true;
			conflictDialogModel.ShowRenameButton = false;

			return conflictDialogModel;
		}

		/// <summary>
		/// Dialog for getting the latest version. (true) shows the "don't ask again" box, the
		/// multiple-files text and Skip. (false, true) hides the box and uses the single-file text
		/// but still shows Skip. (false) shows neither the box nor Skip.
		/// </summary>
		public static FileProductAskOverwriteDialogModel CreateConflictDialogForGettingLastVersion(bool multipleFileConflicts, bool showSkipButtonOnSingleConflicts = false)
		{
			//创建一个对话框模型，方便被调用者调用 对话框.ShowDialog()
			FileProductAskOverwriteDialogModel conflictDialogModel = new FileProductAskOverwriteDialogModel
			{
				DontAskAgain = false,
				ShowDontAskAgainCheckBox = multipleFileConflicts
			};
			conflictDialogModel.InitNew(null);

			conflictDialogModel.DialogTitleLocalizationKey = "FileProductAskOverwriteDialog_Title_GetLastVersion";
			conflictDialogModel.HeadlineTextLocalizationKey = "FileProductAskOverwriteDialog_Headline_Conflict";
			conflictDialogModel.ConflictMessageLocalizationKey = multipleFileConflicts ? "FileProductAskOverwriteDialog_Description_Conflict_GetLastVersion_MultipleFilesConflicts" : "FileProductAskOverwriteDialog_Description_Conflict_GetLastVersion_SingleFileConflict";
			conflictDialogModel.ShowHeadline = true;
			conflictDialogModel.ShowIcon = true;
			conflictDialogModel.ShowRenameButton = false;
			conflictDialogModel.ShowSkipButton = multipleFileConflicts || showSkipButtonOnSingleConflicts;

			return conflictDialogModel;
		}

        /// <summary>
        /// Returns the product's content as base64 by writing it to a GUID-named temp file and
        /// reading it back. Returns null when saving or reading fails; the temp file is deleted in
        /// every case.
        /// </summary>
        public static string DownloadFile(EntityId fileProductEntityId)
		{
			if (fileProductEntityId == null)
				throw new ArgumentNullException("fileProductEntityId");

			var randomFilePath = GetRandomFilePath();

			try
			{
				if (!TrySaveFileContent(fileProductEntityId, randomFilePath))
					return null;

				return Convert.ToBase64String(File.ReadAllBytes(randomFilePath));
			}
			catch (Exception ex)
			{
				_logger.Error("Error while downloading temporary file '" + randomFilePath + "'.", ex);
				return null;
			}
			finally
			{
				TryDeleteTemporaryFile(randomFilePath);
			}
		}

		/// <summary>
		/// Like DownloadFile(EntityId) but returns the temp path instead of the content. The caller
		/// owns the file and can remove it with TryDeleteTemporaryFile. Returns null on failure.
		/// </summary>
		public static string DownloadAndSaveTemporaryFile(EntityId fileProductEntityId)
		{
			if (fileProductEntityId == null)
				throw new ArgumentNullException("fileProductEntityId");

			var randomFilePath = GetRandomFilePath();

			try
			{
				if (!TrySaveFileContent(fileProductEntityId, randomFilePath))
					return null;

				return randomFilePath;
			}
			catch (Exception ex)
			{
				_logger.Error("Error while saving temporary file '" + randomFilePath + "'.", ex);
				return null;
			}
		}

		/// <summary>
		/// Deletes a temp file if it exists; blank paths are ignored and failures are only logged.
		/// </summary>
		public static void TryDeleteTemporaryFile(string tempFilePath)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(tempFilePath))
					return;

				if (!File.Exists(tempFilePath))
					return;

				File.Delete(tempFilePath);
			}
			catch (Exception ex)
			{
				_logger.Error("Error while deleting temporary file '" + tempFilePath + "'.", ex);
			}
		}

		/// <summary>
		/// Streams the product's Content property into tempFilePath inside a new conversation. The
		/// conversation is rolled back after success too, so nothing is committed. Returns false
		/// after logging any failure.
		/// </summary>
		private static bool TrySaveFileContent(EntityId fileProductEntityId, string tempFilePath)
		{
			ConversationData conversationData = null;

			try
			{
				// Set up conversation
				conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);

                // Ensure using the conversation for file products
				ProductConversationService.UseConversationForProducts(conversationData);

				using (var fileStream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
					ViewModelService.GetLargeData(fileStream, fileProductEntityId, ContentPropertyName, conversationData);

				if (conversationData != null)
					ProductConversationService.RollbackProductConversation(conversationData);

				return true;
			}
			catch (Exception ex)
			{
				_logger.Error("Error while saving content of temporary file '" + tempFilePath + "'.", ex);

				if (conversationData != null)
					ProductConversationService.RollbackProductConversation(conversationData);

				return false;
			}
		}

		/// <summary>
		/// Builds a path in the system temp directory, named by a new GUID without extension, and
		/// creates the directory if it is missing.
		/// </summary>
		private static string GetRandomFilePath()
		{
			string baseDirectory = Path.GetTempPath();
			if (!(Directory.Exists(baseDirectory)))
				Directory.CreateDirectory(baseDirectory);
			return Path.Combine(baseDirectory, Guid.NewGuid().ToString());
		}

		/// <summary>
		/// ContentPropertyName names the large-data property read by GetLargeData; the ids below
		/// address the server service and the operations passed to ExecuteOperation.
		/// </summary>
		private const string ContentPropertyName = "Content";
		private const string ModelServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.DownloadProductService";
		private const string DownloadProductsOperationId = "DownloadDirectoryAndFileProducts";
		private const string DeleteTempFileOperationId = "DeleteTempFile";
		private const string GetFileProductViewFromUuidOperationId = "GetFileProductViewFromUuid";
		/// <summary>
		/// Used only by the temp-file helpers; the other paths report through ErrorProvider and
		/// OutputProvider.
		/// </summary>
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DownloadService));
	}
}
