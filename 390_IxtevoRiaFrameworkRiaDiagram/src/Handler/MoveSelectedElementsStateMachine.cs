/*
 * Drags a selection of several diagram elements. A left-button press on a selected region, graph
 * node or multi-edge shared part builds the routing parameters and records the original geometry
 * of every affected region, node and edge part. Each later mouse move shifts the regions and lets
 * the diagram's routing strategy move nodes and reroute edges by the step delta, then checks
 * overlap constraints. Releasing the button saves the changed view models if the last position was
 * valid, or otherwise restores the recorded geometry. Calls must come in the order LeftButtonDown,
 * Move, LeftButtonUp, and all state lives in instance fields that Reset clears, shared by every
 * drag through the one SimpleMove instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public class MoveSelectedElementsStateMachine : BaseSemanticStateMachine
    {
        /// Defines if the resizing process is triggered by a move operation.
        private readonly ResizeMode _resizeMode;
        /// <summary>
        /// Built by TryGetRoutingParameters on mouse-down: it holds the nodes and regions to move,
        /// the edge parts to move or reroute, the fixed regions and nodes used for validation, and
        /// the DX/DY of the current step. Reset sets it to null.
        /// </summary>
        private RoutingParam _routingParam;

        /// Defines the diagram that serves as parent to the node that was clicked in order to
        /// initiate this handler.
        private DiagramViewModel _diagram;

        /// Represents the last position.
        private Position _lastPosition;

        /// <summary>
        /// These snapshots are taken at mouse-down, before anything moves. Cancel writes them back,
        /// so each element that can move must have an entry here.
        /// </summary>
        private Dictionary<RegionViewModel, OriginalRegionValues> _originalRegionValues;
        private Dictionary<GraphNodeViewModel, OriginalNodeValues> _originalNodeValues;
        private Dictionary<GraphEdgePartViewModel, OriginalEdgePartValues> _originalEdgePartValues;

        /// Indicates whether this instance is ready.
        /// When ready, it awaits a MouseMove event in order to start operating.
        private bool _isReady;
        /// Indicates whether this instance is currently processing (saving) a model change.
        private bool _isProcessing;
        /// <summary>
        /// Set by ValidatePosition after each processed move. LeftButtonUp reads it to choose
        /// between Save and Cancel. It starts as true, so a release with no movement takes the Save
        /// path.
        /// </summary>
        private bool _areAllElementPositionsValid;

        /// <summary>
        /// The constructor is private, so this is the only instance, and its mode is fixed to
        /// SimpleMove. The mode is passed both to routing-parameter creation and to each region
        /// move.
        /// </summary>
        public static readonly MoveSelectedElementsStateMachine SimpleMove = new MoveSelectedElementsStateMachine(ResizeMode.SimpleMove);

        private MoveSelectedElementsStateMachine(ResizeMode resizeMode)
        {
            _resizeMode = resizeMode;
        }

        /// <summary>
        /// Returns true because this handler changes element positions and persists them.
        /// </summary>
        public override bool ViewRequiresWriteAccessKind => true;


        #region LEFTBUTTONDOWN

        ///
        /// Parameter class for the MouseLeftButtonDownEvent event handler of a RegionViewModel.
        ///
        public class LeftButtonDownEventParams : BaseSemanticEventParams
        {
            ///
            /// Stores the position of the MouseLeftButtonDownEvent event that was
            /// originally calling the event handler.
            ///
            public Position Position { get; set; }

            ///
            /// Stores the SemanticModifierKeys. Used to determine whether multi-selection mode
            /// or range-selection mode is active.
            ///
            public SemanticModifierKeys SemanticModifierKeys { get; set; }
        }

        /// Starts the move operation. When the mouse moves a certain distance, all currently selected elements will be moved.
        /// The <see cref="LeftButtonDownEventParams"/>.
        /// The translated semantic events.
        [SemanticEventHandlerAttribute(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // If we're ready (mouse button pressed), but not initiated yet (no mouse move event)
            if (_isReady || this.IsActive)
            {
                // A second press while the handler is armed or dragging aborts the drag. Cancel
                // restores the snapshots if the drag was active, and it always resets the state.
                Cancel();
                return HandlerResponse.HandledSetCapture;
            }

            if (!this.IsActive)
            {
                // The as-cast yields null for any other parameter type, and CheckViewModelType
                // then rejects it.
                var eventParams = semanticEventParams as LeftButtonDownEventParams;

                // Is this really a Region or an GraphNode View Model that wraps around the event arguments, or something different?
                if (!(CheckViewModelType(eventParams))) return HandlerResponse.Unhandled;

                // Remember the starting position in order to determine how far the mouse moved
                _lastPosition = eventParams.Position;

                // Convert the Position to absolute (not relative to the item that received the event)
                if (eventParams.ViewModel is RegionViewModel)
                {
                    var item = eventParams.ViewModel as RegionViewModel;
                    _diagram = item.ParentDiagram;
                    // Example: a press at (5,3) inside a region located at (100,40) becomes
                    // (105,43) in diagram coordinates.
                    _lastPosition.Offset(item.X, item.Y);
                }
                else if (eventParams.ViewModel is GraphNodeViewModel)
                {
                    var item = eventParams.ViewModel as GraphNodeViewModel;
                    _diagram = item.ParentDiagram;
                    _lastPosition.Offset(item.X, item.Y);
                }
                else // eventParams.ViewModel is MultiEdgeSharedPartViewModel
                {
                    var item = eventParams.ViewModel as MultiEdgeSharedPartViewModel;
                    // No offset is applied for a shared part, so its event position is used as
                    // received.
                    _diagram = item.ParentDiagram;
                }

                if (!CanInvokeForContextViewModel(_diagram))
                    return HandlerResponse.Unhandled;

                // Control-Click opens the context menu and Alt-click starts Region re-sizing
                if (eventParams.SemanticModifierKeys == SemanticModifierKeys.IsCtrl || eventParams.SemanticModifierKeys == SemanticModifierKeys.IsAlt)
                    return HandlerResponse.Unhandled;

                // The drag needs at least two selected elements, the clicked element must be among
                // them, and the diagram must not be read-only. A single selection returns
                // Unhandled.
                if (!CheckParentDiagramSelection(eventParams) || _diagram.ViewModelState == ViewModelState.ReadOnly)
                    return HandlerResponse.Unhandled;

                // The routing parameters come from the currently selected nodes and regions, with
                // an empty list of extra edge parts. If they cannot be built, the handler stays
                // unarmed.
                if (!_diagram.TryGetRoutingParameters(
                    d => d.SelectedElements.OfType<GraphNodeViewModel>(),
                    d => d.SelectedElements.OfType<RegionViewModel>(),
                    _resizeMode,
                    new List<GraphEdgePartViewModel>(),
                    out _routingParam))
                {
                    return HandlerResponse.Unhandled;
                }

                // The handler is armed but not yet active. IsActive becomes true only on the first
                // nonzero move, so a Cancel before then restores nothing.
                _isReady = true;
                _areAllElementPositionsValid = true;

                #region Get original position of selected elements

                _originalRegionValues = new Dictionary<RegionViewModel, OriginalRegionValues>();
                _originalNodeValues = new Dictionary<GraphNodeViewModel, OriginalNodeValues>();
                _originalEdgePartValues = new Dictionary<GraphEdgePartViewModel, OriginalEdgePartValues>();

                foreach (RegionViewModel region in _routingParam.RegionsToMove)
                {
                    OriginalRegionValues values = new OriginalRegionValues();
                    values.position = new Position(region.X, region.Y);
                    _originalRegionValues.Add(region, values);
                }

                foreach (GraphNodeViewModel node in _routingParam.NodesToMove)
                {
                    OriginalNodeValues values = new OriginalNodeValues();
                    values.position = new Position(node.X, node.Y);
                    _originalNodeValues.Add(node, values);
                }

                // Both moved and rerouted edge parts are recorded, because RouteEdgesAndMoveNodes
                // can change the waypoints of either kind.
                foreach (GraphEdgePartViewModel edgePart in _routingParam.EdgePartsToMove
                         .Concat(_routingParam.EdgePartsToRoute))
                {
                    OriginalEdgePartValues values = new OriginalEdgePartValues();
                    values.originalWaypoints = edgePart.WaypointsAsArray;

                    // The layout of the label array depends on the part kind. A full edge stores
                    // [edge, source, target], a topmost shared part stores [edge, common], and a
                    // unique part stores [unique]. Cancel reads the same indices, so both places
                    // must stay in step. Any other part keeps null labels and a label index of 0.
                    if (edgePart is GraphEdgeViewModel)
                    {
                        GraphEdgeViewModel edge = edgePart.Edge;
                        values.originalLabelInfos = new[]
                        {
                            LabelInfo.GetEdgeLabelInfo(edge),
                            LabelInfo.GetSourceLabelInfo(edge),
                            LabelInfo.GetTargetLabelInfo(edge)
                        };
                        values.originalEdgeLabelIndex = edge.EdgeLabelSegmentIndex;
                    }
                    else if (edgePart.IsTopmostSharedPart)
                    {
                        GraphEdgeViewModel sharedPartEdge = edgePart.Edge;
                        values.originalLabelInfos = new[]
                        {
                            LabelInfo.GetEdgeLabelInfo(sharedPartEdge),
                            LabelInfo.GetCommonLabelInfo(sharedPartEdge)
                        };
                        values.originalEdgeLabelIndex = sharedPartEdge.EdgeLabelSegmentIndex;
                    }
                    else if (edgePart is MultiEdgeUniquePartViewModel uniquePart)
                    {
                        values.originalLabelInfos = new[]
                        {
                            LabelInfo.GetUniqueLabelInfo(uniquePart)
                        };
                    }

                    _originalEdgePartValues.Add(edgePart, values);
                }
                #endregion

                // Clears any truncation state left from a previous drag before the first
                // GetTruncatedDeltas call.
                ResetTruncationResidues();

                // A successful press means the handler is now armed and events keep flowing to it.
                return HandlerResponse.HandledAndProcessEvents;
            }

            return HandlerResponse.HandledReleaseCaptureAndProcessEvents;
        }

        #endregion LEFTBUTTONDOWN

        #region EVENTVALIDATION

        private bool CheckViewModelType(BaseSemanticEventParams eventParams)
        {
            // Only regions, graph nodes and multi-edge shared parts are accepted. A null parameter
            // object, as produced by a failed as-cast, is rejected.
            return eventParams is not null && (eventParams.ViewModel is RegionViewModel || eventParams.ViewModel is GraphNodeViewModel || eventParams.ViewModel is MultiEdgeSharedPartViewModel);
        }

        /// The parent diagram node must currently have more than one node being selected
        /// in order to really start the multiple move operation.
        /// In the special case of a click on a multi-edge diagram, we must check whether its
        /// parent shared part view model is in the selection.
        /// <see cref="BaseSemanticEventParams"/>
        private bool CheckParentDiagramSelection(BaseSemanticEventParams eventParams)
        {
            // This check runs again on every move and release. If the selection drops below two
            // elements or loses the clicked element, those events go unhandled. Before any
            // mouse-down, _diagram is null and the check fails.
            return _diagram is not null && _diagram.SelectedElements.Count >= 2 && IsSelected(eventParams.ViewModel);
        }

        private bool IsSelected(ViewModel viewModel)
        {
            // A shared part is not itself in the selection. The selection holds pseudo nodes whose
            // ParentSharedPart points to it, so the part counts as selected when any such pseudo
            // node is selected.
            if (viewModel is MultiEdgeSharedPartViewModel sharedPartViewModel)
            {
                return _diagram.SelectedElements
                    .OfType<MultiEdgePseudoNode>()
                    .Select(pn => pn.ParentSharedPart)
                    .Contains(sharedPartViewModel);
            }
            else
            {
                // A view model that is not a ValidatingViewModel turns into null through the
                // as-cast and is looked up as null.
                return _diagram.SelectedElements.Contains(viewModel as ValidatingViewModel);
            }
        }

        #endregion EVENTVALIDATION

        #region MOVE

        ///
        /// Mouse position event args in view model.
        ///
        public class MouseMoveEventParams : BaseSemanticEventParams
        {
            ///
            /// The current mouse position. A position value is used instead of the event args to be able
            /// to set a desired position in our unit tests.
            ///
            public Position Position { get; set; }

            ///
            /// Indication whether the left mouse button is down. Move does nothing when this field is false.
            ///
            public bool IsLeftButtonDown { get; set; }
        }

        /// Translates the coordinates of the mouse position into coordinates where 
        /// the items being dragged should be positioned.
        /// <see cref="MouseMoveEventParams"/>
        /// The translated semantic events.
        [SemanticEventHandlerAttribute(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as MouseMoveEventParams;

            // A move is ignored unless a mouse-down armed the handler, the button is still held,
            // and no save is running.
            if (!CheckViewModelType(eventParams) || !eventParams.IsLeftButtonDown || !_isReady || _isProcessing)
                return HandlerResponse.Unhandled;
            if (!CheckParentDiagramSelection(eventParams))
                return HandlerResponse.Unhandled;

            // This is the same event-local to diagram conversion done on mouse-down. Shared parts
            // again get no offset.
            var currentPosition = eventParams.Position;

            // Convert the Position to absolute (not relative to the item that received the event)
            if (eventParams.ViewModel is RegionViewModel)
            {
                var item = eventParams.ViewModel as RegionViewModel;
                currentPosition.Offset(item.X, item.Y);
            }
            else if (eventParams.ViewModel is GraphNodeViewModel)
            {
                var item = eventParams.ViewModel as GraphNodeViewModel;
                currentPosition.Offset(item.X, item.Y);
            }

            // The delta is measured from the last processed position, not from where the drag
            // started. Example: last (105,43) and current (110,43) give dx 5 and dy 0.
            double dx = currentPosition.X - _lastPosition.X;
            double dy = currentPosition.Y - _lastPosition.Y;

            // A zero raw delta leaves every field untouched.
            if (dx != 0 || dy != 0)
            {
                // The first real movement marks the drag active. From this point Cancel restores
                // the snapshots.
                IsActive = true;
                // The raw delta goes through GetTruncatedDeltas, and only a nonzero truncated
                // delta moves anything.
                GetTruncatedDeltas(dx, dy, out double truncatedDx, out double truncatedDy);

                if (truncatedDx != 0 || truncatedDy != 0)
                {
                    var moveDX = truncatedDx;
                    var moveDY = truncatedDy;

                    if (moveDX != 0 || moveDY != 0)
                    {
                        try
                        {
                            // Regions are moved first, one at a time. Nodes and edges are then
                            // handled in a single routing call with the same step delta.
                            foreach (var region in _routingParam.RegionsToMove)
                            {
                                _diagram.RoutingStrategy.MoveResizeRegion(region, moveDX, moveDY, _resizeMode);
                            }

                            // Compute new positions for nodes and edges
                            _routingParam.DX = moveDX;
                            // DX and DY hold only this step's increment, not the total offset
                            // since the drag started.
                            _routingParam.DY = moveDY;
                            _diagram.RoutingStrategy.RouteEdgesAndMoveNodes(_routingParam);

                            // An invalid position does not stop the drag. It only changes the
                            // cursor and sets the flag that decides between save and cancel on
                            // release.
                            _areAllElementPositionsValid = ValidatePosition();
                            if (_areAllElementPositionsValid)
                            {
                                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Move);
                            }
                            else
                            {
                                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.MoveNotAvailable);
                            }
                        }
                        catch (Exception)
                        {
                            // Any routing error rolls back to the snapshot and clears all state.
                            // Later moves are then ignored until a new mouse-down.
                            Cancel();
                            return HandlerResponse.HandledReleaseCaptureAndProcessEvents;
                        }
                    }
                }

                // The last position advances after every nonzero raw delta, so the next delta is
                // measured from here.
                _lastPosition = currentPosition;
            }

            return HandlerResponse.HandledReleaseCaptureAndProcessEvents;
        }
        #endregion MOVE

        #region LEFTBUTTONUP
        ///
        /// Parameter class for the MouseLeftButtonUpEvent event handler of a RegionViewModel.
        ///
        public class LeftButtonUpEventParams : BaseSemanticEventParams
        {
        }

        /// On left mouse button up, we have to determine if the Move operation finished properly and
        /// call the hanlder accordingly.
        /// <see cref="LeftButtonUpEventParams"/>
        /// The <see cref="SemanticEvents"/> that were translated for the specified event.
        [SemanticEventHandlerAttribute(SemanticEvents.MouseLeftButtonUp)]
        public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as LeftButtonUpEventParams;

            // If the selection check fails here, no save or cancel happens and the state is not
            // reset.
            if (!CheckViewModelType(eventParams) || !CheckParentDiagramSelection(eventParams))
                return HandlerResponse.Unhandled;

            ViewModelService.CursorService.DeleteOverrideCursor();

            try
            {
                // Save does nothing unless the drag became active, and Cancel restores nothing in
                // that case either. Reset in the finally block always returns the handler to its
                // unarmed state.
                if (_areAllElementPositionsValid)
                    Save();
                else
                    Cancel();
            }
            finally
            {
                Reset();
            }

            return HandlerResponse.HandledSetCapture;
        }
        #endregion LEFTBUTTONUP

        #region SAVE

        public void Save()
        {
            // Save runs only for an active drag, and only when no save is already in progress.
            if (IsActive && !_isProcessing)
            {
                _isProcessing = true;

                // The changed set is built from the moved regions, the moved nodes except pseudo
                // nodes, the node references returned by RefreshNodeContext, and the owning edges
                // of the moved and rerouted parts.
                List<ViewModel> changedViewModels = new List<ViewModel>(_routingParam.RegionsToMove);

                changedViewModels.AddRange(_routingParam.NodesToMove
                    .Where(node => node is not MultiEdgePseudoNode)
                    .Cast<ViewModel>());

                var addedNodeRefs = new HashSet<NodeReferenceViewModel>();
                var deletedNodeRefs = new HashSet<NodeReferenceViewModel>();

                // The added and deleted reference sets are passed to RefreshNodeContext, and later
                // to the update handler's confirmation check.
                var refs = _diagram.RefreshNodeContext(changedViewModels, addedNodeRefs, deletedNodeRefs);

                changedViewModels.AddRange(refs);

                changedViewModels.AddRange(_routingParam.EdgePartsToMove.Select(ep => ep.Edge).Cast<ViewModel>());
                changedViewModels.AddRange(_routingParam.EdgePartsToRoute.Select(ep => ep.Edge).Cast<ViewModel>());
                // Distinct removes repeats, such as one edge reached through several of its parts,
                // or an element added through more than one source.
                changedViewModels = changedViewModels.Distinct().ToList();

                try
                {
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

                    // PersistRoutingChanges catches its own exceptions and cancels inside that
                    // method. The catch below only covers failures outside it.
                    PersistRoutingChanges(_routingParam.NodesToMove, changedViewModels, addedNodeRefs, deletedNodeRefs);

                    ViewModelService.CursorService.ResetOverrideCursor();

                }
                catch (Exception)
                {
                    Cancel();
                }
            }

            // The processing flag is cleared in every case, including when Save did nothing.
            _isProcessing = false;
        }

        ///
        /// Updates the diagram data.
        ///
        private void PersistRoutingChanges(
            IEnumerable<GraphNodeViewModel> movedNodes,
            List<ViewModel> changedViewModels,
            HashSet<NodeReferenceViewModel> addedNodeRefs,
            HashSet<NodeReferenceViewModel> deletedNodeRefs)
        {
            // A local copy is needed because Cancel calls Reset, which nulls _diagram. The copy
            // keeps the diagram available for RefreshViewModel after a rollback.
            DiagramViewModel diagram = _diagram;

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

                // A false result means the user declined the confirmation. Positions are then
                // restored and the diagram is refreshed.
                if (!UpdateAndQueryChangedViewModels(movedNodes, changedViewModels, addedNodeRefs, deletedNodeRefs))
                {
                    Cancel();

                    if (diagram is not null)
                    {
                        ViewModelService.RefreshViewModel(diagram, 0, false);
                    }
                }
            }
            catch (MultiUserException)
            {
                // Raised when another user changed the diagram. The handler rolls back, reports
                // the error and reloads the diagram.
                Cancel();
                ErrorProvider.Instance.AddError(new Exception("_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser"));

                if (diagram is not null)
                {
                    ViewModelService.RefreshViewModel(diagram, 0, false);
                }
            }
            catch (Exception)
            {
                Cancel();
                ErrorProvider.Instance.AddError(new ArgumentException("_MESSAGE_|CoreComponent_Exceptions_UnknownDiagramError"));

                if (diagram is not null)
                {
                    ViewModelService.RefreshViewModel(diagram, 0, false);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        #endregion SAVE

        private bool UpdateAndQueryChangedViewModels(IEnumerable<GraphNodeViewModel> movedNodes, List<ViewModel> changedViewModels, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
        {
            // With a diagram-specific update handler, the user may first be asked to confirm.
            // Without one, the generic view-model service performs the update. In both cases the
            // same list is passed as both arguments.
            if (_diagram.ResizeMoveNodeUpdateHandler != null)
            {
                if (_diagram.ResizeMoveNodeUpdateHandler.GetConfirmMessage(movedNodes, changedViewModels, addedNodeRefs, deletedNodeRefs, out var title, out var message))
                {
                    // Declining the confirmation returns false before any update is made.
                    if (!ViewModelService.ViewService.Confirm(title, message))
                        return false;
                }

                _diagram.ResizeMoveNodeUpdateHandler.UpdateAndQueryChangedViewModels(changedViewModels, changedViewModels);
            }
            else
            {
                ViewModelService.UpdateAndQueryViewModels(changedViewModels, changedViewModels);
            }

            return true;
        }

        ///
        /// Cancels the Move operation and restores the original positions of all selected nodes and items.
        ///
        public override void Cancel()
        {
            // Values are restored only for an active drag, because before the first movement
            // nothing has changed.
            if (IsActive)
            {
                foreach (var region in _originalRegionValues.Keys)
                {
                    OriginalRegionValues values = _originalRegionValues[region];
                    region.X = values.position.X;
                    region.Y = values.position.Y;
                }

                foreach (var node in _originalNodeValues.Keys)
                {
                    OriginalNodeValues values = _originalNodeValues[node];
                    node.X = values.position.X;
                    node.Y = values.position.Y;
                }

                foreach (var edgePart in _originalEdgePartValues.Keys)
                {
                    OriginalEdgePartValues values = _originalEdgePartValues[edgePart];

                    edgePart.WaypointsAsArray = values.originalWaypoints;

                    // The label indices read here match the snapshot layout written in
                    // LeftButtonDown.
                    if (edgePart is GraphEdgeViewModel)
                    {
                        GraphEdgeViewModel edge = edgePart.Edge;
                        LabelInfo.SetEdgeLabelInfo(edge, values.originalLabelInfos[0]);
                        LabelInfo.SetSourceLabelInfo(edge, values.originalLabelInfos[1]);
                        LabelInfo.SetTargetLabelInfo(edge, values.originalLabelInfos[2]);

                        edge.EdgeLabelSegmentIndex = values.originalEdgeLabelIndex;
                    }
                    else if (edgePart.IsTopmostSharedPart)
                    {
                        GraphEdgeViewModel sharedPartEdge = edgePart.Edge;
                        LabelInfo.SetEdgeLabelInfo(sharedPartEdge, values.originalLabelInfos[0]);
                        LabelInfo.SetCommonLabelInfo(sharedPartEdge, values.originalLabelInfos[1]);

                        sharedPartEdge.EdgeLabelSegmentIndex = values.originalEdgeLabelIndex;
                    }
                    else if (edgePart is MultiEdgeUniquePartViewModel uniqueEdgePart)
                    {
                        LabelInfo.SetUniqueLabelInfo(uniqueEdgePart, values.originalLabelInfos[0]);
                    }
                }
            }
            // Reset runs even when the drag is not active, so Cancel also disarms a handler that
            // is only armed.
            Reset();
        }

        /// <summary>
        /// Returns the handler to its initial unarmed state. The validity flag goes back to true
        /// and the cursor override is removed.
        /// </summary>
        private void Reset()
        {
            ViewModelService.CursorService.DeleteOverrideCursor();
            _routingParam = null;
            _diagram = null;
            _lastPosition = null;
            _originalRegionValues = null;
            _originalNodeValues = null;
            _originalEdgePartValues = null;
            ResetTruncationResidues();
            _isReady = false;
            _isProcessing = false;
            _areAllElementPositionsValid = true;
            IsActive = false;
        }

        /// <summary>
        /// Stops at the first violation. Regions are checked against both fixed regions and fixed
        /// nodes, while nodes are checked only against fixed regions. The result is also written to
        /// _areAllElementPositionsValid.
        /// </summary>
        private bool ValidatePosition()
        {
            foreach (var region in _routingParam.RegionsToMove)
            {
                if (!region.SatisfiesRegionHardOverlapConstraint(_routingParam.FixedRegions, _routingParam.FixedNodes))
                {
                    _areAllElementPositionsValid = false;
                    return false;
                }
            }

            foreach (var node in _routingParam.NodesToMove)
            {
                if (!node.SatisfiesNodeOverlapConstraint(_routingParam.FixedRegions))
                {
                    _areAllElementPositionsValid = false;
                    return false;
                }
            }

            return true;
        }

        private class OriginalRegionValues
        {
            public Position position;
        }

        private class OriginalNodeValues
        {
            public Position position;
        }

        private class OriginalEdgePartValues
        {
            /// <summary>
            /// These are the waypoints as read from WaypointsAsArray at mouse-down. Cancel assigns
            /// them back unchanged.
            /// </summary>
            public Position[] originalWaypoints;
            public LabelInfo[] originalLabelInfos;
            /// <summary>
            /// Stays 0 for unique parts and for parts outside the three recognised kinds. Cancel
            /// does not read it for those parts.
            /// </summary>
            public int originalEdgeLabelIndex;
        }
    }
}
