/*
 * Turns a drop onto a diagram into new diagram nodes and edges, either copying the dragged items
 * or moving them. Drop resolves the target diagram, then calls InitDrop, BuildTempNodes,
 * GetInsertConfirmMessage and Persist in that order. The three instance fields hold one drop's
 * state between those calls, and Reset clears it, so the same machine must not serve two drops at
 * once. BuildTempNodes creates temporary view models through subclass hooks (TryBuildNode,
 * TryBuildEdge) or, failing those, through the extension droppables from DiagramDragDropService.
 * Persist stores them through the diagram's insert handler or through a service operation, then
 * removes the temporary view models from the diagram.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static Ixtevo.RiaFramework.RiaFilter.Filter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public abstract class DiagramDragDropStateMachine<DiagramViewModelType> : DragDropStateMachine
        where DiagramViewModelType : DiagramViewModel
    {
        /// <summary>
        /// Either Control key (left or right) marks a drag for this machine; a move additionally
        /// needs Shift, as checked in IsMoveDragDropOperation.
        /// </summary>
        public override SemanticModifierKeys DragKeys
        {
            get
            {
                return SemanticModifierKeys.CtrlLeft | SemanticModifierKeys.CtrlRight;
            }
        }

        // ------------------------------------ Inserter state variables ------------------------------------

        private List<ViewModel> _tempNodesAndLinksToInsert = null;

        /// <summary>
        /// The diagram the current drop lands on; set by InitDrop, read by Persist and Reset, and
        /// set to null again by Reset.
        /// </summary>
        private DiagramViewModelType _diagram;
        /// <summary>
        /// Event data of the current drop; Persist reads its target, its modifier keys and its
        /// dragged view models, and returns early while it is null.
        /// </summary>
        private DropEventParams _dropEventParams = null;

        /// <summary>
        /// Service id passed to ExecuteOperation when Persist inserts without an insert handler on
        /// the diagram.
        /// </summary>
        protected abstract string DiagramServiceId
        {
            get;
        }

        /// <summary>
        /// Operation id used together with DiagramServiceId for the insert operation.
        /// </summary>
        protected abstract string InsertOperationId
        {
            get;
        }

        // ------------------------------------ Event handlers ------------------------------------ 

        public override bool IsDraggable(ViewModel dragViewModel)
        {
            // Any view model may start a drag; filtering happens at drop time in AreDroppable.
            return true;
        }

        /// <summary>
        /// Accepts the drop only when the target is itself a DiagramViewModelType and every dragged
        /// view model is accepted, either by the subclass's IsDroppable or by an extension
        /// droppable. An empty drag list passes, because LINQ All returns true on an empty
        /// sequence. A null target throws, and a target of any other type gives false.
        /// </summary>
        public override bool AreDroppable(IEnumerable<ViewModel> dragViewModels, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            if (targetViewModel == null)
                throw new ArgumentNullException("targetViewModel");

            DiagramViewModelType diagramViewModel = targetViewModel as DiagramViewModelType;
            if (diagramViewModel == null)
                return false;

            return dragViewModels.All(vm =>
                IsDroppableByHandler(diagramViewModel, vm, semanticModifierKeys) ||
                IsDroppableByExtension(diagramViewModel, vm));
        }

        /// <summary>
        /// Guards against null arguments and then defers to the inherited IsDroppable, which gets
        /// the modifier keys; the extension check does not get them.
        /// </summary>
        private bool IsDroppableByHandler(DiagramViewModelType targetViewModel, ViewModel dragViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            if (dragViewModel == null)
            {
                throw new ArgumentNullException("dragViewModel");
            }

            if (targetViewModel == null)
            {
                throw new ArgumentNullException("targetViewModel");
            }
            return IsDroppable(dragViewModel, targetViewModel, semanticModifierKeys);
        }

        /// <summary>
        /// Asks the diagram's node droppables first and then its edge droppables; the first one
        /// that accepts the dragged view model makes the result true.
        /// </summary>
        protected bool IsDroppableByExtension(DiagramViewModelType targetDiagramViewModel, ViewModel dragViewModel)
        {
            if (DiagramDragDropService.GetDiagramNodeDroppables(targetDiagramViewModel).Any(droppable => droppable.IsDroppable(targetDiagramViewModel, dragViewModel)))
                return true;

            if (DiagramDragDropService.GetDiagramEdgeDroppables(targetDiagramViewModel).Any(droppable => droppable.IsDroppable(targetDiagramViewModel, dragViewModel)))
                return true;

            return false;
        }

        public override bool IsEnabledOnRevisionViews
        {
            // Drops are refused on revision views.
            get { return false; }
        }

        public override bool ViewRequiresWriteAccessKind
        {
            // Dropping changes the diagram, so the view must grant write access.
            get { return true; }
        }

        [SemanticEventHandler(SemanticEvents.Drop)]
        public override HandlerResponse Drop(BaseSemanticEventParams semanticEventParams)
        {
            // Later steps cast to DropEventParams, so any other event parameter type throws an
            // InvalidCastException here.
            if (semanticEventParams == null) throw new ArgumentNullException("semanticEventParams");
            DropEventParams semanticEventParams2 = (DropEventParams)semanticEventParams;
            if (semanticEventParams2.TargetViewModel == null) return HandlerResponse.Unhandled;

            // The drop target can be an element inside the diagram, so the enclosing diagram is
            // looked up; with no such diagram the event stays unhandled.
            DiagramViewModelType diagramViewModel = semanticEventParams2.TargetViewModel.GetThisOrParentViewModelOfType<DiagramViewModelType>();
            if (diagramViewModel == null) return HandlerResponse.Unhandled;

            // Per-drop state must be set before BuildTempNodes and Persist run, because Persist
            // returns early while _diagram or _dropEventParams is null.
            InitDrop(diagramViewModel, semanticEventParams2);
            // The busy cursor stays until the finally block resets it, whichever way the drop
            // ends.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(DiagramViewModelType));

            try
            {
                // The temporary view models are kept in the field so that Reset can remove them if
                // the user declines or an exception occurs.
                _tempNodesAndLinksToInsert = BuildTempNodes(diagramViewModel, semanticEventParams2);
                
                string confirmMessage;
                string confirmTitle;
                if (GetInsertConfirmMessage(diagramViewModel, semanticEventParams2, _tempNodesAndLinksToInsert, out confirmMessage, out confirmTitle))
                {
                    // When the user declines, the drop still counts as handled, and the finally
                    // block's Reset takes the temporary view models off the diagram.
                    if (!ViewModelService.ViewService.Confirm(confirmMessage, confirmTitle))
                        return HandlerResponse.Handled;
                }

                // Persist has its own error handling and cleanup; it clears the state, so the
                // Reset in the finally block below then finds nothing left to remove.
                Persist();
            }
            catch (MultiUserException mue)
            {
                // A multi-user conflict is reported, and the diagram plus the dragged items that
                // have an entity id are reloaded with their loaded children. A failure while
                // refreshing is ignored so that it cannot hide the reported error.
                ErrorProvider.Instance.AddError(mue);

                // Refresh the diagram and the different diagram elements

                List<ViewModel> vmsToRefresh = new List<ViewModel>();
                if (diagramViewModel != null)
                {
                    vmsToRefresh.Add(diagramViewModel);
                }
                vmsToRefresh.AddRange(semanticEventParams2.DragViewModels.Where(vm => vm.EntityId != null));

                if (vmsToRefresh.Any())
                {
                    try
                    {
                        ViewModelService.RefreshViewModelsWithAllLoadedChildren(vmsToRefresh);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Every other failure is reported instead of thrown, and the drop still returns
                // Handled.
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                // Reset must come before the cursor reset so that temporary view models are gone
                // before the busy state ends.
                Reset();
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return HandlerResponse.Handled;
        }

        #region Build and persist temporary graphelements ----------------------------------------------------------

        /// <summary>
        /// Must be called before Persist, which otherwise returns without doing anything.
        /// </summary>
        public void InitDrop(DiagramViewModelType diagramViewModel, DropEventParams eventParams)
        {
            _diagram = diagramViewModel;
            _dropEventParams = eventParams;
        }

        /// <param name="diagramViewModel">The primary diagram of all GraphElements inside DiagramViewModelType.Edges and DiagramViewModelType.Nodes</param>
        public List<ViewModel> BuildTempNodes(DiagramViewModelType diagramViewModel, DropEventParams eventParams)
        {
            // When the target is a lane, each node built from a non-graph item must end up inside
            // that same lane; otherwise it must end up in no lane at all.
            ViewModel targetViewModel = eventParams.TargetViewModel;
            LaneViewModel targetVm = targetViewModel as LaneViewModel;

            List<ViewModel> newNodeViewModels = new List<ViewModel>();
            List<ViewModel> newEdgeViewModels = new List<ViewModel>();

            // [LOSSY] dropPosition can have rounding errors because (eventParams.Position + diagramViewModel.ViewportX)/diagramViewModel.Zoom is lossy
            var dropPosition = new SemanticPoint();
            // Converts the drop point from view coordinates to diagram coordinates. For example, X
            // 150 with ViewportX 50 and Zoom 2 gives (150 + 50) / 2 = 100.
            dropPosition.X = Math.Round((eventParams.Position.X + diagramViewModel.ViewportX) / diagramViewModel.Zoom);
            dropPosition.Y = Math.Round((eventParams.Position.Y + diagramViewModel.ViewportY) / diagramViewModel.Zoom);

            Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping = new Dictionary<string, string>();
            var dragNodeViewModels = eventParams.DragViewModels.OfType<GraphNodeViewModel>();

            // Nodes are built before edges so that the id mapping exists when edges are rebuilt.
            // Edges are only copied when at least one graph node was dragged as well.
            if (dragNodeViewModels.Count() > 0) // Create the new edges & nodes in the order that respects their Adjacency
            {
                double dropDeltaX, dropDeltaY;
                // One shared offset moves the whole dragged group, so the nodes keep their layout
                // relative to each other.
                GetDropDelta(dragNodeViewModels, dropPosition, out dropDeltaX, out dropDeltaY);

                foreach (GraphNodeViewModel dragViewModel in dragNodeViewModels)
                {
                    GraphNodeViewModel newNode;
                    if (!TryBuildNode(diagramViewModel, dragViewModel, dropDeltaX, dropDeltaY, out newNode))
                    {
                        // Fallback to extension point
                        newNode = BuildNodeByExtension(diagramViewModel, dragViewModel, dropDeltaX, dropDeltaY);
                    }

                    // Maps each dragged node id to the intermediary id of its copy, so
                    // TryBuildEdge can connect the new edges to the new nodes. Dictionary.Add
                    // throws if two dragged nodes share an id.
                    dragNodeIdToDropNodeIntermediateIdMapping.Add(dragViewModel.Id, newNode.IntermediaryId);
                    newNodeViewModels.Add(newNode);
                }

                foreach (GraphEdgeViewModel dragViewModel in eventParams.DragViewModels.OfType<GraphEdgeViewModel>())
                {
                    GraphEdgeViewModel newEdge;
                    if (!TryBuildEdge(diagramViewModel, dragViewModel, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping, out newEdge))
                    {
                        // Fallback to extension point
                        newEdge = BuildEdgeByExtension(diagramViewModel, dragViewModel, dropDeltaX, dropDeltaY);
                    }

                    newEdgeViewModels.Add(newEdge);
                }
            }

            // Items that are neither graph nodes nor graph edges become new nodes. They are
            // stacked below the drop point by BuildNodePosition, in the order of this sequence.
            var nonGraphDragViewModels = eventParams.DragViewModels.Where(d => (!(d is GraphEdgeViewModel)) && (!(d is GraphNodeViewModel)));
            foreach (ViewModel dragViewModel in nonGraphDragViewModels)
            {
                GraphNodeViewModel newNode;
                if (!TryBuildNode(diagramViewModel, dragViewModel, out newNode))
                {
                    // Fallback to extension point
                    newNode = BuildNodeByExtension(diagramViewModel, dragViewModel);
                }

                // Some attribute findings happen in the GUI, so wait to update those until rendering has completed
                ViewModelService.ViewService.UpdateAllViews();

                // Positioning comes after the views update because it reads the node's height,
                // which can depend on that rendering.
                BuildNodePosition(dropPosition, nonGraphDragViewModels, dragViewModel, newNode);
                newNodeViewModels.Add(newNode);

                // Finds the first lane that contains the new node, or null when it lies in no
                // lane.
                LaneViewModel parentLane = diagramViewModel.GetNodeContainingRegionOrLane(newNode).OfType<LaneViewModel>().FirstOrDefault();

                // Every node built so far and every new edge is removed before throwing, so a
                // rejected drop leaves the diagram unchanged. The exception text is a message key,
                // and Drop reports it.
                if (!newNode.SatisfiesNodeOverlapConstraint() || targetVm != parentLane)
                {
                    RemoveTemporaryViewModels(diagramViewModel, newNodeViewModels);
                    RemoveTemporaryViewModels(diagramViewModel, newEdgeViewModels);

                    throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
                }
            }

            var tempNodesAndLinksToInsert = new List<ViewModel>();
            tempNodesAndLinksToInsert.AddRange(newNodeViewModels.OfType<ViewModel>());
            tempNodesAndLinksToInsert.AddRange(newEdgeViewModels.OfType<ViewModel>());
            // The field is set here as well as by the caller, so Persist can run after
            // BuildTempNodes without any extra step.
            _tempNodesAndLinksToInsert = tempNodesAndLinksToInsert;

            return tempNodesAndLinksToInsert;
        }

        public void Persist()
        {
            try
            {
                // Returns quietly unless InitDrop and BuildTempNodes have run since the last
                // Reset.
                if (_diagram == null || _dropEventParams == null || _tempNodesAndLinksToInsert == null)
                {
                    return;
                }

                // An insert handler on the diagram takes over persistence for both copy and move,
                // and neither the modifier keys nor the service ids are used then.
                if (_diagram.DragDropInsertHandler != null)
                {
                    try
                    {
                        // Extension point.
                        // Insert the new nodes and edges and query all viewmodels that have been changed.
                        _diagram.DragDropInsertHandler.InsertAndQueryChangedViewModels(_dropEventParams.TargetViewModel, _tempNodesAndLinksToInsert, _tempNodesAndLinksToInsert);
                    }
                    finally
                    {
                        RemoveTemporaryViewModels(_diagram, _tempNodesAndLinksToInsert);
                    }
                    return;
                }

                // Moving needs Control plus Shift; any other key combination falls through to the
                // copy path below.
                if (IsMoveDragDropOperation(_dropEventParams.SemanticModifierKeys))
                {
                    // A move runs in one read-write conversation, so the insert and the delete of
                    // the originals commit together or roll back together.
                    ConversationData conversationData = ViewModelService.StartConversation(ConversationMode.ReadWrite);

                    try
                    {
                        try
                        {
                            ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, _diagram, _tempNodesAndLinksToInsert, _tempNodesAndLinksToInsert, false, conversationData);
                        }
                        finally
                        {
                            // The temporary view models leave the diagram even when the insert
                            // throws, and before the originals are deleted.
                            RemoveTemporaryViewModels(_diagram, _tempNodesAndLinksToInsert);
                        }

                        // Make the change permanent
                        ViewModelService.DeleteViewModels(_dropEventParams.DragViewModels.Where(n => n is GraphNodeViewModel || n is GraphEdgeViewModel), false, conversationData);

                        ViewModelService.CommitConversation(conversationData);

                        return;
                    }
                    catch (Exception)
                    {
                        // The rollback undoes the insert as well; the rethrow reaches the outer
                        // catch blocks, which report the error.
                        ViewModelService.RollbackConversation(conversationData);
                        throw;
                    }
                }

                // Copy and paste
                try
                {
                    // A copy inserts without a conversation, and the dragged items are left
                    // untouched.
                    ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, _diagram, _tempNodesAndLinksToInsert, _tempNodesAndLinksToInsert, false, null);

                }
                finally
                {
                    RemoveTemporaryViewModels(_diagram, _tempNodesAndLinksToInsert);
                }
            }
            catch (MultiUserException mue)
            {
                ErrorProvider.Instance.AddError(mue);

                // Refresh the diagram and the different diagram elements

                List<ViewModel> vmsToRefresh = new List<ViewModel>();
                // The diagram and the dragged items that have an entity id are refreshed after a
                // multi-user conflict, and refresh errors are ignored.
                if (_diagram != null)
                {
                    vmsToRefresh.Add(_diagram);
                }
                vmsToRefresh.AddRange(_dropEventParams.DragViewModels.Where(vm => vm.EntityId != null));

                if (vmsToRefresh.Any())
                {
                    try
                    {
                        ViewModelService.RefreshViewModelsWithAllLoadedChildren(vmsToRefresh);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                // Clears the drop state and restores the cursor here as well, because Persist can
                // be called without Drop.
                Reset();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// GetConfirmMessage
        /// </summary>
        /// <param name="nodesAndLinksToInsert">These will be used directly, so they must not be cloned!</param>
        /// <returns>true, if a valid confirm message exists</returns>
        public bool GetInsertConfirmMessage(DiagramViewModelType diagramViewModel, DropEventParams eventParams, List<ViewModel> nodesAndLinksToInsert, out string confirmMessage, out string confirmTitle)
        {
            // The insert handler gets the same list instance that Persist later inserts, so it
            // sees the exact view models that will be stored.
            if (diagramViewModel.DragDropInsertHandler != null)
            {
                return diagramViewModel.DragDropInsertHandler.GetConfirmMessage(eventParams.TargetViewModel, nodesAndLinksToInsert, out confirmMessage, out confirmTitle);
            }

            confirmMessage = null;
            confirmTitle = null;
            // Null outputs together with false tell Drop to insert without asking the user.
            return false; // In case we have no insert handler we don't have a confirm message 
        }

        protected void BuildNodePosition(SemanticPoint dropPosition, IEnumerable<ViewModel> otherDragViewModels, ViewModel dragViewModel, GraphNodeViewModel newNode)
        {
            newNode.X = dropPosition.X;

            // Places each item by its position among the non-graph dragged items, so the first one
            // lands exactly on the drop point.
            int dragViewModelIndex = otherDragViewModels.ToList().IndexOf(dragViewModel);

            double dragViewModelHeight = newNode.IsExpanded ? newNode.Height : newNode.CollapsedHeight;

            double veryMinimalMargin = 20;

            // Stacks nodes downward at a height plus 20 per index. For example, index 2 with
            // height 40 gives Y = drop Y + 80 + 40 = drop Y + 120. A collapsed node uses its
            // collapsed height.
            newNode.Y = dropPosition.Y + dragViewModelHeight * dragViewModelIndex + veryMinimalMargin * dragViewModelIndex; // We do not know the height of nodes nor the margin between them
        }

        /// <summary>
        /// New nodes start collapsed; the node is not matched to the dragged one.
        /// </summary>
        protected void SetNodeBaseProperties(GraphNodeViewModel newNode)
        {
            // Do not calculate node mapping but create new nodes.
            newNode.IsExpanded = false;
        }

        /// <summary>
        /// Shifts the waypoints and the three label positions by the drop offset. Label visibility
        /// and anchors are copied unchanged.
        /// </summary>
        protected void CopyEdgeBaseProperties(double dropDeltaX, double dropDeltaY, GraphEdgeViewModel draggedEdge, GraphEdgeViewModel newEdge)
        {
            newEdge.WaypointsAsArray = CloneEdgeWaypoints(dropDeltaX, dropDeltaY, draggedEdge);
            newEdge.IsEdgeLabelVisible = draggedEdge.IsEdgeLabelVisible;
            newEdge.EdgeLabelAnchor = draggedEdge.EdgeLabelAnchor;
            newEdge.EdgeLabelX = draggedEdge.EdgeLabelX + dropDeltaX;
            newEdge.EdgeLabelY = draggedEdge.EdgeLabelY + dropDeltaY;
            newEdge.IsSourceLabelVisible = draggedEdge.IsSourceLabelVisible;
            newEdge.SourceLabelAnchor = draggedEdge.SourceLabelAnchor;
            newEdge.SourceLabelX = draggedEdge.SourceLabelX + dropDeltaX;
            newEdge.SourceLabelY = draggedEdge.SourceLabelY + dropDeltaY;
            newEdge.IsTargetLabelVisible = draggedEdge.IsTargetLabelVisible;
            newEdge.TargetLabelAnchor = draggedEdge.TargetLabelAnchor;
            newEdge.TargetLabelX = draggedEdge.TargetLabelX + dropDeltaX;
            newEdge.TargetLabelY = draggedEdge.TargetLabelY + dropDeltaY;
        }

        /// <summary>
        /// Shifts the dragged node's position by the drop offset and copies its size and expanded
        /// state, so the group keeps its layout.
        /// </summary>
        protected void CopyNodeBaseProperties(GraphNodeViewModel dragNodeViewModel, double dropDeltaX, double dropDeltaY, GraphNodeViewModel newNode)
        {
            newNode.IsExpanded = dragNodeViewModel.IsExpanded;
            newNode.X = dragNodeViewModel.X + dropDeltaX;
            newNode.Y = dragNodeViewModel.Y + dropDeltaY;
            newNode.Width = dragNodeViewModel.Width;
            newNode.Height = dragNodeViewModel.Height;
        }

        /// <summary>
        /// Will remove nodesAndLinksToInsert from the diagram
        /// </summary>
        public void RemoveTemporaryViewModels(DiagramViewModelType diagramViewModel, List<ViewModel> nodesAndLinksToInsert)
        {
            // Nodes go through RemoveNode and edges through RemoveEdge; other view models are
            // skipped. Exceptions are swallowed so that one failure does not stop the rest and the
            // method can safely run twice, as Persist followed by Reset does.
            foreach (var viewModel in nodesAndLinksToInsert)
            {
                if (viewModel is GraphNodeViewModel)
                {
                    try
                    {
                        diagramViewModel.RemoveNode(viewModel as GraphNodeViewModel);
                    }
                    catch (Exception)
                    {
                        // perhaps it was already removed?
                    }
                    continue;
                }

                if (viewModel is GraphEdgeViewModel)
                {
                    try
                    {
                        diagramViewModel.RemoveEdge(viewModel as GraphEdgeViewModel);
                    }
                    catch (Exception)
                    {
                        // perhaps it was already removed?
                    }
                }
            }
        }

        #endregion Build and persist temporary graphelements -------------------------------------------------------

        private void GetDropDelta(IEnumerable<GraphNodeViewModel> nodeDragViewModels, SemanticPoint dropPosition, out double dropDeltaX, out double dropDeltaY)
        {
            // Picks the dragged node with the smallest X and, among those, the smallest Y. For
            // example, with nodes at (100,50), (100,20) and (300,10) it picks (100,20). A drop at
            // (400,300) then gives a delta of (300,280), and the node at (300,10) moves to
            // (600,290).
            var leftMostNodes = nodeDragViewModels.Where(n => !nodeDragViewModels.Any(node => node.X < n.X));
            var upperLeftNode = leftMostNodes.Where(n => !leftMostNodes.Any(node => node.Y < n.Y)).FirstOrDefault();

            dropDeltaX = dropPosition.X - upperLeftNode.X;
            dropDeltaY = dropPosition.Y - upperLeftNode.Y;
        }

        private bool IsMoveDragDropOperation(SemanticModifierKeys semanticModifierKeys)
        {
            // Either the left or the right Control key counts, and likewise for Shift.
            bool isCtrlKeyPress = (semanticModifierKeys & SemanticModifierKeys.CtrlLeft) == SemanticModifierKeys.CtrlLeft || (semanticModifierKeys & SemanticModifierKeys.CtrlRight) == SemanticModifierKeys.CtrlRight;
            bool isShiftKeyPress = (semanticModifierKeys & SemanticModifierKeys.ShiftLeft) == SemanticModifierKeys.ShiftLeft || (semanticModifierKeys & SemanticModifierKeys.ShiftRight) == SemanticModifierKeys.ShiftRight;

            return isCtrlKeyPress && isShiftKeyPress;
        }

        private Position[] CloneEdgeWaypoints(double dropDeltaX, double dropDeltaY, GraphEdgeViewModel draggedEdge)
        {
            // Builds new Position values instead of changing the dragged edge, which keeps its
            // waypoints.
            var newWaypoints = new Position[draggedEdge.WaypointsAsArray.Length];
            int i = 0;
            foreach (Position waypoint in draggedEdge.WaypointsAsArray)
            {
                double newX = dropDeltaX + waypoint.X;
                double newY = dropDeltaY + waypoint.Y;
                newWaypoints[i] = new Position(newX, newY);
                ++i;
            }
            return newWaypoints;
        }

        /// <param name="diagramViewModel">The primary diagram of all GraphElements inside DiagramViewModelType.Nodes</param>
        protected virtual bool TryBuildNode(DiagramViewModelType diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, out GraphNodeViewModel newNode)
        {
            // Default hook that builds nothing, so BuildTempNodes falls back to the extension
            // droppables; subclasses override it to build their own node types.
            newNode = null;
            return false;
        }

        /// <param name="diagramViewModel">The primary diagram of all GraphElements inside DiagramViewModelType.Edges and DiagramViewModelType.Nodes</param>
        protected virtual bool TryBuildNode(DiagramViewModelType diagramViewModel, ViewModel dragViewModel, out GraphNodeViewModel newNode)
        {
            // Non-graph items have no source position to shift, so the offset passed on is zero.
            return TryBuildNode(diagramViewModel, dragViewModel, 0, 0, out newNode);
        }

        /// <param name="diagramViewModel">The primary diagram of all GraphElements inside DiagramViewModelType.Nodes</param>
        protected GraphNodeViewModel BuildNodeByExtension(DiagramViewModelType diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            // The first droppable that accepts the dragged view model builds the node, so the
            // order of the droppables decides which one wins. Throws with a message key when none
            // accepts it.
            foreach (IDiagramNodeDroppable droppable in DiagramDragDropService.GetDiagramNodeDroppables(diagramViewModel))
            {
                if(droppable.IsDroppable(diagramViewModel, dragViewModel))
                    return droppable.BuildNode(diagramViewModel, dragViewModel, dropDeltaX, dropDeltaY);
            }

            throw new DiagramDragDropException("_MESSAGE_|Diagram_CreateNewNode_Message_InvalidTypeGeneral");
        }

        /// <param name="diagramViewModel">The primary diagram of all GraphElements inside DiagramViewModelType.Nodes</param>
        protected GraphNodeViewModel BuildNodeByExtension(DiagramViewModelType diagramViewModel, ViewModel dragViewModel)
        {
            // Same first-match search without an offset, for non-graph items; BuildNodePosition
            // places these nodes afterwards.
            foreach (IDiagramNodeDroppable droppable in DiagramDragDropService.GetDiagramNodeDroppables(diagramViewModel))
            {
                if (droppable.IsDroppable(diagramViewModel, dragViewModel))
                    return droppable.BuildNode(diagramViewModel, dragViewModel);
            }

            throw new DiagramDragDropException("_MESSAGE_|Diagram_CreateNewNode_Message_InvalidTypeGeneral");
        }

        protected virtual bool TryBuildEdge(DiagramViewModelType diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping, out GraphEdgeViewModel newEdge)
        {
            // Default hook that builds nothing, so every edge goes to BuildEdgeByExtension unless
            // a subclass overrides this.
            newEdge = null;
            return false;
        }

        /// <param name="diagramViewModel">The primary diagram of all GraphElements inside DiagramViewModelType.Edges and DiagramViewModelType.Nodes</param>
        protected GraphEdgeViewModel BuildEdgeByExtension(DiagramViewModelType diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            // The first accepting edge droppable builds the edge from the diagram and the dragged
            // view model; when none accepts it, the exception names the edge type.
            foreach (IDiagramEdgeDroppable droppable in DiagramDragDropService.GetDiagramEdgeDroppables(diagramViewModel))
            {
                if (droppable.IsDroppable(diagramViewModel, dragViewModel))
                    return droppable.BuildEdge(diagramViewModel, dragViewModel);
            }

            throw new DiagramDragDropException(string.Format("Unable to build edge for edge type '{0}'.", dragViewModel.GetType().FullName));
        }

        /// <summary>
        /// Checks if the two view models have the same context ID
        /// </summary>
        /// <returns>True if both have the same context ID, otherwise false</returns>
        protected bool IsSameContext(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            // A missing view model or a missing entity id on either side gives false rather than
            // an exception.
            if (dragViewModel == null || dragViewModel.EntityId == null || targetViewModel == null || targetViewModel.EntityId == null)
            {
                return false;
            }

            return dragViewModel.EntityId.ContextId == targetViewModel.EntityId.ContextId;
        }

        protected void Reset()
        {
            // Removes temporary view models that may still be on the diagram after a decline or a
            // failure, before the state is cleared.
            if (_tempNodesAndLinksToInsert != null && _diagram != null)
            {
                RemoveTemporaryViewModels(_diagram, _tempNodesAndLinksToInsert);
            }
            _tempNodesAndLinksToInsert = null;
            _dropEventParams = null;
            _diagram = null;
        }

        public override void Cancel()
        {
            // Clears the drop state before the base class runs its own cancel handling.
            Reset();
            base.Cancel();
        }
    }
}
