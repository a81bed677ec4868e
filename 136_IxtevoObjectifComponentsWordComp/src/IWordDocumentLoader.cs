/*
 * Declares the operations for opening documents and document templates and for comparing their
 * versions, grouped by the kind of view model passed in. It holds no state and has no required
 * call order. Every method returns void, so any outcome has to come through the implementation or
 * the supplied ConversationData.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels
{
	/// <summary>
	/// Overloads differ by the view model they take: a live document or template, a history entry,
	/// raw content, or a conflict record.
	/// </summary>
	public interface IWordDocumentLoader
	{
		/// <summary>
		/// The optional arguments default to showing the bookmark editor and to a null file name,
		/// so callers may leave both out.
		/// </summary>
		void OpenDocument(ViewModel document, StartupKind startupKind, ConversationData conversation, bool showBookmarkEditor = true, string fileNameWithoutExtension = null);
		/// <summary>
		/// Takes the same inputs as the first OpenDocument, plus targetDirectoryProductId, an
		/// EntityId for the upload target.
		/// </summary>
		void OpenDocumentAndSilentUpload(ViewModel document, StartupKind startupKind, ConversationData conversation, EntityId targetDirectoryProductId, bool showBookmarkEditor = true, string fileNameWithoutExtension = null);
		/// <summary>
		/// Accepts a plain ViewModel, while OpenDocumentAsPdf below requires a DocumentViewModel.
		/// Neither PDF method takes a StartupKind or a bookmark flag.
		/// </summary>
		void OpenDocumentAsPdfAndSilentUpload(ViewModel document, ConversationData conversation, EntityId targetDirectoryProductId, string fileNameWithoutExtension = null);
		void OpenDocumentAsPdf(DocumentViewModel document, ConversationData conversation, string fileNameWithoutExtension = null);
		/// <summary>
		/// History-entry overloads take an optional caption instead of a file name, and they take
		/// no StartupKind.
		/// </summary>
		void OpenDocument(DocumentHistoryEntryViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true, string caption = null);
		/// <summary>
		/// In this overload the file name is required and comes before conversation, unlike the
		/// optional trailing name in most other overloads.
		/// </summary>
		void OpenDocument(DocumentContentViewModel documentContent, StartupKind officedocumentStartupKind, string fileNameWithoutExtension, ConversationData conversation, bool showBookmarkEditor = true);
		void OpenDocumentTemplate(DocumentTemplateViewModel documentTemplate, StartupKind startupKind, ConversationData conversation, bool showBookmarkEditor = true, string fileNameWithoutExtension = null);
		void OpenDocumentTemplate(DocumentTemplateHistoryEntryViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true, string caption = null);
		void OpenDocumentTemplate(DocumentTemplateContentViewModel documentTemplateContent, StartupKind officedocumentStartupKind, string documentName, ConversationData conversation, bool showBookmarkEditor = true);
		void CompareDocuments(DocumentHistoryEntryViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true);
		void CompareDocuments(DocumentTemplateHistoryEntryViewModel documentTemplateHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true);
		void CompareDocuments(ConflictEntityInfoViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true);
		void CompareDocumentTemplates(ConflictEntityInfoViewModel documentHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true);
		/// <summary>
		/// Compares two content snapshots, each paired with its own display name.
		/// </summary>
		void CompareDocuments(DocumentContentViewModel originalDocument, string originalDocumentName, DocumentContentViewModel revisedDocument, string revisedDocumentName, ConversationData conversation, bool showBookmarkEditor = true);
		void CompareDocumentTemplates(DocumentTemplateHistoryEntryViewModel documentTemplateHistoryEntry, ConversationData conversation, bool showBookmarkEditor = true);
		void CompareDocumentTemplates(DocumentTemplateContentViewModel originalDocumentTemplate, string originalDocumentTemplateName, DocumentTemplateContentViewModel revisedDocumentTemplate, string revisedDocumentTemplateName, ConversationData conversation, bool showBookmarkEditor = true);
		/// <summary>
		/// This is the only member with neither ConversationData nor a bookmark flag. It works on
		/// two file names and their RTF text, passed as strings.
		/// </summary>
		void CompareRtfTexts(string sourceFileName, string sourceText, string targetFileName, string targetText);
	}
}
