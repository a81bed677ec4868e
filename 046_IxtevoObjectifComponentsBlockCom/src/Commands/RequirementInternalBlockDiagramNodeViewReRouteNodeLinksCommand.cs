/*
 * Re-routes the links of a requirement internal block diagram node with the inherited command
 * unchanged. Both overrides only pass through to the base, so the behaviour and the execution mode
 * are exactly those of ReRouteNodeLinksCommand.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class RequirementInternalBlockDiagramNodeViewReRouteNodeLinksCommand
        : ReRouteNodeLinksCommand<RequirementInternalBlockDiagramNodeViewModel>

    {
        protected override bool GetExecuteAsync(RequirementInternalBlockDiagramNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RequirementInternalBlockDiagramNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
