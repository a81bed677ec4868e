/*
 * Shows a read-only activity dialog, as a window dialog, for the ActivityId of a
 * RequirementDialogRealizedByActivityViewModel. Execute holds a wait cursor around Init and the
 * show step and resets it in finally. When a window for the model is already open, it shows a
 * localized warning rather than a second dialog. Init resolves the activity dialog model type from
 * its assembly-qualified name at runtime and sets IsReadOnly through reflection. The command has
 * no CanExecute override.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Derives from ViewModelCommand, so unlike the requirement-opening commands it supplies no
    /// QueryViewModelToProceed.
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDialogRealizedByActivityViewOpenCommand :
        ViewModelCommand<RequirementDialogRealizedByActivityViewModel>
    {
        public override void Execute(RequirementDialogRealizedByActivityViewModel contextViewModel, Object contextView)
        {
            // Change mouse cursor to show that the program is busy.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                ViewModel dialogModel = Init(contextViewModel, contextView);
                // Open dialog only if it is not alreadyd open
                if (
                    !ViewModelService.ViewService.IsWindowOpen(
                        dialogModel))
                {
                    // On this path, the callback passed to ShowDialog removes the dialog model
                    // from ViewModelFactory.
                    ViewModelService.ViewService.ShowDialog(dialogModel, null, null,
                        delegate { ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true); });
                }
                else
                {
                    string messageBoxText =
                        
                            LocalizationService.Localize(
                                "_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption =
                        
                            LocalizationService.Localize(
                                "_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    // The warning is tied to contextViewModel, and the open window is left as it
                    // is.
                    ViewModelService.ViewService.ShowMessageBox(messageBoxText, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public ViewModel Init(RequirementDialogRealizedByActivityViewModel contextViewModel, Object contextView)
        {
            ViewModel dialogModel =
                ViewModelService.QueryViewModel(
                    Type.GetType("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityDialogModel,ActivityViewModels"),
                    contextViewModel.ActivityId, 32767);
            // If the resolved type has no IsReadOnly property, the model is returned without being
            // marked read-only.
            if (dialogModel.GetType().GetProperty("IsReadOnly") != null)
                dialogModel.GetType().GetProperty("IsReadOnly").SetValue(dialogModel, true, null);

            return dialogModel;
        }
    }
}
