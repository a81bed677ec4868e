/*
 * Declares a create command for pattern view models on the generic create-with-dialog base, typed
 * with the pattern view group dialog and view models; the class adds no behaviour of its own.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    /// <summary>
    /// Command for creating a view group associated with a pattern.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    public class PatternViewGroupPatternCommandsCreateViewGroupCommand : CreateViewWithDialogCmd<ViewModel, PatternViewGroupDialogModel, PatternViewGroupViewModel>
    {
        /// <summary>
        /// The base receives "AdditionalChildren", the same association name the save command uses
        /// when a new group's owner is a Pattern.
        /// </summary>
        public PatternViewGroupPatternCommandsCreateViewGroupCommand()
            : base("AdditionalChildren")
        {
        }

        /// <summary>
        /// Both overrides only pass their arguments through to the base unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PatternViewGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
