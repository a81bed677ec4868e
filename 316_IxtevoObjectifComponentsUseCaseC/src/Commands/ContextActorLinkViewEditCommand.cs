/*
 * Edits a context actor link through a ContextActorLinkDialogModel dialog and requires write
 * access. The shared extension decides command redirection from the link's semantic element id.
 * Dialog setup adds a read-only rule on top of the base setup, and the other overrides only
 * forward to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ContextActorLinkViewEditCommand : UpdateViewWithDialogCmd<ContextActorLinkViewModel, ContextActorLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(
            ContextActorLinkViewModel contextViewModel,
            bool areModifierKeysPressed,
            out IViewModelCommand redirectionCommand)
        {
            // The redirect decision is keyed on SemanticElement.EntityId, so SemanticElement must
            // be set on the link view model when this is called.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ContextActorLinkViewModel contextViewModel, ContextActorLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ContextActorLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ContextActorLinkViewModel contextViewModel, ContextActorLinkDialogModel dialogModel)
        {
            // After the base setup has run, a semantic element without write access becomes
            // read-only; when HasWriteAccessKind is true the element stays editable.
            base.SetupDialog(contextViewModel, dialogModel);
            // A missing SemanticElement is skipped.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
