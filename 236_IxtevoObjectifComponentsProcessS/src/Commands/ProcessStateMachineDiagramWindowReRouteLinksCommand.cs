/*
 * Re-routes every link in a state machine diagram window and re-initialises the links' labels.
 * Execute holds a wait cursor while it runs UpdateViewModel synchronously. UpdateViewModel takes
 * the window's edges, routes them and initialises their labels, then sends those same edges to be
 * updated and queried.
 */
#region Using Directives

using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Re-routes links in the state machine diagram.
	/// </summary>
	[CommandPosition(1300)]
	public class ProcessStateMachineDiagramWindowReRouteLinksCommand : UpdateViewCmd<ProcessStateMachineDiagramWindowModel>
	{
		#region Methods

		/// <inheritdoc />
		protected override bool GetExecuteAsync(ProcessStateMachineDiagramWindowModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc />
		public override void Execute(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProcessStateMachineDiagramWindowModel));
				// Passing false runs the update synchronously, so the wait cursor stays until the
				// work has finished.
				UpdateViewModel(contextViewModel, false);
			}
			finally
			{
				// The finally block resets the cursor even when routing or the update throws.
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <inheritdoc />
		public override void UpdateViewModel(
			ProcessStateMachineDiagramWindowModel contextViewModel,
			bool executeAsync)
		{
			var edges = contextViewModel.GetEdges();
			contextViewModel.RouteLinksAndInitAllLabels(edges);
			ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>(), executeAsync);
		}

		#endregion
	}
}
