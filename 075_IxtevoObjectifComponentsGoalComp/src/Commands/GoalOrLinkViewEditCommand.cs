/*
 * Edits a GoalOrLinkViewModel in a GoalOrLinkDialogModel dialog run by the UpdateViewWithDialogCmd
 * base, adding redirection by entity id and read-only flags taken from write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    /// <summary>
    /// Write access is required, and this command has the same position value, 2700, as
    /// GoalAndLinkViewEditCommand.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPositionAttribute(2700)]
    public class GoalOrLinkViewEditCommand : UpdateViewWithDialogCmd<GoalOrLinkViewModel, GoalOrLinkDialogModel> {
        /// <summary>
        /// The result and the out command come from the view model's extension, keyed on
        /// SemanticElement.EntityId, so SemanticElement must not be null here.
        /// </summary>
        public override bool IsViewModelCommandRedirected(GoalOrLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(GoalOrLinkViewModel contextViewModel, GoalOrLinkDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(GoalOrLinkViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(GoalOrLinkViewModel contextViewModel, GoalOrLinkDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            // This runs after base.SetupDialog, so it overrides any IsReadOnly the base left; the
            // dialog is read-only exactly when it lacks write access.
            dialogModel.IsReadOnly = dialogModel != null && !dialogModel.HasWriteAccessKind;
            // When present, the element's flag follows its own write access, so a writable dialog
            // can hold a read-only element.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
