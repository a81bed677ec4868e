/*
 * Offers, on a pattern view model, to create a new stakeholder through a dialog. It mirrors the
 * goal-creation command, but uses the entity kind "Stakeholder" and StakeholderDialogModel. The
 * constructor gives the base class the collection name "AdditionalChildren".
 * IsViewModelCommandRedirected lets the framework route the request to another command first.
 * Otherwise Execute only builds the stakeholder dialog and displays it; the command itself
 * persists nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Creates new stakeholder.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(200)]
    public class PatternGoalCommandsCreateStakeholderCommand : CreateViewWithDialogCmd<ViewModel, StakeholderDialogModel, StakeholderViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatternGoalCommandsCreateStakeholderCommand"/> class with given workspace foldertype.
        /// </summary>
        public PatternGoalCommandsCreateStakeholderCommand()
            : base("AdditionalChildren")
        {
        }

        /// <see cref="CreateViewWithDialogCmd{NextView}.IsViewModelCommandRedirected(ViewModel, bool, out IViewModelCommand)"/>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The redirection decision is delegated to the shared helper, which is given the
            // context, its entity id, the kind "Stakeholder" and whether modifier keys are held.
            // Its answer and its out command are returned as they are.
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel,
                                                                              contextViewModel.EntityId,
                                                                              "Stakeholder",
                                                                              areModifierKeysPressed,
                                                                              out redirectionCommand);
        }

        /// <see cref="CreateViewWithDialogCmd{NextView}.GetExecuteAsync(ViewModel, NextView)"/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, StakeholderDialogModel inputViewModel)
        {
            // Returns exactly what the base class decides about running asynchronously.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The stakeholder dialog model is built from the pattern context at
            // DialogModelQueryDepth and shown against contextView, the view that raised the
            // command.
            var stakeholderDialog = ViewModelService.InitViewModel<StakeholderDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(stakeholderDialog, contextView);
        }
    }
}
