/*
 * Binds the generic re-route-links command to part nodes, with both overrides delegating unchanged
 * to the base.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class PartNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<PartNodeViewModel>
    {
        protected override bool GetExecuteAsync(PartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Re-routing itself is done entirely by ReRouteNodeLinksCommand.
        /// </summary>
        public override void Execute(PartNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
