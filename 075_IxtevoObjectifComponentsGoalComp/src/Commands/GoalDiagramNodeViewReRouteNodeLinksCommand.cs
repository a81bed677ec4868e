/*
 * Binds the generic link re-routing command to goal diagram nodes; both overrides only call the
 * base, so all behavior comes from the base class unchanged.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	public class GoalDiagramNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<GoalDiagramNodeViewModel>
	{
		protected override bool GetExecuteAsync(GoalDiagramNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(GoalDiagramNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
