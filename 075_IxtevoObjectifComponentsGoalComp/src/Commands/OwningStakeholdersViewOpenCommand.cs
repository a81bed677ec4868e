/*
 * Opens, read-only, the dialog of the stakeholder given by SourceStakeholderId of an
 * owning-stakeholders view model. Execute takes the model from Init and either warns through a
 * localized message box, when a window for it is already open, or shows it as a dialog whose close
 * removes the model from ViewModelFactory. QueryViewModelToProceed returns the same read-only
 * model to the ProceedToNextViewCmd base, or null when SourceStakeholderId is null. Both paths
 * wrap their work in a cursor override that is reset in finally.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Displays a StakeholderDialogModel of the stakeholder being the owner of the given views context source goal
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [CommandPositionAttribute(1200)]
    public class OwningStakeholdersViewOpenCommand : ProceedToNextViewCmd<OwningStakeholdersViewModel,
                                                                            StakeholderDialogModel>
    {
        public override void Execute(OwningStakeholdersViewModel contextViewModel, Object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor();
            try
            {
                StakeholderDialogModel dialogModel;
                // The model comes from Init, already flagged read-only, before the open-window
                // test.
                dialogModel = Init(contextViewModel, contextView);

                // When the model already has a window, no second dialog is shown, only the
                // warning.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                }
                else
                {
                    // Removal runs whatever the dialog result, with true as the second argument to
                    // RemoveViewModelInstanceFromFactory.
                    ViewModelService.ViewService.ShowDialog(dialogModel, null, null, dialogResult => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Uses SourceStakeholderId as the query key; it's called from Execute, which already holds
        /// the cursor override.
        /// </summary>
        public StakeholderDialogModel Init(OwningStakeholdersViewModel contextViewModel, Object contextView)
        {
            StakeholderDialogModel targetViewModel;
            targetViewModel = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.SourceStakeholderId);
            targetViewModel.IsReadOnly = true;
            return targetViewModel;
        }

        public override StakeholderDialogModel QueryViewModelToProceed(OwningStakeholdersViewModel contextViewModel)
        {
            // A null SourceStakeholderId skips both the query and the cursor, and returns null.
            if (contextViewModel.SourceStakeholderId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor();
                try
                {
                    StakeholderDialogModel targetViewModel;
                    targetViewModel = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.SourceStakeholderId);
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
