/*
 * Contract for a Word document generator: it generates a document from a view model within a
 * conversation, customizes and uncustomizes files on disk, and creates documents from templates.
 * It also writes document or RTF content to files and derives revision document names and file
 * names from history entries.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels
{
    public interface IWordDocumentGenerator
    {
        void GenerateDocument(ViewModel contextViewModel, ConversationData conversation, bool executeAsync);

        void CustomizeWordDocument(string documentFullFileName);

        void UnCustomizeWordDocument(string documentFullFileName);

        void CreateDocumentFromTemplate(string baseTemplate, string targetFileName);

        void StreamCustomizedWordDocumentToFile(EntityId documentId, string documentContent, string documentFileFullName, ConversationData conversation);

        string GetRevisionWordDocumentFileName(ElementHistoryEntryViewModel elementHistoryEntry, string dataFormat);

        string GetRevisionWordDocumentName(ElementHistoryEntryViewModel elementHistoryEntry);

        /// <summary>
        /// Overload taking a plain name and time instead of a history entry.
        /// </summary>
        string GetRevisionWordDocumentName(string name, DateTime time);

        void StreamRtfToFile(string rtfContent, string documentFileName);
    }
}
