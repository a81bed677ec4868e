using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for the 'activity' dialog for the operation 'RemoveInputActivityPort'.
    ///<para>Behavior:</para>
    /// <para>Remove operation for the assocation 'InputActivityPorts'.</para>
    /// </summary>
    [CommandPosition(2200)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
    [IsSessionContextIndependent]
    public class ActivityDialogRemoveInputActivityPortCommand : ViewModelCommand<ActivityDialogModel>
    {
        #region Overrides

        /// <summary>
        /// Remove activity port from activity. 
        /// </summary>
        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            // Without a selected input port the command does nothing.
            if (contextViewModel.SelectedInputActivityPort != null)
            {
                // Input ports go through the same removal method as output ports.
                contextViewModel.RemoveItemFromActivityPorts(contextViewModel.SelectedInputActivityPort);
            }
        }
        #endregion
    }
}
