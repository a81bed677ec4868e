/*
 * Opens the edit dialog for an item flow link through the UpdateViewWithDialogCmd base.
 * Redirection is checked using the semantic element's EntityId. After base setup, the dialog turns
 * read-only when that element has no write access. The GetExecuteAsync and Execute overrides only
 * forward to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
    public class ItemFlowLinkViewEditCommand : UpdateViewWithDialogCmd<ItemFlowLinkViewModel, ItemFlowRelationshipLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ItemFlowLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Uses the semantic element's EntityId, so SemanticElement must not be null when this
            // is called.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ItemFlowLinkViewModel contextViewModel, ItemFlowRelationshipLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ItemFlowLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ItemFlowLinkViewModel contextViewModel, ItemFlowRelationshipLinkDialogModel dialogModel)
        {
            // Runs first, so the read-only flags set below take precedence over the base setup.
            base.SetupDialog(contextViewModel, dialogModel);

            // With no semantic element the base setup stands unchanged.
            if (dialogModel.SemanticElement == null) return;
            // Read-only exactly when HasWriteAccessKind is false. The dialog copies the element's
            // flag so both agree.
            dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
            dialogModel.IsReadOnly = dialogModel.SemanticElement.IsReadOnly;
        }
    }
}
