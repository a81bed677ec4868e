/*
 * Ties the generic link re-routing command to fork/join node view models; both overrides simply
 * call the base implementation, so routing and the async choice are inherited.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    public class ActivityForkJoinNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ActivityForkJoinNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityForkJoinNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
             base.Execute(contextViewModel, contextView);
        }
    }
}
