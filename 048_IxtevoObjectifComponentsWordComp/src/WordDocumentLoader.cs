/*
 * Turns documents, document templates and RTF texts held by the view-model services into local
 * files in a per-session temporary directory, stamps them with document variables and starts them
 * in the application associated with their file type. Public entry points lock the entity when
 * opening for ReadWrite, query the content view model, choose a file name and pass it to private
 * overloads. Those overloads clear the target file, stream the content to disk, optionally upload
 * it silently, and dispatch the opening step through the view service. The dispatched static
 * methods build a string dictionary from SetBasicVariables plus document-specific entries;
 * OpenDocument or OpenRtfDocument writes it into the file, saves and launches it. Failures in the
 * dispatched step are reported to ErrorProvider and returned as false instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;

using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;

using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;

using Ixtevo.Objectif.Components.UtilsComponent.Constants;

using Ixtevo.Objectif.Components.WordComponent.WordViewModels;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;

using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.WordComponent.WordXaml
{
	/// <summary>
	/// Holds no instance fields, only constants, so calls do not share state; every path writes
	/// into a directory derived from the session's context entity id and an entity id.
	/// </summary>
	public class WordDocumentLoader : IWordDocumentLoader
	{
		/// <summary>
		/// Service and operation ids passed to ViewModelService.ExecuteOperation to lock an entity
		/// before it is opened with StartupKind.ReadWrite.
		/// </summary>
		private const string LOCK_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
		private const string LOCK_SERVICE_OPERATION_ID = "Lock";

		/// <summary>
		/// Service used only for the DeleteTmpFile operation that removes the server-side export
		/// after a PDF has been downloaded.
		/// </summary>
		private const string CORE_MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
		/// <summary>
		/// Service that runs the PDF export and returns a FileInfoViewModel pointing at the
		/// exported file.
		/// </summary>
		private const string WORD_MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService";

		private const string DELETE_OPERATION_ID = "DeleteTmpFile";
		private const string EXPORT_OPERATION_ID = "ExportDocumentAsPdf";

		/// <summary>
		/// Only ReadWrite triggers the lock; every other startup kind goes straight to the query. A
		/// null or empty fileNameWithoutExtension falls back to the queried content's Name, e.g. ""
		/// with a content named "Spec" gives "Spec" plus the data format.
		/// </summary>
		public void OpenDocument(ViewModel document, StartupKind startupKind, ConversationData conversation, bool showBookmarkEditor = true, string fileNameWithoutExtension = null)
		{
			if (startupKind == StartupKind.ReadWrite)
			{
				ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, LOCK_SERVICE_OPERATION_ID, document, document, null, false, conversation);
			}

			// A null result is turned into a generic Exception, so callers get an exception rather
			// than a silent no-op when the content cannot be loaded.
			DocumentContentViewModel query = ViewModelService.QueryViewModel<DocumentContentViewModel>(document, 0, conversation);

			if (query == null)
			{
				throw new Exception("Query Document to open failed.");
			}
			var fileName = string.IsNullOrEmpty(fileNameWithoutExtension) ? query.Name : fileNameWithoutExtension;
			OpenDocument(query, startupKind, fileName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Same flow as OpenDocument, but the target directory id is carried through so the written
		/// file is uploaded before it is started.
		/// </summary>
		public void OpenDocumentAndSilentUpload(ViewModel document, StartupKind startupKind, ConversationData conversation, EntityId targetDirectoryProductId, bool showBookmarkEditor = true, string fileNameWithoutExtension = null)
		{
			if (startupKind == StartupKind.ReadWrite)
			{
				ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, LOCK_SERVICE_OPERATION_ID, document, document, null, false, conversation);
			}

			DocumentContentViewModel query = ViewModelService.QueryViewModel<DocumentContentViewModel>(document, 0, conversation);

			if (query == null)
			{
				throw new Exception("Query Document to open failed.");
			}
			var fileName = string.IsNullOrEmpty(fileNameWithoutExtension) ? query.Name : fileNameWithoutExtension;
			OpenDocument(query, startupKind, fileName, conversation, showBookmarkEditor, targetDirectoryProductId);
		}

		/// <summary>
		/// Takes no lock, because the export only reads the document; it queries DocumentViewModel
		/// rather than the content model, since the server produces the PDF itself.
		/// </summary>
		public void OpenDocumentAsPdfAndSilentUpload(ViewModel document, ConversationData conversation, EntityId targetDirectoryProductId, string fileNameWithoutExtension = null)
		{
			DocumentViewModel query = ViewModelService.QueryViewModel<DocumentViewModel>(document, 0, conversation);

			if (query == null)
			{
				throw new Exception("Query Document to open failed.");
			}
			var fileName = string.IsNullOrEmpty(fileNameWithoutExtension) ? query.Name : fileNameWithoutExtension;
			OpenDocumentAsPdf(query, conversation, targetDirectoryProductId, fileName);
		}

		/// <summary>
		/// Passes a null target id, which makes the upload step in the full overload skip itself.
		/// </summary>
		public void OpenDocumentAsPdf(DocumentViewModel document, ConversationData conversation, string fileNameWithoutExtension = null)
		{
			OpenDocumentAsPdf(document, conversation, null, fileNameWithoutExtension);
		}

		/// <summary>
		/// Exports on the server, downloads the result into the local temporary directory, deletes
		/// the server copy, optionally uploads the local file and then starts it.
		/// </summary>
		public void OpenDocumentAsPdf(DocumentViewModel document, ConversationData conversation, EntityId targetDirectoryProductId, string fileNameWithoutExtension = null)
		{
			// The same empty sequence serves as the input list for both the export and the delete
			// operation.
			var noInputViewModels = Enumerable.Empty<ViewModel>();

			// The result is cast with "as"; any other return type leaves fileInfoViewModel null,
			// and the later read of FilePath then throws a NullReferenceException.
			FileInfoViewModel fileInfoViewModel = ViewModelService.ExecuteOperation(WORD_MODEL_SERVICE_ID, EXPORT_OPERATION_ID, document, document, noInputViewModels, false, conversation) as FileInfoViewModel;

			// CreateDirectory returns the existing directory when it is already present, so
			// repeated exports of one document reuse the same folder.
			DirectoryInfo directoryInfo = Directory.CreateDirectory(PATH.GetTmpDocDirectory(((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId.Id, document.EntityId.Id));

			string pdfFileFullName;

			// The extension is appended before invalid characters are removed, so a name such as
			// "Q1/Q2" becomes "Q1Q2.pdf".
			if (string.IsNullOrEmpty(fileNameWithoutExtension))
			{
				pdfFileFullName = string.Join(string.Empty, document.Name, ".pdf");
			}
			else
			{
				pdfFileFullName = string.Join(string.Empty, fileNameWithoutExtension, ".pdf");
			}
			string file = Path.Combine(directoryInfo.FullName, RemoveInvalidFileNameCharacters(pdfFileFullName));

			// A previous copy is removed first; if it is locked, ClearFile only reports the error
			// and the FileStream open below meets the same file.
			ClearFile(file);

			// FileMode.Create truncates an existing file or creates a new one, and the using block
			// closes the handle before the file is uploaded or started.
			using (FileStream fileStream = new FileStream(file, FileMode.Create, FileAccess.Write))
			{
				// Streams the server file identified by FilePath into the local file within the
				// caller's conversation.
				ViewModelService.GetLargeData(fileStream, fileInfoViewModel.FilePath, conversation);
			}

			// Runs with a null conversation, unlike the export call, and only after the download
			// has finished so the server file is still available while it is copied.
			ViewModelService.ExecuteOperation(CORE_MODEL_SERVICE_ID, DELETE_OPERATION_ID, fileInfoViewModel, fileInfoViewModel, noInputViewModels, false, null);


			if (targetDirectoryProductId != null)
			{
				SilentUploadDocument(targetDirectoryProductId, file);
			}

			// Starting the path hands the PDF to whatever application the shell associates with
			// it.
			Process.Start(file);

		}

		/// <summary>
		/// History entries are opened ReadOnly and never locked; the content is queried with a null
		/// conversation while the write uses the caller's one. Without an explicit name, the
		/// document generator derives one from the history entry.
		/// </summary>
		public void OpenDocument(DocumentHistoryEntryViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true, string fileNameWithoutExtension = null)
		{
			DocumentContentViewModel query = ViewModelService.QueryViewModel<DocumentContentViewModel>(documentHistoryEntry, 0, null);

			if (query == null)
			{
				throw new Exception("Query Document to open failed.");
			}
			var fileName = string.IsNullOrEmpty(fileNameWithoutExtension) ? WordViewService.DocumentGenerator.GetRevisionWordDocumentName(documentHistoryEntry.ElementHistoryEntryView) : fileNameWithoutExtension;

			OpenDocument(query, StartupKind.ReadOnly, fileName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Public entry for an already queried content model; forwards a null target so nothing is
		/// uploaded.
		/// </summary>
		public void OpenDocument(DocumentContentViewModel documentContent, StartupKind officedocumentStartupKind, string fileNameWithoutExtension, ConversationData conversation, bool showBookmarkEditor = true)
		{
			OpenDocument(documentContent, officedocumentStartupKind, fileNameWithoutExtension, conversation, showBookmarkEditor, null);
		}

		/// <summary>
		/// Shared core of the document open paths: only a null name is rejected, so an empty name
		/// yields a file called just the data format.
		/// </summary>
		private void OpenDocument(DocumentContentViewModel documentContent, StartupKind officedocumentStartupKind, string fileNameWithoutExtension, ConversationData conversation, bool showBookmarkEditor, EntityId targetDirectoryProductId)
		{
			if (documentContent == null)
			{
				throw new ArgumentNullException("documentContent");
			}

			if (fileNameWithoutExtension == null)
			{
				throw new ArgumentNullException("fileNameWithoutExtension");
			}

			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			DirectoryInfo directoryInfo = Directory.CreateDirectory(PATH.GetTmpDocDirectory(sessionInfo.ContextEntityId.Id, documentContent.EntityId.Id));

			// The data format is appended as given with no separator, so it must carry any leading
			// dot itself; only the name part is sanitised, e.g. "A/B" with ".docx" gives
			// "AB.docx".
			string saveFileName = string.Join(string.Empty, RemoveInvalidFileNameCharacters(fileNameWithoutExtension), documentContent.DataFormat);

			string documentFileFullName = Path.Combine(directoryInfo.FullName, saveFileName);

			// Clearing precedes streaming so the generator writes a fresh file rather than meeting
			// an older copy.
			ClearFile(documentFileFullName);

			// The file must be fully written here, before both the upload and the dispatched
			// opening step read it.
			WordViewService.DocumentGenerator.StreamCustomizedWordDocumentToFile(documentContent.EntityId, documentContent.Content, documentFileFullName, conversation);

			if (targetDirectoryProductId != null)
			{
				SilentUploadDocument(targetDirectoryProductId, documentFileFullName);
			}

			// The opening step runs through the view service dispatcher; it returns false when the
			// file is missing, and that result is discarded here.
			ViewModelService.ViewService.Dispatch(new Action(() => OpenDocument(documentFileFullName, documentContent, officedocumentStartupKind, sessionInfo.ContextEntityId.Id, sessionInfo.ContextName, showBookmarkEditor)));
		}

		/// <summary>
		/// Returns without action when either the target id or the path is null or empty; otherwise
		/// wraps the target id in an EntityContextViewModel and uploads the single file.
		/// </summary>
		private static void SilentUploadDocument(EntityId targetDirectoryProductId, string documentFileFullName)
		{
			if (targetDirectoryProductId == null || string.IsNullOrEmpty(documentFileFullName))
			{
				return;
			}

			var uploadViewModel = new EntityContextViewModel();
			uploadViewModel.Init(targetDirectoryProductId, null);

			UploadService.SilentUploadFromFileSystem(uploadViewModel, new List<string>() { documentFileFullName }, true, true, false, null, null);
		}

		/// <summary>
		/// Splitting on every invalid character and joining with an empty separator deletes those
		/// characters, e.g. "x/y" becomes "xy"; null or empty input returns an empty string.
		/// </summary>
		private string RemoveInvalidFileNameCharacters(string fileName)
		{
			if (!string.IsNullOrEmpty(fileName))
			{
				char[] invalidChars = Path.GetInvalidFileNameChars();

				return string.Join(string.Empty, fileName.Split(invalidChars));
			}

			return string.Empty;
		}

		/// <summary>
		/// Template counterpart of OpenDocument: locks for ReadWrite, queries the template content
		/// and, without an explicit name, falls back to the Name of the passed template model, not
		/// the queried one.
		/// </summary>
		public void OpenDocumentTemplate(DocumentTemplateViewModel documentTemplate, StartupKind startupKind, ConversationData conversation, bool showBookmarkEditor = true, string fileNameWithoutExtension = null)
		{
			if (startupKind == StartupKind.ReadWrite)
			{
				ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, LOCK_SERVICE_OPERATION_ID, documentTemplate, documentTemplate, null, false, conversation);
			}

			DocumentTemplateContentViewModel query = ViewModelService.QueryViewModel<DocumentTemplateContentViewModel>(documentTemplate, 0, conversation);

			if (query == null)
			{
				throw new Exception("Query Document to open failed.");
			}

			var fileName = string.IsNullOrEmpty(fileNameWithoutExtension) ? documentTemplate.Name : fileNameWithoutExtension;
			OpenDocumentTemplate(query, startupKind, fileName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Template history entries open ReadOnly with a name derived from the history entry,
		/// mirroring the document history overload.
		/// </summary>
		public void OpenDocumentTemplate(DocumentTemplateHistoryEntryViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true, string fileNameWithoutExtension = null)
		{
			DocumentTemplateContentViewModel query = ViewModelService.QueryViewModel<DocumentTemplateContentViewModel>(documentHistoryEntry, 0, null);

			if (query == null)
			{
				throw new Exception("Query Document to open failed.");
			}
			var fileName = string.IsNullOrEmpty(fileNameWithoutExtension) ? WordViewService.DocumentGenerator.GetRevisionWordDocumentName(documentHistoryEntry.ElementHistoryEntryView) : fileNameWithoutExtension;

			OpenDocumentTemplate(query, StartupKind.ReadOnly, fileName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// 	OpenDocumentTemplate
		/// </summary>
		/// <param name="documentName">
		/// 	Documentname could be any name needed. If doc is saved to file, the data format of the
		///     template content will be added to documentName to finish building filename.
		/// </param>
		public void OpenDocumentTemplate(DocumentTemplateContentViewModel documentTemplateContent, StartupKind officedocumentStartupKind, string documentName, ConversationData conversation, bool showBookmarkEditor = true)
		{
			// Unlike the document path, documentName is used as given: invalid file-name
			// characters are not removed, and a null name adds nothing to string.Join, leaving
			// only the data format.
			if (documentTemplateContent == null)
			{
				throw new ArgumentNullException("documentTemplateContent");
			}

			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			DirectoryInfo directoryInfo = Directory.CreateDirectory(PATH.GetTmpDocDirectory(sessionInfo.ContextEntityId.Id, documentTemplateContent.EntityId.Id));

			string saveDocumentName = string.Join(string.Empty, documentName, documentTemplateContent.DataFormat);

			string documentFileFullName = Path.Combine(directoryInfo.FullName, saveDocumentName);

			ClearFile(documentFileFullName);

			// Writes TemplateContent rather than Content; this path offers no upload.
			WordViewService.DocumentGenerator.StreamCustomizedWordDocumentToFile(documentTemplateContent.EntityId, documentTemplateContent.TemplateContent, documentFileFullName, conversation);

			// The dispatched step receives ReadWrite or ReadOnly unchanged and marks the file as a
			// template through its variables.
			ViewModelService.ViewService.Dispatch(new Action(() => OpenDocumentTemplate(documentFileFullName, documentTemplateContent, officedocumentStartupKind, sessionInfo.ContextEntityId.Id, sessionInfo.ContextName, showBookmarkEditor)));
		}

		/// <summary>
		/// Compares a historic revision with the current document. Both contents are requested in
		/// one query and matched back by EntityId; the historic content is passed as the original,
		/// with the revision name, and the current content as the revised, with the dialog's name.
		/// </summary>
		public void CompareDocuments(DocumentHistoryEntryViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true)
		{
			if (documentHistoryEntry == null)
			{
				throw new ArgumentException("Wrong Context ViewModel Type. (Expected DocumentHistoryEntryViewModel)");
			}

			// The parent must be the history dialog, because its EntityId identifies the current
			// document to compare against.
			DocumentHistoryDialogModel documentHistoryDialog = documentHistoryEntry.ParentViewModel as DocumentHistoryDialogModel;

			if (documentHistoryDialog == null)
			{
				throw new ArgumentException("Wrong Parent ViewModel Type. (Expected DocumentHistoryDialogModel) ");
			}

			IEnumerable<ViewModel> result = ViewModelService.QueryViewModels(new List<ViewModelRequest> { new ViewModelRequest(typeof(DocumentContentViewModel), documentHistoryDialog.EntityId, 0), new ViewModelRequest(typeof(DocumentContentViewModel), documentHistoryEntry.EntityId, 0) }, conversation);

			// FirstOrDefault plus "as" yields null when an entity is missing or of another type,
			// and the check below turns either case into an exception.
			DocumentContentViewModel documentContent           = result.FirstOrDefault(d => d.EntityId.Equals(documentHistoryDialog.EntityId)) as DocumentContentViewModel;
			DocumentContentViewModel documentHistoryEntryContent = result.FirstOrDefault(d => d.EntityId.Equals(documentHistoryEntry.EntityId)) as DocumentContentViewModel;

			if (documentContent == null || documentHistoryEntryContent == null)
			{
				throw new Exception("Query Documents to compare failed.");
			}

			string originalDocumentName = documentHistoryDialog.Name;
			string revisedDocumentName = WordViewService.DocumentGenerator.GetRevisionWordDocumentName(documentHistoryEntry.ElementHistoryEntryView);

			CompareDocuments(documentHistoryEntryContent, revisedDocumentName, documentContent, originalDocumentName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Template history counterpart of the method above; it requests DocumentContentViewModel
		/// for both ids and forwards them to the document comparison, not to
		/// CompareDocumentTemplates.
		/// </summary>
		public void CompareDocuments(DocumentTemplateHistoryEntryViewModel documentTemplateHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true)
		{
			if (documentTemplateHistoryEntry == null)
			{
				throw new ArgumentException("Wrong Context ViewModel Type. (Expected DocumentHistoryEntryViewModel)");
			}

			DocumentTemplateHistoryDialogModel documentTemplateHistoryDialog = documentTemplateHistoryEntry.ParentViewModel as DocumentTemplateHistoryDialogModel;

			if (documentTemplateHistoryDialog == null)
			{
				throw new ArgumentException("Wrong Parent ViewModel Type. (Expected DocumentHistoryDialogModel) ");
			}

			IEnumerable<ViewModel> result = ViewModelService.QueryViewModels(new List<ViewModelRequest> { new ViewModelRequest(typeof(DocumentContentViewModel), documentTemplateHistoryDialog.EntityId, 0), new ViewModelRequest(typeof(DocumentContentViewModel), documentTemplateHistoryEntry.EntityId, 0) }, conversation);

			DocumentContentViewModel documentTemplateContent          = result.FirstOrDefault(d => d.EntityId.Equals(documentTemplateHistoryDialog.EntityId)) as DocumentContentViewModel;
			DocumentContentViewModel documentTemplateHistoryEntryContent = result.FirstOrDefault(d => d.EntityId.Equals(documentTemplateHistoryEntry.EntityId)) as DocumentContentViewModel;

			if (documentTemplateContent == null || documentTemplateHistoryEntryContent == null)
			{
				throw new Exception("Query Documents to compare failed.");
			}

			string originalDocumentName = documentTemplateHistoryDialog.Name;
			string revisedDocumentName = WordViewService.DocumentGenerator.GetRevisionWordDocumentName(documentTemplateHistoryEntry.ElementHistoryEntryView);

			CompareDocuments(documentTemplateHistoryEntryContent, revisedDocumentName, documentTemplateContent, originalDocumentName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Compares the source and target entities of a conflict. The flags are checked in order
		/// and only the first true one renames: a revision compare appends revision times, the
		/// other modes append a localised role label.
		/// </summary>
		public void CompareDocuments(ConflictEntityInfoViewModel compareInfo, ConversationData conversation, bool showBookmarkEditor = true)
		{
			if (compareInfo == null)
			{
				throw new ArgumentException("Wrong Context ViewModel Type. (Expected ConflictEntityInfoViewModel)");
			}

			// ToList enumerates the query result once, so both lookups below run over the same
			// materialised list.
			List<ViewModel> result = ViewModelService.QueryViewModels(new List<ViewModelRequest>
			{
				new ViewModelRequest(typeof(DocumentContentViewModel), compareInfo.SourceEntityId, 0),
				new ViewModelRequest(typeof(DocumentContentViewModel), compareInfo.TargetEntityId, 0)
			}, conversation).ToList();

			DocumentContentViewModel documentContent          = result.FirstOrDefault(d => d.EntityId.Equals(compareInfo.SourceEntityId)) as DocumentContentViewModel;
			DocumentContentViewModel documentHistoryEntryContent = result.FirstOrDefault(d => d.EntityId.Equals(compareInfo.TargetEntityId)) as DocumentContentViewModel;

			if (documentContent == null || documentHistoryEntryContent == null)
			{
				throw new Exception("Query Documents to compare failed.");
			}

			string sourceName = compareInfo.SourceName;
			string targetName = compareInfo.TargetName;

			if (compareInfo.IsRevisionCompare)
			{
				sourceName = WordViewService.DocumentGenerator.GetRevisionWordDocumentName(compareInfo.SourceName, compareInfo.SourceRevisionTime);

				// The target keeps its plain name unless it has a positive revision point, e.g.
				// point 0 leaves TargetName unchanged while the source still gets its
				// revision-time name.
				if (compareInfo.TargetRevisionPoint > 0)
				{
					targetName = WordViewService.DocumentGenerator.GetRevisionWordDocumentName(compareInfo.TargetName, compareInfo.TargetRevisionTime);
				}
			}
			else if (compareInfo.IsOriginalToVariant)
			{
				// With a missing translation, source "Spec" and target "Spec" become "Spec
				// (Original)" and "Spec (Variant)".
				sourceName = string.Format("{0} ({1})", sourceName, LocalizeWithFallback("WordComponent_Compare_Original", "Original"));
				targetName = string.Format("{0} ({1})", targetName, LocalizeWithFallback("WordComponent_Compare_Variant", "Variant"));
			}
			else if (compareInfo.IsVariantToOriginal)
			{
				sourceName = string.Format("{0} ({1})", sourceName, LocalizeWithFallback("WordComponent_Compare_Variant", "Variant"));
				targetName = string.Format("{0} ({1})", targetName, LocalizeWithFallback("WordComponent_Compare_Original", "Original"));
			}
			else if (compareInfo.IsTemplateToProject)
			{
				sourceName = string.Format("{0} ({1})", sourceName, LocalizeWithFallback("WordComponent_Compare_Template", "Template"));
				targetName = string.Format("{0} ({1})", targetName, LocalizeWithFallback("WordComponent_Compare_Project", "Project"));
			}

			CompareDocuments(documentContent, sourceName, documentHistoryEntryContent, targetName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Same naming rules as the conflict document comparison, but both sides are queried as
		/// template content and compared as templates.
		/// </summary>
		public void CompareDocumentTemplates(ConflictEntityInfoViewModel compareInfo, ConversationData conversation, bool showBookmarkEditor = true)
		{
			if (compareInfo == null)
			{
				throw new ArgumentException("Wrong Context ViewModel Type. (Expected ConflictEntityInfoViewModel)");
			}

			List<ViewModel> result = ViewModelService.QueryViewModels(new List<ViewModelRequest>
			{
				new ViewModelRequest(typeof(DocumentTemplateContentViewModel), compareInfo.SourceEntityId, 0),
				new ViewModelRequest(typeof(DocumentTemplateContentViewModel), compareInfo.TargetEntityId, 0)
			}, conversation).ToList();

			DocumentTemplateContentViewModel sourceDocumentTemplate = result.FirstOrDefault(d => d.EntityId.Equals(compareInfo.SourceEntityId)) as DocumentTemplateContentViewModel;
			DocumentTemplateContentViewModel targetDocumentTemplate = result.FirstOrDefault(d => d.EntityId.Equals(compareInfo.TargetEntityId)) as DocumentTemplateContentViewModel;

			if (sourceDocumentTemplate == null || targetDocumentTemplate == null)
			{
				throw new Exception("Query Documents to compare failed.");
			}

			string sourceName = compareInfo.SourceName;
			string targetName = compareInfo.TargetName;

			if (compareInfo.IsRevisionCompare)
			{
				sourceName = WordViewService.DocumentGenerator.GetRevisionWordDocumentName(compareInfo.SourceName, compareInfo.SourceRevisionTime);

				if (compareInfo.TargetRevisionPoint > 0)
				{
					targetName = WordViewService.DocumentGenerator.GetRevisionWordDocumentName(compareInfo.TargetName, compareInfo.TargetRevisionTime);
				}
			}
			else if (compareInfo.IsOriginalToVariant)
			{
				sourceName = string.Format("{0} ({1})", sourceName, LocalizeWithFallback("WordComponent_Compare_Original", "Original"));
				targetName = string.Format("{0} ({1})", targetName, LocalizeWithFallback("WordComponent_Compare_Variant", "Variant"));
			}
			else if (compareInfo.IsVariantToOriginal)
			{
				sourceName = string.Format("{0} ({1})", sourceName, LocalizeWithFallback("WordComponent_Compare_Variant", "Variant"));
				targetName = string.Format("{0} ({1})", targetName, LocalizeWithFallback("WordComponent_Compare_Original", "Original"));
			}
			else if (compareInfo.IsTemplateToProject)
			{
				sourceName = string.Format("{0} ({1})", sourceName, LocalizeWithFallback("WordComponent_Compare_Template", "Template"));
				targetName = string.Format("{0} ({1})", targetName, LocalizeWithFallback("WordComponent_Compare_Project", "Project"));
			}

			CompareDocumentTemplates(sourceDocumentTemplate, sourceName, targetDocumentTemplate, targetName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Both files go into the directory of the original document's entity id. Names are not
		/// sanitised here, and when both names plus formats match, the two paths coincide and the
		/// second write replaces the first.
		/// </summary>
		public void CompareDocuments(DocumentContentViewModel originalDocument, string originalDocumentName, DocumentContentViewModel revisedDocument, string revisedDocumentName, ConversationData conversation, bool showBookmarkEditor = true)
		{
			if (originalDocument == null)
			{
				throw new ArgumentNullException("originalDocument");
			}

			if (revisedDocument == null)
			{
				throw new ArgumentNullException("revisedDocument");
			}

			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			DirectoryInfo directoryInfo = Directory.CreateDirectory(PATH.GetTmpDocDirectory(sessionInfo.ContextEntityId.Id, originalDocument.EntityId.Id));

			string originalDocumentFileFullName = Path.Combine(directoryInfo.FullName, originalDocumentName + originalDocument.DataFormat);
			string revisedDocumentFileFullName = Path.Combine(directoryInfo.FullName, revisedDocumentName + revisedDocument.DataFormat);

			// Both targets are cleared before either is written so that a locked file is reported
			// before any streaming starts.
			ClearFile(originalDocumentFileFullName);
			ClearFile(revisedDocumentFileFullName);

			WordViewService.DocumentGenerator.StreamCustomizedWordDocumentToFile(originalDocument.EntityId, originalDocument.Content, originalDocumentFileFullName, conversation);
			WordViewService.DocumentGenerator.StreamCustomizedWordDocumentToFile(revisedDocument.EntityId, revisedDocument.Content, revisedDocumentFileFullName, conversation);

			// Only the original document's metadata reaches the variables; the revised file is
			// passed solely as a path.
			ViewModelService.ViewService.Dispatch(new Action(() => CompareDocuments(originalDocumentFileFullName, originalDocument, revisedDocumentFileFullName, sessionInfo.ContextEntityId.Id, sessionInfo.ContextName, showBookmarkEditor)));
		}

		/// <summary>
		/// Compares a historic template revision with the current template; as with documents, the
		/// historic content is passed as the original and the current one as the revised.
		/// </summary>
		public void CompareDocumentTemplates(DocumentTemplateHistoryEntryViewModel documentTemplateHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true)
		{
			if (documentTemplateHistoryEntry == null)
			{
				throw new ArgumentException("Wrong Context ViewModel Type. (Expected DocumentTemplateHistoryEntryViewModel)");
			}

			DocumentTemplateHistoryDialogModel documentTemplateHistoryDialog = documentTemplateHistoryEntry.ParentViewModel as DocumentTemplateHistoryDialogModel;

			if (documentTemplateHistoryDialog == null)
			{
				throw new ArgumentException("Wrong Parent ViewModel Type. (Expected DocumentTemplateHistoryDialogModel) ");
			}

			IEnumerable<ViewModel> result = ViewModelService.QueryViewModels(new List<ViewModelRequest> { new ViewModelRequest(typeof(DocumentTemplateContentViewModel), documentTemplateHistoryDialog.EntityId, 0), new ViewModelRequest(typeof(DocumentTemplateContentViewModel), documentTemplateHistoryEntry.EntityId, 0) }, conversation);

			DocumentTemplateContentViewModel documentTemplateContent          = result.FirstOrDefault(d => d.EntityId.Equals(documentTemplateHistoryDialog.EntityId)) as DocumentTemplateContentViewModel;
			DocumentTemplateContentViewModel documentTemplateHistoryEntryContent = result.FirstOrDefault(d => d.EntityId.Equals(documentTemplateHistoryEntry.EntityId)) as DocumentTemplateContentViewModel;

			if (documentTemplateContent == null || documentTemplateHistoryEntryContent == null)
			{
				throw new Exception("Query DocumentTemplates to compare failed.");
			}

			string originalDocumentName = documentTemplateHistoryDialog.Name;
			string revisedDocumentName = WordViewService.DocumentGenerator.GetRevisionWordDocumentName(documentTemplateHistoryEntry.ElementHistoryEntryView);

			CompareDocumentTemplates(documentTemplateHistoryEntryContent, revisedDocumentName, documentTemplateContent, originalDocumentName, conversation, showBookmarkEditor);
		}

		/// <summary>
		/// Template version of the file-based comparison: writes both TemplateContent streams into
		/// the original template's directory and dispatches the template comparison step.
		/// </summary>
		public void CompareDocumentTemplates(DocumentTemplateContentViewModel originalDocumentTemplate, string originalDocumentTemplateName, DocumentTemplateContentViewModel revisedDocumentTemplate, string revisedDocumentTemplateName, ConversationData conversation, bool showBookmarkEditor = true)
		{
			if (originalDocumentTemplate == null)
			{
				throw new ArgumentNullException("originalDocumentTemplate");
			}

			if (revisedDocumentTemplate == null)
			{
				throw new ArgumentNullException("revisedDocumentTemplate");
			}

			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			DirectoryInfo directoryInfo = Directory.CreateDirectory(PATH.GetTmpDocDirectory(sessionInfo.ContextEntityId.Id, originalDocumentTemplate.EntityId.Id));

			string originalDocumentTemplateFileFullName = Path.Combine(directoryInfo.FullName, originalDocumentTemplateName + originalDocumentTemplate.DataFormat);
			string revisedDocumentTemplateFileFullName = Path.Combine(directoryInfo.FullName, revisedDocumentTemplateName + revisedDocumentTemplate.DataFormat);

			ClearFile(originalDocumentTemplateFileFullName);
			ClearFile(revisedDocumentTemplateFileFullName);

			WordViewService.DocumentGenerator.StreamCustomizedWordDocumentToFile(originalDocumentTemplate.EntityId, originalDocumentTemplate.TemplateContent, originalDocumentTemplateFileFullName, conversation);
			WordViewService.DocumentGenerator.StreamCustomizedWordDocumentToFile(revisedDocumentTemplate.EntityId, revisedDocumentTemplate.TemplateContent, revisedDocumentTemplateFileFullName, conversation);

			ViewModelService.ViewService.Dispatch(new Action(() => CompareDocumentTemplates(originalDocumentTemplateFileFullName, originalDocumentTemplate, revisedDocumentTemplateFileFullName, sessionInfo.ContextEntityId.Id, sessionInfo.ContextName, showBookmarkEditor)));
		}

		/// <summary>
		/// Writes two RTF strings as sanitised ".docx" files into a shared "RevisionCompare" folder
		/// under the session context and dispatches an RTF comparison between them.
		/// </summary>
		public void CompareRtfTexts(string sourceFileName, string sourceText, string targetFileName, string targetText)
		{
			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)ViewModelService.SessionInfo;
			DirectoryInfo directoryInfo = Directory.CreateDirectory(PATH.GetTmpDocDirectory(sessionInfo.ContextEntityId.Id, "RevisionCompare"));

			string sourceFileFullName = Path.Combine(directoryInfo.FullName, RemoveInvalidFileNameCharacters(sourceFileName) + ".docx");
			string targetFileFullName = Path.Combine(directoryInfo.FullName, RemoveInvalidFileNameCharacters(targetFileName) + ".docx");

			ClearFile(sourceFileFullName);
			ClearFile(targetFileFullName);

			WriteRtfToFile(sourceText, sourceFileFullName);
			WriteRtfToFile(targetText, targetFileFullName);

			ViewModelService.ViewService.Dispatch(new Action(() => CompareRtfDocuments(sourceFileFullName, targetFileFullName, sessionInfo.ContextEntityId.Id, sessionInfo.ContextName)));
		}

		/// <summary>
		/// Puts the RTF string into a memory stream, lets RtfConverter rebuild it, reads the
		/// rebuilt stream back as text and has the document generator write that text to the file.
		/// </summary>
		private void WriteRtfToFile(string rtfContent, string fileName)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				var writer = new StreamWriter(stream);
				writer.Write(rtfContent);
				// Flushing pushes the buffered characters into the memory stream; without it the
				// converter could receive an empty or partial stream.
				writer.Flush();

				using (Stream convertedStream = RtfConverter.RebuildRtf(stream))
				{
					var reader = new StreamReader(convertedStream);

					WordViewService.DocumentGenerator.StreamRtfToFile(reader.ReadToEnd(), fileName);
				}
			}
		}

		/// <summary>
		/// Returns false without error when the file does not exist. Otherwise it collects the
		/// document's variables and delegates to the file-level OpenDocument; any exception is
		/// reported as a load failure and becomes false.
		/// </summary>
		private static bool OpenDocument(string file, DocumentContentViewModel documentContent, StartupKind officedocumentStartupKind, string systemId, string systemName, bool showBookmarkEditor = true)
		{
			if (!File.Exists(file))
			{
				return false;
			}

			try
			{
				// Owner and context ids are optional; when absent, an empty string is stored,
				// which the file-level writer later replaces with UNSET_VALUE.
				bool hasOwner = documentContent.OwnerEntityId != null;
				bool hasContext = documentContent.ContextElementId != null;

				Dictionary<string, string> variables = new Dictionary<string, string>();
				SetBasicVariables(variables, systemId, systemName);

				// Dictionary.Add throws on a duplicate key, so none of these keys may also be set
				// by SetBasicVariables; a clash ends in the catch below as a load failure.
				variables.Add(OFFICEDOCUMENT.STARTUP_KIND              , officedocumentStartupKind.ToString());
				variables.Add(OFFICEDOCUMENT.DOCUMENT_KIND             , OFFICEDOCUMENT.DOCUMENT_KIND_DOCUMENT);
				variables.Add(OFFICEDOCUMENT.ENTITY_ID                 , documentContent.EntityId.ToXmlElement().ToString());
				variables.Add(OFFICEDOCUMENT.CONTEXT_STEREOTYPE_NAME   , documentContent.ContextStereoTypeName);
				variables.Add(OFFICEDOCUMENT.PARENT_ID                 , hasOwner ? documentContent.OwnerEntityId.ToXmlElement().ToString() : string.Empty);
				variables.Add(OFFICEDOCUMENT.CONTEXT_ID                , hasContext ? documentContent.ContextElementId.ToXmlElement().ToString() : string.Empty);
				variables.Add(OFFICEDOCUMENT.CONTEXT_NAME              , documentContent.ContextElementName);
				variables.Add(OFFICEDOCUMENT.EXISTING_BOOKMARKS        , DictionaryToXml(documentContent.ExistingBookmarks));
				variables.Add(OFFICEDOCUMENT.EXISTING_QUERY_INSTANCES  , DictionaryToXml(documentContent.ExistingQueryInstances));
				variables.Add(OFFICEDOCUMENT.EXISTING_DASHBOARD_ITEMS  , DictionaryToXml(documentContent.ExistingDashBoardItems));
				variables.Add(OFFICEDOCUMENT.SHOW_BOOKMARKEDITOR       , showBookmarkEditor.ToString());
				// The culture entry is null when no LocalizationManager instance or current
				// culture exists, and is then written as UNSET_VALUE.
				variables.Add(OFFICEDOCUMENT.CURRENT_CULTURE           , LocalizationManager.Instance == null || LocalizationManager.Instance.CurrentCulture == null ? null : LocalizationManager.Instance.CurrentCulture.Name);

				return OpenDocument(file, variables);
			}
			catch (System.Exception exception)
			{
				string message = string.Format("_MESSAGE_|WordComponent_Exceptions_UnableToLoadDocument");
				ErrorProvider.Instance.AddError(new GeneralError(message, exception.Message));

				return false;
			}
		}

		/// <summary>
		/// Sets only the startup kind, revised path and document kind on top of the basic
		/// variables, and uses OpenRtfDocument, which skips the author rewrite and list repair.
		/// </summary>
		private static bool CompareRtfDocuments(string originalDocumentFilePath, string revisedDocumentFilePath, string systemId, string systemName)
		{
			if (!File.Exists(originalDocumentFilePath) || !File.Exists(revisedDocumentFilePath))
			{
				return false;
			}

			try
			{
				Dictionary<string, string> variables = new Dictionary<string, string>();
				SetBasicVariables(variables, systemId, systemName);

				variables.Add(OFFICEDOCUMENT.STARTUP_KIND, StartupKind.CompareRtf.ToString());
				variables.Add(OFFICEDOCUMENT.REVISED_FILE_PATH, revisedDocumentFilePath);
				variables.Add(OFFICEDOCUMENT.DOCUMENT_KIND, OFFICEDOCUMENT.DOCUMENT_KIND_DOCUMENT);

				return OpenRtfDocument(originalDocumentFilePath, variables);
			}
			catch (System.Exception exception)
			{
				string message = string.Format("_MESSAGE_|WordComponent_Exceptions_UnableToCompareDocuments");
				ErrorProvider.Instance.AddError(new GeneralError(message, exception.Message));

				return false;
			}
		}

		/// <summary>
		/// Mirrors the document open variables but forces StartupKind.Compare and adds
		/// REVISED_FILE_PATH; the variables are written into the original file, which is the one
		/// that gets started.
		/// </summary>
		private static bool CompareDocuments(string originalDocumentFilePath, DocumentContentViewModel documentContent, string revisedDocumentFilePath, string systemId, string systemName, bool showBookmarkEditor = true)
		{
			if (!File.Exists(originalDocumentFilePath) || !File.Exists(revisedDocumentFilePath))
			{
				return false;
			}

			try
			{
				bool hasOwner       = documentContent.OwnerEntityId != null;
				bool hasContext     = documentContent.ContextElementId != null;

				Dictionary<string, string> variables = new Dictionary<string, string>();
				SetBasicVariables(variables, systemId, systemName);

				variables.Add(OFFICEDOCUMENT.STARTUP_KIND,              StartupKind.Compare.ToString());
				variables.Add(OFFICEDOCUMENT.REVISED_FILE_PATH,         revisedDocumentFilePath);
				variables.Add(OFFICEDOCUMENT.DOCUMENT_KIND,             OFFICEDOCUMENT.DOCUMENT_KIND_DOCUMENT);
				variables.Add(OFFICEDOCUMENT.ENTITY_ID,                 documentContent.EntityId.ToXmlElement().ToString());
				variables.Add(OFFICEDOCUMENT.CONTEXT_STEREOTYPE_NAME,   documentContent.ContextStereoTypeName);
				variables.Add(OFFICEDOCUMENT.PARENT_ID,                 hasOwner ? documentContent.OwnerEntityId.ToXmlElement().ToString() : "");
				variables.Add(OFFICEDOCUMENT.CONTEXT_ID,                hasContext ? documentContent.ContextElementId.ToXmlElement().ToString() : "");
				variables.Add(OFFICEDOCUMENT.CONTEXT_NAME,              documentContent.ContextElementName);
				variables.Add(OFFICEDOCUMENT.EXISTING_BOOKMARKS,        DictionaryToXml(documentContent.ExistingBookmarks));
				variables.Add(OFFICEDOCUMENT.EXISTING_QUERY_INSTANCES,  DictionaryToXml(documentContent.ExistingQueryInstances));
				variables.Add(OFFICEDOCUMENT.EXISTING_DASHBOARD_ITEMS,  DictionaryToXml(documentContent.ExistingDashBoardItems));
				variables.Add(OFFICEDOCUMENT.SHOW_BOOKMARKEDITOR,       showBookmarkEditor.ToString());
				variables.Add(OFFICEDOCUMENT.CURRENT_CULTURE,           LocalizationManager.Instance == null || LocalizationManager.Instance.CurrentCulture == null ? null : LocalizationManager.Instance.CurrentCulture.Name);

				return OpenDocument(originalDocumentFilePath, variables);
			}
			catch (System.Exception exception)
			{
				string message = string.Format("_MESSAGE_|WordComponent_Exceptions_UnableToCompareDocuments");
				ErrorProvider.Instance.AddError(new GeneralError(message, exception.Message));

				return false;
			}
		}

		/// <summary>
		/// Template open: DOCUMENT_KIND is set to template, and the context id and name come from
		/// the context stereotype, so CONTEXT_NAME and CONTEXT_STEREOTYPE_NAME carry the same
		/// value.
		/// </summary>
		private static bool OpenDocumentTemplate(string file, DocumentTemplateContentViewModel documentTemplateContent, StartupKind officedocumentStartupKind, string systemId, string systemName, bool showBookmarkEditor = true)
		{
			if (!File.Exists(file))
			{
				return false;
			}

			try
			{
				bool hasOwner       = documentTemplateContent.OwnerEntityId != null;
				bool hasContext     = documentTemplateContent.ContextStereoTypeId != null;

				Dictionary<string, string> variables = new Dictionary<string, string>();
				SetBasicVariables(variables, systemId, systemName);

				variables.Add(OFFICEDOCUMENT.STARTUP_KIND,              officedocumentStartupKind.ToString());
				variables.Add(OFFICEDOCUMENT.DOCUMENT_KIND,             OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE);
				variables.Add(OFFICEDOCUMENT.ENTITY_ID,                 documentTemplateContent.EntityId.ToXmlElement().ToString());
				variables.Add(OFFICEDOCUMENT.CONTEXT_STEREOTYPE_NAME,   documentTemplateContent.ContextStereoTypeName);
				variables.Add(OFFICEDOCUMENT.PARENT_ID,                 hasOwner ? documentTemplateContent.OwnerEntityId.ToXmlElement().ToString() : "");
				variables.Add(OFFICEDOCUMENT.CONTEXT_ID,                hasContext ? documentTemplateContent.ContextStereoTypeId.ToXmlElement().ToString() : "");
				variables.Add(OFFICEDOCUMENT.CONTEXT_NAME,              documentTemplateContent.ContextStereoTypeName);
				variables.Add(OFFICEDOCUMENT.EXISTING_BOOKMARKS,        DictionaryToXml(documentTemplateContent.ExistingBookmarks));
				variables.Add(OFFICEDOCUMENT.EXISTING_QUERY_INSTANCES,  DictionaryToXml(documentTemplateContent.ExistingQueryInstances));
				variables.Add(OFFICEDOCUMENT.EXISTING_DASHBOARD_ITEMS,  DictionaryToXml(documentTemplateContent.ExistingDashBoardItems));
				variables.Add(OFFICEDOCUMENT.SHOW_BOOKMARKEDITOR,       showBookmarkEditor.ToString());
				variables.Add(OFFICEDOCUMENT.CURRENT_CULTURE,           LocalizationManager.Instance == null || LocalizationManager.Instance.CurrentCulture == null ? null : LocalizationManager.Instance.CurrentCulture.Name);

				return OpenDocument(file, variables);
			}
			catch (System.Exception exception)
			{
				string message = string.Format("_MESSAGE_|WordComponent_Exceptions_UnableToLoadDocumentTemplate");
				ErrorProvider.Instance.AddError(new GeneralError(message, exception.Message));

				return false;
			}
		}

		/// <summary>
		/// Template comparison: combines the template variable set with StartupKind.Compare and the
		/// revised file path, and writes them into the original template file.
		/// </summary>
		private static bool CompareDocumentTemplates(string originalDocumentTemplateFilePath, DocumentTemplateContentViewModel documentTemplateContent, string revisedDocumentTemplateFilePath, string systemId, string systemName, bool showBookmarkEditor = true)
		{
			if (!File.Exists(originalDocumentTemplateFilePath) || !File.Exists(revisedDocumentTemplateFilePath))
			{
				return false;
			}

			try
			{
				bool hasOwner       = documentTemplateContent.OwnerEntityId != null;
				bool hasContext     = documentTemplateContent.ContextStereoTypeId != null;

				Dictionary<string, string> variables = new Dictionary<string, string>();
				SetBasicVariables(variables, systemId, systemName);

				variables.Add(OFFICEDOCUMENT.STARTUP_KIND,              StartupKind.Compare.ToString());
				variables.Add(OFFICEDOCUMENT.REVISED_FILE_PATH,         revisedDocumentTemplateFilePath);
				variables.Add(OFFICEDOCUMENT.DOCUMENT_KIND,             OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE);
				variables.Add(OFFICEDOCUMENT.ENTITY_ID,                 documentTemplateContent.EntityId.ToXmlElement().ToString());
				variables.Add(OFFICEDOCUMENT.CONTEXT_STEREOTYPE_NAME,   documentTemplateContent.ContextStereoTypeName);
				variables.Add(OFFICEDOCUMENT.PARENT_ID,                 hasOwner ? documentTemplateContent.OwnerEntityId.ToXmlElement().ToString() : "");
				variables.Add(OFFICEDOCUMENT.CONTEXT_ID,                hasContext ? documentTemplateContent.ContextStereoTypeId.ToXmlElement().ToString() : "");
				variables.Add(OFFICEDOCUMENT.CONTEXT_NAME,              documentTemplateContent.ContextStereoTypeName);
				variables.Add(OFFICEDOCUMENT.EXISTING_BOOKMARKS,        DictionaryToXml(documentTemplateContent.ExistingBookmarks));
				variables.Add(OFFICEDOCUMENT.EXISTING_QUERY_INSTANCES,  DictionaryToXml(documentTemplateContent.ExistingQueryInstances));
				variables.Add(OFFICEDOCUMENT.EXISTING_DASHBOARD_ITEMS,  DictionaryToXml(documentTemplateContent.ExistingDashBoardItems));
				variables.Add(OFFICEDOCUMENT.SHOW_BOOKMARKEDITOR,       showBookmarkEditor.ToString());
				variables.Add(OFFICEDOCUMENT.CURRENT_CULTURE,           LocalizationManager.Instance == null || LocalizationManager.Instance.CurrentCulture == null ? null : LocalizationManager.Instance.CurrentCulture.Name);

				return OpenDocument(originalDocumentTemplateFilePath, variables);
			}
			catch (System.Exception exception)
			{
				string message = string.Format("_MESSAGE_|WordComponent_Exceptions_UnableToCompareDocumentTemplates");
				ErrorProvider.Instance.AddError(new GeneralError(message, exception.Message));

				return false;
			}
		}

		/// <summary>
		/// Adds the entries shared by every launch: install path, application names, a pipe name
		/// taken from ViewModelService.Id, the system id and name passed in, and the help product
		/// name.
		/// </summary>
		private static void SetBasicVariables(Dictionary<string, string> variables, string systemId, string systemName)
		{
			variables.Add(OFFICEDOCUMENT.APPLICATION_BASE_DIRECTORY,     PATH.INSTALL_PATH);
			variables.Add(OFFICEDOCUMENT.APPLICATION_FULL_NAME,          PATH.APP_FULL_NAME);
			variables.Add(OFFICEDOCUMENT.APPLICATION_FRIENDLY_NAME,      PATH.FRIENDLY_NAME);
			variables.Add(OFFICEDOCUMENT.OFFICE_SERVICE_HOST_PIPE_NAME,  ViewModelService.Id.ToString());
			variables.Add(OFFICEDOCUMENT.SYSTEM_ID,                      systemId);
			variables.Add(OFFICEDOCUMENT.SYSTEM_NAME,                    systemName);
			variables.Add(OFFICEDOCUMENT.HELP_PRODUCT_NAME, HelpProvider.GetProductName());
		}

		/// <summary>
		/// Loads the file, normalises two document properties, writes every variable, repairs
		/// lists, saves over the same path and starts it. It returns true once it gets this far;
		/// exceptions propagate to the calling method's catch block.
		/// </summary>
		private static bool OpenDocument(string file, Dictionary<string, string> variables)
		{
			ITextDocument hdDocument = new DocumentFactory().LoadTextDocument(file);

			string author = hdDocument.ReadDocumentProperty("Author");
			string lastSavedBy = hdDocument.ReadDocumentProperty("LastSavedBy");
			// When Author or LastSavedBy equals one of the listed names it is overwritten with a
			// fixed organisation string; any other value is left as it is.
			if (author == "Alex Example" || author == "Sam Sample" || author == "Chris Placeholder" || author == "Pat Dummy" || author == "Pat.Dummy" || author == "Robin Testperson" || author == "Jordan Demo" || author == "Casey Fictional")
			{
				hdDocument.SetDocumentProperty("Author", "ixteVo GmbH");
			}            
            if (lastSavedBy == "Alex Example" || lastSavedBy == "Sam Sample" || lastSavedBy == "Chris Placeholder" || lastSavedBy == "Pat Dummy" || lastSavedBy == "Pat.Dummy" || lastSavedBy == "Robin Testperson" || lastSavedBy == "Jordan Demo" || lastSavedBy == "Casey Fictional")
			{
				hdDocument.SetDocumentProperty("LastSavedBy", "ixteVo GmbH");
			}
            
			foreach (var variable in variables)
			{
				// Null or empty values are stored as UNSET_VALUE, so a variable is set even when
				// it has no content.
				hdDocument.SetVariable(variable.Key, string.IsNullOrEmpty(variable.Value) ? OFFICEDOCUMENT.UNSET_VALUE : variable.Value);
			}
			DocumentFactory.RepairLists(hdDocument);
			// Saving before Process.Start means the launched application reads the file with the
			// variables already written.
			hdDocument.SaveAs(file);
			Process.Start(file);
			return true;
		}

		/// <summary>
		/// RTF comparison writer: sets the variables, saves and starts the file, without the
		/// property rewrite or RepairLists of the document writer.
		/// </summary>
		private static bool OpenRtfDocument(string file, Dictionary<string, string> variables)
		{
			ITextDocument hdDocument = new DocumentFactory().LoadTextDocument(file);

			foreach (var variable in variables)
			{
				hdDocument.SetVariable(variable.Key, string.IsNullOrEmpty(variable.Value) ? OFFICEDOCUMENT.UNSET_VALUE : variable.Value);
			}

			hdDocument.SaveAs(file);
			Process.Start(file);
			return true;
		}

		/// <summary>
		/// Serialises a dictionary as a list element with one key-value child per entry, each
		/// holding a key and a value element, using the tag names from OFFICEDOCUMENT. A null
		/// dictionary yields an empty list element rather than an empty string.
		/// </summary>
		private static string DictionaryToXml(Dictionary<string, string> dictionary)
		{
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, string>();
			}

			System.Xml.Linq.XElement list = new System.Xml.Linq.XElement(OFFICEDOCUMENT.XML_TAG_LIST);

			foreach (var entry in dictionary)
			{
				System.Xml.Linq.XElement keyValuePair = new System.Xml.Linq.XElement(OFFICEDOCUMENT.XML_TAG_KEY_VALUE_PAIR);

				keyValuePair.Add(new System.Xml.Linq.XElement(OFFICEDOCUMENT.XML_TAG_KEY, entry.Key));
				keyValuePair.Add(new System.Xml.Linq.XElement(OFFICEDOCUMENT.XML_TAG_VALUE, entry.Value));

				list.Add(keyValuePair);
			}

			// XElement.ToString returns indented XML, and that text is stored as the variable
			// value.
			return list.ToString();
		}

		/// <summary>
		/// Deletes an existing file before it is rewritten. A null or empty path throws
		/// ArgumentNullException; an IOException, such as a file still open in another program, is
		/// reported with the file name and swallowed, while other exceptions propagate.
		/// </summary>
		private static void ClearFile(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentNullException("path");
			}

			try
			{
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
			catch (IOException)
			{
				string message = string.Format("_MESSAGE_|WordComponent_Exceptions_FileAlreadyOpen|{0}", Path.GetFileName(path));
				ErrorProvider.Instance.AddError(new GeneralError(message, ""));
			}
		}

		/// <summary>
		/// A localised result starting with "@" counts as a missing translation, so
		/// "WordComponent_Compare_Variant" falls back to "Variant" when no text exists for it.
		/// </summary>
		private static string LocalizeWithFallback(string key, string fallback)
		{
			string localized = (string)LocalizationManager.Instance.Localize(key);
			if (localized.StartsWith("@"))
			{
				return fallback;
			}
			return localized;
		}
	}
}
