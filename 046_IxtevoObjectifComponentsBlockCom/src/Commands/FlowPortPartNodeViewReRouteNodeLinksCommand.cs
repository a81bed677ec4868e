/*
 * Binds the generic re-route-links command to flow-port part nodes, with both overrides delegating
 * unchanged to the base.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class FlowPortPartNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<FlowPortPartNodeViewModel>
    {
        protected override bool GetExecuteAsync(FlowPortPartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// All re-routing behaviour comes from ReRouteNodeLinksCommand.
        /// </summary>
        public override void Execute(FlowPortPartNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
