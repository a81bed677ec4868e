/*
 * Opens a document template in Word for editing and marks it as locked by the current user.
 * Execute runs inside a read-write conversation: the template is opened, the conversation is
 * committed, the lock is set on the view model, and observing view models are refreshed. If any of
 * these steps throws, an error is reported and the conversation is rolled back. BeginExecute runs
 * Execute on a background task and toggles IsWorking around it.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines the EditDocumentTemplateContentCommand for the WordComponent.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DocumentTemplateCommandsEditDocumentTemplateContentCommand : GenericViewModelCommand,
        IAsyncViewModelCommand
    {
        /// <summary>
        /// Executes the command for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The context view model is used only when it is the command's own context and a
            // DocumentTemplateViewModel. Otherwise it is queried by DevianceContextEntityId.
            var documentTemplateViewModel = (this.IsEqualContext && contextViewModel is DocumentTemplateViewModel)
                                                ? (DocumentTemplateViewModel)contextViewModel
                                                : ViewModelService.QueryViewModel
                                                    <DocumentTemplateViewModel>(this.DevianceContextEntityId, 0);

            // This is thrown before the try block, so Execute does not catch it. Under
            // BeginExecute it faults the task and is reported by the continuation.
            if (documentTemplateViewModel == null)
            {
                throw new ArgumentException(@"Wrong Context ViewModel Type.");
            }

            // The ReadWrite conversation is handed to the document loader, so the work done while
            // opening belongs to it and is committed or rolled back as a unit.
            ConversationData editConversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            try
            {
                // Opens the template in read-write startup mode with this conversation.
                WordViewService.DocumentLoader.OpenDocumentTemplate(
                    documentTemplateViewModel,
                    StartupKind.ReadWrite,
                    editConversation,
                    true,
                    null);

                // The commit comes before the lock is set locally, so the view model shows a lock
                // only after opening and committing succeed.
                ViewModelService.CommitConversation(editConversation);

                // Records the session's database user as lock holder. This is what lets the unlock
                // command's CanExecute treat this user as the owner.
                documentTemplateViewModel.SetLockedByUser(((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);

                // Refreshes all view models observing the template's entity so they pick up the
                // new lock state.
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(
                    ViewModelFactory.GetViewModels(vm => vm.GetObservedEntitiesFromList(new[] { documentTemplateViewModel.EntityId }).Any()), true);
            }
            catch (Exception ex)
            {
                // The localized message names the template, and the exception message is kept as
                // error detail.
                string message = LocalizationService.BuildMessage(
                    "WordComponent_Exceptions_UnableToEditDocumentTemplate",
                    documentTemplateViewModel.Name);
                ErrorProvider.Instance.AddError(new GeneralError(message, ex.Message));

                // The edit conversation is discarded after any failure inside the try block.
                ViewModelService.RollbackConversation(editConversation);
            }
        }

        /// <summary>
        /// Executes the command asynchronously for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking stays true until the continuation below has run.
            this.IsWorking = true;

            Task beginExecute;
            // Execute runs on a thread-pool task, so opening Word does not block the caller.
            beginExecute = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            beginExecute.ContinueWith(
                a =>
                    {
                        // Only exceptions that escape Execute reach this loop, such as the
                        // ArgumentException for a missing template. Each inner exception of the
                        // AggregateException is reported separately.
                        if (beginExecute.IsFaulted && beginExecute.Exception != null)
                        {
                            foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                            {
                                ErrorProvider.Instance.AddError(exception);
                            }
                        }

                        // The continuation runs whether the task succeeded or faulted, so
                        // IsWorking is cleared in both cases.
                        this.IsWorking = false;
                    });
        }
    }
}
