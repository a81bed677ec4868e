/*
 * Ties the diagram's link re-routing command to action node view models; both overrides only
 * forward to the generic base, so it alone decides routing and whether execution runs
 * asynchronously.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    public class ActivityActionNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ActivityActionNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityActionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
