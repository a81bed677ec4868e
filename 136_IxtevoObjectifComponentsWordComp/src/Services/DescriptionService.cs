/*
 * Finds or creates the description document for an element, then opens it in Word for the current
 * user. The first conversation runs the Get operation and falls back to Create. A created document
 * that has no template gets the base Word template as its content. Failures there are reported,
 * rolled back and rethrown, and the wait cursor is reset in every case. A second conversation
 * opens the document under the element's name, commits, locks it for the user and refreshes every
 * view model observing it; failures in that step are reported and rolled back but not rethrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Services
{
    /// <summary>
    /// All members are static, so the class holds no state between calls.
    /// </summary>
    public class DescriptionService
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService";
        private const string GetOperationId = "GetElementDescriptionDocument";
        private const string CreateOperationId = "CreateElementDescriptionDocument";

        public static void CreateAndOpenElementDescriptionDocument(ViewModel contextViewModel,
            object contextView,
            EntityId devianceContextEntityId)
        {
            // The wait cursor is forced before any server work; the finally block below restores
            // it.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            DocumentViewModel documentViewModel = null;
            try
            {
                // The as cast turns any non-document result into null, which then leads to the
                // create path.
                documentViewModel = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    GetOperationId,
                    contextViewModel,
                    devianceContextEntityId,
                    contextViewModel,
                    Enumerable.Empty<ViewModel>(),
                    false,
                    conversation) as DocumentViewModel;

                // if there is no description document - create a new one
                if (documentViewModel == null)
                {
                    // Created in the same conversation as the lookup, so a later failure rolls the
                    // creation back too.
                    documentViewModel = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    CreateOperationId,
                    contextViewModel,
                    devianceContextEntityId,
                    contextViewModel,
                    Enumerable.Empty<ViewModel>(),
                    false,
                    conversation) as DocumentViewModel;

                    // Throwing here jumps to the catch below, which wraps the error with the
                    // element's name and rolls back.
                    if (documentViewModel == null)
                    {
                        throw new Exception(LocalizationService.Localize("WordGenericCommandsCreateDescriptionDocumentCommand_Exceptions_CreateDescriptionDocumentFailed"));
                    }
                    // Only a newly created document is checked; an existing one is never
                    // overwritten with the base template.
                    if (documentViewModel.DocumentTemplateUid == null)
                    {
                        // Without a template, copy the base template to the document
                        WriteBaseTemplateToDocument(documentViewModel, conversation);
                    }
                }

                ViewModelService.CommitConversation(conversation);
            }
            catch (Exception exception)
            {
                string message = LocalizationService.BuildMessage("WordGenericCommandsCreateDescriptionDocumentCommand_Exceptions_UnableToCreateDescriptionDocument", GetContextName(contextViewModel, devianceContextEntityId));
                ErrorProvider.Instance.AddError(new GeneralError(message, exception.Message));
                ViewModelService.RollbackConversation(conversation);
                // The rethrow lets the caller see the failure; the finally block still resets the
                // cursor, and the open step below never runs.
                throw;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            // Open the document in a new conversation
            conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            try
            {
                {
                    // Same name lookup as GetContextName: the element name if found, otherwise the
                    // context's own name.
                    if (!contextViewModel.TryGetElementName(devianceContextEntityId, out string elementName))
                    {
                        elementName = contextViewModel.TryGetName();
                    }

                    OpenDocument(documentViewModel, conversation, elementName);
                }
            }
            catch (Exception exception)
            {
                // documentViewModel is non-null here, because the first block either set it or
                // threw.
                string message = LocalizationService.BuildMessage("WordGenericCommandsEditDescriptionDocumentCommand_Exceptions_UnableToEditDescriptionDocument", documentViewModel.Name);
                ErrorProvider.Instance.AddError(new GeneralError(message, exception.Message));
                // Not rethrown, unlike a failure in the first conversation.
                ViewModelService.RollbackConversation(conversation);
            }
        }

        /// <summary>
        /// Commits the conversation itself after opening, so callers do not commit it again.
        /// </summary>
        private static void OpenDocument(DocumentViewModel documentViewModel,
            ConversationData conversation,
            string fileNameWithoutExtension)
        {
            WordViewService.DocumentLoader.OpenDocument(
                documentViewModel,
                StartupKind.ReadWrite,
                conversation,
                false,
                fileNameWithoutExtension);
            // Committed before the lock is set and the views refreshed.
            ViewModelService.CommitConversation(conversation);

            // Lock the document for the current user
            documentViewModel.SetLockedByUser(((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);
            // Every view model in the factory that observes this document entity is refreshed
            // together with its loaded children.
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(ViewModelFactory.GetViewModels(
                vm => vm.GetObservedEntitiesFromList(new[] { documentViewModel.EntityId }).Any()), true);
        }

        private static void WriteBaseTemplateToDocument(DocumentViewModel documentViewModel, ConversationData conversation)
        {
            // The content is queried by the document's entity id at depth 0; a null result aborts
            // with the same creation-failed error.
            DocumentContentViewModel newDocumentContentViewModel = ViewModelService.QueryViewModel<DocumentContentViewModel>(
                documentViewModel.EntityId, 0, conversation);

            if (newDocumentContentViewModel == null)
            {
                throw new Exception(LocalizationService.Localize("WordGenericCommandsCreateDescriptionDocumentCommand_Exceptions_CreateDescriptionDocumentFailed"));
            }

            ITextDocument textDocument = new DocumentFactory().LoadTextDocument(WORDDOCUMENT.GetBaseTemplateFileFullName());
            textDocument.UpdateDocumentProperties(
                (ViewModelService.SessionInfo as ObjectifSessionInfo)?.UserName ?? string.Empty,
                DateTime.UtcNow,
                updateAccessTime: true);

            using (Stream stream = textDocument.GetDocumentAsStream(FileFormat.Word))
            {
                // The file goes into the content view model's Content field, not into the document
                // view model.
                ViewModelService.PutLargeData(
                    stream,
                    newDocumentContentViewModel.EntityId,
                    newDocumentContentViewModel.Content,
                    conversation);
            }
        }

        /// <summary>
        /// The element name for the deviance context if available, otherwise the context view
        /// model's own name.
        /// </summary>
        private static string GetContextName(ViewModel contextViewModel, EntityId devianceContextEntityId)
        {
            if (!contextViewModel.TryGetElementName(devianceContextEntityId, out string elementName))
            {
                elementName = contextViewModel.TryGetName();
            }

            return elementName;
        }
    }
}
