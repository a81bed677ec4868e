/*
 * Opens a read-only RequirementDialogModel for the requirement referenced by a
 * DerivedRequirementViewModel. Execute opens it directly as a floating pane, and
 * QueryViewModelToProceed hands it to the ProceedToNextViewCmd base. Execute wraps Init in a wait
 * cursor that finally resets, and shows a localized warning instead of a second pane when one is
 * already open for the model. Both paths query the view model service by RequirementId and set
 * IsReadOnly before handing the model on.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DerivedRequirementViewOpenCommand :
        ProceedToNextViewCmd<DerivedRequirementViewModel, RequirementDialogModel>
    {
        public override void Execute(DerivedRequirementViewModel contextViewModel, Object contextView)
        {
            // Change mouse cursor to show that the program is busy.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                RequirementDialogModel dialogModel = Init(contextViewModel, contextView);

                // Open dialog only if it is not alreadyd open
                if (!WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
                }
                else
                {
                    // The warning is tied to contextViewModel, and the existing pane is left
                    // untouched.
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

        /// <summary>
        /// Marks the queried model read-only before returning it, so the pane opened by Execute
        /// never shows it as editable.
        /// </summary>
        public RequirementDialogModel Init(DerivedRequirementViewModel contextViewModel, Object contextView)
        {
            RequirementDialogModel rqDialog =
                ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.RequirementId);
            rqDialog.IsReadOnly = true;
            return rqDialog;
        }

        /// <summary>
        /// Returns null without touching the cursor when there is no RequirementId. Otherwise it
        /// builds the same read-only model as Init under its own wait cursor, which finally resets
        /// even when the query throws.
        /// </summary>
        public override RequirementDialogModel QueryViewModelToProceed(DerivedRequirementViewModel contextViewModel)
        {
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
