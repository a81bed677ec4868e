/*
 * Opens a read-only RequirementDialogModel for the RequirementId of a
 * GoalDerivedRequirementViewModel. Execute gets the model from Init under a wait cursor and opens
 * it as a floating pane. If a pane for the model is already open, it shows a localized warning
 * instead, and it resets the cursor in finally on every path. QueryViewModelToProceed serves the
 * ProceedToNextViewCmd base with the same read-only model, but returns null when there is no id.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GoalDerivedRequirementViewOpenCommand :
        ProceedToNextViewCmd<GoalDerivedRequirementViewModel, RequirementDialogModel>
    {
        public override void Execute(GoalDerivedRequirementViewModel contextViewModel, Object contextView)
        {
            // Change mouse cursor to show that the program is busy.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                // A query that throws skips both branches below; the finally block still restores
                // the cursor.
                RequirementDialogModel dialogModel = Init(contextViewModel, contextView);

                // Open dialog only if it is not alreadyd open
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
                    // The warning is tied to contextViewModel, and the pane that is already open
                    // stays as it is.
                    ViewModelService.ViewService.ShowMessageBox(messageBoxText, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public RequirementDialogModel Init(GoalDerivedRequirementViewModel contextViewModel, Object contextView)
        {
            RequirementDialogModel rqDialog =
                ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.RequirementId);
            // Read-only is set here rather than by the caller, so every model Init hands out is
            // read-only.
            rqDialog.IsReadOnly = true;
            return rqDialog;
        }

        public override RequirementDialogModel QueryViewModelToProceed(GoalDerivedRequirementViewModel contextViewModel)
        {
            // A null id returns before the wait cursor is set, so there is no override to reset.
            if (contextViewModel.RequirementId == null)
                return null;

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                RequirementDialogModel rqDialog =
                    ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.RequirementId);
                rqDialog.IsReadOnly = true;
                return rqDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
