/*
 * Drags a diagram region with the mouse, moving and rerouting the nodes and edges tied to it as it
 * goes, then either persists the result or rolls it back. LeftButtonDown checks the target and
 * snapshots the region's geometry, node positions, edge waypoints and label positions. Move turns
 * pointer deltas into region moves through the diagram's routing strategy and rechecks overlap
 * rules. LeftButtonUp saves if the last position was valid and cancels otherwise. Cancel writes
 * the snapshots back, and Reset clears all per-drag fields. Drag state lives in instance fields,
 * and the shown code creates only the shared SimpleMove instance.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public class MoveRegionStateMachine : BaseSemanticStateMachine
    {
        public class LeftButtonDownEventParams : BaseSemanticEventParams
        {
            public Position Position { get; set; }
        }

        public class MouseMoveEventParams : BaseSemanticEventParams
        {
            public Position Position { get; set; }
            public bool IsLeftButtonDown { get; set; }
        }

        public class LeftButtonUpEventParams : BaseSemanticEventParams
        {
        }

        /// <summary>
        /// The constructor is private, so this static instance is the only one the shown code
        /// creates, and every drag through it shares the fields below.
        /// </summary>
        public static readonly MoveRegionStateMachine SimpleMove = new MoveRegionStateMachine(ResizeMode.SimpleMove);
        private readonly ResizeMode _resizeMode;

        /// <summary>
        /// Per-drag state: it is set in LeftButtonDown, used by Move, Save and Cancel, and nulled
        /// again by Reset.
        /// </summary>
        private RegionViewModel _regionToMove;
        private RoutingParam _routingParam;
        private DiagramViewModel _diagram;
        private Position _lastPosition;
        private Position _originalPosition;
        private Position _originalSize;
        private Dictionary<GraphNodeViewModel, OriginalNodeValues> _originalNodeValues;
        private Dictionary<GraphEdgeViewModel, OriginalEdgeValues> _originalEdgeValues;

        /// <summary>
        /// _isReady means a press was accepted, and _isProcessing guards Save against re-entry.
        /// _isRegionPositionValid holds the overlap check from the latest move.
        /// </summary>
        private bool _isReady;
        private bool _isProcessing;
        private bool _isRegionPositionValid;

        /// <summary>
        /// Set only after a successful Save, and cleared on a new press and on Cancel.
        /// </summary>
        public List<ViewModel> ChangedViewModels { get; private set; }

        private MoveRegionStateMachine(ResizeMode resizeMode)
        {
            _resizeMode = resizeMode;
        }

        public override bool ViewRequiresWriteAccessKind => true;

        /*
		 * handles the MouseLeftButtonDown event for the ViewModel
		 */
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // A press while a drag is ready or running ends it: Cancel restores any moved geometry
            // and clears the state.
            if (_isReady || IsActive)
            {
                // Ready to Drag OR Dragging in action: This may happen if user clicks the left mouse button twice on the target
                Cancel();
                return HandlerResponse.Handled;
            }

            if (!IsActive)
            {
                // Clearing this here keeps a caller from seeing the result of the previous drag.
                ChangedViewModels = null;
                var regionEventParams = semanticEventParams as LeftButtonDownEventParams;

                // Presses on anything other than a region are left to other handlers.
                if (regionEventParams is null || !(regionEventParams.ViewModel is RegionViewModel))
                {
                    return HandlerResponse.Unhandled;
                }

                _regionToMove = regionEventParams.ViewModel as RegionViewModel;
                _diagram = _regionToMove.ParentDiagram;
                _lastPosition = regionEventParams.Position;
                // Both this stored position and the current one in Move are offset by the region's
                // X and Y at that moment, so they are compared in the same frame even though Move
                // changes those coordinates between events.
                _lastPosition.Offset(_regionToMove.X, _regionToMove.Y);

                // The drag is refused if the diagram, the region, any of its lanes, referenced
                // nodes or nested region nodes is locked, or if the region is read-only or not
                // allowed in this context.
                if (_diagram == null ||
                     _diagram.ViewModelState == ViewModelState.Locked ||
                     _regionToMove.ViewModelState == ViewModelState.Locked ||
                     !CanInvokeForContextViewModel(_regionToMove) || _regionToMove.IsRegionReadOnly ||
                     _regionToMove.Lanes.Any(l => l.ViewModelState == ViewModelState.Locked) ||
                     _regionToMove.NodeReferences.Any(n => n.ViewModelState == ViewModelState.Locked) ||
                     _regionToMove.RegionNodesRecursive.Any(n => n.ViewModelState == ViewModelState.Locked))
                {
                    return HandlerResponse.Unhandled;
                }
                // The routing parameters decide which nodes and edge parts travel with the region
                // and which stay fixed. Without them there is no drag.
                if (!_diagram.TryGetRoutingParameters(_regionToMove, _resizeMode, out _routingParam))
                {
                    return HandlerResponse.Unhandled;
                }

                // The selection is replaced only if the region is not already in it, which keeps
                // an existing multi-selection intact.
                if (!_diagram.SelectedElements.Contains(_regionToMove))
                {
                    _diagram.MakeNewSelection(new[] { _regionToMove });
                }
                // IsActive stays false until the first real movement, so a click without dragging
                // never makes Save or Cancel act.
                _isReady = true;
                _isRegionPositionValid = true;

                _originalPosition = new Position(_regionToMove.X, _regionToMove.Y);
                // Position is reused here to hold width and height, so Cancel can restore DX and
                // DY from its X and Y.
                _originalSize = new Position(_regionToMove.DX, _regionToMove.DY);
                _originalNodeValues = new Dictionary<GraphNodeViewModel, OriginalNodeValues>();
                _originalEdgeValues = new Dictionary<GraphEdgeViewModel, OriginalEdgeValues>();
                foreach (var node in _routingParam.NodesToMove)
                {
                    var originalValues = new OriginalNodeValues { position = new Position(node.X, node.Y) };
                    _originalNodeValues.Add(node, originalValues);
                }
                // Edges that are only rerouted are snapshotted too, because routing rewrites their
                // waypoints and labels just as it does for moved edges.
                foreach (GraphEdgeViewModel edgeViewModel in _routingParam.EdgePartsToMove.Concat(_routingParam.EdgePartsToRoute))
                {
                    var originalValues = new OriginalEdgeValues
                    {
                        originalWaypoints = edgeViewModel.WaypointsAsArray,
                        originalLabelPositions = new[]
                        {
                            new Position(edgeViewModel.EdgeLabelX, edgeViewModel.EdgeLabelY),
                            new Position(edgeViewModel.SourceLabelX, edgeViewModel.SourceLabelY),
                            new Position(edgeViewModel.TargetLabelX, edgeViewModel.TargetLabelY)
                        },
                        originalEdgeLabelIndex = edgeViewModel.EdgeLabelSegmentIndex
                    };
                    _originalEdgeValues.Add(edgeViewModel, originalValues);
                }
                // Truncation residues are reset so that leftovers from an earlier drag cannot leak
                // into this one.
                ResetTruncationResidues();
                return HandlerResponse.HandledAndProcessEvents;
            }

            return HandlerResponse.HandledReleaseCapture;
        }

        /*
		 * handles the MouseMove event for the ViewModel
		 */
        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
        {
            var moveEventParams = semanticEventParams as MouseMoveEventParams;
            // Moves are ignored for another view model, with the button up, before an accepted
            // press, or while Save is running.
            if (moveEventParams is null ||
                 moveEventParams.ViewModel != _regionToMove ||
                 !moveEventParams.IsLeftButtonDown ||
                 !_isReady ||
                 _isProcessing)
            {
                return HandlerResponse.Unhandled;
            }

            Position currentPosition = moveEventParams.Position;
            currentPosition.Offset(_regionToMove.X, _regionToMove.Y);

            var deltaX = currentPosition.X - _lastPosition.X;
            var deltaY = currentPosition.Y - _lastPosition.Y;
            // Example: a pointer at (40,20) after a previous (40,20) gives deltas of 0 and 0, so
            // the method returns without activating the drag.
            if (deltaX == 0 && deltaY == 0)
            {
                return HandlerResponse.HandledReleaseCapture;
            }

            // This is the point where the drag becomes active, which lets Save and Cancel act on
            // it.
            IsActive = true;
            // The base class's truncation helper may pass on only part of the raw delta. If it
            // passes on nothing, the region does not move on this event.
            GetTruncatedDeltas(deltaX, deltaY, out var deltaXToProcess, out var deltaYToProcess);

            if (deltaXToProcess != 0 || deltaYToProcess != 0)
            {
                var dX = deltaXToProcess;
                var dY = deltaYToProcess;

                if (dX != 0 || dY != 0)
                {
                    // do resize
                    try
                    {
                        // The region is moved or resized first. Its delta is then copied into the
                        // routing parameters, so that RouteEdgesAndMoveNodes shifts the dependent
                        // nodes and edges by the same amount.
                        _diagram.RoutingStrategy.MoveResizeRegion(_regionToMove, dX, dY, _resizeMode);
                        _routingParam.DX = dX;
                        _routingParam.DY = dY;
                        _diagram.RoutingStrategy.RouteEdgesAndMoveNodes(_routingParam);
                        // This check runs after every step, and only the result from the last step
                        // decides between Save and Cancel on release. The cursor shows the current
                        // validity meanwhile.
                        _isRegionPositionValid = _regionToMove.SatisfiesRegionHardOverlapConstraint(_routingParam.FixedRegions, _routingParam.FixedNodes);
                        if (_isRegionPositionValid)
                        {
                            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.ResizeMove);
                        }
                        else
                        {
                            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.ResizeMoveInvalid);
                        }
                    }
                    catch (Exception)
                    {
                        // Any routing failure rolls back the whole drag. Because Cancel also
                        // resets, later moves fail the _isReady check and go unhandled.
                        Cancel();
                    }
                }
            }

            // The last position advances even when truncation let no delta through, so the next
            // delta is measured from this event.
            _lastPosition = currentPosition;
            return HandlerResponse.HandledReleaseCapture;
        }

        /*
		 * handles the MouseLeftButtonUp event for the ViewModel
		 */
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
        public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            var diagramGetLeftButtonUpEventParams = semanticEventParams as LeftButtonUpEventParams;
            if (diagramGetLeftButtonUpEventParams is null || diagramGetLeftButtonUpEventParams.ViewModel != _regionToMove)
            {
                return HandlerResponse.Unhandled;
            }

            // The drag cursor is removed before saving, and Save may then show its own wait
            // cursor.
            ViewModelService.CursorService.DeleteOverrideCursor();
            try
            {
                if (_isRegionPositionValid)
                {
                    Save();
                }
                else
                {
                    Cancel();
                }
            }
            finally
            {
                // Reset runs in finally so the handler returns to idle even if Save or Cancel
                // throws. A second Reset after Cancel only clears fields that are already clear.
                Reset();
            }
            return HandlerResponse.Handled;
        }

        public void Save()
        {
            // Save does nothing unless a movement actually happened, and it cannot be re-entered
            // while an update is already running.
            if (IsActive && !_isProcessing && _regionToMove != null)
            {
                _isProcessing = true;
                var changedVMs = new List<ViewModel> { _regionToMove };
                changedVMs.AddRange(_routingParam.NodesToMove);
                changedVMs.AddRange(_routingParam.EdgePartsToMove);
                changedVMs.AddRange(_routingParam.EdgePartsToRoute);
                // Distinct removes entries that appear in more than one of the routing lists, so
                // each view model is sent only once.
                changedVMs = changedVMs.Distinct().ToList();

                try
                {
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
                    ViewModelService.UpdateAndQueryViewModels(changedVMs, changedVMs, false);
                    ViewModelService.CursorService.ResetOverrideCursor();
                    // The result is published only after the update call returns without an
                    // exception.
                    ChangedViewModels = changedVMs;
                }
                catch (MultiUserException)
                {
                    // The diagram is captured first, because Cancel calls Reset, which nulls
                    // _diagram, and it is still needed for the refresh.
                    var diagram = _diagram;
                    Cancel();
                    ErrorProvider.Instance.AddError(new Exception("_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser"));
                    if (diagram != null)
                    {
                        ViewModelService.RefreshViewModel(diagram);
                    }
                }
                catch (Exception)
                {
                    Cancel();
                }
                finally
                {
                    // The cursor is reset here as well so that the wait cursor also clears on the
                    // failure paths.
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            // Save does not reset the drag state itself. When called from LeftButtonUp, the
            // finally block there does that.
            _isProcessing = false;
        }

        public override void Cancel()
        {
            // Nothing is restored before the first movement, because nothing has changed yet. The
            // state is still cleared either way.
            if (IsActive && _regionToMove != null)
            {
                _regionToMove.X = _originalPosition.X;
                _regionToMove.Y = _originalPosition.Y;
                _regionToMove.DX = _originalSize.X;
                _regionToMove.DY = _originalSize.Y;
                foreach (var node in _originalNodeValues.Keys)
                {
                    var originalValues = _originalNodeValues[node];
                    node.X = originalValues.position.X;
                    node.Y = originalValues.position.Y;
                }

                foreach (var edgeViewModel in _originalEdgeValues.Keys)
                {
                    var originalValues = _originalEdgeValues[edgeViewModel];
                    // The waypoints go back as the array reference that was captured at press
                    // time.
                    edgeViewModel.WaypointsAsArray = originalValues.originalWaypoints;
                    edgeViewModel.EdgeLabelX = originalValues.originalLabelPositions[0].X;
                    edgeViewModel.EdgeLabelY = originalValues.originalLabelPositions[0].Y;
                    edgeViewModel.SourceLabelX = originalValues.originalLabelPositions[1].X;
                    edgeViewModel.SourceLabelY = originalValues.originalLabelPositions[1].Y;
                    edgeViewModel.TargetLabelX = originalValues.originalLabelPositions[2].X;
                    edgeViewModel.TargetLabelY = originalValues.originalLabelPositions[2].Y;
                    // The label segment index is restored along with the waypoints, so the edge
                    // label goes back to the segment it sat on before the drag.
                    edgeViewModel.EdgeLabelSegmentIndex = originalValues.originalEdgeLabelIndex;
                }
            }
            ChangedViewModels = null;
            Reset();
        }

        /// <summary>
        /// Returns the handler to idle. Validity defaults to true, so a fresh drag starts out
        /// counted as valid until a move checks it.
        /// </summary>
        private void Reset()
        {
            ViewModelService.CursorService.DeleteOverrideCursor();
            _regionToMove = null;
            _routingParam = null;
            _diagram = null;
            _lastPosition = null;
            _originalPosition = null;
            _originalSize = null;
            _originalNodeValues = null;
            _originalEdgeValues = null;
            ResetTruncationResidues();
            _isReady = false;
            _isProcessing = false;
            _isRegionPositionValid = true;
            IsActive = false;
        }


        /// <summary>
        /// Snapshot records that Cancel uses to undo a drag.
        /// </summary>
        private class OriginalNodeValues
        {
            public Position position;
        }

        private class OriginalEdgeValues
        {
            public Position[] originalWaypoints;
            public Position[] originalLabelPositions;
            public int originalEdgeLabelIndex;
        }
    }
}
