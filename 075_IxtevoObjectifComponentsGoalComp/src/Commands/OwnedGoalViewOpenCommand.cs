/*
 * Opens, read-only, the goal dialog for the goal targeted by an owned-goal relation. Execute
 * obtains the GoalDialogModel from Init, warns with a localized message box when a window for it
 * is already open, and otherwise shows the dialog and removes the model from ViewModelFactory on
 * close. QueryViewModelToProceed supplies the same read-only model to the ProceedToNextViewCmd
 * base, or null without a TargetGoalId. CanExecute blocks targets that are deleted revision stubs.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Displays the GoalDialog of the Goal being the target of the given OwnedGoal(Relation)ViewModel context
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [CommandPositionAttribute(1000)]
    public class OwnedGoalViewOpenCommand : ProceedToNextViewCmd<OwnedGoalViewModel,
                                                                    GoalDialogModel>
    {
        public override void Execute(OwnedGoalViewModel contextViewModel, Object contextView)
        {
            // The cursor override is paired with the reset in finally, which covers exceptions
            // from Init and the view service.
            ViewModelService.CursorService.StronglyOverrideCursor();
            try
            {
                GoalDialogModel dialogModel;
                dialogModel = Init(contextViewModel, contextView);

                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                }
                else
                {
                    // The callback runs for any dialog result and removes this model instance from
                    // the factory.
                    ViewModelService.ViewService.ShowDialog(dialogModel, null, null, dialogResult => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Runs inside Execute's cursor override and sets the read-only flag before the open-window
        /// check.
        /// </summary>
        public GoalDialogModel Init(OwnedGoalViewModel contextViewModel, Object contextView)
        {
            GoalDialogModel targetViewModel;
            targetViewModel = ViewModelService.QueryViewModel<GoalDialogModel>(contextViewModel.TargetGoalId);
            targetViewModel.IsReadOnly = true;
            return targetViewModel;
        }

        public override GoalDialogModel QueryViewModelToProceed(OwnedGoalViewModel contextViewModel)
        {
            // A missing TargetGoalId returns null without overriding the cursor.
            if (contextViewModel.TargetGoalId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor();
                try
                {
                    GoalDialogModel targetViewModel;
                    targetViewModel = ViewModelService.QueryViewModel<GoalDialogModel>(contextViewModel.TargetGoalId);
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

        public override bool CanExecute(OwnedGoalViewModel contextViewModel)
        {
            // The base check runs first, and a false from it is returned unchanged.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // Example: a plain entity id gives true, while a RevisionEntityId with
            // IsDeletedRevisionStub true gives false and disables the command.
            return (contextViewModel.TargetGoalId as RevisionEntityId) == null
                   || (!((RevisionEntityId)contextViewModel.TargetGoalId).IsDeletedRevisionStub);
        }
    }
}
