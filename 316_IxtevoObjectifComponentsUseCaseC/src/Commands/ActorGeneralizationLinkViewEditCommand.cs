/*
 * Opens the edit dialog for an actor generalization link through UpdateViewWithDialogCmd, with
 * write access demanded by its attribute. Redirection is decided by the view model's
 * IsViewModelCommandRedirected extension, keyed by the semantic element's EntityId. SetupDialog
 * runs the base setup before adjusting the dialog's element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActorGeneralizationLinkViewEditCommand : UpdateViewWithDialogCmd<ActorGeneralizationLinkViewModel, ActorGeneralizationLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ActorGeneralizationLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The extension's result and redirectionCommand are returned unchanged;
            // SemanticElement is read without a null check, so it must be set when this runs.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(ActorGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ActorGeneralizationLinkViewModel contextViewModel, ActorGeneralizationLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Read-only follows the element's write access; a missing element is skipped.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
