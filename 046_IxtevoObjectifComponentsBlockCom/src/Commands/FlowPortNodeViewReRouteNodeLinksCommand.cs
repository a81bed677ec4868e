using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Reroutes the links attached to a flow port node by reusing ReRouteNodeLinksCommand
    /// unchanged. Both overrides only call the base implementation.
    /// </summary>
    public class FlowPortNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<FlowPortNodeViewModel>
    {
        protected override bool GetExecuteAsync(FlowPortNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(FlowPortNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
