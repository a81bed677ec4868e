/*
 * Implements orthogonal edge routing for a diagram. It moves and resizes nodes while rerouting the
 * edges attached to them, builds fresh waypoint lists for new edges and edge parts, and enforces
 * arrow-margin and corner-margin constraints. It also moves single segments or waypoints and
 * limits such drags when a sub-node is involved. Node moves enter through RouteEdgesAndMoveNodes,
 * which either reroutes a lone sub-node from scratch or runs an X pass then a Y pass built on
 * NodeConnectionInfos, and afterwards translates the remaining edge parts. Region, lane and
 * placement requests, and several helpers, are handed straight to CommonRouting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Declares no fields. Every call works only on the view models and parameter objects passed to
    /// it, so results depend on nothing kept between calls.
    /// </summary>
    public class OrthogonalRoutingStrategy : IRoutingStrategy
    {
        /// <summary>
        /// Region and lane moves get no orthogonal-specific handling here. These three members
        /// forward their arguments unchanged to CommonRouting.
        /// </summary>
        public void MoveResizeRegion(RegionViewModel region, Double dx, Double dy, ResizeMode resizeMode)
        {
            CommonRouting.MoveResizeRegion(region, dx, dy, resizeMode);
        }

        public void MoveResizeLanes(IEnumerable<LaneResizeParam> parameters)
        {
            CommonRouting.MoveResizeLanes(parameters);
        }

        public void MoveResizeLane(LaneResizeParam param)
        {
            CommonRouting.MoveResizeLane(param);
        }

        /// <summary>
        /// Entry point for moving or resizing nodes. After the nodes and their routed edges are
        /// handled, the parts in EdgePartsToMove are translated by DX and DY. This happens even
        /// when only one of NewNodeX and NewNodeY is set.
        /// </summary>
        public void RouteEdgesAndMoveNodes(RoutingParam routingParameter)
        {
            if (ShouldRouteSubNodeWithNewConstraints(routingParameter))
            {
                RouteSubNodeWithNewConstraints(routingParameter);
            }
            else
            {
                RouteEdgeAndMoveNodesWithoutConstraints(routingParameter);
            }

            // When both absolute coordinates are supplied, the method returns before
            // EdgePartsToMove is translated by DX and DY.
            if (routingParameter.NewNodeX != null && routingParameter.NewNodeY != null)
            {
                return;
            }
            
            CommonRouting.MoveEdges(routingParameter.EdgePartsToMove, routingParameter.DX, routingParameter.DY);
        }
        
        
        /// <summary>
        /// Returns true only for a node move or resize that involves exactly one node. That node
        /// must be a sub-node, and adding DX and DY to its sub-node position must change the result
        /// of GetSubNodeDirection. A null list, an empty list or two or more nodes all give false.
        /// </summary>
        private Boolean ShouldRouteSubNodeWithNewConstraints(RoutingParam routingParameter)
        {
            if (!routingParameter.IsMoveOrResizeOfNode)
            {
                return false;
            }

            if (routingParameter.NodesToMove == null || routingParameter.NodesToMove.Count != 1)
            {
                return false;
            }

            var nodeToMove = routingParameter.NodesToMove[0];
            if (!nodeToMove.IsSubNode())
            {
                return false;
            }

            // Both directions are asked for from the same starting position. The only difference
            // between the two calls is the DX and DY offset.
            var originalSubNodPosition = nodeToMove.GetSubNodePosition();
            var originalDirection = nodeToMove.GetSubNodeDirection(originalSubNodPosition.X, originalSubNodPosition.Y);
            var newDirection = nodeToMove.GetSubNodeDirection(originalSubNodPosition.X + routingParameter.DX, originalSubNodPosition.Y + routingParameter.DY);

            return originalDirection != newDirection;
        }
        
        /// <summary>
        /// The X pass runs before the Y pass. By the time the Y pass builds its vertical connection
        /// infos, the nodes already carry their new X and Width.
        /// </summary>
        private void RouteEdgeAndMoveNodesWithoutConstraints(RoutingParam routingParameter)
        {
            RouteNodeInXDirection(routingParameter);
            RouteNodeInYDirection(routingParameter);
        }
        
        /// <summary>
        /// Runs the same X and Y passes as the unconstrained branch of RouteEdgesAndMoveNodes,
        /// without the sub-node direction check. It applies the same rule for translating
        /// EdgePartsToMove afterwards.
        /// </summary>
        public void RouteSubNode(RoutingParam routingParameter)
        {
            RouteEdgeAndMoveNodesWithoutConstraints(routingParameter);

            if (routingParameter.NewNodeX != null && routingParameter.NewNodeY != null)
            {
                return;
            }

            CommonRouting.MoveEdges(routingParameter.EdgePartsToMove, routingParameter.DX, routingParameter.DY);
        }
        
        
        /// <summary>
        /// Moves and resizes the single node directly, with no per-edge shifting, and then rebuilds
        /// every edge in EdgePartsToRoute from nothing. The caller must have checked that
        /// NodesToMove holds exactly one node. With assumed signs SignDX = 1 and SignDWidth = 0, a
        /// DX of 10 moves the node 10 units right and leaves its width as it is.
        /// </summary>
        private void RouteSubNodeWithNewConstraints(RoutingParam param)
        {
            if (param.NewNodeX != null)
            {
                param.NodesToMove[0].X = param.NewNodeX.Value;
            }
            else
            {
                param.NodesToMove[0].X += param.ResizeMode.SignDX * param.DX;
                param.NodesToMove[0].Width += param.ResizeMode.SignDWidth * param.DX;
            }
            
            
            
            if (param.NewNodeY != null)
            {
                param.NodesToMove[0].Y = param.NewNodeY.Value;
            }
            else
            {
                param.NodesToMove[0].Y += param.ResizeMode.SignDY * param.DY;
                // When NodeExpansionChanged is set, only Y moves and Height is left untouched.
                if (!param.NodeExpansionChanged)
                {
                    param.NodesToMove[0].Height += param.ResizeMode.SignDHeight * param.DY;
                }
            }


            // All parts are flagged before any of them is routed, so while one part is rebuilt the
            // parts not yet processed still report IsCurrentlyBeingRouted.
            foreach (GraphEdgeViewModel edgePartToRoute in param.EdgePartsToRoute)
            {
                edgePartToRoute.IsCurrentlyBeingRouted = true;
            }

            // Each part gets new waypoints from RouteNewEdge, then has its labels re-placed
            // against those waypoints. Only after that is its flag cleared.
            foreach (GraphEdgeViewModel edgePartToRoute in param.EdgePartsToRoute)
            {
                RouteNewEdge(edgePartToRoute);
                InitAllLabels(edgePartToRoute);
                edgePartToRoute.IsCurrentlyBeingRouted = false;
            }
        }

        
        /// <summary>
        /// Horizontal pass over NodesToMove. Nodes are handled only when DX is non-zero and the
        /// simplified resize mode is Left, Right or SimpleMove. A Top or Bottom resize therefore
        /// leaves X, Width and the edges alone in this pass.
        /// </summary>
        private void RouteNodeInXDirection(RoutingParam routingParam)
        {
            foreach(GraphNodeViewModel node in routingParam.NodesToMove)
            {
                if (routingParam.DX != 0)
                {
                    NodeConnectionInfos connectionInfos = new NodeConnectionInfos(node, routingParam, Orientation.Horizontal);
                    if (connectionInfos.SimplifiedResizeMode == ResizeMode.Left || connectionInfos.SimplifiedResizeMode == ResizeMode.Right || connectionInfos.SimplifiedResizeMode == ResizeMode.SimpleMove)
                    {
                        // MultiEdgePseudoNode instances skip the sorting, space and shift
                        // calculations. They go straight to routing with the connection infos as
                        // constructed.
                        if (!(node is MultiEdgePseudoNode))
                        {
                            connectionInfos.SortConnectionInfoListsAndCalculateAvailableSpaces();
                            connectionInfos.CalculateActualShiftsAndHandleSecondEdgeSegments();
                            connectionInfos.CalculateNewNodeCoordinatesOfDetouredEdges();
                            connectionInfos.HandleFirstEdgeSegments();
                        }

                        // Edges and sub-nodes are routed before the node's own X and Width change,
                        // so those routines see the coordinates the node had before this pass.
                        NodeMove_EdgeModifier.RouteAllEdges(this, connectionInfos, Orientation.Horizontal, routingParam);
                        NodeMove_EdgeModifier.RouteAllSubNodes(this, connectionInfos, Orientation.Horizontal, routingParam);
                        if (!routingParam.NodesToMove.Contains(node))
                        {
                            continue;
                        }

                        // An absolute NewNodeX replaces the X coordinate and leaves Width
                        // unchanged. Otherwise X and Width move by DX scaled by the resize mode's
                        // signs.
                        if (routingParam.NewNodeX != null)
                        {
                            node.X = routingParam.NewNodeX.Value;
                        }
                        else
                        {
                            node.X += routingParam.ResizeMode.SignDX * routingParam.DX;
                            node.Width += routingParam.ResizeMode.SignDWidth * routingParam.DX;
                        }
                    }
                }
                else if (routingParam.NewNodeX != null && routingParam.NewNodeX.Value != node.X)
                {
                    node.X = routingParam.NewNodeX.Value;
                }
            }
        }
        
        /// <summary>
        /// Vertical counterpart of the X pass. It reacts only to Top, Bottom and SimpleMove, and it
        /// leaves Height alone when NodeExpansionChanged is set.
        /// </summary>
        private void RouteNodeInYDirection(RoutingParam routingParam)
        {
            foreach (var node in routingParam.NodesToMove)
            {
                if (routingParam.DY != 0)
                {
                    NodeConnectionInfos connectionInfos = new NodeConnectionInfos(node, routingParam, Orientation.Vertical);
                    if (connectionInfos.SimplifiedResizeMode == ResizeMode.Top || connectionInfos.SimplifiedResizeMode == ResizeMode.Bottom || connectionInfos.SimplifiedResizeMode == ResizeMode.SimpleMove)
                    {
                        if (!(node is MultiEdgePseudoNode))
                        {
                            connectionInfos.SortConnectionInfoListsAndCalculateAvailableSpaces();
                            connectionInfos.CalculateActualShiftsAndHandleSecondEdgeSegments();
                            connectionInfos.CalculateNewNodeCoordinatesOfDetouredEdges();
                            connectionInfos.HandleFirstEdgeSegments();
                        }

                        NodeMove_EdgeModifier.RouteAllEdges(this, connectionInfos, Orientation.Vertical,routingParam);
                        NodeMove_EdgeModifier.RouteAllSubNodes(this, connectionInfos, Orientation.Vertical, routingParam);
                        if (!routingParam.NodesToMove.Contains(node))
                        {
                            continue;
                        }
                        if (routingParam.NewNodeY != null)
                        {
                            node.Y = routingParam.NewNodeY.Value;
                        }
                        else
                        {
                            node.Y += routingParam.ResizeMode.SignDY * routingParam.DY;
                            if (!routingParam.NodeExpansionChanged)
                            {
                                node.Height += routingParam.ResizeMode.SignDHeight * routingParam.DY;
                            }
                        }
                    }
                }
                else if (routingParam.NewNodeY != null && routingParam.NewNodeY.Value != node.Y)
                {
                    node.Y = routingParam.NewNodeY.Value;
                }
            }
        }

        
        /// <summary>
        /// Builds a complete waypoint array for the edge and replaces its current waypoints; the
        /// old waypoints are not used as input. Multi-edges are sent to RouteNewMultiEdge.
        /// Self-loops get recursive waypoints. Any other edge tries a vertical trivial route first,
        /// then a horizontal one, and only then falls back to the nontrivial builder.
        /// </summary>
        public void RouteNewEdge(GraphEdgeViewModel edge)
        {
            if (edge == null)
            {
                throw new ArgumentNullException("edge");
            }
            if (edge.IsMultiEdge)
            {
                RouteNewMultiEdge(edge);
                return;
            }

            Position[] waypoints;

            GraphNodeViewModel sourceNode = edge.GetSourceNode();
            GraphNodeViewModel targetNode = edge.GetTargetNode();
            // Source and target count as the same node when CommonNodeUtilities.AreEqual says so;
            // that case becomes a recursive link around one node.
            if (CommonNodeUtilities.AreEqual(sourceNode, targetNode))
            {
                // Recursive
                NodeParameters nodeParameters = new NodeParameters(sourceNode, Orientation.Vertical);
                waypoints = EdgeBuilder.GetWaypointsForRecursiveLink(nodeParameters, edge);
            }
            else
            {
                // Non-Recursive
                NodeParameters nodeParameters_Target = new NodeParameters(targetNode, Orientation.Vertical);
                NodeParameters nodeParameters_Source = new NodeParameters(sourceNode, Orientation.Vertical);
                if (NodeUtilities.IsTrivialEdgePossible(nodeParameters_Source, nodeParameters_Target, Orientation.Vertical))
                {
                    waypoints = EdgeBuilder.GetTrivialWaypoints(nodeParameters_Source, nodeParameters_Target, Orientation.Vertical);
                }
                else if (NodeUtilities.IsTrivialEdgePossible(nodeParameters_Source, nodeParameters_Target, Orientation.Horizontal))
                {
                    waypoints = EdgeBuilder.GetTrivialWaypoints(nodeParameters_Source, nodeParameters_Target, Orientation.Horizontal);
                }
                else
                {
                    waypoints = EdgeBuilder.GetNontrivialWaypoints(edge, nodeParameters_Source, nodeParameters_Target);
                }
            }

            edge.WaypointsAsArray = waypoints;
        }

        /// <summary>
        /// Reroutes each unique part of a multi-edge from the shared part it hangs off. For
        /// SourceToTarget joins the route starts at the last waypoint of the previous shared part,
        /// so a shared part with 4 waypoints starts at index 3. For TargetToSource joins it starts
        /// at index 0 and the result is reversed.
        /// </summary>
        private void RouteNewMultiEdge(GraphEdgeViewModel multiEdge)
        {
            // A non-multi-edge is ignored silently instead of raising an error.
            if (!multiEdge.IsMultiEdge)
            {
                return;
            }

            IList<MultiEdgeUniquePartViewModel> uniqueParts = multiEdge.GetAllUniqueParts();
            foreach (var uniquePart in uniqueParts)
            {
                int startWaypointIndex = multiEdge.CurrentEdgeJoinKind == EdgeJoinKind.SourceToTarget ? uniquePart.PreviousSharedPart.WaypointsAsArray.Length - 1 : 0;
                RouteNewEdgePart(uniquePart.PreviousSharedPart, startWaypointIndex, true, uniquePart.GetUniqueNode(), uniquePart, multiEdge.CurrentEdgeJoinKind == EdgeJoinKind.TargetToSource);
            }
        }

        /// <summary>
        /// Computes waypoints from the chosen waypoint of edgePart to node and stores them on
        /// edgePartToRoot, which can be a different part. It uses the same order of choices as
        /// RouteNewEdge: vertical trivial, then horizontal trivial, then nontrivial. A null
        /// edgePart, edgePartToRoot or node throws ArgumentNullException.
        /// </summary>
        public void RouteNewEdgePart(GraphEdgePartViewModel edgePart, int waypointIndex, Boolean isWaypointClicked, GraphNodeViewModel node, GraphEdgePartViewModel edgePartToRoot, Boolean startAtNode)
        {
            if (edgePart == null)
            {
                throw new ArgumentNullException("edgePart");
            }
            if (edgePartToRoot == null)
            {
                throw new ArgumentNullException("edgePartToRoot");
            }
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            
            Position[] waypoints;

            NodeParameters nodeParameters = new NodeParameters(node, Orientation.Vertical);
            if (NodeUtilities.IsTrivialEdgePossible(edgePart, waypointIndex, isWaypointClicked, nodeParameters, Orientation.Vertical))
            {
                waypoints = EdgeBuilder.GetTrivialWaypoints(edgePart, waypointIndex, isWaypointClicked, nodeParameters, Orientation.Vertical);
            }
            else if (NodeUtilities.IsTrivialEdgePossible(edgePart, waypointIndex, isWaypointClicked, nodeParameters, Orientation.Horizontal))
            {
                waypoints = EdgeBuilder.GetTrivialWaypoints(edgePart, waypointIndex, isWaypointClicked, nodeParameters, Orientation.Horizontal);
            }
            else 
            {
                waypoints = EdgeBuilder.GetNontrivialWaypoints(edgePart, waypointIndex, isWaypointClicked, nodeParameters);
            }

            // Array.Reverse works in place on the freshly built array, so the stored order starts
            // at the node instead of at the waypoint.
            if (startAtNode)
            {
                Array.Reverse(waypoints);
            }
            
            edgePartToRoot.WaypointsAsArray = waypoints;
        }

        /// <summary>
        /// Recursive links need RecursiveConnectionInfo; every other edge part uses the plain
        /// ConnectionInfo.
        /// </summary>
        private static ConnectionInfo GetConnectionInfo(GraphEdgePartViewModel edgePart, GraphNodeViewModel node, Boolean initLabelConstraints)
        {
            if (!edgePart.IsRecursiveLink)
            {
                return new ConnectionInfo(edgePart, node, initLabelConstraints);
            }
            return new RecursiveConnectionInfo(edgePart, node, initLabelConstraints);
        }
        
        /// <summary>
        /// Enforces both the arrow-margin and corner-margin constraints.
        /// </summary>
        public void ForceEdgeConstraints(GraphEdgePartViewModel edgePart)
        {
            ForceEdgeConstraints(edgePart, false);
        }

        /// <summary>
        /// Pushes the end segments of an edge part away from node corners and stops arrowheads from
        /// getting too short. It does nothing when no default node can be found. Direction
        /// modifiers are first worked out from a copy of the waypoints. The edge is then cleaned,
        /// and the arrow and corner steps are applied twice, in alternation, with the modifiers
        /// passed by reference so each step sees the choices of the one before.
        /// </summary>
        public void ForceEdgeConstraints(GraphEdgePartViewModel edgePart, Boolean considerOnlyCornerMarginConstraint)
        {
            GraphNodeViewModel node = CommonRouting.GetDefaultNodeForConnectionInfo(edgePart);
            if (node == null)
            {
                return;
            }
            ConnectionInfo connectionInfo = GetConnectionInfo(edgePart, node, true);

            // The array is cloned so the measurements below, and the RemoveObsoleteEdgePart calls,
            // work on the waypoints as they stood on entry.
            Position[] waypoints = (Position[]) edgePart.WaypointsAsArray.Clone();
            // index1 is the first segment in the connection's direction and index3 is the last.
            // When the connection does not start at the node, these are the segments at the
            // opposite ends of the stored array.
            int index1 = connectionInfo.DoesConnectionStartAtNode ? 0 : waypoints.Length - 2;
            int index3 = connectionInfo.DoesConnectionStartAtNode ? waypoints.Length - 2 : 0;
            Orientation orientation1 = EdgeUtilities.GetOrientation(connectionInfo, index1);
            Orientation orientation3 = EdgeUtilities.GetOrientation(connectionInfo, index3);

            Boolean isVertical1 = orientation1 == Orientation.Horizontal;
            Boolean isVertical3 = orientation3 == Orientation.Horizontal;

            // ms1 and ms3 are the signed lengths of the two end segments along their run. Negating
            // both for reversed connections gives them the same sign convention either way.
            Double ms1 = waypoints[index1 + 1].GetStretchCoordinate(isVertical1) - waypoints[index1].GetStretchCoordinate(isVertical1);
            Double ms3 = waypoints[index3].GetStretchCoordinate(isVertical3) - waypoints[index3 + 1].GetStretchCoordinate(isVertical3);
            if (!connectionInfo.DoesConnectionStartAtNode)
            {
                ms1 *= -1;
                ms3 *= -1;
            }

            Double ms1_Abs = Math.Abs(ms1);
            Double ms3_Abs = Math.Abs(ms3);

            NodeParameters nodeParameters_Source = new NodeParameters(node, orientation1);
            NodeParameters nodeParameters_Target = new NodeParameters(connectionInfo.OtherNode, orientation3);

            // ms2 and ms4 are the cross-axis coordinates where the edge meets each node. The ds
            // values below are their distances to the node's top-or-left and bottom-or-right
            // bounds.
            Double ms2 = waypoints[index1].GetShiftCoordinate(isVertical1);
            Double ms4 = waypoints[index3].GetShiftCoordinate(isVertical3);

            Double ds1_US = ms2 - nodeParameters_Source.TopOrLeftBound_Shift;
            Double ds2_US = nodeParameters_Source.BottomOrRightBound_Shift - ms2;
            Double ds1_OS = ms4 - nodeParameters_Target.TopOrLeftBound_Shift;
            Double ds2_OS = nodeParameters_Target.BottomOrRightBound_Shift - ms4;

            Int32 directionModifierOrientation1 = 0;
            Int32 directionModifierOrientation3 = 0;

            if (!considerOnlyCornerMarginConstraint)
            {
                // case 1: arrow margin constraint applies
                if (waypoints.Length == 4 && ms1_Abs + ms3_Abs < 2 * edgePart.ArrowMargin)
                {
                    // With 4 waypoints and two end segments whose lengths add up to less than
                    // twice ArrowMargin, the far end gets the sign of the longer segment. For
                    // example, ms1 = 5, ms3 = -3 and ArrowMargin = 10 give 8 < 20, and the larger
                    // value 5 gives the modifier 1.
                    directionModifierOrientation3 = ms1_Abs > ms3_Abs ? Math.Sign(ms1) : Math.Sign(ms3);
                }
            }
            
            // case 2: corner margin constraint applies
            Double cornerMargin = considerOnlyCornerMarginConstraint ? 0 : edgePart.ArrowMargin;
            // For a single straight segment, the check is whether the line passes too close to the
            // corners on one side of both nodes. For example, ds1_US = 3, ds2_OS = 4 and corner
            // margins of 5 and 5 give 7 < 10, and because 3 < 4 the modifier is -1.
            if (waypoints.Length == 2)
            {
                if (ds1_US + ds2_OS < nodeParameters_Source.CornerMargin + nodeParameters_Target.CornerMargin)
                {
                    directionModifierOrientation1 = ds1_US < ds2_OS ? -1 : 1;
                }
                else if (ds2_US + ds1_OS < nodeParameters_Source.CornerMargin + nodeParameters_Target.CornerMargin)
                {
                    directionModifierOrientation1 = ds2_US < ds1_OS ? 1 : -1;
                }
            }
            // For an L-shaped edge with 3 waypoints, each end segment's length plus the distance
            // to the other node's bound is compared with the margin. When it is too short, the
            // opposite end's modifier takes that segment's sign. cornerMargin is 0 when only the
            // corner constraint applies, and ArrowMargin otherwise.
            if (waypoints.Length == 3)
            {
                if (ms1_Abs + ds1_OS < cornerMargin + nodeParameters_Target.CornerMargin || ms1_Abs + ds2_OS < cornerMargin + nodeParameters_Target.CornerMargin)
                {
                    directionModifierOrientation3 = Math.Sign(ms1);
                }
                if (ms3_Abs + ds1_US < cornerMargin + nodeParameters_Target.CornerMargin || ms3_Abs + ds2_US < cornerMargin + nodeParameters_Target.CornerMargin)
                {
                    directionModifierOrientation1 = Math.Sign(ms3);
                }
            }
            // Cleanup runs after all modifiers are computed, so the three cases above used the
            // waypoint count from before cleanup.
            Cleaner.RemoveObsoleteWaypoints(edgePart);
            Cleaner.RemoveObsoleteEdgePart(waypoints, nodeParameters_Source, connectionInfo, true);
            Cleaner.RemoveObsoleteEdgePart(waypoints, nodeParameters_Target, connectionInfo, false);

            // In corner-only mode both arrow-margin passes are skipped, and only the two
            // corner-margin passes run.
            if (!considerOnlyCornerMarginConstraint)
            {
                // apply arrow margin constraints
                EdgeMove_EdgeModifier.ForceArrowMarginConstraint(connectionInfo, nodeParameters_Source, true, ref directionModifierOrientation1, ref directionModifierOrientation3);
                EdgeMove_EdgeModifier.ForceArrowMarginConstraint(connectionInfo, nodeParameters_Target, false, ref directionModifierOrientation1, ref directionModifierOrientation3);
            }

            // apply corner margin constraints
            EdgeMove_EdgeModifier.ForceCornerMarginConstraint(connectionInfo, nodeParameters_Source, true, ref directionModifierOrientation1, ref directionModifierOrientation3);
            EdgeMove_EdgeModifier.ForceCornerMarginConstraint(connectionInfo, nodeParameters_Target, false, ref directionModifierOrientation1, ref directionModifierOrientation3);

            if (!considerOnlyCornerMarginConstraint)
            {
                // reapply arrow margin constraints if corner margins asked for movements
                EdgeMove_EdgeModifier.ForceArrowMarginConstraint(connectionInfo, nodeParameters_Source, true, ref directionModifierOrientation1, ref directionModifierOrientation3);
                EdgeMove_EdgeModifier.ForceArrowMarginConstraint(connectionInfo, nodeParameters_Target, false, ref directionModifierOrientation1, ref directionModifierOrientation3);
            }

            EdgeMove_EdgeModifier.ForceCornerMarginConstraint(connectionInfo, nodeParameters_Source, true, ref directionModifierOrientation1, ref directionModifierOrientation3);
            EdgeMove_EdgeModifier.ForceCornerMarginConstraint(connectionInfo, nodeParameters_Target, false, ref directionModifierOrientation1, ref directionModifierOrientation3);
        }


        /// <summary>
        /// Passes LabelUtilties.GetLabelDistance as the distance function for the shared
        /// label-index calculation and discards the distance that comes back.
        /// </summary>
        public void CalculateEdgeLabelIndex(GraphEdgeViewModel edge)
        {
            CommonLabelUtilities.CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(edge, LabelUtilties.GetLabelDistance);
        }


        /// <summary>
        /// Does nothing when the edge part has no default node. Label constraints in the connection
        /// info are set up only when the label is not being reset to its default position.
        /// </summary>
        public void ForceLabelConstraints(GraphEdgePartViewModel edgePart, LabelType labelType, Boolean setToDefaultPosition)
        {
            GraphNodeViewModel node = CommonRouting.GetDefaultNodeForConnectionInfo(edgePart);
            if (node == null)
            {
                return;
            }
            ConnectionInfo connectionInfo = GetConnectionInfo(edgePart, node, !setToDefaultPosition);
            LabelUtilties.ForceLabelConstraints(connectionInfo, labelType, setToDefaultPosition);
        }

        /// <summary>
        /// A plain edge part or a single edge has all its labels forced at once. A multi-edge has
        /// its topmost shared part done first and then each unique part, always with the
        /// default-position flag set.
        /// </summary>
        public void InitAllLabels(GraphEdgePartViewModel edgePart)
        {
            GraphEdgeViewModel multiEdge = edgePart as GraphEdgeViewModel;
            if (multiEdge == null || !multiEdge.IsMultiEdge)
            {
                CommonLabelUtilities.ForceAllLabelConstraints(edgePart, this, true);
            }
            else 
            { 
                IList<MultiEdgeUniquePartViewModel> uniqueView = multiEdge.GetAllUniqueParts();
                
                CommonLabelUtilities.ForceAllLabelConstraints(multiEdge.TopmostSharedPart, this, true);
                
                foreach (MultiEdgeUniquePartViewModel uniquePart in uniqueView)
                {
                    CommonLabelUtilities.ForceAllLabelConstraints(uniquePart, this, true);
                }
            }
        }

        /// <summary>
        /// Joins the parent shared part's waypoints with the child's and writes the result to the
        /// child only; the parent keeps its own array. The join kind decides which list comes
        /// first. Under SourceToTarget the shared waypoints come first.
        /// </summary>
        public void MergeTwoEdgeParts(MultiEdgeSharedPartViewModel parentSharedPart, GraphEdgePartViewModel childPartToUpdate)
        {
            // The parent relationship is checked through EntityId while ignoring its version. A
            // mismatch throws ArgumentException before any waypoint is read.
            if (!childPartToUpdate.ParentViewModel.EntityId.EqualsIgnoreVersion(parentSharedPart.EntityId))
            {
                throw new ArgumentException("'parentSharedPart' is not the parent of 'childPartToUpdate'.");
            }

            IList<Position> sharedWaypoints = new List<Position>(parentSharedPart.WaypointsAsArray);
            IList<Position> uniqueWaypoints = new List<Position>(childPartToUpdate.WaypointsAsArray);
            IList<Position> targetToSourceSide = parentSharedPart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.SourceToTarget ? sharedWaypoints : uniqueWaypoints;
            IList<Position> sourceToTargetSide = parentSharedPart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.SourceToTarget ? uniqueWaypoints : sharedWaypoints;  

            // The two lists must touch: the last point of the first list has to equal the first
            // point of the second. Otherwise ArgumentException is thrown.
            if (targetToSourceSide.Last() != sourceToTargetSide.First())
            {
                throw new ArgumentException("'childPartToUpdate' is not attached to 'parentSharedPart'.");
            }

            // Given [A,B,C] and [C,D,E], the result is [A,B,C,D,E]. When the two sides meet with
            // the same orientation, C is removed from the first list as well, which gives
            // [A,B,D,E].
            if (EdgeUtilities.DoWaypointsMeetWithSameOrientation(targetToSourceSide, sourceToTargetSide))
            {
                targetToSourceSide.RemoveAt(targetToSourceSide.Count - 1);
            }
            childPartToUpdate.WaypointsAsArray = targetToSourceSide.Concat(sourceToTargetSide.Skip(1)).ToArray();
        }

        public void PlaceNodeRelativeToFixedNode(GraphNodeViewModel fixedNode, GraphNodeViewModel nodeToPlace, Direction nodeDirection)
        {
            CommonRouting.PlaceNodeRelativeToFixedNode(fixedNode, nodeToPlace, nodeDirection);
        }

        /// <summary>
        /// Forwards to CommonRouting.
        /// </summary>
        public Boolean LiesWithinSomeNode(MultiEdgePseudoNode pseudoNode)
        {
            return CommonRouting.LiesWithinSomeNode(pseudoNode);
        }

        /// <summary>
        /// Returns true when every waypoint except the first and last lies inside the rectangle of
        /// the link's source node. It returns false for anything that is not a recursive
        /// GraphEdgeViewModel, for a missing source node, and for fewer than 3 waypoints. With 5
        /// waypoints, indices 1 to 3 are checked.
        /// </summary>
        public Boolean RecursiveLinkLiesWithinSomeNode(GraphEdgePartViewModel recursiveLinkCandidate)
        {
            GraphEdgeViewModel recursiveLink = recursiveLinkCandidate as GraphEdgeViewModel;
            if (recursiveLink == null || !recursiveLink.IsRecursiveLink)
            {
                return false;
            }

            GraphNodeViewModel sourceNode = recursiveLink.GetSourceNode();
            if (sourceNode == null)
            {
                return false;
            }

            IList<Position> middleWaypoints = recursiveLink.WaypointsAsArray.ToList();
            Int32 originalWaypointsCount = middleWaypoints.Count;
            if (originalWaypointsCount < 3)
            {
                return false;
            }

            // The last waypoint is removed before the first so that index 0 still points at the
            // original first element.
            middleWaypoints.RemoveAt(originalWaypointsCount - 1);
            middleWaypoints.RemoveAt(0);

            Rectangle parentRectangle = new Rectangle(sourceNode.X, sourceNode.Y, sourceNode.Width, sourceNode.Height);
            return middleWaypoints.All(middleWaypoint => parentRectangle.Contains(middleWaypoint, false));
        }

        /// <summary>
        /// Does nothing; DoesSupportInsertingAndRemovingSingleWaypoints reports false for this
        /// strategy.
        /// </summary>
        public void InsertWaypoint(GraphEdgePartViewModel edgePart, Int32 segmentIndex, Position position)
        {
            // not implemented or supported
        }

        /// <summary>
        /// Does nothing, for the same reason as InsertWaypoint.
        /// </summary>
        public void RemoveWaypoint(GraphEdgePartViewModel edgePart, Int32 waypointIndex)
        {
            // not implemented or supported
        }

        public Boolean DoesSupportInsertingAndRemovingSingleWaypoints
        {
            get { return false; }
        }

        /// <summary>
        /// Reports true, matching the sub-node handling in RouteEdgesAndMoveNodes and the
        /// CalculateActualDelta methods.
        /// </summary>
        public Boolean DoesSupportSubNodeConstraints
        {
            get { return true; }
        }

        /// <summary>
        /// Moves one segment across its run. A Horizontal segment takes dy and any other takes dx.
        /// A zero shift, or an edge part with no default node, leaves everything unchanged.
        /// </summary>
        public void MoveEdgeSegment(GraphEdgePartViewModel edgePart, Int32 segmentIndex, Double dx, Double dy, Boolean resolveCrossedWaypoints)
        {
            GraphNodeViewModel node;
            ConnectionInfo connectionInfo;
            if (!TryGetNodeAndConnectionInfo(edgePart, out node, out connectionInfo))
            {
                return;
            }

            Orientation orientation = Orientation.Horizontal;
            Double deltaShift = 0;
            GetOrientationAndDeltaShift(connectionInfo, segmentIndex, dx, dy, ref deltaShift, ref orientation);

            if (deltaShift == 0)
            {
                return;
            }

            Int32? virtualNodeProjectionSegmentIndex = null;
            int indexOfSourceNodeSegment;
            bool isProjectedToSource = EdgeUtilities.DoesNodeProjectionCoverEdgeSegment(edgePart, segmentIndex, orientation, node, out indexOfSourceNodeSegment);
            int indexOfTargetNodeSegment;
            bool isProjectedToTarget = EdgeUtilities.DoesNodeProjectionCoverEdgeSegment(edgePart, segmentIndex, orientation, connectionInfo.OtherNode, out indexOfTargetNodeSegment);

            // Checks whether each end node's projection covers the segment. If both cover it, the
            // segment itself is passed as the projection index. If only one covers it, the index
            // returned for the other node's segment is passed. If neither covers it, null is
            // passed.
            if (isProjectedToSource && isProjectedToTarget)
            {
                virtualNodeProjectionSegmentIndex = segmentIndex;
            }
            else if (isProjectedToSource)
            {
                virtualNodeProjectionSegmentIndex = indexOfTargetNodeSegment;
            }
            else if (isProjectedToTarget)
            {
                virtualNodeProjectionSegmentIndex = indexOfSourceNodeSegment;
            }
            EdgeMove_EdgeModifier.ShiftEdgeSegment(connectionInfo, segmentIndex, deltaShift, resolveCrossedWaypoints, virtualNodeProjectionSegmentIndex);
        }

        /// <summary>
        /// By default the requested delta passes through unchanged, with both axes marked relevant.
        /// Only a full GraphEdgeViewModel with a sub-node at either end is clamped. Then only the
        /// axis across the segment stays relevant, and the other delta is set to 0.
        /// </summary>
        public void CalculateActualDeltaOfSegmentMove(GraphEdgePartViewModel contextEdge, double deltaX, double deltaY, int segmentIndex, ref double actualDeltaX, ref double actualDeltaY, ref Boolean isHorizontalRelevant, ref Boolean isVerticalRelevant)
        {
            actualDeltaX = deltaX;
            isHorizontalRelevant = true;
            actualDeltaY = deltaY;
            isVerticalRelevant = true;
            GraphEdgeViewModel edge = contextEdge as GraphEdgeViewModel;
            if (edge == null)
            {
                return;
            }
            GraphNodeViewModel sourceNode = edge.GetSourceNode();
            GraphNodeViewModel targetNode = edge.GetTargetNode();
            bool isAnyConnectedNodeHasSubNode = sourceNode.IsSubNode() || targetNode.IsSubNode();

            if (!isAnyConnectedNodeHasSubNode)
            {
                return;
            }
            GraphNodeViewModel node;
            ConnectionInfo connectionInfo;
            if (!TryGetNodeAndConnectionInfo(contextEdge, out node, out connectionInfo))
            {
                return;
            }
            Orientation orientation = Orientation.Horizontal;
            double deltaShift = 0;
            GetOrientationAndDeltaShift(connectionInfo, segmentIndex, deltaX, deltaY, ref deltaShift, ref orientation);
            if (orientation == Orientation.Horizontal)
            {
                actualDeltaX = 0;
                isHorizontalRelevant = false;
                actualDeltaY = CalculateDeltaShiftOfEdgeSegmentMove(connectionInfo, sourceNode, targetNode, segmentIndex, deltaY, orientation);
            }
            else
            {
                actualDeltaY = 0;
                isVerticalRelevant = false;
                actualDeltaX = CalculateDeltaShiftOfEdgeSegmentMove(connectionInfo, sourceNode, targetNode, segmentIndex, deltaX, orientation);
            }
            return;
        }

        /// <summary>
        /// Limits a cross-axis shift so an end segment stays inside the margin bounds of its node.
        /// The reference coordinate is taken from the first waypoint when the edge is trivial or
        /// the segment is the first one, and from the last waypoint when the segment is the last
        /// one. For any other segment it stays NaN.
        /// </summary>
        private static Double CalculateDeltaShiftOfEdgeSegmentMove(ConnectionInfo connectionInfo, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, Int32 segmentIndex, Double deltaShift, Orientation orientation)
        {
            Double newDelta = 0;
            Int32 indexOfLastWaypoint = connectionInfo.DirectedWaypoints.Length - 1;
            Boolean isVertical = orientation == Orientation.Horizontal;
            double edgeOrthogonalStretchValue = double.NaN;
            if (connectionInfo.IsTrivial || segmentIndex == 0)
            {
                edgeOrthogonalStretchValue = isVertical ? connectionInfo.DirectedWaypoints[0].Y : connectionInfo.DirectedWaypoints[0].X;
            }
            else if (segmentIndex + 1 == indexOfLastWaypoint)
            {
                edgeOrthogonalStretchValue = isVertical ? connectionInfo.DirectedWaypoints[indexOfLastWaypoint].Y : connectionInfo.DirectedWaypoints[indexOfLastWaypoint].X;
            }
            NodeParameters nodeParameters_Source = new NodeParameters(sourceNode, orientation);
            NodeParameters nodeParameters_Target = new NodeParameters(targetNode, orientation);
            // For a single segment between two nodes the limit is the overlap of both nodes'
            // margin bounds. For example, source [10,50] and target [30,80] give [30,50]. At 40, a
            // shift of +20 becomes 10 and -20 becomes -10. At 60, a shift of -25 is kept because
            // it only reaches 35. At 60, a shift of +5 matches no case and returns 0.
            if (indexOfLastWaypoint == 1)
            {
                newDelta = Double.NaN;
                double intersectionLowerSourceBound = nodeParameters_Source.TopOrLeftMarginBound_Shift;
                double intersectionLowerTargetBound = nodeParameters_Target.TopOrLeftMarginBound_Shift;
                double intersectionUpperSourceBound = nodeParameters_Source.BottomOrRightMarginBound_Shift;
                double intersectionUpperTargetBound = nodeParameters_Target.BottomOrRightMarginBound_Shift;
                double intersectionLowerBound = Math.Max(intersectionLowerSourceBound, intersectionLowerTargetBound);
                double intersectionUpperBound = Math.Min(intersectionUpperSourceBound, intersectionUpperTargetBound);
                if (edgeOrthogonalStretchValue >= intersectionLowerBound && edgeOrthogonalStretchValue <= intersectionUpperBound)
                {
                    newDelta = deltaShift < 0 ? Math.Max(deltaShift, intersectionLowerBound - edgeOrthogonalStretchValue) : Math.Min(deltaShift, intersectionUpperBound - edgeOrthogonalStretchValue);
                }
                if (deltaShift < 0 && edgeOrthogonalStretchValue > intersectionUpperBound)
                {
                    newDelta = Math.Max(deltaShift, intersectionLowerBound - edgeOrthogonalStretchValue);
                }
                if (deltaShift > 0 && edgeOrthogonalStretchValue < intersectionLowerBound)
                {
                    newDelta = Math.Min(deltaShift, intersectionUpperBound - edgeOrthogonalStretchValue);
                }
                if (!Double.IsNaN(newDelta))
                {
                    return newDelta;
                }
                return 0;
            }
            else if ((segmentIndex == 0 && nodeParameters_Source.IsSubNode) || (segmentIndex + 1 == indexOfLastWaypoint && nodeParameters_Target.IsSubNode))
            {
                newDelta = Double.NaN;
                double lowerBound = segmentIndex == 0 ? nodeParameters_Source.TopOrLeftMarginBound_Shift : nodeParameters_Target.TopOrLeftMarginBound_Shift;
                double upperBound = segmentIndex == 0 ? nodeParameters_Source.BottomOrRightMarginBound_Shift : nodeParameters_Target.BottomOrRightMarginBound_Shift;
                if (edgeOrthogonalStretchValue >= lowerBound && edgeOrthogonalStretchValue <= upperBound)
                {
                    newDelta = deltaShift < 0 ? Math.Max(deltaShift, lowerBound - edgeOrthogonalStretchValue) : Math.Min(deltaShift, upperBound - edgeOrthogonalStretchValue);
                }
                if (deltaShift < 0 && edgeOrthogonalStretchValue > upperBound)
                {
                    newDelta = Math.Max(deltaShift, lowerBound - edgeOrthogonalStretchValue);
                }
                if (deltaShift > 0 && edgeOrthogonalStretchValue < lowerBound)
                {
                    newDelta = Math.Min(deltaShift, upperBound - edgeOrthogonalStretchValue);
                }
                if (!Double.IsNaN(newDelta))
                {
                    return newDelta;
                }
                return 0;
            }
            else
            {
                return deltaShift;
            }
        }

        /// <summary>
        /// Moves an interior waypoint by shifting the two segments that meet at it. The segment
        /// starting at the waypoint takes one component and the segment before it takes the other.
        /// First and last waypoints, such as indices 0 and 3 of a 4-point edge, are ignored.
        /// </summary>
        public void MoveWaypoint(GraphEdgePartViewModel edgePart, Int32 waypointIndex, Double dx, Double dy, Boolean resolveCrossedWaypoints)
        {
            GraphNodeViewModel node;
            ConnectionInfo connectionInfo;
            if (!TryGetNodeAndConnectionInfo(edgePart, out node, out connectionInfo))
            {
                return;
            }

            if (waypointIndex <= 0 || waypointIndex >= connectionInfo.DirectedWaypoints.Length - 1)
            {
                return;
            }

            // isVertical is true when the segment starting at this waypoint reports Horizontal,
            // and in that case it takes dy.
            Boolean isVertical = EdgeUtilities.GetOrientation(connectionInfo, waypointIndex) == Orientation.Horizontal;
            Double delta = isVertical ? dy : dx;

            EdgeMove_EdgeModifier.ShiftEdgeSegment(connectionInfo, waypointIndex, delta, resolveCrossedWaypoints, waypointIndex);

            delta = !isVertical ? dy : dx;
            EdgeMove_EdgeModifier.ShiftEdgeSegment(connectionInfo, waypointIndex - 1, delta, resolveCrossedWaypoints, waypointIndex);
        }

        /// <summary>
        /// Clamps a waypoint drag in the same way as a segment drag, once for each of the two
        /// segments meeting at the waypoint. An axis whose requested delta is 0 keeps the 0 that
        /// was passed in. Edges without a sub-node end, and first or last waypoints, pass through
        /// unchanged.
        /// </summary>
        public void CalculateActualDeltaOfWaypointMove(GraphEdgePartViewModel contextEdge, double deltaX, double deltaY, int waypointIndex, ref double actualDeltaX, ref double actualDeltaY, ref Boolean isHorizontalRelevant, ref Boolean isVerticalRelevant)
        {
            actualDeltaX = deltaX;
            isHorizontalRelevant = true;
            actualDeltaY = deltaY;
            isVerticalRelevant = true;
            GraphEdgeViewModel edge = contextEdge as GraphEdgeViewModel;
            if (edge == null)
            {
                return;
            }
            GraphNodeViewModel sourceNode = edge.GetSourceNode();
            GraphNodeViewModel targetNode = edge.GetTargetNode();
            bool isAnyConnectedNodeHasSubNode = sourceNode.IsSubNode() || targetNode.IsSubNode();

            if (!isAnyConnectedNodeHasSubNode)
            {
                return;
            }
            GraphNodeViewModel node;
            ConnectionInfo connectionInfo;
            if (!TryGetNodeAndConnectionInfo(contextEdge, out node, out connectionInfo))
            {
                return;
            }
            if (waypointIndex <= 0 || waypointIndex >= connectionInfo.DirectedWaypoints.Length - 1)
            {
                return;
            }

            var orientation = EdgeUtilities.GetOrientation(connectionInfo, waypointIndex);
            bool isVertical = orientation == Orientation.Horizontal;
            double deltaShift = isVertical ? deltaY : deltaX;
            if (deltaShift != 0)
            {
                double newDelta = CalculateDeltaShiftOfEdgeSegmentMove(connectionInfo, sourceNode, targetNode, waypointIndex, deltaShift, orientation);
                if (isVertical)
                {
                    actualDeltaY = newDelta;
                }
                else
                {
                    actualDeltaX = newDelta;
                }
            }

            // The segment before the waypoint is treated as having the opposite orientation;
            // GetOrientation is not called for it.
            orientation = orientation == Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal;
            isVertical = !isVertical;
            deltaShift = isVertical ? deltaY : deltaX;

            if (deltaShift != 0)
            {
                double newDelta = CalculateDeltaShiftOfEdgeSegmentMove(connectionInfo, sourceNode, targetNode, waypointIndex - 1, deltaShift, orientation);
                if (isVertical)
                {
                    actualDeltaY = newDelta;
                }
                else
                {
                    actualDeltaX = newDelta;
                }
            }
        }

        /// <summary>
        /// When CommonRouting finds no default node, this returns false with both outputs null.
        /// Otherwise it builds a connection info with label constraints initialised.
        /// </summary>
        private static Boolean TryGetNodeAndConnectionInfo(GraphEdgePartViewModel edgePart, out GraphNodeViewModel node, out ConnectionInfo connectionInfo)
        {
            connectionInfo = null;

            node = CommonRouting.GetDefaultNodeForConnectionInfo(edgePart);
            if (node == null)
            {
                return false;
            }

            connectionInfo = GetConnectionInfo(edgePart, node, true);

            return true;
        }

        /// <summary>
        /// A Horizontal segment moves along Y and any other along X. For example, a Horizontal
        /// segment with deltaX = 5 and deltaY = -3 gives a shift of -3.
        /// </summary>
        private static void GetOrientationAndDeltaShift(ConnectionInfo connectionInfo, Int32 segmentIndex, Double deltaX, Double deltaY, ref Double deltaShift, ref Orientation orientation)
        {
            orientation = EdgeUtilities.GetOrientation(connectionInfo, segmentIndex);
            deltaShift = orientation == Orientation.Horizontal ? deltaY : deltaX;
        }
    }
}
