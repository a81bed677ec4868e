/*
 * Re-routes the links attached to an initial node in a process state machine diagram; both
 * overrides forward unchanged to ReRouteNodeLinksCommand, so all behaviour comes from the base
 * class.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	public class ProcessStateMachineInitialNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ProcessStateMachineInitialNodeViewModel>
	{
		protected override bool GetExecuteAsync(ProcessStateMachineInitialNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ProcessStateMachineInitialNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
