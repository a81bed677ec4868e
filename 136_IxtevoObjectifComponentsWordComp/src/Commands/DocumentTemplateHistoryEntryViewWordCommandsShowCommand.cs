/*
 * Opens a document template history entry for viewing inside a read-only conversation. The
 * conversation is committed on success; if opening throws, it is rolled back and a localized error
 * is reported. CanExecute enables the command only for template history entries stored as ".docx"
 * and only while the session info reports that revisions are created.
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
    [CommandContext(typeof(DocumentTemplateHistoryEntryViewModel))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
	public class DocumentTemplateHistoryEntryViewWordCommandsShowCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null context is rejected before any conversation exists, so there is nothing to
            // roll back.
            if (contextViewModel == null)
            {
                throw new ArgumentNullException("contextViewModel");
            }

            // The as-cast gives null for a context of another type, and that value is handed on to
            // OpenDocumentTemplate.
            var historyentryModel = contextViewModel as DocumentTemplateHistoryEntryViewModel;
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);

            try
            {
                // The explicit caption: null leaves the title choice to the loader.
                WordViewService.DocumentLoader.OpenDocumentTemplate(historyentryModel, conversation, true, caption: null);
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
            var document = contextViewModel as DocumentTemplateHistoryEntryViewModel;
            // The extension match is exact and case-sensitive. The SessionInfo cast is evaluated
            // only after the format matches, and it throws InvalidCastException for any other
            // session-info type.
            return document != null && document.DataFormat == ".docx"
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
