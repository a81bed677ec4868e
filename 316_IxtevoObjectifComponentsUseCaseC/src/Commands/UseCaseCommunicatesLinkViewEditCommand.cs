/*
 * Edits a use case communicates link through a dialog prepared by UpdateViewWithDialogCmd, with
 * write access required by its attribute. Whether the command is redirected is handed to the view
 * model's IsViewModelCommandRedirected extension, keyed by the semantic element's EntityId.
 * SetupDialog completes the base dialog setup first and then applies its read-only rule to the
 * dialog's element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseCommunicatesLinkViewEditCommand : UpdateViewWithDialogCmd<UseCaseCommunicatesLinkViewModel, UseCaseCommunicatesLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(UseCaseCommunicatesLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The extension's answer and its redirectionCommand are passed back untouched;
            // SemanticElement must be non-null here because EntityId is read directly.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(UseCaseCommunicatesLinkViewModel contextViewModel, UseCaseCommunicatesLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // A missing SemanticElement is skipped. The field becomes read-only when write
            // access is missing.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
