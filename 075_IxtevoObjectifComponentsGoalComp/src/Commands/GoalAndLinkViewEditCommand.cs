/*
 * Edits a GoalAndLinkViewModel in a GoalAndLinkDialogModel dialog run by the
 * UpdateViewWithDialogCmd base, and adds two things: redirection by entity id, and read-only flags
 * taken from write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    /// <summary>
    /// Write access is required, and this command has the same position value, 2700, as
    /// GoalOrLinkViewEditCommand.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPositionAttribute(2700)]
    public class GoalAndLinkViewEditCommand : UpdateViewWithDialogCmd<GoalAndLinkViewModel, GoalAndLinkDialogModel> {
        /// <summary>
        /// The result and the out command come from the view model's extension, keyed on
        /// SemanticElement.EntityId, so SemanticElement must not be null here.
        /// </summary>
        public override bool IsViewModelCommandRedirected(GoalAndLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(GoalAndLinkViewModel contextViewModel, GoalAndLinkDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(GoalAndLinkViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(GoalAndLinkViewModel contextViewModel, GoalAndLinkDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            // This runs after base.SetupDialog, so it overrides any IsReadOnly the base left; the
            // dialog is read-only exactly when it lacks write access.
            dialogModel.IsReadOnly = dialogModel != null && !dialogModel.HasWriteAccessKind;
            // The element's flag follows the element's own write access, independent of the
            // dialog's.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
