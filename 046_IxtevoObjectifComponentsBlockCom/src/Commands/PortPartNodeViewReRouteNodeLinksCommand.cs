/*
 * Binds the generic link re-routing command to PortPartNodeViewModel. Both overrides,
 * GetExecuteAsync and Execute, forward their arguments to ReRouteNodeLinksCommand unchanged and
 * add no behavior.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class PortPartNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<PortPartNodeViewModel>
    {
        protected override bool GetExecuteAsync(PortPartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(PortPartNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
