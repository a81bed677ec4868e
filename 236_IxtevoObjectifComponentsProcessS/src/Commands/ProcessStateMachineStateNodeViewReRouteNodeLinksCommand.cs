/*
 * Re-routes the links attached to a state node in a process state machine diagram; both overrides
 * forward unchanged to ReRouteNodeLinksCommand, so all behaviour comes from the base class.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	public class ProcessStateMachineStateNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ProcessStateMachineStateNodeViewModel>
	{
		protected override bool GetExecuteAsync(ProcessStateMachineStateNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ProcessStateMachineStateNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
