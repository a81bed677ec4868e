/*
 * Runs a mouse drag that reshapes a diagram edge part: dragging a segment, a waypoint, or the fork
 * waypoint where a shared part splits into following parts. LeftButtonDown checks the part and
 * snapshots its waypoints and label positions, plus those of the following parts for a fork drag.
 * Move turns pointer deltas into routing-strategy calls. LeftButtonUp forces edge constraints and
 * commits through ViewModelService. Cancel writes the snapshots back and resets state; it runs on
 * rejected events, routing exceptions, a drop that lands inside a node, and commit errors. All
 * state lives in fields of the single shared Instance, so a new press overwrites whatever a
 * previous drag left.
 */
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	public class MoveEdgeStateMachine : BaseSemanticStateMachine
	{
		public class LeftButtonDownEventParams : BaseSemanticEventParams
		{
			public Position Position { get; set; }

			/// <summary>
			/// When SenderIsWaypoint, this is compared with the shared part's ForkIndex to detect a
			/// fork drag; on a segment press, Index - 1 is passed when a waypoint is inserted.
			/// </summary>
			public int Index { get; set; }

			public bool SenderIsWaypoint { get; set; }
		}

		public class MouseMoveEventParams : BaseSemanticEventParams
		{
			public Position Position { get; set; }

			public bool IsLeftButtonDown { get; set; }

			/// <summary>
			/// Read as a waypoint index when SenderIsWaypoint or a waypoint was inserted on press;
			/// otherwise Index - 1 is used as the segment index.
			/// </summary>
			public int Index { get; set; }

			public bool SenderIsWaypoint { get; set; }
		}

		public class LeftButtonUpEventParams : BaseSemanticEventParams
		{
			/// <summary>
			/// The waypoint index that is removed when a waypoint was inserted on press but the
			/// pointer never moved.
			/// </summary>
			public int Index { get; set; }
		}

		public class MouseLeaveEventParams : BaseSemanticEventParams
		{
		}

		/// <summary>
		/// The constructor is private, so this is the only instance, and every field below carries
		/// over between drags unless Cancel or LeftButtonUp resets it.
		/// </summary>
		public static readonly MoveEdgeStateMachine Instance = new MoveEdgeStateMachine();

		private bool _isReady;

		/// <summary>
		/// While true, Move returns Unhandled and LeftButtonUp does not start a second commit.
		/// </summary>
		private bool _isProcessing;

		/// <summary>
		/// Slots depend on the part kind. For a full edge: 0 is the edge label, 1 the source label
		/// and 2 the target label. For a topmost shared part: 0 is the edge label and 1 the common
		/// label. For a unique part, only slot 0 is used, for the unique label.
		/// </summary>
		private readonly LabelInfo[] _originalLabelInfos = new LabelInfo[3];

		private GraphEdgePartViewModel _edgePartToMove;

		private RoutingParam _routingParam;

		private MultiEdgePseudoNode _pseudoNodeToMove;

		/// <summary>
		/// True when the press hit a shared part's fork waypoint; moves then reroute through
		/// _routingParam instead of calling MoveWaypoint.
		/// </summary>
		private bool _isPseudoNodeMove;

		private IRoutingStrategy _routingStrategy;

		/// <summary>
		/// Stays -1 unless a full edge or topmost shared part is grabbed; Cancel writes it back to
		/// EdgeLabelSegmentIndex.
		/// </summary>
		private int _originalEdgeLabelIndex = -1;

		private Position[] _originalWaypoints;

		/// <summary>
		/// Parts that follow the fork, captured on a fork press so Cancel can restore their
		/// waypoints and unique labels.
		/// </summary>
		private IList<GraphEdgePartViewModel> _pseudoNodeFollowingParts = new List<GraphEdgePartViewModel>();

		private readonly Dictionary<GraphEdgePartViewModel, Position[]> _originalFollowingWaypointArrays = new Dictionary<GraphEdgePartViewModel, Position[]>();

		private readonly Dictionary<GraphEdgePartViewModel, LabelInfo> _originalFollowingLabelInfos = new Dictionary<GraphEdgePartViewModel, LabelInfo>();

		private Position _lastPosition;

		/// <summary>
		/// Pointer travel the routing strategy did not apply because of a constraint; the pointer
		/// must move back by this much before the edge moves the other way.
		/// </summary>
		private double _virtualDeltaX;

		private double _virtualDeltaY;

		private bool _isEdgeMove;

		/// <summary>
		/// Set when a segment press inserted a waypoint; later moves drag that waypoint, and a
		/// release with no movement removes it.
		/// </summary>
		private bool _hasWaypointBeenInserted;

		public override bool ViewRequiresWriteAccessKind => true;

		private MoveEdgeStateMachine()
		{
		}

		/// <summary>
		/// Snapshots are restored only when something actually moved (IsActive) and a part was
		/// grabbed; the state reset below runs in every case.
		/// </summary>
		public override void Cancel()
		{
			if (base.IsActive && _edgePartToMove != null)
			{
				_edgePartToMove.WaypointsAsArray = _originalWaypoints;
				if (_edgePartToMove is GraphEdgeViewModel)
				{
					GraphEdgeViewModel graphEdgeViewModel = _edgePartToMove as GraphEdgeViewModel;
					LabelInfo.SetEdgeLabelInfo(graphEdgeViewModel, _originalLabelInfos[0]);
					LabelInfo.SetSourceLabelInfo(graphEdgeViewModel, _originalLabelInfos[1]);
					LabelInfo.SetTargetLabelInfo(graphEdgeViewModel, _originalLabelInfos[2]);
					graphEdgeViewModel.EdgeLabelSegmentIndex = _originalEdgeLabelIndex;
				}
				else if (_edgePartToMove.IsTopmostSharedPart)
				{
					GraphEdgeViewModel edge = _edgePartToMove.Edge;
					LabelInfo.SetEdgeLabelInfo(edge, _originalLabelInfos[0]);
					LabelInfo.SetCommonLabelInfo(edge, _originalLabelInfos[1]);
					edge.EdgeLabelSegmentIndex = _originalEdgeLabelIndex;
				}
				else if (_edgePartToMove is MultiEdgeUniquePartViewModel)
				{
					LabelInfo.SetUniqueLabelInfo(_edgePartToMove as MultiEdgeUniquePartViewModel, _originalLabelInfos[0]);
				}
				foreach (GraphEdgePartViewModel pseudoNodeFollowingPart in _pseudoNodeFollowingParts)
				{
					// A part missing from the snapshot receives the default value from
					// TryGetValue, which is null for the waypoint array.
					_originalFollowingWaypointArrays.TryGetValue(pseudoNodeFollowingPart, out Position[] value);
					pseudoNodeFollowingPart.WaypointsAsArray = value;
					if (pseudoNodeFollowingPart is MultiEdgeUniquePartViewModel multiEdgeUniquePartViewModel)
					{
						_originalFollowingLabelInfos.TryGetValue(pseudoNodeFollowingPart, out LabelInfo value2);
						LabelInfo.SetUniqueLabelInfo(multiEdgeUniquePartViewModel, value2);
					}
				}
			}
			_originalFollowingWaypointArrays.Clear();
			_originalFollowingLabelInfos.Clear();
			_isReady = false;
			base.IsActive = false;
			_isProcessing = false;
			// Clearing this flag also stops LeftButtonUp from removing an inserted waypoint after
			// a cancel.
			_hasWaypointBeenInserted = false;
			_routingParam = null;
			_pseudoNodeToMove = null;
			_isPseudoNodeMove = false;
			ResetTruncationResidues();
		}

		[SemanticEventHandler(new SemanticEvents[] { SemanticEvents.MouseLeftButtonDown })]
		public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
		{
			LeftButtonDownEventParams leftButtonDownEventParams = semanticEventParams as LeftButtonDownEventParams;
			// Any other event type, or a view model that is not an edge part, ends the previous
			// drag through Cancel.
			if (leftButtonDownEventParams == null || !(leftButtonDownEventParams.ViewModel is GraphEdgePartViewModel))
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}
			GraphEdgePartViewModel graphEdgePartViewModel = leftButtonDownEventParams.ViewModel as GraphEdgePartViewModel;
			// Read-only links, deleted parts or diagrams, and contexts where the handler may not
			// run are refused before any state is recorded.
			if (graphEdgePartViewModel == null || graphEdgePartViewModel.ParentDiagram == null || graphEdgePartViewModel.IsLinkReadOnly || graphEdgePartViewModel.ParentDiagram.ViewModelState == ViewModelState.Deleted || graphEdgePartViewModel.ViewModelState == ViewModelState.Deleted || !CanInvokeForContextViewModel(graphEdgePartViewModel))
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}
			_isReady = true;
			_edgePartToMove = graphEdgePartViewModel;
			_isPseudoNodeMove = IsPseudoNodeMove(leftButtonDownEventParams);
			if (_isPseudoNodeMove)
			{
				_pseudoNodeToMove = new MultiEdgePseudoNode(_edgePartToMove as MultiEdgeSharedPartViewModel);
				// If the diagram yields no routing parameters for the fork, the press is left
				// unhandled before any snapshot is taken.
				if (!_edgePartToMove.ParentDiagram.TryGetRoutingParameters(_pseudoNodeToMove, ResizeMode.SimpleMove, out _routingParam))
				{
					return HandlerResponse.Unhandled;
				}
			}
			_routingStrategy = graphEdgePartViewModel.ParentDiagram.RoutingStrategy;
			ResetTruncationResidues();
			// The snapshot is taken before anything changes so that Cancel can restore it.
			_originalWaypoints = _edgePartToMove.WaypointsAsArray;
			if (_edgePartToMove is GraphEdgeViewModel)
			{
				GraphEdgeViewModel graphEdgeViewModel = _edgePartToMove as GraphEdgeViewModel;
				_originalLabelInfos[0] = new LabelInfo(graphEdgeViewModel.IsEdgeLabelVisible, graphEdgeViewModel.EdgeLabelAnchor, new Position(graphEdgeViewModel.EdgeLabelX, graphEdgeViewModel.EdgeLabelY));
				_originalLabelInfos[1] = new LabelInfo(graphEdgeViewModel.IsSourceLabelVisible, graphEdgeViewModel.SourceLabelAnchor, new Position(graphEdgeViewModel.SourceLabelX, graphEdgeViewModel.SourceLabelY));
				_originalLabelInfos[2] = new LabelInfo(graphEdgeViewModel.IsTargetLabelVisible, graphEdgeViewModel.TargetLabelAnchor, new Position(graphEdgeViewModel.TargetLabelX, graphEdgeViewModel.TargetLabelY));
				_originalEdgeLabelIndex = graphEdgeViewModel.EdgeLabelSegmentIndex;
			}
			else if (_edgePartToMove.IsTopmostSharedPart)
			{
				GraphEdgeViewModel edge = _edgePartToMove.Edge;
				_originalLabelInfos[0] = new LabelInfo(edge.IsEdgeLabelVisible, edge.EdgeLabelAnchor, new Position(edge.EdgeLabelX, edge.EdgeLabelY));
				_originalLabelInfos[1] = new LabelInfo(edge.IsCommonLabelVisible, edge.CommonLabelAnchor, new Position(edge.CommonLabelX, edge.CommonLabelY));
				_originalEdgeLabelIndex = edge.EdgeLabelSegmentIndex;
			}
			else if (_edgePartToMove is MultiEdgeUniquePartViewModel)
			{
				MultiEdgeUniquePartViewModel multiEdgeUniquePartViewModel = _edgePartToMove as MultiEdgeUniquePartViewModel;
				_originalLabelInfos[0] = new LabelInfo(multiEdgeUniquePartViewModel.IsUniqueLabelVisible, multiEdgeUniquePartViewModel.UniqueLabelAnchor, new Position(multiEdgeUniquePartViewModel.UniqueLabelX, multiEdgeUniquePartViewModel.UniqueLabelY));
			}
			if (_isPseudoNodeMove)
			{
				// A second pseudo-node is built over the same shared part only to read its
				// following parts. Their waypoints and unique labels are saved because Cancel
				// restores them after a fork drag.
				_pseudoNodeFollowingParts = new List<GraphEdgePartViewModel>(new MultiEdgePseudoNode(_edgePartToMove as MultiEdgeSharedPartViewModel).FollowingParts);
				_originalFollowingWaypointArrays.Clear();
				_originalFollowingLabelInfos.Clear();
				foreach (GraphEdgePartViewModel pseudoNodeFollowingPart in _pseudoNodeFollowingParts)
				{
					_originalFollowingWaypointArrays.Add(pseudoNodeFollowingPart, pseudoNodeFollowingPart.WaypointsAsArray);
					if (pseudoNodeFollowingPart is MultiEdgeUniquePartViewModel multiEdgeUniquePartViewModel2)
					{
						// Saved as visible whatever the part's current visibility is.
						_originalFollowingLabelInfos.Add(pseudoNodeFollowingPart, new LabelInfo(isVisible: true, multiEdgeUniquePartViewModel2.UniqueLabelAnchor, new Position(multiEdgeUniquePartViewModel2.UniqueLabelX, multiEdgeUniquePartViewModel2.UniqueLabelY)));
					}
				}
			}
			_lastPosition = leftButtonDownEventParams.Position;
			// With a strategy that supports it, a press on a segment inserts a waypoint at the
			// click position, passing Index - 1; following moves then drag that waypoint.
			if (!leftButtonDownEventParams.SenderIsWaypoint && _isReady && !base.IsActive && _routingStrategy.DoesSupportInsertingAndRemovingSingleWaypoints)
			{
				_routingStrategy.InsertWaypoint(_edgePartToMove, leftButtonDownEventParams.Index - 1, leftButtonDownEventParams.Position);
				_hasWaypointBeenInserted = true;
				return HandlerResponse.HandledAndProcessEvents;
			}
			// All other presses, including waypoint presses and strategies without single-waypoint
			// insertion, return HandledSetCapture without changing the edge.
			return HandlerResponse.HandledSetCapture;
		}

		[SemanticEventHandler(new SemanticEvents[] { SemanticEvents.MouseMove })]
		public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
		{
			MouseMoveEventParams mouseMoveEventParams = semanticEventParams as MouseMoveEventParams;
			// Events for another part, events before a valid press, and events during the release
			// commit are ignored.
			if (mouseMoveEventParams == null || mouseMoveEventParams.ViewModel != _edgePartToMove || !_isReady || _isProcessing)
			{
				return HandlerResponse.Unhandled;
			}
			Position position = mouseMoveEventParams.Position;
			double num = position.Y - _lastPosition.Y;
			double num2 = position.X - _lastPosition.X;
			// A zero delta does not set IsActive, so a press and release with no movement counts
			// as a click.
			if (num2 == 0.0 && num == 0.0)
			{
				return HandlerResponse.HandledAndProcessEvents;
			}
			base.IsActive = true;
			// When the truncated deltas are both zero, nothing moves, but _lastPosition still
			// advances below.
			GetTruncatedDeltas(num2, num, out var deltaX, out var deltaY);
			if (deltaX != 0.0 || deltaY != 0.0)
			{
				double actualDeltaX = deltaX;
				double actualDeltaY = deltaY;
				bool senderIsWaypoint = mouseMoveEventParams.SenderIsWaypoint;
				int index = mouseMoveEventParams.Index;
				// Virtual-delta bookkeeping is used only by strategies with sub-node constraints,
				// and never for fork drags.
				if (_routingStrategy.DoesSupportSubNodeConstraints && !_isPseudoNodeMove)
				{
					bool flag = senderIsWaypoint || _hasWaypointBeenInserted;
					// Example: a segment press with Index 3 and no inserted waypoint passes
					// segment index 2; after an insertion, Index 3 is passed as a waypoint index.
					int waypointOrSegmentIndex = ((senderIsWaypoint || _hasWaypointBeenInserted) ? index : (index - 1));
					HandleVirtualDelta(deltaX, deltaY, waypointOrSegmentIndex, flag, ref actualDeltaX, ref actualDeltaY);
				}
				if (actualDeltaX != 0.0 || actualDeltaY != 0.0)
				{
					try
					{
						// There are three cases: a segment drag through MoveEdgeSegment at Index -
						// 1, a fork drag that reroutes with the delta stored in _routingParam, and
						// otherwise a drag of waypoint Index.
						if (!senderIsWaypoint && !_hasWaypointBeenInserted)
						{
							_routingStrategy.MoveEdgeSegment(_edgePartToMove, index - 1, actualDeltaX, actualDeltaY, true);
						}
						else if (_isPseudoNodeMove)
						{
							_routingParam.DX = actualDeltaX;
							_routingParam.DY = actualDeltaY;
							_routingStrategy.RouteEdgesAndMoveNodes(_routingParam);
						}
						else
						{
							_routingStrategy.MoveWaypoint(_edgePartToMove, index, actualDeltaX, actualDeltaY, false);
						}
					}
					catch (Exception)
					{
						// A routing exception rolls everything back and clears _isReady, so later
						// moves are ignored until the next press.
						Cancel();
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
			// A release for a different part aborts the drag.
			if (leftButtonUpEventParams == null || leftButtonUpEventParams.ViewModel != _edgePartToMove)
			{
				Cancel();
				return HandlerResponse.Unhandled;
			}
			// Only a drag that actually moved is checked and committed.
			if (base.IsActive && !_isProcessing)
			{
				_isProcessing = true;
				try
				{
					if (_isPseudoNodeMove)
					{
						// A fork dropped inside a node is rolled back. The early return leaves the
						// reset to Cancel, and the finally block still resets the cursor.
						if (_routingStrategy.LiesWithinSomeNode(_pseudoNodeToMove))
						{
							Cancel();
							return HandlerResponse.HandledReleaseCapture;
						}
						foreach (GraphEdgePartViewModel followingPart in _pseudoNodeToMove.FollowingParts)
						{
							_routingStrategy.ForceEdgeConstraints(followingPart);
						}
					}
					else
					{
						// For any other drag, the move is rolled back when
						// RecursiveLinkLiesWithinSomeNode reports true for the part.
						if (_routingStrategy.RecursiveLinkLiesWithinSomeNode(_edgePartToMove))
						{
							Cancel();
							return HandlerResponse.HandledReleaseCapture;
						}
					}
					_routingStrategy.ForceEdgeConstraints(_edgePartToMove);
					GraphEdgePartViewModel graphEdgePartViewModel = _edgePartToMove;
					// A topmost shared part is committed through its owning edge.
					if (_edgePartToMove.IsTopmostSharedPart)
					{
						graphEdgePartViewModel = _edgePartToMove.Edge;
					}
					ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, _edgePartToMove.Edge.GetType());
					ViewModelService.UpdateViewModelAndQueryResult(graphEdgePartViewModel, graphEdgePartViewModel);
				}
				catch (MultiUserException)
				{
					Cancel();
					ErrorProvider.Instance.AddError(new Exception("_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser"));
					DiagramViewModel diagramViewModel = _edgePartToMove.ParentDiagram;
					if (diagramViewModel == null && _edgePartToMove.IsTopmostSharedPart)
					{
						diagramViewModel = _edgePartToMove.Edge.ParentDiagram;
					}
					if (diagramViewModel != null)
					{
						ViewModelService.RefreshViewModel(diagramViewModel);
					}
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
			// IsActive is false here either when no move happened or after Cancel. Cancel clears
			// _hasWaypointBeenInserted, so only a plain click removes the inserted waypoint, at
			// the release event's Index.
			if (!base.IsActive && _hasWaypointBeenInserted)
			{
				_routingStrategy.RemoveWaypoint(_edgePartToMove, leftButtonUpEventParams.Index);
			}
			// This reset mirrors Cancel but restores no snapshots, because the changes were either
			// committed or never made.
			_isProcessing = false;
			_pseudoNodeFollowingParts.Clear();
			_originalFollowingWaypointArrays.Clear();
			_originalFollowingLabelInfos.Clear();
			_hasWaypointBeenInserted = false;
			_isReady = false;
			base.IsActive = false;
			_routingParam = null;
			_pseudoNodeToMove = null;
			_isPseudoNodeMove = false;
			_virtualDeltaX = (_virtualDeltaY = 0.0);
			return HandlerResponse.HandledReleaseCapture;
		}

		/// <summary>
		/// A fork drag is a waypoint press on a shared part whose Index equals its ForkIndex; any
		/// other press, including one on another waypoint of that part, is an ordinary move.
		/// </summary>
		private bool IsPseudoNodeMove(LeftButtonDownEventParams eventParams)
		{
			if (eventParams.SenderIsWaypoint && _edgePartToMove is MultiEdgeSharedPartViewModel)
			{
				return eventParams.Index == (_edgePartToMove as MultiEdgeSharedPartViewModel).ForkIndex;
			}
			return false;
		}

		/// <summary>
		/// The raw delta first passes through the stored virtual delta. The strategy then reports
		/// how much of the rest it can apply and which axes it constrains, and the unapplied part
		/// is stored back. Example on X: with virtual 0 and delta 4, if the strategy applies 1 on a
		/// relevant axis, the virtual delta becomes 3.
		/// </summary>
		private void HandleVirtualDelta(double deltaX, double deltaY, int waypointOrSegmentIndex, bool isWaypointMove, ref double actualDeltaX, ref double actualDeltaY)
		{
			bool isXRelevant = false;
			bool isYRelevant = false;
			deltaX = CalculateDelta(deltaX, ref _virtualDeltaX);
			deltaY = CalculateDelta(deltaY, ref _virtualDeltaY);
			if (isWaypointMove)
			{
				_routingStrategy.CalculateActualDeltaOfWaypointMove(_edgePartToMove, deltaX, deltaY, waypointOrSegmentIndex, ref actualDeltaX, ref actualDeltaY, ref isXRelevant, ref isYRelevant);
			}
			else
			{
				_routingStrategy.CalculateActualDeltaOfSegmentMove(_edgePartToMove, deltaX, deltaY, waypointOrSegmentIndex, ref actualDeltaX, ref actualDeltaY, ref isXRelevant, ref isYRelevant);
			}
			SetVirtualDelta(actualDeltaX, deltaX, isXRelevant, ref _virtualDeltaX);
			SetVirtualDelta(actualDeltaY, deltaY, isYRelevant, ref _virtualDeltaY);
		}

		/// <summary>
		/// Motion with the same sign as the virtual delta is absorbed into it completely, since the
		/// pointer moves further past the constraint; motion with the opposite sign first pays the
		/// virtual delta back. Example: virtual 5 and delta -3 give virtual 2 and return 0; virtual
		/// 5 and delta -8 return -3 and set virtual to 0.
		/// </summary>
		private double CalculateDelta(double delta, ref double virtualDelta)
		{
			if (delta == 0.0 || virtualDelta == 0.0)
			{
				return delta;
			}
			if (Math.Sign(virtualDelta) == Math.Sign(delta))
			{
				virtualDelta += delta;
				return 0.0;
			}
			if (virtualDelta > 0.0)
			{
				if (Math.Abs(delta) > virtualDelta)
				{
					delta -= virtualDelta * Math.Sign(delta);
					virtualDelta = 0.0;
				}
				else
				{
					virtualDelta -= Math.Abs(delta);
					delta = 0.0;
				}
				return delta;
			}
			// Here the virtual delta is negative and the delta positive. Virtual -5 with delta 3
			// gives virtual -2 and returns 0; with delta 8 it returns 3 and sets virtual to 0.
			if (delta > Math.Abs(virtualDelta))
			{
				delta += virtualDelta;
				virtualDelta = 0.0;
			}
			else
			{
				virtualDelta += delta;
				delta = 0.0;
			}
			return delta;
		}

		/// <summary>
		/// An axis the strategy reports as not relevant drops its virtual delta, and a zero delta
		/// leaves it as it is. Otherwise the part of the delta that was not applied is added, which
		/// is all of it when nothing was applied.
		/// </summary>
		private void SetVirtualDelta(double actualDelta, double delta, bool isRelevant, ref double virtualDelta)
		{
			if (!isRelevant)
			{
				virtualDelta = 0.0;
				return;
			}
			if (delta == 0.0)
			{
				return;
			}
			if (actualDelta == 0.0)
			{
				virtualDelta += delta;
				return;
			}
			virtualDelta += delta - actualDelta;
		}
	}
}
