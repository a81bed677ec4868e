/*
 * Edits a GoalConflictLinkViewModel in a GoalConflictLinkDialogModel dialog run by the
 * UpdateViewWithDialogCmd base, adding redirection by entity id and forcing read-only mode when
 * the semantic element lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPositionAttribute(2400)]
    public class GoalConflictLinkViewEditCommand : UpdateViewWithDialogCmd<GoalConflictLinkViewModel, GoalConflictLinkDialogModel> {
        /// <summary>
        /// Redirection is handed to the view model's extension with SemanticElement.EntityId, as in
        /// the other link edit commands.
        /// </summary>
        public override bool IsViewModelCommandRedirected(GoalConflictLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(GoalConflictLinkViewModel contextViewModel, GoalConflictLinkDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(GoalConflictLinkViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(GoalConflictLinkViewModel contextViewModel, GoalConflictLinkDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            // This only ever sets read-only and never clears it: with write access, both flags
            // keep what base setup left. The dialog's flag follows the element's access, not the
            // dialog's own, and SemanticElement is dereferenced without a null check.
            if (!dialogModel.SemanticElement.HasWriteAccessKind) {
                dialogModel.SemanticElement.IsReadOnly = true;
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
