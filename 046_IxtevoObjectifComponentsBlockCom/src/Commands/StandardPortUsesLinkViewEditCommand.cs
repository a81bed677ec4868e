/*
 * Edit command for standard port uses links, built like the realizes link edit command.
 * Redirection and read-only setup both go through the link's semantic element. Its EntityId
 * decides default-command redirection, and its write access decides IsReadOnly for both the
 * element and the dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPositionAttribute(1700)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class StandardPortUsesLinkViewEditCommand : UpdateViewWithDialogCmd<StandardPortUsesLinkViewModel, StandardPortUsesLinkDialogModel> {
        public override bool IsViewModelCommandRedirected(StandardPortUsesLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            // Reads SemanticElement without a null check, so the link view must carry a semantic
            // element when redirection is evaluated.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(StandardPortUsesLinkViewModel contextViewModel, object contextView) => base.Execute(contextViewModel, contextView);

        protected override bool GetExecuteAsync(StandardPortUsesLinkViewModel contextViewModel, StandardPortUsesLinkDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);

        protected override void SetupDialog(StandardPortUsesLinkViewModel contextViewModel, StandardPortUsesLinkDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            // With no semantic element the method stops after the base setup and leaves the
            // read-only state untouched.
            if (dialogModel.SemanticElement == null)
                return;
            dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
            // The dialog copies the element's flag rather than recomputing it, keeping the two in
            // step.
            dialogModel.IsReadOnly = dialogModel.SemanticElement.IsReadOnly;
        }
    }
}
