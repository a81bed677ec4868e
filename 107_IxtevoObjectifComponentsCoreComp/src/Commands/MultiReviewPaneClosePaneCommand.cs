namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;

    /// <summary>
    /// Closes the multi review pane.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class MultiReviewPaneClosePaneCommand : ViewModelCommand<MultiReviewPaneModel>
    {
        /// <summary>
        /// Gets a value that indicates whether the pane can close.
        /// </summary>
        /// <value>The view is closed.</value>
        /// <returns>True if the pane can close, otherwise false.</returns>
        public static Predicate<ViewModel> CanClosePredicate => CanClose;

        /// <summary>
        /// Gets a value that indicates whether the pane can close.
        /// </summary>
        /// <value>The view is closed.</value>
        /// <returns>True if the pane can close, otherwise false.</returns>
        public static bool CanClose(ViewModel contextModel)
        {
            try
            {
                // Any model that is not a multi review pane is never held open by this check.
                if (contextModel is not MultiReviewPaneModel multiReviewPaneModel)
                {
                    return true;
                }

                bool isSelectedReviewDirty = multiReviewPaneModel.SelectedReview is { IsDirty: true };
                bool isCommentDirty = multiReviewPaneModel.Comment is { IsDirty: true };

                // With nothing dirty there is no prompt, and closing goes ahead.
                if (!isSelectedReviewDirty && !isCommentDirty)
                {
                    return true;
                }


                var promptCaption = LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose");
                var promptQuestion = LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose");
                var confirmationResult = ViewModelService.ViewService.ConfirmOrCancel(promptQuestion, promptCaption);

                // Cancel keeps the pane open; any other result besides OK closes it without
                // saving.
                if (confirmationResult == DialogResult.Cancel)
                {
                    return false;
                }

                if (confirmationResult == DialogResult.OK)
                {
                    // The review is saved before the comment, and each is saved only if it was
                    // dirty.
                    if (isSelectedReviewDirty)
                    {
                        new ReviewCommentDialogSaveCommand().Execute(multiReviewPaneModel.SelectedReview, null);
                    }

                    if (isCommentDirty)
                    {
                        MultiReviewPaneUpdateMultiReviewCommand.Execute(multiReviewPaneModel);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return false;
            }
        }

        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(MultiReviewPaneModel contextViewModel, object? contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // The view model leaves the factory before its panes close.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
