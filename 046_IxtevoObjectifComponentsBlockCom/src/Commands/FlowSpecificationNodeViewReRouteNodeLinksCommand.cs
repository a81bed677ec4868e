/*
 * Reroutes the links attached to a flow specification node through the generic
 * ReRouteNodeLinksCommand. Each override only calls the base.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class FlowSpecificationNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<FlowSpecificationNodeViewModel>
    {
        protected override bool GetExecuteAsync(FlowSpecificationNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(FlowSpecificationNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
