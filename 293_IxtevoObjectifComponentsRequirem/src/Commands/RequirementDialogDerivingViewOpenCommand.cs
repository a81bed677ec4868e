/*
 * Opens a read-only RequirementDialogModel for the SourceRequirement of a
 * RequirementDialogDerivingViewModel. Execute obtains the model from Init under a wait cursor and
 * opens it as a floating pane, or shows a localized warning when a pane for it is already open.
 * The finally block resets the cursor in either case, and also if Init throws.
 * QueryViewModelToProceed gives the ProceedToNextViewCmd base the same read-only model, or null
 * when the source has no EntityId. CanExecute blocks the command when the source id is a deleted
 * revision stub.
 */
using System;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDialogDerivingViewOpenCommand :
        ProceedToNextViewCmd<RequirementDialogDerivingViewModel, RequirementDialogModel>
    {
        public override void Execute(RequirementDialogDerivingViewModel contextViewModel, Object contextView)
        {
            // Change mouse cursor to show that the program is busy.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                // Init reads SourceRequirement.EntityId directly, so SourceRequirement must be set
                // when Execute runs.
                RequirementDialogModel dialogModel = Init(contextViewModel, contextView);

                // Open dialog only if it is not already open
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
                    ViewModelService.ViewService.ShowMessageBox(messageBoxText, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public RequirementDialogModel Init(RequirementDialogDerivingViewModel contextViewModel, Object contextView)
        {
            RequirementDialogModel dialogModel =
                ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.SourceRequirement.EntityId);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        public override RequirementDialogModel QueryViewModelToProceed(RequirementDialogDerivingViewModel contextViewModel)
        {
            // A null EntityId returns null before the cursor is overridden, and SourceRequirement
            // must be non-null at this point.
            if (contextViewModel.SourceRequirement.EntityId == null)
                return null;

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                RequirementDialogModel rqDialog =
                    ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.SourceRequirement.EntityId);
                // This is the same read-only marking as in Init, so a model reached through the
                // proceed path is no more editable than one opened by Execute.
                rqDialog.IsReadOnly = true;
                return rqDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(RequirementDialogDerivingViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;
            var revId = contextViewModel.SourceRequirement?.EntityId as RevisionEntityId;
            // A null SourceRequirement or an id that is not a revision id leaves revId null and
            // the command enabled; only a deleted revision stub returns false.
            return revId == null || !revId.IsDeletedRevisionStub;
        }
    }
}
