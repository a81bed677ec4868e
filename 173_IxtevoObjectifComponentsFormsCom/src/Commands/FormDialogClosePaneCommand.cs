/*
 * Closes a form designer dialog and releases its lock. CanClose decides whether closing may go
 * ahead, asking to save dirty, editable element-property forms. Close checks the type and then
 * unlocks through LockService and removes the dialog's actions. Both are exposed as delegates
 * through CanClosePredicate and CloseAction. Execute marks the dialog result false, removes the
 * model from the view model factory and closes its panes under a wait cursor. Exceptions are
 * reported to ErrorProvider instead of being thrown, apart from the ArgumentException in Close.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using DialogResult = Ixtevo.RiaFramework.RiaViewModel.DialogResult;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Represents a command, closing the currently opened form designer dialog.
    /// </summary>
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1500)]
    public class FormDialogClosePaneCommand : ViewModelCommand<FormDialogModel>
    {                
        /// <summary>
        /// Paired with the Lock operation of the same service that the check-out command calls.
        /// </summary>
        private const string LOCK_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        private const string UNLOCK_OPERATION_ID = "Unlock";

        /// <summary>
        /// Command definition to close a dialog instance.
        /// </summary>
        public new static Predicate<ViewModel> CanClosePredicate => new Predicate<ViewModel>(CanClose);

        /// <summary>
        /// Command definition to close a dialog instance.
        /// </summary>
        public new static Action<ViewModel> CloseAction => new Action<ViewModel>(Close);

        /// <summary>
        /// Determines whether this command can be executed or not.
        /// </summary>
        public static bool CanClose(ViewModel dialogModel)
        {
            bool flag;
            try
            {
                FormDialogModel formDialogModel = (FormDialogModel)dialogModel;
                // A prompt appears only when all four hold: dirty, not read-only, DialogResult not
                // true (null counts as false), and usage EditElementProperties. Every other case
                // falls through and allows closing without asking.
                if (formDialogModel.IsDirty && !formDialogModel.IsReadOnly && (!formDialogModel.DialogResult.GetValueOrDefault() && formDialogModel.FormUsageKind == FormUsageKind.EditElementProperties))
                {
                    // Invalid data skips the save offer; the user only confirms closing, and that
                    // answer is returned directly.
                    if (!formDialogModel.IsValid || !formDialogModel.SelfAndChildrenAreValid)
                    {
                        flag = FormDialogClosePaneCommand.ConfirmInvalidClose();
                        return flag;
                    }

                    // Three outcomes: Yes saves and then allows closing, No allows closing and
                    // discards the changes, and any other result keeps the dialog open.
                    DialogResult dialogResult = ViewModelService.ViewService.ConfirmOrCancel(LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose"), LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose"));
                    if (dialogResult == DialogResult.Yes)
                    {
                        // The save runs synchronously with no view before true is returned; its
                        // outcome is not checked here.
                        new FormDialogSaveCommand().Execute(formDialogModel, null);
                        flag = true;
                        return flag;
                    }

                    if (dialogResult != DialogResult.No)
                    {
                        flag = false;
                        return flag;
                    }
                }
                flag = true;
            }
            catch (Exception exception)
            {
                // A failure while checking or saving is reported and blocks the close.
                ErrorProvider.Instance.AddError(exception);
                flag = false;
            }

            return flag;
        }

        private static bool ConfirmInvalidClose()
        {
            return ViewModelService.ViewService.Confirm(LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmInValidClose"), LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmInValidClose"), null);
        }

        /// <summary>
        /// Command definition to close a dialog instance.
        /// </summary>
        public static void Close(ViewModel viewModel)
        {
            if (!(viewModel is FormDialogModel))
            {
                throw new ArgumentException("viewModel is not a FormDialogModel.");
            }

            FormDialogClosePaneCommand.UnlockAndCloseFormDialog((FormDialogModel)viewModel);
        }

        private static void UnlockAndCloseFormDialog(FormDialogModel formDialogModel)
        {
            try
            {
                // The unlock call is made only for editable dialogs that have an entity id;
                // read-only dialogs skip it.
                if (!formDialogModel.IsReadOnly && formDialogModel.EntityId != null)
                {
                    ViewModelService.ExecuteOperation(FormDialogClosePaneCommand.LOCK_SERVICE_ID, FormDialogClosePaneCommand.UNLOCK_OPERATION_ID, formDialogModel, (ViewModel)null, null, true);
                }
                // RemoveActions shares the try with the unlock, so it is skipped when the unlock
                // throws.
                formDialogModel.RemoveActions();
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
            finally
            {
                // The cursor is reset in every case, including after an error.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="contextView">The view that the command is operating on.</param>
        public override void Execute(FormDialogModel contextViewModel, object contextView)
        {
            // The wait cursor covers the whole close and is always reset in the finally block
            // below.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                contextViewModel.DialogResult = false;
                // The model leaves the factory before its panes are closed.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }            
        }
    }
}
