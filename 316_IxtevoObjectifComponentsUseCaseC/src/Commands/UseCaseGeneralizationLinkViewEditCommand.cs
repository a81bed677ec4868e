/*
 * Opens the edit dialog for a use case generalization link through UpdateViewWithDialogCmd, with
 * write access required by its attribute. Redirection is decided by the view model's
 * IsViewModelCommandRedirected extension with the semantic element's EntityId. SetupDialog adjusts
 * the dialog's element after the base setup.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseGeneralizationLinkViewEditCommand : UpdateViewWithDialogCmd<UseCaseGeneralizationLinkViewModel, UseCaseGeneralizationLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(UseCaseGeneralizationLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(UseCaseGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(UseCaseGeneralizationLinkViewModel contextViewModel, UseCaseGeneralizationLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Write access is read from the dialog model here, not from the element, and
            // IsReadOnly is only ever set to true; with access present, whatever the base setup
            // left stays in place.
            if (!dialogModel.HasWriteAccessKind && dialogModel.SemanticElement != null)
            {
                dialogModel.SemanticElement.IsReadOnly = true;
            }
        }
    }
}
