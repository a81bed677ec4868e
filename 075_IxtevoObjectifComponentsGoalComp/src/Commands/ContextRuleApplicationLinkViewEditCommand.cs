/*
 * Edit command for a ContextRuleApplicationLinkViewModel, ordered at position 2300 and requiring
 * write access. The base command sets up the dialog. After that, both the dialog and its semantic
 * element are locked when the dialog model lacks write access. Redirection is handed to
 * DefaultCommandExtension with the semantic element's entity id. Execution and the async choice go
 * straight to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ContextRuleApplicationLinkViewEditCommand: UpdateViewWithDialogCmd<ContextRuleApplicationLinkViewModel, ContextRuleApplicationLinkDialogModel>
    {
        #region Implementations of IUpdateViewWithDialogCmd<ContextRuleApplicationLinkViewModel,ContextRuleApplicationLinkDialogModel>

        /// <summary>
        ///     Called to make necesarry checks.
        /// </summary>
        /// <param name="contextViewModel">the view mode, that provider the inital data for the dialog</param>
        /// <param name="areModifierKeysPressed">Represents the current state of the modifier keys.</param>
        /// <param name="redirectionCommand">The new target command</param>
        /// <returns>true if redirected else false</returns>
        public override bool IsViewModelCommandRedirected(ContextRuleApplicationLinkViewModel contextViewModel,
            bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is decided by the id of the linked semantic element, not the view model
            // itself, so SemanticElement must be non-null when this runs.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId,
                areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ContextRuleApplicationLinkViewModel contextViewModel, ContextRuleApplicationLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ContextRuleApplicationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ContextRuleApplicationLinkViewModel contextViewModel,
            ContextRuleApplicationLinkDialogModel dialogModel)
        {
            // Base setup runs first, so the read-only flags set below are the final state the
            // dialog sees.
            base.SetupDialog(contextViewModel, dialogModel);
            
            // Write access is read from the dialog model itself, yet both the semantic element and
            // the dialog are made read-only. SemanticElement must therefore be non-null when
            // access is lacking. With write access neither flag is touched, and both keep what the
            // base setup left.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.SemanticElement.IsReadOnly = true;
                dialogModel.IsReadOnly = true;
            }
        }
        #endregion
    }
}
