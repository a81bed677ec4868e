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
    public class MultiReviewAttachmentViewOpenCommand : ViewModelCommand<MultiReviewAttachmentViewModel>
    {
        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(MultiReviewAttachmentViewModel contextViewModel, object? contextView)
        {
            // The wait cursor is reset in the finally block, so it is also cleared on the early
            // return and on an exception.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                var dialogModel = Init(contextViewModel, contextView);

                // Only one window per attachment view model may be open, and a second request
                // shows a warning instead.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    // These keys are the ones the test-case open command uses, so the text is
                    // shared with that dialog.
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
                        // The cached view model is dropped when the dialog closes, so the next
                        // open queries a fresh read-only instance.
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
        public ViewModel Init(MultiReviewAttachmentViewModel contextViewModel, object? contextView)
        {
            // The dialog type is resolved by assembly-qualified name at run time; if it cannot be
            // loaded, Type.GetType returns null.
            var dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductDialogViewModel,ProductViewModels"), contextViewModel.EntityId);
            // Read-only is set through reflection, so a dialog type without an IsReadOnly property
            // opens editable.
            if (dialogModel.GetType().GetProperty("IsReadOnly") != null)
            {
                dialogModel.GetType().GetProperty("IsReadOnly")?.SetValue(dialogModel, true, null);
            }

            return dialogModel;
        }

        /// <summary>
        /// Determines whether this instance can execute the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override bool CanExecute(MultiReviewAttachmentViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // Any entity id that is not a revision may open; a revision id may open only if it is
            // not a deleted-revision stub.
            return !(contextViewModel.EntityId is RevisionEntityId revEntityId) || !revEntityId.IsDeletedRevisionStub;
        }
    }
}
