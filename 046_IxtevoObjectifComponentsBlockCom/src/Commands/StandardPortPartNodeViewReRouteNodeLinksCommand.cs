/*
 * Binds the generic re-route-links command to standard-port part nodes, with both overrides
 * delegating unchanged to the base.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class StandardPortPartNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<StandardPortPartNodeViewModel>
    {
        protected override bool GetExecuteAsync(StandardPortPartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The base ReRouteNodeLinksCommand performs all the re-routing.
        /// </summary>
        public override void Execute(StandardPortPartNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
