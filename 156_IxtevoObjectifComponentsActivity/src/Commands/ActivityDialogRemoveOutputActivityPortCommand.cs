using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for the 'activity' dialog for the operation 'RemoveOutputActivityPort'.
    ///<para>Behavior:</para>
    /// <para>Remove operation for the assocation 'OutputActivityPorts'.</para>
    /// </summary>
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
    [IsSessionContextIndependent]
    public class ActivityDialogRemoveOutputActivityPortCommand : ViewModelCommand<ActivityDialogModel>
    {
        #region Overrides

        /// <summary>
        /// Remove activity port from activity. 
        /// </summary>
        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            // Without a selected output port the command does nothing.
            if (contextViewModel.SelectedOutputActivityPort != null)
            {
                // Output ports go through the same removal method as input ports.
                contextViewModel.RemoveItemFromActivityPorts(contextViewModel.SelectedOutputActivityPort);
            }
        }
        #endregion
    }
}
