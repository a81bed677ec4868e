/*
 * Opens a document template in Word read-only. Execute resolves the template view model, opens it
 * inside a read-only conversation and commits. On failure it reports a localized error and rolls
 * the conversation back. BeginExecute runs Execute on a background task, reports any exception
 * that escapes it, and sets IsWorking for the duration.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    using System;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines the ShowDocumentTemplateContentCommand for the WordComponent.
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DocumentTemplateCommandsShowDocumentTemplateContentCommand : GenericViewModelCommand,
        IAsyncViewModelCommand
    {
        /// <summary>
        /// Executes the command for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The context view model is used when it is the own context and a
            // DocumentTemplateViewModel. Otherwise it is looked up by DevianceContextEntityId.
            var documentTemplateViewModel = (this.IsEqualContext && contextViewModel is DocumentTemplateViewModel)
                                                ? (DocumentTemplateViewModel)contextViewModel
                                                : ViewModelService.QueryViewModel
                                                    <DocumentTemplateViewModel>(this.DevianceContextEntityId, 0);

            // This check is outside the try block, so the exception propagates. BeginExecute
            // reports it through its continuation.
            if (documentTemplateViewModel == null)
            {
                throw new ArgumentException("Context ViewModel Type is not a document template.");
            }

            // Even a read-only open runs in a conversation, which the loader receives and which is
            // committed or rolled back below.
            ConversationData docTemplateConversation = ViewModelService.StartConversation(
                ConversationMode.ReadOnly);

            try
            {
                // The ReadOnly startup kind opens the template for viewing. Unlike the edit
                // command, no lock is set afterwards.
                WordViewService.DocumentLoader.OpenDocumentTemplate(
                    documentTemplateViewModel,
                    StartupKind.ReadOnly,
                    docTemplateConversation,
                    true,
                    null);

                // Commits the conversation only after the loader returned without throwing.
                ViewModelService.CommitConversation(docTemplateConversation);
            }
            catch (Exception)
            {
                // Only the localized message naming the template is reported. The exception's own
                // text is dropped, because the detail is an empty string.
                string message = LocalizationService.BuildMessage(
                    "WordComponent_Exceptions_UnableToShowDocumentTemplate",
                    documentTemplateViewModel.Name);
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
                // The rollback comes after the error is added, and only when opening or committing
                // failed.
                ViewModelService.RollbackConversation(docTemplateConversation);
            }
        }

        /// <summary>
        /// Executes the command asynchronously for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Marks the command busy until the continuation resets it.
            this.IsWorking = true;

            Task beginExecute;
            beginExecute = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            // The continuation runs after either completion or failure, so IsWorking is always
            // reset.
            beginExecute.ContinueWith(
                (a) =>
                    {
                        if (beginExecute.IsFaulted && beginExecute.Exception != null)
                        {
                            foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                            {
                                ErrorProvider.Instance.AddError(exception);
                            }
                        }

                        // Cleared after any errors have been added to the ErrorProvider.
                        this.IsWorking = false;
                    });
        }
    }
}
