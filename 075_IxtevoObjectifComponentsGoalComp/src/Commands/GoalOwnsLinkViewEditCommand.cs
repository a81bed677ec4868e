/*
 * Edits a goal owns link through a GoalOwnsLinkDialogModel dialog, via UpdateViewWithDialogCmd,
 * and requires write access through its attribute. Before running, it may hand off to another
 * command, chosen from the link's semantic element. When the dialog is set up, read-only flags are
 * derived from write access and from whether the dialog shows a revision.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2100)] // Commands for rows should be located on level 2
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GoalOwnsLinkViewEditCommand :
        UpdateViewWithDialogCmd<GoalOwnsLinkViewModel, GoalOwnsLinkDialogModel>
    {
        /// <inheritdoc />
        public override bool IsViewModelCommandRedirected(GoalOwnsLinkViewModel contextViewModel,
            bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // DefaultCommandExtension decides the redirect from the semantic element's EntityId
            // and the modifier-key state; the chosen command comes back through
            // redirectionCommand.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId,
                areModifierKeysPressed, out redirectionCommand);
        }

        /// <inheritdoc />
        public override void Execute(GoalOwnsLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(GoalOwnsLinkViewModel contextViewModel,
            GoalOwnsLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }


        /// <inheritdoc />
        protected override void SetupDialog(GoalOwnsLinkViewModel contextViewModel, GoalOwnsLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // This runs after base.SetupDialog, so it overwrites any read-only value set there.
            // Because && binds before ||, a revision view model is read-only even with write
            // access: HasWriteAccessKind true and IsRevisionViewModel true give true.
            dialogModel.IsReadOnly = dialogModel !=  null && !dialogModel.HasWriteAccessKind || dialogModel.IsRevisionViewModel;
            // The semantic element follows the same rule with its own write access and is skipped
            // when it is null.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind || dialogModel.IsRevisionViewModel;
        }
    }
}
