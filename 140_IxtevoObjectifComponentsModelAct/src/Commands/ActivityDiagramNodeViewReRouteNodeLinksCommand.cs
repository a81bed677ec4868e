/*
 * Re-routes the links of a node on an activity diagram by binding ReRouteNodeLinksCommand to
 * ActivityDiagramNodeViewModel; both overrides only forward to the base implementation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
  public class ActivityDiagramNodeViewReRouteNodeLinksCommand: ReRouteNodeLinksCommand<ActivityDiagramNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityDiagramNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityDiagramNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
