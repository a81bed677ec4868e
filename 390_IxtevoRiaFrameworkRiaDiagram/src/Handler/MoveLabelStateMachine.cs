/*
 * Runs a drag that moves one label of an edge part by adding pointer deltas straight to that
 * label's coordinates. LeftButtonDown records the part, the label type and the start position.
 * Move shifts the matching coordinates on each step. LeftButtonUp forces the routing strategy's
 * label constraints and commits the owning view model through ViewModelService. Any exception
 * during the commit calls the inherited Cancel.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	public class MoveLabelStateMachine : BaseSemanticStateMachine
	{
		public class LeftButtonDownEventParams : BaseSemanticEventParams
		{
			public Position Position { get; set; }

			public LabelType LabelType { get; set; }
		}

		public class MouseMoveEventParams : BaseSemanticEventParams
		{
			public Position Position { get; set; }

			public bool IsLeftButtonDown { get; set; }
		}

		public class LeftButtonUpEventParams : BaseSemanticEventParams
		{
		}

		public class MouseLeaveEventParams : BaseSemanticEventParams
		{
		}

		private GraphEdgePartViewModel _edgePart;

		private LabelType _labelType;

		private Position _lastPosition;

		private bool _isReady;

		private bool _isProcessing;

		public override bool ViewRequiresWriteAccessKind => true;

		[SemanticEventHandler(new SemanticEvents[] { SemanticEvents.MouseLeftButtonDown })]
		public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
		{
			LeftButtonDownEventParams leftButtonDownEventParams = semanticEventParams as LeftButtonDownEventParams;
			if (leftButtonDownEventParams == null || !(leftButtonDownEventParams.ViewModel is GraphEdgePartViewModel))
			{
				return HandlerResponse.Unhandled;
			}
			GraphEdgePartViewModel graphEdgePartViewModel = leftButtonDownEventParams.ViewModel as GraphEdgePartViewModel;
			DiagramViewModel parentDiagram = graphEdgePartViewModel.ParentDiagram;
			// Permission is checked against the parent diagram, not the edge part.
			if (parentDiagram == null || parentDiagram.ViewModelState == ViewModelState.Deleted || !CanInvokeForContextViewModel(parentDiagram) || graphEdgePartViewModel.ViewModelState == ViewModelState.Deleted)
			{
				return HandlerResponse.Unhandled;
			}
			_edgePart = graphEdgePartViewModel;
			_labelType = leftButtonDownEventParams.LabelType;
			_isReady = true;
			_lastPosition = leftButtonDownEventParams.Position;
			ResetTruncationResidues();
			return HandlerResponse.HandledSetCapture;
		}

		[SemanticEventHandler(new SemanticEvents[] { SemanticEvents.MouseMove })]
		public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
		{
			MouseMoveEventParams mouseMoveEventParams = semanticEventParams as MouseMoveEventParams;
			// Moves without the left button held, for another part, before a valid press, or
			// during the commit are ignored.
			if (mouseMoveEventParams == null || mouseMoveEventParams.ViewModel != _edgePart || !_isReady || _isProcessing || !mouseMoveEventParams.IsLeftButtonDown)
			{
				return HandlerResponse.Unhandled;
			}
			Position position = mouseMoveEventParams.Position;
			double num = position.Y - _lastPosition.Y;
			double num2 = position.X - _lastPosition.X;
			if (num2 != 0.0 || num != 0.0)
			{
				base.IsActive = true;
				GetTruncatedDeltas(num2, num, out var deltaX, out var deltaY);
				if (deltaX != 0.0 || deltaY != 0.0)
				{
					// Full edges and topmost shared parts keep their edge, source, target and
					// common labels on Edge; any other label type leaves the coordinates
					// unchanged.
					if (_edgePart is GraphEdgeViewModel || _edgePart.IsTopmostSharedPart)
					{
						GraphEdgeViewModel edge = _edgePart.Edge;
						switch (_labelType)
						{
						case LabelType.Edge:
							edge.EdgeLabelX += deltaX;
							edge.EdgeLabelY += deltaY;
							break;
						case LabelType.Source:
							edge.SourceLabelX += deltaX;
							edge.SourceLabelY += deltaY;
							break;
						case LabelType.Target:
							edge.TargetLabelX += deltaX;
							edge.TargetLabelY += deltaY;
							break;
						case LabelType.Common:
							edge.CommonLabelX += deltaX;
							edge.CommonLabelY += deltaY;
							break;
						}
					}
					else if (_edgePart is MultiEdgeUniquePartViewModel && _labelType == LabelType.Unique)
					{
						MultiEdgeUniquePartViewModel multiEdgeUniquePartViewModel = _edgePart as MultiEdgeUniquePartViewModel;
						multiEdgeUniquePartViewModel.UniqueLabelX += deltaX;
						multiEdgeUniquePartViewModel.UniqueLabelY += deltaY;
					}
				}
			}
			_lastPosition = position;
			return HandlerResponse.Handled;
		}

		[SemanticEventHandler(new SemanticEvents[] { SemanticEvents.MouseLeftButtonUp })]
		public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
		{
			LeftButtonUpEventParams leftButtonUpEventParams = semanticEventParams as LeftButtonUpEventParams;
			// A release for another part is left unhandled, and no state is reset.
			if (leftButtonUpEventParams == null || leftButtonUpEventParams.ViewModel != _edgePart)
			{
				return HandlerResponse.Unhandled;
			}
			if (base.IsActive && !_isProcessing)
			{
				_isProcessing = true;
				try
				{
					// Constraints are forced before the commit, so the commit sees whatever they
					// adjust.
					_edgePart.ParentDiagram.RoutingStrategy.ForceLabelConstraints(_edgePart, _labelType, false);
					// A topmost shared part's labels live on its Edge, so that edge is committed
					// instead.
					GraphEdgePartViewModel item = (_edgePart.IsTopmostSharedPart ? _edgePart.Edge : _edgePart);
					ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, item.GetType());
					ViewModelService.UpdateViewModelAndQueryResult(item, item);
				}
				catch (Exception)
				{
					Cancel();
				}
				finally
				{
					ViewModelService.CursorService.ResetOverrideCursor();
				}
			}
			// The reset runs after a commit, after a failure, or after a release with no movement.
			_isProcessing = false;
			_isReady = false;
			base.IsActive = false;
			return HandlerResponse.HandledReleaseCapture;
		}
	}
}
