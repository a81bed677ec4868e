/*
 * Opens, read-only, the dialog of the stakeholder referenced by an interested-stakeholder
 * relation. Execute gets the dialog model from Init, shows a localized warning if a window for
 * that model is already open, and otherwise shows the dialog, dropping the model from
 * ViewModelFactory when it closes. QueryViewModelToProceed gives the ProceedToNextViewCmd base the
 * same read-only model, or null when StakeholderId is unset. Both paths override the cursor for
 * the duration and reset it in a finally block.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Displays the StakeholdeDialogModel of the stakeholder associated with the given (interested) Stakeholder relation
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [CommandPositionAttribute(1300)]
    public class InterestedStakeholderViewOpenCommand : ProceedToNextViewCmd<InterestedStakeholderViewModel,
                                                                                StakeholderDialogModel>
    {
        public override void Execute(InterestedStakeholderViewModel contextViewModel, Object contextView)
        {
            // The reset sits in finally, so an exception from Init or the view service can't leave
            // the cursor overridden.
            ViewModelService.CursorService.StronglyOverrideCursor();
            try
            {
                StakeholderDialogModel dialogModel;
                dialogModel = Init(contextViewModel, contextView);

                // A model that already has a window gets the warning instead of a second dialog.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                }
                else
                {
                    // The close callback ignores the dialog result: whatever the outcome, the
                    // model is removed from the factory with true as the second argument.
                    ViewModelService.ViewService.ShowDialog(dialogModel, null, null, dialogResult => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Called from Execute, which already holds the cursor override.
        /// </summary>
        public StakeholderDialogModel Init(InterestedStakeholderViewModel contextViewModel, Object contextView)
        {
            StakeholderDialogModel targetViewModel;
            targetViewModel = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.StakeholderId);
            // The queried model is flagged read-only before any view is shown for it.
            targetViewModel.IsReadOnly = true;
            return targetViewModel;
        }

        public override StakeholderDialogModel QueryViewModelToProceed(InterestedStakeholderViewModel contextViewModel)
        {
            // Without a stakeholder id this returns null and never touches the cursor.
            if (contextViewModel.StakeholderId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor();
                try
                {
                    StakeholderDialogModel targetViewModel;
                    targetViewModel = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.StakeholderId);
                    targetViewModel.IsReadOnly = true;
                    return targetViewModel;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }

            return null;
        }
    }
}
