/*
 * Binds the generic link re-routing command to system context diagram nodes; both overrides just
 * call the base, so the behavior is the base class's, unchanged.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	public class SystemContextDiagramNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<SystemContextDiagramNodeViewModel>
	{
		protected override bool GetExecuteAsync(SystemContextDiagramNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(SystemContextDiagramNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
