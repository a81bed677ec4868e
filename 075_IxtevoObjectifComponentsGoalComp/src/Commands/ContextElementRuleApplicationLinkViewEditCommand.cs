using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Edit command for a context element rule application link; only the semantic element is
    /// locked without write rights.
    /// </summary>
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ContextElementRuleApplicationLinkViewEditCommand: UpdateViewWithDialogCmd<ContextElementRuleApplicationLinkViewModel, ContextElementRuleApplicationLinkDialogModel>
    {
        #region Implementations of IUpdateViewWithDialogCmd<ContextElementRuleApplicationLinkViewModel,ContextElementRuleApplicationLinkDialogModel>

        /// <summary>
        ///     Called to make necesarry checks.
        /// </summary>
        /// <param name="contextViewModel">the view mode, that provider the inital data for the dialog</param>
        /// <param name="areModifierKeysPressed">Represents the current state of the modifier keys.</param>
        /// <param name="redirectionCommand">The new target command</param>
        /// <returns>true if redirected else false</returns>
        public override bool IsViewModelCommandRedirected(ContextElementRuleApplicationLinkViewModel contextViewModel,
            bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId,
                areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ContextElementRuleApplicationLinkViewModel contextViewModel, ContextElementRuleApplicationLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ContextElementRuleApplicationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ContextElementRuleApplicationLinkViewModel contextViewModel,
            ContextElementRuleApplicationLinkDialogModel dialogModel)
        {
            // The read-only flag is set after base setup, which fills the dialog model that the
            // flag is read from.
            base.SetupDialog(contextViewModel, dialogModel);
            // The write check sits on the semantic element rather than the dialog; a missing
            // element is skipped.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
        #endregion
    }
}
