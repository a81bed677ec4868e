/*
 * Opens the edit dialog of a use case extends link via UpdateViewWithDialogCmd, with write access
 * required by its attribute. IsViewModelCommandRedirected passes the decision to the view model's
 * extension of the same name, using the semantic element's EntityId. SetupDialog finishes the base
 * setup before setting the element's read-only state.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseExtendsLinkViewEditCommand : UpdateViewWithDialogCmd<UseCaseExtendsLinkViewModel, UseCaseExtendsLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(UseCaseExtendsLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The out parameter is filled by the extension and returned as is.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(UseCaseExtendsLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(UseCaseExtendsLinkViewModel contextViewModel, UseCaseExtendsLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // The field is set read-only when the element lacks write access; a missing element
            // is skipped.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
