/*
 * Shows the stakeholder referenced by a correlation's CorrelationFromStakeholder as a read-only
 * StakeholderDialogModel. Execute sets a busy cursor and builds the model through Init. If a
 * window for that model is already open, it shows a localized warning; otherwise it shows the
 * dialog and removes the model from the factory when it closes. QueryViewModelToProceed builds the
 * same read-only model for the ProceedToNextViewCmd flow, but returns null for a null entity id.
 * Both paths reset the cursor in a finally block, so an exception cannot leave it busy.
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
    public class StakeholderCorrelationFromRshipViewOpenCommand : ProceedToNextViewCmd<StakeholderCorrelationFromRshipViewModel, StakeholderDialogModel>
    {

        public override void Execute(StakeholderCorrelationFromRshipViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                // Init queries without checking the entity id; the null case is handled only in
                // QueryViewModelToProceed.
                var dialogModel = Init(contextViewModel, contextView);

                // The open-window test is made on the freshly queried model. When it is true, a
                // second dialog is not shown and the message box appears instead.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    // Message and caption come from resource keys specific to this command.
                    var warnMessage = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("_MESSAGE_|StakeholderCorrelationFromRshipViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    var warnCaption = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("_MESSAGE_|StakeholderCorrelationFromRshipViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(warnMessage, warnCaption, contextViewModel);
                }
                else
                {
                    // The close callback ignores the result and drops the dialog model from the
                    // factory every time.
                    ViewModelService.ViewService.ShowDialog(dialogModel, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
                }
            }
            finally
            {
                // Undoes the busy cursor whether the dialog was shown, the warning was shown, or
                // an exception was thrown.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public StakeholderDialogModel Init(StakeholderCorrelationFromRshipViewModel contextViewModel, object contextView)
        {
            // Read-only is set after the query, so the model is marked read-only whatever access
            // the user has.
            var dialogModel = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.CorrelationFromStakeholder.EntityId);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        public override StakeholderDialogModel QueryViewModelToProceed(StakeholderCorrelationFromRshipViewModel contextViewModel)
        {
            // A null entity id returns null without changing the cursor, so callers of this
            // override must accept a null result.
            if (contextViewModel.CorrelationFromStakeholder.EntityId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
                try
                {
                    var viewModelToProceed = ViewModelService.QueryViewModel<StakeholderDialogModel>(contextViewModel.CorrelationFromStakeholder.EntityId);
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
