using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for the 'activity' dialog for the operation 'RemoveInputControlFlow'.
    ///<para>Behavior:</para>
    /// <para>Remove operation for the assocation 'InputControlFlows'.</para>
    /// </summary>
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
    [IsSessionContextIndependent]
    public class ActivityDialogRemoveInputControlFlowCommand : ViewModelCommand<ActivityDialogModel>
    {
        #region Overrides

        /// <summary>
        /// Remove input control flow from activity. 
        /// </summary>
        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            // Without a selected input control flow the command does nothing.
            if (contextViewModel.SelectedInputControlFlow != null)
            {
                contextViewModel.RemoveItemFromInputControlFlows(contextViewModel.SelectedInputControlFlow);
            }
        }
        #endregion
    }
}
