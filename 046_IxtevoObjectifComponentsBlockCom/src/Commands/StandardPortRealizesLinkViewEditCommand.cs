/*
 * Edit command for standard port realizes links that works through the link's semantic element.
 * Default-command redirection uses that element's EntityId. SetupDialog sets the element's
 * read-only state from its write access and copies it onto the dialog. Execute and GetExecuteAsync
 * hand over to the base command unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPositionAttribute(1700)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class StandardPortRealizesLinkViewEditCommand : UpdateViewWithDialogCmd<StandardPortRealizesLinkViewModel, StandardPortRealizesLinkDialogModel> {
        public override bool IsViewModelCommandRedirected(StandardPortRealizesLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            // Expects the link view to have a semantic element; SetupDialog, by contrast, allows
            // it to be missing.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(StandardPortRealizesLinkViewModel contextViewModel, object contextView) => base.Execute(contextViewModel, contextView);

        protected override bool GetExecuteAsync(StandardPortRealizesLinkViewModel contextViewModel, StandardPortRealizesLinkDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);

        protected override void SetupDialog(StandardPortRealizesLinkViewModel contextViewModel, StandardPortRealizesLinkDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            if (dialogModel.SemanticElement == null)
                return;
            // The element's flag is set first so the dialog copies its final value; an element
            // without write access makes both read-only.
            dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
            dialogModel.IsReadOnly = dialogModel.SemanticElement.IsReadOnly;
        }
    }
}
