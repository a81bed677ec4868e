/*
 * Edits a GoalDemandLinkViewModel in a GoalDemandLinkDialogModel dialog run by the
 * UpdateViewWithDialogCmd base, and adds redirection by entity id plus read-only flags derived
 * from write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPositionAttribute(2300)]
    public class GoalDemandLinkViewEditCommand : UpdateViewWithDialogCmd<GoalDemandLinkViewModel, GoalDemandLinkDialogModel> {
        /// <summary>
        /// The result and the out command come from the view model's extension, keyed on
        /// SemanticElement.EntityId, so a null SemanticElement throws here.
        /// </summary>
        public override bool IsViewModelCommandRedirected(GoalDemandLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Both this and Execute only defer to the base, so the asynchronous choice and the
        /// execution follow UpdateViewWithDialogCmd unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(GoalDemandLinkViewModel contextViewModel, GoalDemandLinkDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(GoalDemandLinkViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(GoalDemandLinkViewModel contextViewModel, GoalDemandLinkDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            // This is assigned after base setup, so it overrides what the base left; for example,
            // a dialog without write access ends up with IsReadOnly true.
            dialogModel.IsReadOnly = dialogModel != null && !dialogModel.HasWriteAccessKind;
            // When the element is present, its flag follows its own write access, independent of
            // the dialog's.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
