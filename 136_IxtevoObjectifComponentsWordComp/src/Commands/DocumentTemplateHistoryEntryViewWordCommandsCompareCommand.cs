/*
 * Opens a comparison view for a document template history entry inside a read-only conversation.
 * The conversation is committed on success; if the comparison fails, it is rolled back and a
 * localized error is reported. CanExecute permits the command only for template history entries
 * whose DataFormat equals ".docx" and only while the session creates revisions.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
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
	[CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
	public class DocumentTemplateHistoryEntryViewWordCommandsCompareCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A context of any other type becomes null through this as-cast.
            var historyentryModel = contextViewModel as DocumentTemplateHistoryEntryViewModel;
            if (contextViewModel == null)
            {
                throw new ArgumentNullException("contextViewModel");
            }

            // The conversation starts after the null check, so a null context throws without
            // leaving an open conversation.
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);
            try
            {
                WordViewService.DocumentLoader.CompareDocumentTemplates(historyentryModel, conversation, true);
                ViewModelService.CommitConversation(conversation);
            }
            catch (Exception)
            {
                // This reuses the same message key as the document comparison, with no file name
                // argument.
                var msg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToCompareHistoryDocument");
                ErrorProvider.Instance.AddError(new GeneralError(msg, ""));
                ViewModelService.RollbackConversation(conversation);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            var document = contextViewModel as DocumentTemplateHistoryEntryViewModel;
            // Both checks must hold. ".docx" is compared case-sensitively, and the SessionInfo
            // cast runs only for matching entries, throwing if the session info is not an
            // ObjectifSessionInfo.
            return document != null && document.DataFormat == ".docx"
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
