/*
 * Unlocks a locked document template, as a generic command on DocumentTemplate entities. Execute
 * resolves the template view model, asks for confirmation when another user holds the lock, calls
 * the lock service's Unlock operation, and refreshes every view model that observes the template.
 * CanExecute accepts either a DocumentTemplateViewModel or a DocumentTemplateCompositionViewModel,
 * and enables the command when a session exists and the lock belongs to the current user or the
 * user is an admin for the document.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;

    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines the UnlockDocumentTemplateCommand for the WordComponent.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DocumentTemplateCommandsUnlockDocumentTemplateCommand : GenericViewModelCommand
    {
        /// <summary>
        /// The service and operation are identified by string and invoked through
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
            // When IsEqualContext is true, the context view model is cast directly to
            // DocumentTemplateViewModel. Otherwise it is queried by DevianceContextEntityId.
            var documentTemplateViewModel = this.IsEqualContext
                                        ? (DocumentTemplateViewModel)contextViewModel
                                        : ViewModelService.QueryViewModel<DocumentTemplateViewModel>(
                                          this.DevianceContextEntityId, 0);

            // Returns without action when there is no template, no lock or no session. The session
            // check also keeps the cast below from running on null.
            if (documentTemplateViewModel == null || documentTemplateViewModel.LockedByUser == null
                || ViewModelService.Instance.SessionInfo == null)
            {
                return;
            }

            // The prompt appears only when another user holds the lock and the current user is an
            // admin for the document. When the lock is the current user's, no prompt is shown.
            if (!documentTemplateViewModel.LockedByUser.EqualsIgnoreVersion(
                     ((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId)
                && documentTemplateViewModel.CurrentUserIsAdminForDocument)
            {
                string message =
                    
                    LocalizationService.Localize(
                        "DocumentTemplateViewWordCommandsUnlockDocumentTemplateCommand_Locked_ConfirmQuestion");
                string caption =
                    
                    LocalizationService.Localize(
                        "DocumentTemplateViewWordCommandsUnlockDocumentTemplateCommand_Locked_ConfirmCaption");
                if (!ViewModelService.ViewService.Confirm(message, caption, contextView))
                {
                    return;
                }
            }

            // Passes both the context view model and the resolved template view model to the
            // Unlock operation.
            ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_SERVICE_OPERATION_ID, contextViewModel, documentTemplateViewModel);

            // Refreshes all view models, with their loaded children, that observe the template's
            // entity id, so the lock state updates everywhere.
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(
                ViewModelFactory.GetViewModels(vm => vm.GetObservedEntitiesFromList(new[] { documentTemplateViewModel.EntityId }).Any()), true);
        }

        /// <summary>
        /// Checks if the command can be executed.
        /// </summary>
        /// <param name="contextViewModel">ViewModel to check.</param>
        /// <returns>true for valid command execution.</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Without a session the lock owner cannot be compared, and the cast below would fail.
            if (ViewModelService.Instance.SessionInfo == null)
            {
                return false;
            }

            // A template view model with no lock does not return here. It falls through to the
            // composition check.
            var documentViewModel = contextViewModel as DocumentTemplateViewModel;
            if (documentViewModel != null && documentViewModel.LockedByUser != null)
            {
                return documentViewModel.LockedByUser.EqualsIgnoreVersion(
                                ((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId)
                           || documentViewModel.CurrentUserIsAdminForDocument;
            }

            // A composition view model is judged by its own LockedByUser and admin flag, and a
            // missing lock gives false.
            var documentCompositionViewModel = contextViewModel as DocumentTemplateCompositionViewModel;
            if (documentCompositionViewModel != null)
            {
                return documentCompositionViewModel.LockedByUser != null
                       && (documentCompositionViewModel.LockedByUser.EqualsIgnoreVersion(
                                ((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId)
                           || documentCompositionViewModel.CurrentUserIsAdminForDocument);
            }

            // Any other view model type, or a template without a lock that is not a composition
            // view model, disables the command.
            return false;
        }
    }
}
