/*
 * Removes one interior waypoint of a diagram edge in two steps. A left press on a waypoint records
 * the edge and the waypoint index. A later preview double-click asks the diagram's routing
 * strategy to remove that waypoint, but only when the double-click hits the same edge and index.
 * Cancel clears the recorded edge and index. Instance is one shared object, so every use of it
 * shares this pending state.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using BaseSemanticStateMachine = Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	public class RemoveWaypointStateMachine : BaseSemanticStateMachine
	{
		public static readonly RemoveWaypointStateMachine Instance = new RemoveWaypointStateMachine();

		public class PreviewMouseDoubleClickEventParams : BaseSemanticEventParams
		{
			public bool IsLeftButtonDown { get; set; }
			public int Index { get; set; }
			public bool SenderIsWaypoint { get; set; }
		}

		public class MouseLeftButtonDown : BaseSemanticEventParams
		{
			public int Index { get; set; }
			public bool SenderIsWaypoint { get; set; }
		}

		public override bool ViewRequiresWriteAccessKind => true;

		private GraphEdgePartViewModel _edgePartViewModel;
		/// <summary>
		/// The value -1 means that no waypoint is pending.
		/// </summary>
		private int _waypointIndex;

		[SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
		public override HandlerResponse PreviewDoubleClick(BaseSemanticEventParams semanticEventParams)
		{
			var previewMouseDoubleClickEventParams = semanticEventParams as PreviewMouseDoubleClickEventParams;
			if (previewMouseDoubleClickEventParams == null || !previewMouseDoubleClickEventParams.SenderIsWaypoint ||
					!previewMouseDoubleClickEventParams.IsLeftButtonDown)
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}

			var graphEdgePartViewModel = previewMouseDoubleClickEventParams.ViewModel as GraphEdgeViewModel;
			// The double-click is accepted only on the edge that the earlier press recorded.
			if (graphEdgePartViewModel == null || graphEdgePartViewModel != _edgePartViewModel)
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}

			// End points cannot be removed. Example: an edge with 4 waypoints accepts only the
			// indices 1 and 2, and the index must also match the one from the press.
			if (previewMouseDoubleClickEventParams.Index == 0
					|| (previewMouseDoubleClickEventParams.Index == graphEdgePartViewModel.WaypointsAsArray.Length - 1)
					|| previewMouseDoubleClickEventParams.Index != _waypointIndex)
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}

			var diagramViewModel = graphEdgePartViewModel.ParentDiagram;
			// This adds checks that the press does not make: the context check and a read-only
			// link both block removal.
			if (diagramViewModel == null || diagramViewModel.ViewModelState == ViewModelState.Deleted
					|| !CanInvokeForContextViewModel(diagramViewModel)
					|| diagramViewModel.RoutingStrategy == null
					|| graphEdgePartViewModel.IsLinkReadOnly
					|| !diagramViewModel.RoutingStrategy.DoesSupportInsertingAndRemovingSingleWaypoints)
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}

			// The finally block resets the cursor override even when RemoveWaypoint or the update
			// throws.
			try
			{
				diagramViewModel.RoutingStrategy.RemoveWaypoint(graphEdgePartViewModel, previewMouseDoubleClickEventParams.Index);
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, graphEdgePartViewModel.GetType());
				ViewModelService.UpdateViewModelAndQueryResult(graphEdgePartViewModel, graphEdgePartViewModel);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}

			// After a removal the pending state is cleared, so a further double-click needs a new
			// press.
			_edgePartViewModel = null;
			_waypointIndex = -1;

			return HandlerResponse.Handled;
		}

		[SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
		public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
		{
			var mouseLeftButtonDown = semanticEventParams as MouseLeftButtonDown;
			// A press that does not hit a waypoint returns without Cancel, so a waypoint recorded
			// earlier stays pending.
			if (mouseLeftButtonDown == null ||
					!mouseLeftButtonDown.SenderIsWaypoint)
			{
				return HandlerResponse.Unhandled;
			}

			var graphEdgePartViewModel = mouseLeftButtonDown.ViewModel as GraphEdgeViewModel;
			if (graphEdgePartViewModel == null || graphEdgePartViewModel.ViewModelState == ViewModelState.Deleted)
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}

			// A press on the first or last waypoint cancels at once, since end points are never
			// removed.
			if (mouseLeftButtonDown.Index == 0
					|| (mouseLeftButtonDown.Index == graphEdgePartViewModel.WaypointsAsArray.Length - 1))
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}

			var diagramViewModel = graphEdgePartViewModel.ParentDiagram;
			if (diagramViewModel == null || diagramViewModel.ViewModelState == ViewModelState.Deleted
					|| diagramViewModel.RoutingStrategy == null || !diagramViewModel.RoutingStrategy.DoesSupportInsertingAndRemovingSingleWaypoints)
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}

			// Nothing is removed here; the press only records which waypoint a following
			// double-click may remove.
			_edgePartViewModel = graphEdgePartViewModel;
			_waypointIndex = mouseLeftButtonDown.Index;

			return HandlerResponse.Handled;
		}

		public override void Cancel()
		{
			_edgePartViewModel = null;
			_waypointIndex = -1;
		}
	}
}
