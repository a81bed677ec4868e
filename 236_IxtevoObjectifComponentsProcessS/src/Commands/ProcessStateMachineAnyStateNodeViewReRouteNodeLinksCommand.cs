/*
 * Exposes the diagram framework's re-route-links command for process state machine state nodes
 * with no change in behaviour. Both overrides hand their work straight back to
 * ReRouteNodeLinksCommand.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the ProcessStateMachineAnyStateNodeViewReRouteNodeLinksCommand.</summary>
	/// <relates>ReRouteNodeLinksCommand&lt;ProcessStateMachineAnyStateNodeViewModel&gt;</relates>

	public class ProcessStateMachineAnyStateNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ProcessStateMachineAnyStateNodeViewModel>
		{
		/// <see cref="ReRouteNodeLinksCommand{T}.GetExecuteAsync"/>
		protected override bool GetExecuteAsync(ProcessStateMachineAnyStateNodeViewModel contextViewModel)
			{
			// The execution mode comes from the base class.
			return base.GetExecuteAsync(contextViewModel);
			}

		/// <see cref="ViewModelCommand{T}.Execute"/>
		public override void Execute(ProcessStateMachineAnyStateNodeViewModel contextViewModel, object contextView)
			{
			// The base class carries out the re-routing of this node's links.
			base.Execute( contextViewModel, contextView);
			}
		}
}
