/*
 * Shows the stakeholder named by a correlation's CorrelationToStakeholder in a read-only
 * StakeholderDialogModel. Execute shows a busy cursor and builds the model via Init. It then warns
 * with a localized message box if a window for that model is already open; otherwise it shows the
 * dialog and removes the model from the factory on close. QueryViewModelToProceed serves the
 * ProceedToNextViewCmd flow with the same read-only model, or null when the entity id is null.
 * Each path restores the cursor in finally.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class StakeholderCorrelationToRshipViewOpenCommand : ProceedToNextViewCmd<StakeholderCorrelationToRshipViewModel, StakeholderDialogModel>
    {

        public override void Execute(StakeholderCorrelationToRshipViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                // Init performs no null check on the entity id; only QueryViewModelToProceed
                // guards that case.
                var dialogModel = Init(contextViewModel, contextView);

                // If IsWindowOpen reports a window for this model, the command warns instead of
                // opening a duplicate dialog.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    // Both texts are localized from keys reserved for this command's already-open
                    // warning.
                    var warnMessage = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("_MESSAGE_|StakeholderCorrelationToRshipViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    var warnCaption = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("_MESSAGE_|StakeholderCorrelationToRshipViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(warnMessage, warnCaption, contextViewModel);
                }
                else
                {
                    // The dialog result is ignored, and the model leaves the factory whichever way
                    // the dialog closes.
                    ViewModelService.ViewService.ShowDialog(dialogModel, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
                }
            }
            finally
            {
                // Restores the cursor on every exit from the try block, including exceptions.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public StakeholderDialogModel Init(StakeholderCorrelationToRshipViewModel contextViewModel, object contextView)
        {
            // IsReadOnly is forced to true after the query, regardless of the user's write access.
            var dialogModel = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.CorrelationToStakeholder.EntityId);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        public override StakeholderDialogModel QueryViewModelToProceed(StakeholderCorrelationToRshipViewModel contextViewModel)
        {
            // When the entity id is null, the method skips the cursor change and returns null,
            // which callers must handle.
            if (contextViewModel.CorrelationToStakeholder.EntityId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
                try
                {
                    var viewModelToProceed = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.CorrelationToStakeholder.EntityId);
                    // Matches Init, so both entry points produce a read-only model.
                    viewModelToProceed.IsReadOnly = true;
                    return viewModelToProceed;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            else
            {
                return null;
            }
        }
    }
}
