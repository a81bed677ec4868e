/*
 * Ties the generic link re-routing command to object node view models; both overrides only call
 * the base, which does the re-routing and picks sync or async execution.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    public class ActivityObjectNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ActivityObjectNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityObjectNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
