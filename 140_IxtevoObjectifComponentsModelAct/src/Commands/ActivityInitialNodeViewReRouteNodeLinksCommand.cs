/*
 * Ties the generic link re-routing command to initial node view models; Execute and
 * GetExecuteAsync only forward to the base, which performs the re-routing and chooses asynchronous
 * execution.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    public class ActivityInitialNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ActivityInitialNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityInitialNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityInitialNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
