/*
 * Opens the requirement that a derived-from entry points to, as a read-only requirement dialog.
 * Execute shows it in a floating pane, unless a pane for it is already open, in which case a
 * localized warning appears instead. QueryViewModelToProceed gives the proceed-to-next-view base
 * the same read-only dialog, or null when the target has no entity id. CanExecute disables the
 * command when the target is a deleted revision stub.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class RequirementDialogDerivedFromViewOpenCommand : ProceedToNextViewCmd<RequirementDialogDerivedFromViewModel, RequirementDialogModel>
    {
        public override void Execute(RequirementDialogDerivedFromViewModel contextViewModel, object contextView)
        {
            // The finally block resets the cursor on every exit, including the early return after
            // the pane opens.
            ViewModelService.CursorService.StronglyOverrideCursor();

            try
            {
                RequirementDialogModel view = Init(contextViewModel, contextView);

                // A new floating pane opens only when this dialog model is not already shown; the
                // return skips the warning.
                if (!WpfViewService.PaneService.IsPaneOpened(view, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(view, false, null);
                    return;
                }

                string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");

                ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public RequirementDialogModel Init(RequirementDialogDerivedFromViewModel contextViewModel, object contextView)
        {
            // Queries the target requirement's dialog by entity id and makes it read-only before
            // it is displayed.
            RequirementDialogModel requirementdDalog = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.TargetRequirement.EntityId);
            requirementdDalog.IsReadOnly = true;

            return requirementdDalog;
        }

        public override RequirementDialogModel QueryViewModelToProceed(RequirementDialogDerivedFromViewModel contextViewModel)
        {
            RequirementDialogModel rdm;
            // A target without an entity id yields null right away, without touching the cursor.
            if (contextViewModel.TargetRequirement.EntityId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor();
                try
                {
                    RequirementDialogModel requirementDialog = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.TargetRequirement.EntityId);
                    requirementDialog.IsReadOnly = true;
                    rdm = requirementDialog;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            else { return null; }
            return rdm;
        }

        public override bool CanExecute(RequirementDialogDerivedFromViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;
            // The as cast yields null for non-revision ids and ?. yields null for a missing
            // target; both allow execution, and only a revision id marked as a deleted stub blocks
            // it.
            RevisionEntityId eId = contextViewModel.TargetRequirement?.EntityId as RevisionEntityId;
            return eId == null || !eId.IsDeletedRevisionStub;
        }
    }
}
