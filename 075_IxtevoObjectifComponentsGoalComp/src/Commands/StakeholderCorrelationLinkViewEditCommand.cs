/*
 * Edits a stakeholder correlation link through UpdateViewWithDialogCmd. The redirection decision
 * is delegated to the context view model, keyed on its SemanticElement's entity id. SetupDialog
 * marks the dialog, and its SemanticElement when present, read-only according to each one's own
 * write access.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// The access flags are combined, so both Write and Read are named as required.
    /// </summary>
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
    public class StakeholderCorrelationLinkViewEditCommand : UpdateViewWithDialogCmd<StakeholderCorrelationLinkViewModel, StakeholderCorrelationLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(StakeholderCorrelationLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The view model decides whether to redirect, using SemanticElement.EntityId, and it
            // fills redirectionCommand.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(StakeholderCorrelationLinkViewModel contextViewModel, StakeholderCorrelationLinkDialogModel inputViewModel)
        {
            // This override and Execute below only call the base.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(StakeholderCorrelationLinkViewModel contextViewModel, StakeholderCorrelationLinkDialogModel dialogModel)
        {
            // Base setup runs first, so the read-only flags assigned below are the values the
            // dialog ends up with.
            base.SetupDialog(contextViewModel, dialogModel);
            // For example, HasWriteAccessKind false gives IsReadOnly true, and true gives false.
            dialogModel.IsReadOnly = dialogModel != null && !dialogModel.HasWriteAccessKind;
            // The semantic element gets its flag from its own write access, independently of the
            // dialog's flag, and is skipped when null.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
