/*
 * Opens a read-only RequirementDialogModel for the RequirementtId of a
 * SatisfiedRequirementViewModel. Execute takes the model from Init under a wait cursor and opens
 * it as a floating pane, or shows a localized warning when a pane for it is already open. The
 * cursor is reset in finally whichever branch runs. QueryViewModelToProceed hands the
 * ProceedToNextViewCmd base the same read-only model, or null when RequirementtId is null.
 * CanExecute turns the command off when RequirementtId is a deleted revision stub.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SatisfiedRequirementViewOpenCommand :
        ProceedToNextViewCmd<SatisfiedRequirementViewModel, RequirementDialogModel>
    {
        public override void Execute(SatisfiedRequirementViewModel contextViewModel, Object contextView)
        {
            // Change mouse cursor to show that the program is busy.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));

            try
            {
                RequirementDialogModel dialogModel = Init(contextViewModel, contextView);

                // Open dialog only if it is not already open
                if (!WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
                {
                    // The pane opens only when IsPaneOpened reports none for this model, so
                    // executing again brings the warning, not a duplicate pane.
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

        public RequirementDialogModel Init(SatisfiedRequirementViewModel contextViewModel, Object contextView)
        {
            RequirementDialogModel rqDialog =
                ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.RequirementtId);
            // Read-only is set before the model reaches any pane, so the user cannot edit the
            // requirement from this view.
            rqDialog.IsReadOnly = true;
            return rqDialog;
        }

        public override RequirementDialogModel QueryViewModelToProceed(SatisfiedRequirementViewModel contextViewModel)
        {
            // A null RequirementtId returns null before the cursor is overridden, so no reset is
            // owed.
            if (contextViewModel.RequirementtId == null)
                return null;

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                RequirementDialogModel rqDialog =
                    ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.RequirementtId);
                rqDialog.IsReadOnly = true;
                // Returning from inside try still runs finally, which resets the cursor before the
                // caller receives the model.
                return rqDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(SatisfiedRequirementViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;
            var revId = contextViewModel.RequirementtId as RevisionEntityId;
            // Example: a RequirementtId that is a RevisionEntityId with IsDeletedRevisionStub
            // false casts successfully and returns true; with IsDeletedRevisionStub true it
            // returns false.
            return revId == null || !revId.IsDeletedRevisionStub;
        }
    }
}
