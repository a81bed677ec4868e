/*
 * Ties the generic node link re-routing command to decision node view models; both overrides only
 * call the base, so routing and the async choice are inherited unchanged.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    public class ActivityDecisionNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ActivityDecisionNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityDecisionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityDecisionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
