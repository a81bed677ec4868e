using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// The create command for BlockCommands.
    /// </summary>
    [CommandPosition(2600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
    public class BlockCommandsCreateFlowPortCommand : GenericCreateViewWithDialogCmd<FlowPortDialogModel>
    {
        /// <summary>
        /// Returns whether the execution of the command will be performed asynchronously or not.
        /// </summary>
        /// <param name="contextViewModel">Current context view model.</param>
        /// <param name="inputViewModel">View model that will be opened in dialog.</param>
        /// <returns>TRUE - to execute the command asynchronously, FALSE - to perform synchronous execution.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, FlowPortDialogModel inputViewModel)
        {
            // Defers to the base class; this override is here as a place to change the async
            // choice for this command alone.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command, initializes and saves View Model and opens a new View.
        /// </summary>
        /// <param name="contextViewModel">The View Model from which the command is started.</param>
        /// <param name="contextView">The View from which the command is started.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // All of the creation work is done by the base class.
            base.Execute(contextViewModel, contextView);
        }
    }
}
