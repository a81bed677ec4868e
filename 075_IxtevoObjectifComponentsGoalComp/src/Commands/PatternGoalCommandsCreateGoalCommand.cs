/*
 * Offers, on a pattern view model, to create a new goal through a dialog. The constructor gives
 * the base class the collection name "AdditionalChildren". The framework can first call
 * IsViewModelCommandRedirected to learn whether another command should handle the request instead.
 * Otherwise Execute builds a GoalDialogModel from the pattern context and shows it. Execute does
 * not create the goal itself; it only prepares and displays the dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Creates the new goal.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    public class PatternGoalCommandsCreateGoalCommand : CreateViewWithDialogCmd<ViewModel, GoalDialogModel, GoalViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatternGoalCommandsCreateGoalCommand"/> class with given workspace foldertype.
        /// </summary>
        public PatternGoalCommandsCreateGoalCommand()
            : base("AdditionalChildren")
        {
        }

        /// <see cref="CreateViewWithDialogCmd{NextView}.IsViewModelCommandRedirected(ViewModel, bool, out IViewModelCommand)"/>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The shared helper decides the redirection from the context, its entity id, the
            // entity kind "Goal" and the modifier-key flag. Its boolean result and its out command
            // are passed back unchanged.
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel,
                                                                              contextViewModel.EntityId,
                                                                              "Goal",
                                                                              areModifierKeysPressed,
                                                                              out redirectionCommand);
        }

        /// <see cref="CreateViewWithDialogCmd{NextView}.GetExecuteAsync(ViewModel, NextView)"/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, GoalDialogModel inputViewModel)
        {
            // The base class's decision about asynchronous execution is kept unchanged for the
            // goal dialog.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog model is initialised from the pattern context at the base class's
            // DialogModelQueryDepth and is then handed to ShowDialog together with the view the
            // command was invoked from.
            var goalDialog = ViewModelService.InitViewModel<GoalDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(goalDialog, contextView);
        }
    }
}
