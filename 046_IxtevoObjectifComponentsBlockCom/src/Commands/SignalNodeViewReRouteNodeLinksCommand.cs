/*
 * Makes the framework's node-link re-routing command available for signal nodes. Both overrides
 * forward to the base unchanged, so the execution mode and the re-routing itself are inherited.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    public class SignalNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<SignalNodeViewModel>
    {
        protected override bool GetExecuteAsync(SignalNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(SignalNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
