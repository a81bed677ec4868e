/*
 * Ties the generic link re-routing command to final node view models; each override forwards to
 * the base, which holds all the behavior, including whether to run asynchronously.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    public class ActivityFinalNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ActivityFinalNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityFinalNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityFinalNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
