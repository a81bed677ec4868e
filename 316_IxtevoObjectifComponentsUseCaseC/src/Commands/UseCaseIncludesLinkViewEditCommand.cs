/*
 * Opens the edit dialog of a use case includes link through UpdateViewWithDialogCmd, with write
 * access required by its attribute. IsViewModelCommandRedirected passes the decision to the view
 * model's extension of the same name, keyed by the semantic element's EntityId. SetupDialog
 * applies its read-only rule after the base setup has run.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseIncludesLinkViewEditCommand : UpdateViewWithDialogCmd<UseCaseIncludesLinkViewModel, UseCaseIncludesLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(UseCaseIncludesLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The extension's result and redirectionCommand are returned unchanged;
            // SemanticElement must be set, since EntityId is read without a check.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(UseCaseIncludesLinkViewModel contextViewModel, UseCaseIncludesLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // The element is set read-only exactly when it has no write access; a missing element
            // is skipped.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
