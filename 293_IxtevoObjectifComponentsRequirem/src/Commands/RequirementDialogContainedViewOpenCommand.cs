/*
 * Opens a read-only RequirementDialogModel for the TargetRequirement of a
 * RequirementDialogContainedViewModel as a floating pane, or hands that model to the
 * ProceedToNextViewCmd base through QueryViewModelToProceed. Execute returns early when the target
 * or its EntityId is missing; otherwise it queries the model through Init under a wait cursor. If
 * a pane for the model is already open, it shows a localized warning, and the cursor is reset in
 * finally, also on the early return. CanExecute enables the command for a missing target and
 * disables it only when the id is a deleted revision stub.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDialogContainedViewOpenCommand :
        ProceedToNextViewCmd<RequirementDialogContainedViewModel, RequirementDialogModel>
    {
        public override void Execute(RequirementDialogContainedViewModel contextViewModel, Object contextView)
        {
            // Change mouse cursor to show that the program is busy.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                // Init dereferences TargetRequirement without a null check. CanExecute tolerates a
                // null TargetRequirement, so a missing target or id returns here first.
                if (contextViewModel.TargetRequirement?.EntityId == null)
                    return;
                RequirementDialogModel dialogModel = Init(contextViewModel, contextView);
                // If a pane for the model is already open, a second one is not opened; the user
                // gets the localized warning instead.
                if (!WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
                }
                else
                {
                    string messageBoxText =
                        
                            LocalizationService.Localize(
                                "_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption =
                        
                            LocalizationService.Localize(
                                "_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(messageBoxText, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public RequirementDialogModel Init(RequirementDialogContainedViewModel contextViewModel, Object contextView)
        {
            RequirementDialogModel dialogModel =
                ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.TargetRequirement.EntityId);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        public override RequirementDialogModel QueryViewModelToProceed(
            RequirementDialogContainedViewModel contextViewModel)
        {
            // The null-conditional covers both a null TargetRequirement and a null EntityId,
            // returning null before any cursor change.
            if (contextViewModel.TargetRequirement?.EntityId == null)
                return null;

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                RequirementDialogModel rqDialog =
                    ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.TargetRequirement.EntityId);
                rqDialog.IsReadOnly = true;
                return rqDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(RequirementDialogContainedViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;
            var revId = contextViewModel.TargetRequirement?.EntityId as RevisionEntityId;
            // Example: with TargetRequirement null, revId is null and the command stays enabled;
            // the guard in Execute then makes it do nothing.
            return revId == null || !revId.IsDeletedRevisionStub;
        }
    }
}
