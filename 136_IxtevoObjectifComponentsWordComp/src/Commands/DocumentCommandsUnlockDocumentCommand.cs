/*
 * Unlocks a document that is locked for editing, as a generic command on document entities.
 * Execute resolves the document view model, asks the user to confirm when the lock belongs to
 * someone else, calls the server-side lock service, and then refreshes every loaded view model
 * that observes the document. CanExecute enables the command only when a session exists, the
 * document is locked, and the lock is the current user's or the current user is an admin for the
 * document.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Interfaces;

    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines the UnlockDocumentCommand for the WordComponent.
    /// </summary>
    [CommandPosition(1100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Document")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DocumentCommandsUnlockDocumentCommand : GenericViewModelCommand
    {
        /// <summary>
        /// The service and operation are named by string and sent through
        /// ViewModelService.ExecuteOperation.
        /// </summary>
        private const string LOCK_SERVICE_ID = @"Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        private const string UNLOCK_SERVICE_OPERATION_ID = @"Unlock";

        /// <summary>
        /// Executes the command for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The context view model is used only when it is the command's own context and is a
            // DocumentViewModel. Otherwise the view model is queried by DevianceContextEntityId,
            // which can return null.
            var documentViewModel = (this.IsEqualContext && contextViewModel is DocumentViewModel)
                                        ? (DocumentViewModel)contextViewModel
                                        : ViewModelService.QueryViewModel<DocumentViewModel>(
                                          this.DevianceContextEntityId, 0);

            // With no document, no lock or no session there is nothing to unlock. Returning here
            // also keeps the session cast below from running on null.
            if (documentViewModel == null || documentViewModel.LockedByUser == null
                || ViewModelService.Instance.SessionInfo == null)
            {
                return;
            }

            // Confirmation is asked only when the lock belongs to another user and the current
            // user is an admin for the document. When the lock is the current user's own, the
            // unlock runs without a prompt.
            if (!documentViewModel.LockedByUser.EqualsIgnoreVersion(
                     ((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId)
                && documentViewModel.CurrentUserIsAdminForDocument)
            {
                string message =
                    
                    LocalizationService.Localize(
                        "DocumentViewWordCommandsUnlockDocumentCommand_Locked_ConfirmQuestion");
                string caption =
                    
                    LocalizationService.Localize(
                        "DocumentViewWordCommandsUnlockDocumentCommand_Locked_ConfirmCaption");
                if (!ViewModelService.ViewService.Confirm(message, caption, contextView))
                {
                    return;
                }
            }

            // Both the context view model and the resolved document view model are passed to the
            // service.
            ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_SERVICE_OPERATION_ID, contextViewModel, documentViewModel);

            // Every view model that observes this document's entity is refreshed with its loaded
            // children, so the cleared lock shows everywhere.
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(
                ViewModelFactory.GetViewModels(vm => vm.GetObservedEntitiesFromList(new[] { documentViewModel.EntityId }).Any()), true);
        }

        /// <summary>
        /// Checks if the command can be executed.
        /// </summary>
        /// <param name="contextViewModel">ViewModel to check.</param>
        /// <returns>true for valid command execution.</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The session is checked first because the lock test below casts it to
            // ObjectifSessionInfo and reads its user id.
            if (ViewModelService.Instance.SessionInfo == null)
            {
                return false;
            }

            // CanExecute accepts any view model exposing IDocumentLockedByUserView, while Execute
            // resolves a DocumentViewModel.
            var documentViewModel = contextViewModel as IDocumentLockedByUserView;
            if (documentViewModel == null)
            {
                return false;
            }

            // An unlocked document gives false. A locked one gives true if the lock holder equals
            // the session's database user or the user is an admin for the document.
            return documentViewModel.LockedByUser != null
                   && (documentViewModel.LockedByUser.EqualsIgnoreVersion(
                            ((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId)
                       || documentViewModel.CurrentUserIsAdminForDocument);
        }
    }
}
