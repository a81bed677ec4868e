/*
 * Edit command for connector relationship links that works through the link's semantic element.
 * Default-command redirection is decided from the semantic element's EntityId rather than from the
 * link view itself. SetupDialog sets the element's read-only state from its write access and
 * mirrors it onto the dialog. Execute and GetExecuteAsync forward to the base implementation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPositionAttribute(2400)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class ConnectorRelationshipLinkViewEditCommand : UpdateViewWithDialogCmd<ConnectorRelationshipLinkViewModel, ConnectorRelationshipLinkDialogModel> {
        public override bool IsViewModelCommandRedirected(ConnectorRelationshipLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            // Expects the link view to carry a semantic element; SetupDialog, by contrast, allows
            // it to be missing.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(ConnectorRelationshipLinkViewModel contextViewModel, object contextView) => base.Execute(contextViewModel, contextView);

        protected override bool GetExecuteAsync(ConnectorRelationshipLinkViewModel contextViewModel, ConnectorRelationshipLinkDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);

        protected override void SetupDialog(ConnectorRelationshipLinkViewModel contextViewModel, ConnectorRelationshipLinkDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            // Without a semantic element, the dialog keeps whatever read-only state the base setup
            // gave it.
            if (dialogModel.SemanticElement == null)
                return;
            dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
            // The dialog copies the element's flag, so an element without write access makes both
            // read-only.
            dialogModel.IsReadOnly = dialogModel.SemanticElement.IsReadOnly;
        }
    }
}
