/*
 * Handles closing a requirement dialog pane. CanClose decides whether a dirty, editable dialog may
 * close, asking the user and saving when they agree. Close unlocks the requirement through the
 * lock service. Both are exposed as static delegates, CanClosePredicate and CloseAction, for
 * callers that hold only a ViewModel. Execute is the command path: under a busy cursor it marks
 * the dialog as not accepted, removes it from the view model factory and closes its panes. Errors
 * on each path are reported to ErrorProvider instead of thrown, except the type check in Close.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Class representing the logic for the RequirementDialogClosePaneCommand
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(4400)]
    [IsSessionContextIndependent]
    public class RequirementDialogClosePaneCommand : ViewModelCommand<RequirementDialogModel>
    {
        /// <summary>
        /// LOCK_SERVICE_ID
        /// </summary>
        private const String LOCK_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";

        /// <summary>
        /// UNLOCK_OPERATION_ID
        /// </summary>
        private const String UNLOCK_OPERATION_ID = "Unlock";

        /// <summary>
        /// CanClosePredicate
        /// </summary>
        public static Predicate<ViewModel> CanClosePredicate
        {
            get
            {
                // Exposes CanClose as a Predicate<ViewModel>.
                return CanClose;
            }
        }

        /// <summary>
        /// CloseAction
        /// </summary>
        public static Action<ViewModel> CloseAction
        {
            get
            {
                // Exposes Close as an Action<ViewModel>.
                return Close;
            }
        }     

        /// <summary>
        /// CanClose
        /// </summary>
        /// <param name="dialogModel">ViewModel</param>
        /// <returns>Boolean</returns>
        public static Boolean CanClose(ViewModel dialogModel)
        {
            try
            {
                // The cast throws for any other view model type. The catch below reports that and
                // returns false, which keeps the pane open.
                var requirementDialogModel = (RequirementDialogModel)dialogModel;

                // Clean or read-only dialogs skip every prompt and reach the final return true.
                if (requirementDialogModel.IsDirty && !requirementDialogModel.IsReadOnly)
                {
                    // A DialogResult of true, as the check-in command sets before saving, skips
                    // the prompt. A DialogResult of null or false leads on.
                    if (!requirementDialogModel.DialogResult.GetValueOrDefault())
                    {
                        // An invalid dialog is not saved; the user's answer to the confirmation
                        // becomes the result.
                        if (!requirementDialogModel.IsValid)
                        {
                            return ConfirmInvalidClose();
                        }
                        else
                        {
                            // A valid dialog gets three outcomes. Example: a dirty, editable,
                            // valid dialog with DialogResult null and EntityId null, where the
                            // user picks OK. It is inserted under AdditionalChildren and CanClose
                            // returns true.
                            DialogResult confirm = ViewModelService.ViewService.ConfirmOrCancel(
                                LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose"),
                                LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose"));

                            if (confirm == DialogResult.OK)
                            {
                                // A null EntityId is treated as a new requirement, so it is
                                // inserted rather than updated.
                                if (dialogModel.EntityId == null)
                                {
                                    ViewModelService.InsertViewModelAndQueryResult<SystemRequirementViewModel>(requirementDialogModel, requirementDialogModel, "AdditionalChildren");
                                }
                                else
                                {
                                    ViewModelService.UpdateViewModelAndQueryResult(requirementDialogModel, requirementDialogModel, false);
                                }
                                return true;
                            }
                            else if (confirm == DialogResult.Cancel)
                            {
                                // Cancel also lets the pane close, but without saving.
                                return true;
                            }
                            else
                            {
                                // Any other answer keeps the pane open.
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
                // A failed save or prompt keeps the pane open.
                return false;
            }
        }

        /// <summary>
        /// ConfirmInvalidClose
        /// </summary>
        /// <returns>true</returns>
        private static Boolean ConfirmInvalidClose()
        {
            // Returns the user's confirmation as is; true lets the invalid dialog close unsaved.
            return ViewModelService.ViewService.Confirm(
                LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmInValidClose"),
                LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmInValidClose"));
        }

        /// <summary>
        /// Close
        /// </summary>
        /// <param name="viewModel">viewModel</param>
        /// <exception cref="System.ArgumentException"></exception>
        public static void Close(ViewModel viewModel)
        {
            // Checked explicitly, so a wrong type fails with an ArgumentException rather than a
            // cast error.
            if (!(viewModel is RequirementDialogModel))
            {
                throw new System.ArgumentException("viewModel is not a RequirementDialogModel.");
            }

            UnlockAndCloseRequirementDialog((RequirementDialogModel)viewModel);
        }

        /// <summary>
        /// Unlocks requirement
        /// </summary>
        /// <param name="requirementDialogModel">Represents the RequirementDialogModel</param>
        private static void UnlockAndCloseRequirementDialog(RequirementDialogModel requirementDialogModel)
        {
            try
            {
                // only unlock if was loaded from DB
                if (!requirementDialogModel.IsReadOnly && requirementDialogModel.EntityId != null)
                {
                    // Errors from the unlock are reported below and not thrown.
                    ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_OPERATION_ID, requirementDialogModel, (ViewModel)null, null, true, null);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                // The cursor is reset on every path, even when no unlock ran.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        /// <param name="contextView">ContextView</param>
        /// <param name="executeAsync">ExecuteAsync</param>
        public override void Execute(RequirementDialogModel contextViewModel, Object contextView)
        {
            // The busy cursor stays until the finally block resets it, even when closing fails.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            
            try
            {
                // Marks the dialog as not accepted before it leaves the factory. CanClose treats
                // false like null.
                contextViewModel.DialogResult = false;

                //Remove requirement dialog from the view model factory. Requirement will not be updated.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                // Closes only the panes in the document content host, after the model has left the
                // factory.
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }
            catch (Exception e)
            {
                // Failures are reported rather than thrown.
                ErrorProvider.Instance.AddError(e);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
