namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;

    /// <summary>
    /// The dialog for the attachment of a (potential) review point
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ReviewAttachmentViewOpenCommand : ViewModelCommand<ReviewAttachmentViewModel>
    {
        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ReviewAttachmentViewModel contextViewModel, object? contextView)
        {
            // The wait cursor is reset in the finally block, so it is also cleared on the early
            // return and on an exception.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                var dialogModel = Init(contextViewModel, contextView);

                // A second open of the same attachment shows a warning and does not stack another
                // dialog.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    var message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    var caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");

                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }

                ViewModelService.ViewService.ShowDialog(
                    dialogModel,
                    contextView: null,
                    contextViewModel: null,
                    _ =>
                    {
                        // The instance leaves the factory when the dialog closes, so a reopen gets
                        // a new read-only model.
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                    });
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Returns the ViewModel to an EntityId whichs type is used within a multireviewpoint comment. It is set to readonly mode.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public ViewModel Init(ReviewAttachmentViewModel contextViewModel, object? contextView)
        {
            // The dialog type comes from an assembly-qualified name; a missing assembly makes
            // Type.GetType return null.
            var dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductDialogViewModel,ProductViewModels"), contextViewModel.EntityId);
            if (dialogModel.GetType().GetProperty("IsReadOnly") != null)
            {
                // Dialog types without IsReadOnly are left editable, because the property is
                // looked up by reflection.
                dialogModel.GetType().GetProperty("IsReadOnly")?.SetValue(dialogModel, true, null);
            }

            return dialogModel;
        }

        /// <summary>
        /// Determines whether this instance can execute the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override bool CanExecute(ReviewAttachmentViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // Deleted-revision stubs cannot be opened; every other kind of entity id can.
            return !(contextViewModel.EntityId is RevisionEntityId revEntityId) || !revEntityId.IsDeletedRevisionStub;
        }
    }
}
