/*
 * Opens a document history entry for viewing inside a read-only conversation. The conversation is
 * committed on success; if opening throws, it is rolled back and a localized error is reported.
 * CanExecute allows the command only for document history entries stored as ".docx" and only while
 * the session creates revisions.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    [CommandContext(typeof(DocumentHistoryEntryViewModel))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
	public class DocumentHistoryEntryViewWordCommandsShowCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null context throws before a conversation is started, so no rollback is needed on
            // that path.
            if (contextViewModel == null)
            {
                throw new ArgumentNullException("contextViewModel");
            }

            // For a context of another type, this as-cast gives null, and that null is passed on
            // to OpenDocument.
            var historyentryModel = contextViewModel as DocumentHistoryEntryViewModel;

            var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);
            try
            {
                // Passing caption: null explicitly leaves any window title to the loader.
                WordViewService.DocumentLoader.OpenDocument(historyentryModel, conversation, true, caption: null);
                ViewModelService.CommitConversation(conversation);
            }
            catch (Exception)
            {
                var msg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToShowHistoryDocumentTemplate");
                ErrorProvider.Instance.AddError(new GeneralError(msg, ""));
                ViewModelService.RollbackConversation(conversation);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            var document = contextViewModel as DocumentHistoryEntryViewModel;
            // The ".docx" match is case-sensitive. The session-info cast is evaluated only when
            // the format matches, and it throws if SessionInfo is not an ObjectifSessionInfo.
            return document != null && document.DataFormat == ".docx"
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
