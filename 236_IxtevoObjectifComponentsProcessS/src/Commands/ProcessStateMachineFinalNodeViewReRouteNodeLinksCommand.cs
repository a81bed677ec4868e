/*
 * Re-routes the links attached to a final node in a process state machine diagram; both overrides
 * forward unchanged to ReRouteNodeLinksCommand, so all behaviour comes from the base class.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	public class ProcessStateMachineFinalNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ProcessStateMachineFinalNodeViewModel>
	{
		protected override bool GetExecuteAsync(ProcessStateMachineFinalNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ProcessStateMachineFinalNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
