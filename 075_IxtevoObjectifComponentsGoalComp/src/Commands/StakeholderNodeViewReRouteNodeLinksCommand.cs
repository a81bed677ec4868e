/*
 * Re-routes the links attached to a stakeholder node by reusing ReRouteNodeLinksCommand unchanged;
 * both overrides only call the base implementation.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    
    public class StakeholderNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<StakeholderNodeViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(StakeholderNodeViewModel contextViewModel)
        {
            // Keeps the base choice between synchronous and asynchronous execution.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override void Execute(StakeholderNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
