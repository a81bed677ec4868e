/*
 * Binds the generic link re-routing command to PortNodeViewModel. GetExecuteAsync and Execute pass
 * their arguments to the base unchanged, so every decision and effect comes from
 * ReRouteNodeLinksCommand.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class PortNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<PortNodeViewModel>
    {
        protected override bool GetExecuteAsync(PortNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(PortNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
