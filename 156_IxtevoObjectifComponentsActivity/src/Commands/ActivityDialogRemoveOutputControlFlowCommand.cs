using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for the 'activity' dialog for the operation 'RemoveOutputControlFlow'.
    ///<para>Behavior:</para>
    /// <para>Remove operation for the assocation 'OutputControlFlows'.</para>
    /// </summary>
    [CommandPosition(2700)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
    [IsSessionContextIndependent]
    public class ActivityDialogRemoveOutputControlFlowCommand : ViewModelCommand<ActivityDialogModel>
    {
        #region Overrides

        /// <summary>
        /// Remove output control flow from activity. 
        /// </summary>
        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            // Without a selected output control flow the command does nothing.
            if (contextViewModel.SelectedOutputControlFlow != null)
            {
                contextViewModel.RemoveItemFromOutputControlFlows(contextViewModel.SelectedOutputControlFlow);
            }
        }
        #endregion
    }
}
