using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {    
    /// <summary>
    /// Closes a test case dialog window.
    /// </summary>
    [CommandPosition(3200)]
    [CommandRequiredAccessRight(AccessKind.List)]
    [IsSessionContextIndependent]
    public class TestCaseDialogClosePaneCommand : ViewModelCommand<TestCaseDialogModel> {

        /// <summary>
        /// Service and operation ids passed to ExecuteOperation to release the lock on the test
        /// case when a writable dialog closes.
        /// </summary>
        private const string LOCK_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        private const string UNLOCK_OPERATION_ID = "Unlock";

        /// <summary>
        /// The predicate executed to check if the test case dialog window can be closed.
        /// </summary>
        /// <remarks>
        /// Used by pane service.
        /// </remarks>
        public static Predicate<ViewModel> CanClosePredicate {
            // Returned as a method group so the pane service can call the check without an
            // instance of this command.
            get { return CanClose; }
        }

        /// <summary>
        /// The action to execute to close the test case dialog window.
        /// </summary>
        /// <remarks>
        /// Used by pane service.
        /// </remarks>
        public static Action<ViewModel> CloseAction {
            get { return Close; }
        }

        /// <summary>
        /// Checks if the test case dialog can be closed.
        /// </summary>
        /// <param name="dialogModel">The dialog model of the test case dialog.</param>
        /// <returns>True to allow closing.</returns>
        /// <remarks>
        /// Might ask the user if all changes should be transmitted or the dialog should be canceled.
        /// </remarks>
        public static bool CanClose(ViewModel dialogModel) {
            // Any exception is reported and yields false, so a failing save keeps the dialog open
            // instead of losing the edit.
            try {
                var testCaseDialogModel = (TestCaseDialogModel)dialogModel;
                // Only a writable dialog with changes needs a decision; read-only or unchanged
                // dialogs close at once.
                if (testCaseDialogModel.IsDirty && !testCaseDialogModel.IsReadOnly) {
                    // A DialogResult of true means the result was already handled, so no question
                    // is asked; null counts as false.
                    if (!testCaseDialogModel.DialogResult.GetValueOrDefault()) {
                        // if there are parts in the dialog that are invalid
                        // the user can only cancel the edit no data will be saved
                        // the object will be unlocked in any case
                        if (!testCaseDialogModel.IsValid) {
                            // Invalid data cannot be saved, so the user may only confirm
                            // discarding the changes or keep the dialog open.
                            return ConfirmInvalidClose();
                        }
                        // OkYes saves and closes, Cancel closes without saving, and any other
                        // answer keeps the dialog open.
                        var result = ViewModelService.ViewService.ConfirmOrCancel(LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose"),
                                                                                  LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose"));
                        if (result == DialogResult.OK) {
                            // A null EntityId marks a test case not yet stored, so it is inserted
                            // instead of updated.
                            if (dialogModel.EntityId == null) {
                                ViewModelService.InsertViewModelAndQueryResult<TestCaseViewModel>(testCaseDialogModel, testCaseDialogModel, "AdditionalChildren", 0, false);
                            } else {
                                ViewModelService.UpdateViewModelAndQueryResult(testCaseDialogModel, testCaseDialogModel, false);
                            }
                            return true;
                        }
                        // Cancel here means close without saving, not keep the dialog open.
                        if (result == DialogResult.Cancel) {
                            return true;
                        }
                        return false;
                    }
                }
                return true;
            } catch (Exception exception) {
                ErrorProvider.Instance.AddError(exception);
                return false;
            }
        }

        /// <summary>
        /// Displays the user dialog for confirmation if test case can be closed.
        /// </summary>
        /// <returns></returns>
        private static bool ConfirmInvalidClose() {
            return ViewModelService.ViewService.Confirm(LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmInValidClose"),
                                                        LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmInValidClose"));
        }

        /// <summary>
        /// Triggers the closing, deregistration und unlocking of the test case dialog.
        /// </summary>
        /// <param name="viewModel">The view model of the test case dialog.</param>
        public static void Close(ViewModel viewModel) {
            // Close is reached through the pane service with a plain ViewModel, so the type is
            // checked before the cast.
            if (!(viewModel is TestCaseDialogModel)) {
                throw new ArgumentException("viewModel is not a TestCaseDialogModel.");
            }
            UnlockAndCloseTestCaseDialog((TestCaseDialogModel)viewModel);
        }

        private static void UnlockAndCloseTestCaseDialog(TestCaseDialogModel testCaseDialogModel) {
            try {
                // A read-only dialog never took the lock and a new test case has no entity, so
                // only a writable stored one is unlocked.
                if (!testCaseDialogModel.IsReadOnly && testCaseDialogModel.EntityId != null) {
                    ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_OPERATION_ID, testCaseDialogModel);
                }
            } catch (Exception exception) {
                ErrorProvider.Instance.AddError(exception);
            } finally {
                // Resets the wait cursor set in Execute, even when unlocking fails.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Closes a test case dialog window.
        /// </summary>
        /// <param name="contextViewModel">The view model of the test case dialog to close.</param>
        /// <param name="contextView">The view whose pane shall be closed.</param>
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView) {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try {
                // False marks the dialog as closed without a handled result, so CanClose may still
                // ask about unsaved changes.
                contextViewModel.DialogResult = false;
                // The model is removed from the factory before the panes close.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            } catch (Exception exception) {
                ErrorProvider.Instance.AddError(exception);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
