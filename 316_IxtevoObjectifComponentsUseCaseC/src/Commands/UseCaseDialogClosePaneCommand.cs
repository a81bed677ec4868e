/*
 * Governs closing a use case dialog pane. CanClose decides whether the pane may close, and first
 * prompts to save, discard or cancel when the dialog has unsaved editable changes. Close releases
 * the entity lock when the dialog was in edit mode. CanClosePredicate and CloseAction expose both
 * as delegates. Execute is the command itself: it marks the dialog as cancelled, drops it from the
 * view model factory and closes its panes in the document host.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(4500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UseCaseDialogClosePaneCommand : ViewModelCommand<UseCaseDialogModel>
    {
        public static Predicate<ViewModel> CanClosePredicate => CanClose;

        public static Action<ViewModel> CloseAction => Close;

        public static bool CanClose(ViewModel dialogModel)
        {
            try
            {
                var model = (UseCaseDialogModel)dialogModel;

                // Prompts only for a dirty, editable dialog whose result is not already true;
                // check-in and create set it to true, so their own closing skips this. Any other
                // state falls through and returns true.
                if (model.IsDirty && !model.IsReadOnly && model.DialogResult != true)
                {
                    if (model.IsValid == false)
                    {
                        // An invalid model is not saved; the user may only confirm closing without
                        // it or keep the pane open.
                        return ConfirmInvalidClose();
                    }

                    DialogResult result = ViewModelService.ViewService.ConfirmOrCancel(
                        LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose"),
                        LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose"));

                    if (result == DialogResult.OK)
                    {
                        // Only update the viewmodel if it is not newly created
                        if (dialogModel.EntityId == null)
                        {
                            // A model with no entity id yet is inserted, together with its
                            // AdditionalChildren; one that already has an id is updated.
                            ViewModelService.InsertViewModelAndQueryResult<UseCaseDialogModel>(model, model, "AdditionalChildren");
                        }
                        else
                        {
                            ViewModelService.UpdateViewModelAndQueryResult(model, model);
                        }

                        return true;
                    }

                    if (result == DialogResult.No)
                    {
                        // No discards the edits and closes; any other answer, such as cancel,
                        // keeps the pane open.
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);

                // A failed save or prompt is reported and keeps the pane open.
                return false;
            }

            return true;
        }

        private static bool ConfirmInvalidClose()
        {
            return ViewModelService.ViewService.Confirm(
                LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmInValidClose"),
                LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmInValidClose"));
        }

        public static void Close(ViewModel viewModel)
        {
            // Throws for any other type, null included, because the cast below needs a
            // UseCaseDialogModel.
            if (!(viewModel is UseCaseDialogModel))
            {
                throw new ArgumentException("viewModel is not a UseCaseDialogModel.");
            }

            UnlockAndCloseUseCaseDialog((UseCaseDialogModel)viewModel);
        }

        #region Implementation

        #region Other stuff

        private const string LOCK_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        private const string UNLOCK_OPERATION_ID = "Unlock";

        #endregion Other stuff

        private static void UnlockAndCloseUseCaseDialog(UseCaseDialogModel testCaseDialogModel)
        {
            try
            {
                // Only an editable dialog for an existing entity is unlocked; a read-only or
                // never-saved dialog is skipped.
                if (!testCaseDialogModel.IsReadOnly && testCaseDialogModel.EntityId != null)
                {
                    ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_OPERATION_ID, testCaseDialogModel, (ViewModel)null, null, true);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                // Resets any override cursor whether the unlock succeeded or not.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                // False marks the dialog as cancelled, and removing it from the factory makes the
                // next open query it anew.
                contextViewModel.DialogResult = false;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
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

        #endregion Implementation
    }
}
