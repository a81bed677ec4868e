/*
 * Shows a read-only goal dialog for the element referenced by a DerivingGoalViewModel, using a
 * window dialog rather than a floating pane. Execute holds a wait cursor around Init and the show
 * step, resetting it in finally. It opens the dialog only when no window is open for the model,
 * and otherwise warns with a localized message. Init resolves the goal dialog model type by its
 * assembly-qualified name and sets IsReadOnly by reflection. CanExecute disables the command for
 * ids that are deleted revision stubs.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DerivingGoalViewOpenCommand : ViewModelCommand<DerivingGoalViewModel>
    {
        public override void Execute(DerivingGoalViewModel contextViewModel, Object contextView)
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
                    // The callback given last to ShowDialog removes this dialog model instance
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
                    ViewModelService.ViewService.ShowMessageBox(messageBoxText, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public ViewModel Init(DerivingGoalViewModel contextViewModel, Object contextView)
        {
            ViewModel diagramModel = ViewModelService.QueryViewModel(
                Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDialogModel,GoalViewModels"),
                contextViewModel.ServerElementId);
            // The property lookup runs on the runtime type; without an IsReadOnly property the
            // model comes back unchanged.
            if (diagramModel.GetType().GetProperty("IsReadOnly") != null)
                diagramModel.GetType().GetProperty("IsReadOnly").SetValue(diagramModel, true, null);

            return diagramModel;
        }

        public override bool CanExecute(DerivingGoalViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;
            var revId = contextViewModel.ServerElementId as RevisionEntityId;
            // A ServerElementId that is not a RevisionEntityId casts to null and leaves the
            // command enabled; only a deleted revision stub returns false.
            return revId == null || !revId.IsDeletedRevisionStub;
        }
    }
}
