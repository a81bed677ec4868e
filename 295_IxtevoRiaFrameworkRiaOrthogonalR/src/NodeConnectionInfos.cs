namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RiaCommonRouting;
    using RiaDiagram;
    using RiaDiagram.CommonRouting;

    internal class NodeConnectionInfos
    {
        private readonly ConnectionInfoList _topConnections;
        private readonly ConnectionInfoList _bottomConnections;
        private readonly ConnectionInfoList _leftConnections;
        private readonly ConnectionInfoList _rightConnections;

        private readonly SubNodeInfoList _topSubNodeConnections;
        private readonly SubNodeInfoList _bottomSubNodeConnections;
        private readonly SubNodeInfoList _leftSubNodeConnections;
        private readonly SubNodeInfoList _rightSubNodeConnections;

        private readonly ConnectionInfoList _affectedStretchConnectionList;

        private readonly ConnectionInfoList _topOrLeftShiftConnectionList;
        private readonly ConnectionInfoList _bottomOrRightShiftConnectionList;

        private readonly double _interEdgeMargin;

        private readonly ResizeMode _simplifiedResizeMode;
        private readonly Orientation _movementOrientation;
        private readonly double _delta;

        private readonly GraphNodeViewModel _node;
        private readonly bool _isParentSubNode;

        /// <summary>
        /// Collects, for one moved or resized node and one movement orientation, the connections on
        /// each of its four sides and on nested child boxes, and works out per connection how far
        /// it must shift, whether it detours and where it lands. The public steps are meant to run
        /// in this order: SortConnectionInfoListsAndCalculateAvailableSpaces,
        /// CalculateActualShiftsAndHandleSecondEdgeSegments, HandleFirstEdgeSegments,
        /// CalculateNewNodeCoordinatesOfDetouredEdges. Each step reads values that the step before
        /// it writes.
        /// </summary>
        public NodeConnectionInfos(GraphNodeViewModel node, RoutingParam routingParam, Orientation movementOrientation)
        {
            _movementOrientation = movementOrientation;

            // Only the delta along the movement orientation is used. Its sign picks the sort
            // order, the bound each edge is measured against and which side list counts as
            // stretched throughout the class.
            _delta = (movementOrientation == Orientation.Horizontal) ? routingParam.DX : routingParam.DY;
            _node = node;
            _isParentSubNode = _node.IsSubNode();
            // With no parent diagram the margin is 0, so edges may end up directly next to each
            // other.
            _interEdgeMargin = (node.ParentDiagram == null) ? 0 : node.ParentDiagram.InterEdgeMargin;

            // The lists crossing the movement are the shift lists. A horizontal move slides the
            // top and bottom connections sideways, while the left and right connections only
            // stretch or shrink along their own length.
            if (movementOrientation == Orientation.Horizontal)
            {
                _topConnections = new ConnectionInfoList(node, routingParam, Direction.Top, isShiftDirection: true);
                _bottomConnections = new ConnectionInfoList(node, routingParam, Direction.Bottom, isShiftDirection: true);
                _leftConnections = new ConnectionInfoList(node, routingParam, Direction.Left, isShiftDirection: false);
                _rightConnections = new ConnectionInfoList(node, routingParam, Direction.Right, isShiftDirection: false);

                _topSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Top, isShiftDirection: true);
                _bottomSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Bottom, isShiftDirection: true);
                _leftSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Left, isShiftDirection: false);
                _rightSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Right, isShiftDirection: false);

                // For a positive horizontal delta the left-side list is the stretched one, and for
                // a negative delta the right-side list is. A delta of exactly 0 counts as negative
                // here.
                _affectedStretchConnectionList = _delta > 0 ? _leftConnections : _rightConnections;
                _topOrLeftShiftConnectionList = _topConnections;
                _bottomOrRightShiftConnectionList = _bottomConnections;
            }
            else
            {
                _topConnections = new ConnectionInfoList(node, routingParam, Direction.Top, isShiftDirection: false);
                _bottomConnections = new ConnectionInfoList(node, routingParam, Direction.Bottom, isShiftDirection: false);
                _leftConnections = new ConnectionInfoList(node, routingParam, Direction.Left, isShiftDirection: true);
                _rightConnections = new ConnectionInfoList(node, routingParam, Direction.Right, isShiftDirection: true);

                _topSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Top, isShiftDirection: false);
                _bottomSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Bottom, isShiftDirection: false);
                _leftSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Left, isShiftDirection: true);
                _rightSubNodeConnections = new SubNodeInfoList(node, routingParam, Direction.Right, isShiftDirection: true);

                // Same rule as the horizontal case: a positive vertical delta picks the top list
                // and a zero or negative delta picks the bottom list.
                _affectedStretchConnectionList = _delta > 0 ? _topConnections : _bottomConnections;
                _topOrLeftShiftConnectionList = _leftConnections;
                _bottomOrRightShiftConnectionList = _rightConnections;
            }

            // The simplified resize mode has to be known before the relevance loop below, because
            // relevance and sliding both depend on it.
            _simplifiedResizeMode = CommonUtilities.GetSimplifiedResizeMode(routingParam.ResizeMode, movementOrientation);

            // Empty lists are skipped, so their Relevance, IsShrinkAffected and EdgesShallSlide
            // stay at their defaults. Later steps guard on Count before they read those flags.
            IEnumerable<ConnectionInfoList> lists = new[] { _topConnections, _bottomConnections, _leftConnections, _rightConnections }.Where(c => c.Any());
            foreach (ConnectionInfoList list in lists)
            {
                // Compute IsTrivial flags (for ConnectionInfoList only)
                list.HasTrivialEdges = list.Any(c => c.IsTrivial);

                // Compute list relevance
                bool isListShrinkAffected;
                // Relevance decides whether a side is touched at all. IsShrinkAffected narrows
                // OnlyAffectedIfShrinking to the case where the side really shrinks.
                list.Relevance = EdgeUtilities.GetEdgeRelevance(list.Direction, _simplifiedResizeMode, movementOrientation, _delta, out isListShrinkAffected);
                list.IsShrinkAffected = isListShrinkAffected;

                // Compute EdgesShallSlide
                list.EdgesShallSlide =
                    !(node is MultiEdgePseudoNode) && // Multi-edge pseudo node edges never slide
                    (list.HasTrivialEdges || _simplifiedResizeMode != ResizeMode.SimpleMove); // Trivial edges always slide. If no trivial edges exist, they don't slide for simple move.
            }

            // Child-box lists get relevance only. They have no trivial-edge or sliding flags.
            IEnumerable<SubNodeInfoList> subNodeLists = new[] { TopSubNodeConnections, BottomSubNodeConnections, LeftSubNodeConnections, RightSubNodeConnections }.Where(c => c.Any());
            foreach (SubNodeInfoList list in subNodeLists)
            {
                // Compute list relevance
                bool isListShrinkAffected;
                list.Relevance = EdgeUtilities.GetEdgeRelevance(list.Direction, _simplifiedResizeMode, movementOrientation, _delta, out isListShrinkAffected);
                list.IsShrinkAffected = isListShrinkAffected;
            }
        }

        internal ConnectionInfoList RightConnections => _rightConnections;

        internal ConnectionInfoList LeftConnections => _leftConnections;

        internal ConnectionInfoList BottomConnections => _bottomConnections;

        internal ConnectionInfoList TopConnections => _topConnections;

        public GraphNodeViewModel Node => _node;

        public ResizeMode SimplifiedResizeMode => _simplifiedResizeMode;

        public Orientation MovementOrientation => _movementOrientation;

        public SubNodeInfoList TopSubNodeConnections => _topSubNodeConnections;

        public SubNodeInfoList BottomSubNodeConnections => _bottomSubNodeConnections;

        public SubNodeInfoList LeftSubNodeConnections => _leftSubNodeConnections;

        public SubNodeInfoList RightSubNodeConnections => _rightSubNodeConnections;

        public bool IsParentSubNode => _isParentSubNode;

        /// <summary>
        /// All four sides are passed in, but only lists that are shift lists and relevant are
        /// sorted and sized. The others keep their order and their AvailableSpace stays unset.
        /// </summary>
        public void SortConnectionInfoListsAndCalculateAvailableSpaces()
        {
            SortListAndCalculateAvailableSpaces(_topConnections);
            SortListAndCalculateAvailableSpaces(_bottomConnections);
            SortListAndCalculateAvailableSpaces(_leftConnections);
            SortListAndCalculateAvailableSpaces(_rightConnections);

            SortSubNodetListAndCalculateAvailableSpaces(TopSubNodeConnections);
            SortSubNodetListAndCalculateAvailableSpaces(BottomSubNodeConnections);
            SortSubNodetListAndCalculateAvailableSpaces(LeftSubNodeConnections);
            SortSubNodetListAndCalculateAvailableSpaces(RightSubNodeConnections);
        }

        /// <summary>
        /// The sort order must match the sign of delta. CalculateAvailableSpace adds up the gaps
        /// from each entry to the next one in the direction of the shift, and a reversed order
        /// would add the gaps behind the edge instead.
        /// </summary>
        private void SortListAndCalculateAvailableSpaces(ConnectionInfoList connectionInfoList)
        {
            if (connectionInfoList.Count > 0 && connectionInfoList.IsDirectionShiftDirection)
            {
                if (connectionInfoList.Relevance == EdgeRelevance.AlwaysAffected ||
                    (connectionInfoList.Relevance == EdgeRelevance.OnlyAffectedIfShrinking && connectionInfoList.IsShrinkAffected))
                {
                    // List is potentially shiftable: sort entries 
                    // The order of the comparer is important here... don't change
                    connectionInfoList.Sort(_delta > 0 ? SortByConnectionInfo.Ascending : SortByConnectionInfo.Descending);
                    // Starting at index 0 fills AvailableSpace for every entry, because the
                    // recursion walks to the last entry and sets values on the way back.
                    CalculateAvailableSpace(connectionInfoList, index: 0);
                }
            }
        }

        /// <summary>
        /// Same sorting rule as for the normal lists. Child-box entries are sized by
        /// CalculateSubNodeAvailableSpace, which has no fixed-node limit.
        /// </summary>
        private void SortSubNodetListAndCalculateAvailableSpaces(SubNodeInfoList subNodeInfoList)
        {
            if (subNodeInfoList.Count > 0 && subNodeInfoList.IsDirectionShiftDirection)
            {
                if (subNodeInfoList.Relevance == EdgeRelevance.AlwaysAffected ||
                    (subNodeInfoList.Relevance == EdgeRelevance.OnlyAffectedIfShrinking && subNodeInfoList.IsShrinkAffected))
                {
                    // List is potentially shiftable: sort entries 
                    // The order of the comparer is important here... don't change
                    subNodeInfoList.Sort(_delta > 0 ? SortByConnectionInfo.Ascending : SortByConnectionInfo.Descending);
                    CalculateSubNodeAvailableSpace(subNodeInfoList, index: 0);
                }
            }
        }

        /// <summary>
        /// Available space refers to the space available for a shift at the current end. This space is limited by
        /// the fixed node (normal case) and the moving node (EC with initial shift).
        /// </summary>
        /// <param name="connectionInfoList">The list of conntection infos to be considered.</param>
        /// <param name="index">The index of the connection info for which the available space shall be calculated.</param>
        /// <returns></returns>
        private double CalculateAvailableSpace(ConnectionInfoList connectionInfoList, int index)
        {
            // Available space for an entry is the smaller of its own fixed-node limit and the gap
            // to the next edge minus the margin plus that next edge's own space. Example:
            // coordinates 10 and 30, margin 8, last entry space 5. The next edge leaves max(0, 20
            // - 8) + 5 = 17, so the first entry gets min(fixed limit, 17).
            double availableSpace;
            double availableSpaceAtFixedNode = GetAvailableSpaceAtFixedNode(connectionInfoList[index]);
            // Only the last entry in shift order is limited by the moving node's bound. Earlier
            // entries get that limit indirectly through the recursion.
            if (index == connectionInfoList.Count - 1)
            {
                // last entry of the list
                double availableSpaceAtMovingNode = GetAvailableSpaceAtMovingNode(connectionInfoList[index], connectionInfoList.IsShrinkAffected);
                availableSpace = Math.Min(availableSpaceAtFixedNode, availableSpaceAtMovingNode);
            }
            else
            {
                double coordDiff = Math.Abs(connectionInfoList[index + 1].ConnectCoordinate - connectionInfoList[index].ConnectCoordinate);
                double availableSpaceOfRemainingEntries = CalculateAvailableSpace(connectionInfoList, index + 1);
                // Max(0, ...) stops edges closer together than the margin from giving negative
                // space. Such a gap adds nothing, but it does not take away the space further on.
                double requiredSpaceBySubsequentEdge = Math.Max(0, coordDiff - _interEdgeMargin) + availableSpaceOfRemainingEntries;
                availableSpace = Math.Min(availableSpaceAtFixedNode, requiredSpaceBySubsequentEdge);
            }
            connectionInfoList[index].AvailableSpace = availableSpace;
            return availableSpace;
        }

        /// <summary>
        /// Positive infinity means the fixed node sets no limit. This is always the case for
        /// child-box entries and for nontrivial edges.
        /// </summary>
        private double GetAvailableSpaceAtFixedNode(ConnectionInfo connectionInfo)
        {
            double availableSpaceAtFixedNode = Double.PositiveInfinity;
            if (connectionInfo.SubNode != null)
            {
                return availableSpaceAtFixedNode;
            }

            if (connectionInfo.IsTrivial)
            {
                // A trivial edge must be considered for the available space, as it can become nontrivial.
                // In this case, however, no margins occur below this box, therefore no lanes are claimed.
                // The margin must consider this nontrivial state, not the trivial state.
                // Therefore we will act as if the direction from below the box was the givenDirection.
                // In addition, we have to idealize the edge to get its maximum distance.
                Direction bottomDirection = EdgeUtilities.GetEdgeDirection(connectionInfo.EdgePart, connectionInfo.OtherNode);
                // The edge is looked up again from the other node's side, so the space is measured
                // among that node's connections and not among the moving node's.
                ConnectionInfoList bottomConnectionInfoList = new ConnectionInfoList(connectionInfo.OtherNode, bottomDirection, isShiftDirection: false);
                bottomConnectionInfoList.Sort(SortByConnectionInfo.Ascending);
                ConnectionInfo inverseConnectionInfo =
                    bottomConnectionInfoList.Find(c => c.SubNode == null && CommonEdgeUtilities.AreEqual(c.EdgePart, connectionInfo.EdgePart));
                ConnectionInfo adjacentConnectionInfo;
                if (_delta > 0)
                {
                    // The list is sorted ascending, so this finds the nearest neighbour beyond the
                    // edge in the shift direction. Trivial edges back to the same node are
                    // ignored, because they move along with this one.
                    adjacentConnectionInfo = bottomConnectionInfoList.FirstOrDefault(c => c.ConnectCoordinate > inverseConnectionInfo.ConnectCoordinate && (c.OtherNode != inverseConnectionInfo.OtherNode || !c.IsTrivial));
                }
                else
                {
                    // Mirror of the positive case: LastOrDefault on the ascending list gives the
                    // nearest neighbour below the edge.
                    adjacentConnectionInfo = bottomConnectionInfoList.LastOrDefault(c => c.ConnectCoordinate < inverseConnectionInfo.ConnectCoordinate && (c.OtherNode != inverseConnectionInfo.OtherNode || !c.IsTrivial));
                }

                if (adjacentConnectionInfo != null)
                {
                    // Example: neighbour at 40, edge at 25, margin 8. That gives 40 - 25 - 8 = 7
                    // of room, and never less than 0.
                    availableSpaceAtFixedNode =
                        Math.Max(0, Math.Abs(adjacentConnectionInfo.ConnectCoordinate - inverseConnectionInfo.ConnectCoordinate) - _interEdgeMargin);
                }
                else
                {
                    // With no neighbour, the edge may run up to the other node's margin bound in
                    // the shift direction.
                    availableSpaceAtFixedNode = _delta > 0
                        ? inverseConnectionInfo.DistanceFromBottomOrRightMarginBound
                        : inverseConnectionInfo.DistanceFromTopOrLeftMarginBound;
                }
            }

            return availableSpaceAtFixedNode;
        }

        /// <summary>
        /// Positive infinity when the side is not shrinking. Otherwise the distance to the moving
        /// node's margin bound on the side the shift heads toward.
        /// </summary>
        private double GetAvailableSpaceAtMovingNode(ConnectionInfo connectionInfo, bool isShrinkAffected)
        {
            double availableSpaceAtMovingNode = Double.PositiveInfinity;
            if (isShrinkAffected)
            {
                availableSpaceAtMovingNode = _delta > 0
                    ? connectionInfo.DistanceFromBottomOrRightMarginBound
                    : connectionInfo.DistanceFromTopOrLeftMarginBound;
            }

            return availableSpaceAtMovingNode;
        }

        #region GenerateNewConnectionPartCoords

        /// <summary>
        /// Only the lists that cross the movement orientation are processed here.
        /// </summary>
        public void CalculateActualShiftsAndHandleSecondEdgeSegments()
        {
            if (_movementOrientation == Orientation.Horizontal)
            {
                // Top-down=true direction=1=Vertical
                CalculateActualShiftsAndHandleSecondEdgeSegments(_topConnections);
                CalculateActualShiftsAndHandleSecondEdgeSegments(_bottomConnections);
                CalculateSubNodeActualShifts(TopSubNodeConnections);
                CalculateSubNodeActualShifts(BottomSubNodeConnections);
            }
            else
            {
                // Top-down=false direction=0=Horizontal
                CalculateActualShiftsAndHandleSecondEdgeSegments(_leftConnections);
                CalculateActualShiftsAndHandleSecondEdgeSegments(_rightConnections);
                CalculateSubNodeActualShifts(LeftSubNodeConnections);
                CalculateSubNodeActualShifts(RightSubNodeConnections);
            }
        }

        /// <summary>
        /// Entries are visited in the order sorted earlier. The accumulated buffer depends on that
        /// order, and it is only valid because the sort already ran.
        /// </summary>
        private void CalculateActualShiftsAndHandleSecondEdgeSegments(ConnectionInfoList connectionInfoList)
        {
            if (connectionInfoList.Count > 0)
            {
                if (connectionInfoList.Relevance == EdgeRelevance.AlwaysAffected ||
                    (connectionInfoList.Relevance == EdgeRelevance.OnlyAffectedIfShrinking && connectionInfoList.IsShrinkAffected))
                {
                    // The buffer grows only while successive edges actually need to move. A later
                    // edge then keeps a margin from the ones already pushed ahead of it.
                    double accumulatedBuffer = 0; // Buffer refers to interEdgeMargin; it is accumulated for each detour that is larger than 0, but only for successive direct detours on the same coordinate.
                    for (int index = 0; index < connectionInfoList.Count; index++)
                    {
                        CalculateActualShift(connectionInfoList, index, ref accumulatedBuffer);
                    }

                    // With the actual shifts it is ensured that both signs of the corner margin are avoided (see AC-71719).
                    HandleSecondEdgeSegments(connectionInfoList);
                }
            }
        }

        /// <summary>
        /// ActualShift ends up as 0 (no move), a positive distance, or -1. The value -1 marks an
        /// edge that cannot slide far enough and must be redirected. Later steps test for exactly
        /// -1.
        /// </summary>
        private void CalculateActualShift(ConnectionInfoList connectionInfoList, int index, ref double accumulatedBuffer)
        {
            double actualShift;
            if (connectionInfoList.EdgesShallSlide)
            {
                double towardDirectedDistanceUntilMarginBound = _delta > 0
                    ? connectionInfoList[index].DistanceFromTopOrLeftMarginBound
                    : connectionInfoList[index].DistanceFromBottomOrRightMarginBound;
                // Example: delta 12, buffer 0, distance to the bound 5. The edge must slide 12 - 5
                // = 7. If the distance is 15, the result is 0 and the edge stays put.
                double initiallyRequiredShift = Math.Max(0, Math.Abs(_delta) + accumulatedBuffer - towardDirectedDistanceUntilMarginBound);
                if (initiallyRequiredShift == 0)
                {
                    actualShift = 0;
                }
                else if (initiallyRequiredShift > connectionInfoList[index].AvailableSpace)
                {
                    // The sentinel -1 is counted in CalculateNewNodeCoordinatesOfDetouredEdges to
                    // decide how many detours are laid out.
                    actualShift = -1;
                }
                else
                {
                    actualShift = initiallyRequiredShift;
                    double coordDiff = 0;
                    if (index < connectionInfoList.Count - 1)
                    {
                        coordDiff = Math.Abs(connectionInfoList[index + 1].ConnectCoordinate - connectionInfoList[index].ConnectCoordinate);
                    }

                    // Min(margin, gap) adds the full margin only when the next edge is at least a
                    // margin away. Edges on the same coordinate add 0, so they do not push each
                    // other.
                    accumulatedBuffer += Math.Min(_interEdgeMargin, coordDiff);
                }
            }
            else
            {
                // Edge shall not slide (that is, trivial edges do not exist and simple move is active)
                // => We have to ensure a minimum edge length of 1
                actualShift = Math.Min(
                    EdgeUtilities.GetSegmentLength(connectionInfoList[index].DirectedWaypoints, 1),
                    Math.Abs(_delta));
            }

            // Written for every entry, so entries left at 0 are also reset for this pass.
            connectionInfoList[index].ActualShift = actualShift;
        }

        /// <summary>
        /// Available space refers to the space available for a shift at the current end. This space is limited by
        /// the moving node.
        /// </summary>
        /// <param name="subNodeInfoList">The list of subnode conntection infos to be considered.</param>
        /// <param name="index">The index of the connection info for which the available space shall be calculated.</param>
        /// <returns></returns>
        private double CalculateSubNodeAvailableSpace(SubNodeInfoList subNodeInfoList, int index)
        {
            double availableSpace;
            if (index == subNodeInfoList.Count - 1)
            {
                // last entry of the list
                availableSpace = Math.Max(0, GetAvailableSpaceAtMovingNode(subNodeInfoList[index], subNodeInfoList.IsShrinkAffected));
            }
            else
            {
                double coordDiff = Math.Abs(subNodeInfoList[index + 1].ConnectCoordinate - subNodeInfoList[index].ConnectCoordinate);
                double availableSpaceOfRemainingEntries = CalculateSubNodeAvailableSpace(subNodeInfoList, index + 1);
                double requiredSpaceBySubsequentEdge = Math.Max(0, coordDiff - _interEdgeMargin) + availableSpaceOfRemainingEntries;
                availableSpace = requiredSpaceBySubsequentEdge;
            }

            subNodeInfoList[index].AvailableSpace = availableSpace;

            return availableSpace;
        }

        /// <summary>
        /// Child-box entries are never marked -1. If the required shift does not fit, a forced
        /// shift is used instead, see GetForceActualShiftValue.
        /// </summary>
        private void CalculateSubNodeActualShifts(SubNodeInfoList subNodeInfoList)
        {
            if (subNodeInfoList.Count > 0)
            {
                if (subNodeInfoList.Relevance == EdgeRelevance.AlwaysAffected ||
                    (subNodeInfoList.Relevance == EdgeRelevance.OnlyAffectedIfShrinking && subNodeInfoList.IsShrinkAffected))
                {
                    double accumulatedBuffer = 0; // Buffer refers to interEdgeMargin; it is accumulated for each detour that is larger than 0, but only for successive direct detours on the same coordinate.
                    for (int index = 0; index < subNodeInfoList.Count; index++)
                    {
                        CalculateSubNodeActualShift(subNodeInfoList, index, ref accumulatedBuffer);
                    }
                }
            }
        }

        private void CalculateSubNodeActualShift(SubNodeInfoList subNodeInfoList, int index, ref double accumulatedBuffer)
        {
            double towardDirectedDistanceUntilMarginBound = _delta > 0
                ? subNodeInfoList[index].DistanceFromTopOrLeftMarginBound
                : subNodeInfoList[index].DistanceFromBottomOrRightMarginBound;
            // Same formula as for normal edges. The clamp to 0 happens on the next line instead of
            // inside the calculation.
            double initiallyRequiredShift = Math.Abs(_delta) + accumulatedBuffer - towardDirectedDistanceUntilMarginBound;
            double actualShift = Math.Max(0, initiallyRequiredShift);

            if (actualShift == 0)
            {
                subNodeInfoList[index].ActualShift = 0;
                // No buffer is added for an entry that does not move, so it does not push the
                // entries after it.
                return;
            }
            else if (actualShift <= subNodeInfoList[index].AvailableSpace)
            {
                subNodeInfoList[index].ActualShift = actualShift;
                accumulatedBuffer = GetSubNodeAccumulatedBuffer(subNodeInfoList, index, accumulatedBuffer);
            }
            else
            {
                // Even the forced shift adds to the buffer, so the entries after it still keep the
                // margin from it.
                subNodeInfoList[index].ActualShift = GetForceActualShiftValue(subNodeInfoList, index);
                accumulatedBuffer = GetSubNodeAccumulatedBuffer(subNodeInfoList, index, accumulatedBuffer);
            }
        }

        private double GetSubNodeAccumulatedBuffer(SubNodeInfoList subNodeInfoList, int index, double accumulatedBuffer)
        {
            double coordDiff = 0;
            if (index < subNodeInfoList.Count - 1)
            {
                coordDiff = Math.Abs(subNodeInfoList[index + 1].ConnectCoordinate - subNodeInfoList[index].ConnectCoordinate);
            }

            accumulatedBuffer += Math.Min(_interEdgeMargin, coordDiff);
            return accumulatedBuffer;
        }

        /// <summary>
        /// The connection is pulled to the list's leading bound moved by delta, or stays put if it
        /// is already beyond it. Example: start 100, delta 20, so the new bound is 120. A
        /// connection at 110 shifts by 10, and one at 130 shifts by 0.
        /// </summary>
        private double GetForceActualShiftValue(SubNodeInfoList subNodeInfoList, int index)
        {
            double newBoundCoordinate = _delta > 0 ? subNodeInfoList.StartCoordinate : subNodeInfoList.EndCoordinate;
            newBoundCoordinate += _delta;

            return (_delta > 0 ? subNodeInfoList[index].ConnectCoordinate < newBoundCoordinate : newBoundCoordinate < subNodeInfoList[index].ConnectCoordinate)
                    ? Math.Abs(newBoundCoordinate - subNodeInfoList[index].ConnectCoordinate)
                    : 0;
        }

        #region GenerateHandleSecondEdgeSegments

        /// <summary>
        /// Handles Z-shaped edges whose middle segment would become too short after the shift.
        /// Where possible, such an edge is turned into a straight (trivial) edge.
        /// </summary>
        private void HandleSecondEdgeSegments(ConnectionInfoList movingNodeCIL)
        {
            // Get parameters for the current resize/move base
            Orientation movingNodeOrientation = EdgeUtilities.GetOrientation(movingNodeCIL.Direction);
            // The moving node's parameters after the move are computed once and shared by all
            // connections in this list.
            NodeParameters movingNodeParams = new NodeParameters(_node, movingNodeOrientation, _simplifiedResizeMode);

            // Get node parameters after move
            NodeParameters movingNodeParamsAfterMove = movingNodeParams.GetNodeParametersAfterMove(_delta, 0.0);

            // Identify edges that would shrink the second segment of their Z-waypoints below minimum
            foreach (ConnectionInfo c in movingNodeCIL)
            {
                // Child-box entries and redirected edges (-1) are skipped. A redirected edge is
                // rebuilt anyway, so its second segment does not matter.
                if (c.SubNode == null && c.ActualShift != -1)
                {
                    // Three waypoints is the Z shape with exactly one middle segment. The shift is
                    // signed with delta so the shrink test knows which way the segment moves.
                    c.WantsToResolveSecondSegment = c.DirectedWaypoints.Length == 3
                                                    && !(c.OtherNode is MultiEdgePseudoNode)
                                                    && EdgeUtilities.DoesSegmentAtConnectionNodeShrinkBelowMin(c, 1, c.EdgePart.ArrowMargin, c.ActualShift * Math.Sign(_delta));
                    if (c.WantsToResolveSecondSegment)
                    {
                        // Retrieve parameters of fixed node
                        NodeParameters fixedNodeParams = new NodeParameters(c.OtherNode, EdgeUtilities.GetOrientation(c.EdgeDirection), _simplifiedResizeMode);

                        // Check trivial edge possible
                        c.CanResolveSecondSegment = NodeUtilities.IsTrivialEdgePossible(movingNodeParamsAfterMove, fixedNodeParams, EdgeUtilities.GetOrientation(c.EdgeDirection));
                    }
                }
            }

            // Handle groups of connections with same fixed node
            IEnumerable<IGrouping<GraphNodeViewModel, ConnectionInfo>> groups = movingNodeCIL.Where(c => c.CanResolveSecondSegment).GroupBy(c => c.OtherNode);
            foreach (IGrouping<GraphNodeViewModel, ConnectionInfo> group in groups)
            {
                HandleGroupOfEdgesResolvingSecondSegment(movingNodeCIL, movingNodeParamsAfterMove, group);
            }

            // Handle edges that want to resolve second segment but fail to do so
            // This is straightforward, since it is clear now that trivial edges will not be created at the moving node,
            // so we can assume that the trivial edges we want to create are the old ones.
            foreach (ConnectionInfo c in movingNodeCIL.Where(c => c.WantsToResolveSecondSegment && !c.CanResolveSecondSegment))
            {
                NodeParameters fixedNodeParams = new NodeParameters(c.OtherNode, EdgeUtilities.GetOrientation(c.EdgeDirection), _simplifiedResizeMode);
                // Since > binds tighter than ==, this reads (moving middle > fixed middle) ==
                // (delta > 0). It is true when the moving node's middle ends up past the fixed
                // node's middle in the direction of the move.
                if (movingNodeParamsAfterMove.Middle_Shift > fixedNodeParams.Middle_Shift == _delta > 0)
                {
                    // Trivial edge would be required but cannot be created => set final shift to maximum possible value (that affects the second segment and has no effect whatsoever)
                    c.NewCoordinateAtFixedNode = _delta > 0 ? fixedNodeParams.BottomOrRightBound_Shift : fixedNodeParams.TopOrLeftBound_Shift;
                    // This flag and NewCoordinateAtFixedNode are the only result here. ActualShift
                    // is left as it was.
                    c.TrivialEdgeNotPossible = true;
                }
                else
                {
                    // Edge will have a length of 1 => limit actual shift so second segment never shrinks below 1
                    double criticalLength = EdgeUtilities.GetSegmentLength(c.DirectedWaypoints, 1) - 1.0;
                    // Example: a middle segment of 6 gives a limit of 5, so at least 1 unit of the
                    // segment is left.
                    c.ActualShift = Math.Min(c.ActualShift, criticalLength);
                }
            }
        }

        /// <summary>
        /// If more than one edge that is targeted to the same node shall resolve its second segment, we get
        /// (nTE + nNTE) / 2 possible new designs with an arbitrarily complex ordering of the edges.
        /// TE = trivial edge, NTE = non trivial edge. The margin of the fixed node is divided appropriately.
        /// </summary>
        /// <param name="movingNodeCIL">Connection info list of the moving node</param>
        /// <param name="movingNodeParamsAfterMove">Node parameters of the moving node after the move</param>
        /// <param name="group">Group of connection infos targeted to the same node at the margin which shall be manipulated / recreated</param>
        private void HandleGroupOfEdgesResolvingSecondSegment(ConnectionInfoList movingNodeCIL, NodeParameters movingNodeParamsAfterMove, IGrouping<GraphNodeViewModel, ConnectionInfo> group)
        {
            // Get information about the fixed node
            // Store it in an separate list for easier treatment of self loops
            ConnectionInfoList fixedNodeCIL = new ConnectionInfoList(
                group.First().OtherNode,
                EdgeUtilities.GetInverseEdgeDirection(group.First().EdgeDirection),
                isShiftDirection: true);
            NodeParameters fixedNodeParams = new NodeParameters(group.First().OtherNode, EdgeUtilities.GetOrientation(fixedNodeCIL.Direction), _simplifiedResizeMode);
            fixedNodeCIL.Sort(_delta > 0 ? SortByConnectionInfo.Ascending : SortByConnectionInfo.Descending);
            // Trivial edges of the moving node that already run to this fixed node are respaced
            // together with the group.
            IEnumerable<ConnectionInfo> selfLoopEdges =
                movingNodeCIL.Where(c => c.IsTrivial && CommonNodeUtilities.AreEqual(c.OtherNode, fixedNodeParams.Node));
            ConnectionInfo existingTopOrLeftTE =
                fixedNodeCIL.FirstOrDefault(c => !c.IsTrivial || !CommonNodeUtilities.AreEqual(c.OtherNode, movingNodeParamsAfterMove.Node));
            ConnectionInfo existingBottomOrRightTE =
                movingNodeCIL.FirstOrDefault(c =>
                    (_delta > 0
                        ? c.ConnectCoordinate > fixedNodeParams.TopOrLeftMarginBound_Shift
                        : c.ConnectCoordinate < fixedNodeParams.BottomOrRightMarginBound_Shift)
                    && (!c.IsTrivial || !CommonNodeUtilities.AreEqual(c.OtherNode, fixedNodeParams.Node)));

            double topOrLeftCriticalBound = _delta > 0 ? fixedNodeParams.TopOrLeftMarginBound_Shift : fixedNodeParams.BottomOrRightMarginBound_Shift;
            double bottomOrRightCriticalBound = _delta > 0 ? movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift : movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift;
            double fixedNodeCriticalBound = _delta > 0 ? fixedNodeParams.BottomOrRightMarginBound_Shift : fixedNodeParams.TopOrLeftMarginBound_Shift;
            double topOrLeftOuterCoordinate = existingTopOrLeftTE != null ? existingTopOrLeftTE.ConnectCoordinate : fixedNodeCriticalBound;
            double bottomOrRightOuterCoordinate = existingBottomOrRightTE != null ? existingBottomOrRightTE.ConnectCoordinate : bottomOrRightCriticalBound;
            // Min for a positive delta and Max otherwise. The critical coordinate is always the
            // tightest limit in the direction of the shift.
            Func<double, double, double> maxOrMin = Math.Max;
            if (_delta > 0)
            {
                maxOrMin = Math.Min;
            }

            // Get critical coordinates (we need at least NTE+TE+1 space in between child and fixed parent, and TE space between fixed parent and child)
            double criticalCoordinate = maxOrMin(fixedNodeCriticalBound, bottomOrRightCriticalBound);

            // Include TEs of the moving node
            criticalCoordinate = maxOrMin(criticalCoordinate, topOrLeftOuterCoordinate);
            criticalCoordinate = maxOrMin(criticalCoordinate, bottomOrRightOuterCoordinate);

            // Retrieve all participating edges
            IEnumerable<ConnectionInfo> participatingEdges = group.Concat(selfLoopEdges);
            // This count sets the step between edges. It includes the self-loop edges, so all of
            // them share the space.
            int edgeCount = participatingEdges.Count();

            // Calculate new node distances for participating edges
            // We do not want a too large stepping of the edges, so we limit this to the interEdgeMargin of the fixed node

            // Test case: Child should shrink such that the maximum shift bound is used, and there are two edges to be spaced
            double requiredSpace = criticalCoordinate - topOrLeftCriticalBound;
            // Example: 30 units of space, 2 edges, margin 10. The step would be 15, so it is
            // capped to 10 times the sign of delta.
            double stepping = requiredSpace / edgeCount;
            if (Math.Abs(stepping) > this._interEdgeMargin)
            {
                stepping = this._interEdgeMargin * Math.Sign(_delta);
            }

            double coordinate = fixedNodeCIL.Direction == Direction.Top || fixedNodeCIL.Direction == Direction.Left
                ? fixedNodeParams.TopOrLeftBound_Stretch
                : fixedNodeParams.BottomOrRightBound_Stretch;
            for (int index = 0; index < edgeCount; index++)
            {
                ConnectionInfo edge = participatingEdges.ElementAt(index);
                // The index order is the group order followed by the self loops. The rounding
                // keeps the coordinates on whole units.
                double newCoord = Math.Round(topOrLeftCriticalBound + (index * stepping));
                if ((_delta > 0 && newCoord > edge.ConnectCoordinate) || (_delta < 0 && newCoord < edge.ConnectCoordinate))
                {
                    double actualShift = Math.Abs(newCoord - edge.ConnectCoordinate);
                    // A shift may only grow here, so the margins already set by
                    // CalculateActualShift are kept.
                    if (edge.ActualShift < actualShift)
                    {
                        edge.ActualShift = actualShift;
                    }
                }

                // Every edge in the group gets the same coordinate at the fixed node: that node's
                // stretch bound on the side the edge attaches to.
                edge.NewCoordinateAtFixedNode = coordinate;
            }
        }

        #endregion // GenerateHandleSecondEdgeSegments

        #endregion // GenerateNewConnectionPartCoords

        #region HandleFirstEdgeSegments

        public void HandleFirstEdgeSegments()
        {
            // Only the side that pushes forward is handled. A resize anchored on the opposite side
            // leaves that side in place.
            if (_movementOrientation == Orientation.Horizontal)
            {
                if (_delta > 0 && _simplifiedResizeMode != ResizeMode.Left)
                {
                    // Enlarge to the right
                    HandleFirstEdgeSegments(_rightConnections);
                }
                else if (_delta < 0 && _simplifiedResizeMode != ResizeMode.Right)
                {
                    // Enlarge to the left
                    HandleFirstEdgeSegments(_leftConnections);
                }
            }
            else // OrthogonalOrientation.Vertical
            {
                if (_delta > 0 && _simplifiedResizeMode != ResizeMode.Top)
                {
                    // Enlarge to the bottom
                    HandleFirstEdgeSegments(_bottomConnections);
                }
                else if (_delta < 0 && _simplifiedResizeMode != ResizeMode.Bottom)
                {
                    // Enlarge to the top
                    HandleFirstEdgeSegments(_topConnections);
                }
            }
        }

        private void HandleFirstEdgeSegments(ConnectionInfoList pushingCIL)
        {
            if (pushingCIL == null || pushingCIL.Count == 0)
            {
                return;
            }

            Orientation orientationOfFirstSegment = EdgeUtilities.GetOrientation(pushingCIL.Direction);
            // Used as the flag for GetStretchCoordinate. It is true when the first segment runs
            // horizontally.
            bool primaryOrientationMatchesConnectionpointOrientation = orientationOfFirstSegment == Orientation.Horizontal;
            Orientation inverseOrientationOfFirstSegment = CommonUtilities.GetInverseOrientation(orientationOfFirstSegment);

            NodeParameters movingNodeParams = new NodeParameters(_node, orientationOfFirstSegment, _simplifiedResizeMode);
            NodeParameters movingNodeParamsAfterMove = movingNodeParams.GetNodeParametersAfterMove(0.0, _delta);

            // Sorted by first-segment length, shortest first, because the shortest segments fall
            // below the minimum first. Edges with more than three waypoints whose third segment
            // points back at the node are left out.
            List<ConnectionInfo> sortedEdges = new List<ConnectionInfo>(pushingCIL.Where(c =>
                    !c.IsTrivial // this function considers only normal edges
                    && (c.DirectedWaypoints.Length <= 3 ||
                        !EdgeUtilities.DoesSegmentPointAtNode(c.DirectedWaypoints, movingNodeParams, 2, orientationOfFirstSegment, 0.0)))
                .OrderBy(c => EdgeUtilities.GetSegmentLength(c.DirectedWaypoints, index: 0)));

            // Identify edges that would shrink their first segment below minimum
            foreach (ConnectionInfo c in sortedEdges)
            {
                // A recursive link ends the scan. No edge after it in the sort order gets
                // WantsToResolveFirstSegment.
                if (c.IsRecursiveLink)
                {
                    break;
                }

                // The list is sorted by length, so once one segment stays long enough, all later
                // ones do as well.
                if (!EdgeUtilities.DoesSegmentAtConnectionNodeShrinkBelowMin(c, 0, c.EdgePart.ArrowMargin, _delta))
                {
                    // no segment will shrink below min... end of loop
                    break;
                }

                c.WantsToResolveFirstSegment = true;
            }

            // Handle edges that want to resolve first segment
            bool topOrLeftCurvesAreCurling = _topOrLeftShiftConnectionList.EdgesShallSlide;
            bool bottomOrRightCurvesAreCurling = _bottomOrRightShiftConnectionList.EdgesShallSlide;
            // A break in this loop leaves every edge after it unresolved. Edges farther out can
            // therefore only resolve if all shorter edges before them could.
            for (int edgeIndex = 0; edgeIndex < sortedEdges.Count; edgeIndex++)
            {
                ConnectionInfo c = sortedEdges[edgeIndex];
                if (c.WantsToResolveFirstSegment)
                {
                    // For a child box, whether a detour is possible depends on which directions
                    // its parent allows. For other nodes the flag keeps its earlier value.
                    if (movingNodeParams.IsSubNode)
                    {
                        // We can only detour in == orientation relative to subnode's parent in MultiDirection resize
                        c.CanResolveFirstSegment = inverseOrientationOfFirstSegment == Orientation.Horizontal
                            ? movingNodeParams.IsLeftOrRightAllowedOnSubNode()
                            : movingNodeParams.IsTopOrBottomAllowedOnSubNode();
                    }

                    if (!c.CanResolveFirstSegment)
                    {
                        break;
                    }

                    // Retrieve parameters of fixed node
                    NodeParameters fixedNodeParams = new NodeParameters(c.OtherNode, orientationOfFirstSegment, _simplifiedResizeMode);

                    // Check trivial edge possible
                    bool isTrivialEdgePossible = NodeUtilities.IsTrivialEdgePossible(movingNodeParamsAfterMove, fixedNodeParams, inverseOrientationOfFirstSegment);

                    // Longer edges can detour through their existing bends. A three-waypoint edge
                    // needs a possible trivial edge, unless it ends at a multi-edge pseudo node.
                    c.CanResolveFirstSegment = c.DirectedWaypoints.Length > 3 || isTrivialEdgePossible || c.OtherNode is MultiEdgePseudoNode;
                    if (!c.CanResolveFirstSegment)
                    {
                        break;
                    }

                    if (c.DirectedWaypoints.Length == 4)
                    {
                        // If the middle segment is pointing outwards, we cannot create a trivial edge because the middle segment will still shrink below min.
                        if ((c.DirectedWaypoints[0].GetStretchCoordinate(primaryOrientationMatchesConnectionpointOrientation) -
                             c.DirectedWaypoints[1].GetStretchCoordinate(primaryOrientationMatchesConnectionpointOrientation))
                            * (c.DirectedWaypoints[3].GetStretchCoordinate(primaryOrientationMatchesConnectionpointOrientation) -
                               c.DirectedWaypoints[2].GetStretchCoordinate(primaryOrientationMatchesConnectionpointOrientation)) > 0)
                        {
                            // The first segment wants to detour.
                            // Also, the actual length of the second segment is the criterion which decides whether both or only the first segment shall be resolved.
                            // (reason: it could be possible that the first segments of 2 edges are convergent, the second ones are not and the second segment of one edge is less
                            // than one interedgemargin smaller than the first one then the detours will curl.)
                            double len0 = EdgeUtilities.GetSegmentLength(c.DirectedWaypoints, index: 0);
                            double len2 = EdgeUtilities.GetSegmentLength(c.DirectedWaypoints, index: 2);

                            int outerEdges;
                            // While curves on this turning side do not curl, every later edge in
                            // the sort order counts as an outer edge. Once they curl, only later
                            // edges that also resolve and turn the same way count.
                            if (!(c.IsTurningTopOrLeft ? topOrLeftCurvesAreCurling : bottomOrRightCurvesAreCurling))
                            {
                                outerEdges = sortedEdges.Count - (edgeIndex + 1);
                            }
                            else
                            {
                                int iCopy = edgeIndex;
                                if (c.IsTurningTopOrLeft)
                                {
                                    // The index is copied so the lambda captures this iteration's
                                    // value and not the loop variable.
                                    outerEdges = sortedEdges.Where((other, index) => other.WantsToResolveFirstSegment && other.IsTurningTopOrLeft && index > iCopy).Count();
                                }
                                else
                                {
                                    outerEdges = sortedEdges.Where((other, index) => other.WantsToResolveFirstSegment && !other.IsTurningTopOrLeft && index > iCopy).Count();
                                }
                            }

                            // Example: last segment 50, first 10, corner margin 5, two outer
                            // edges, margin 8. That leaves 50 - (10 + 5 + 16) = 19. If this is at
                            // least the arrow margin, only the first segment is resolved.
                            if (len2 - (len0 + _node.CornerMargin + (outerEdges * _interEdgeMargin)) >= c.EdgePart.ArrowMargin)
                            {
                                c.ResolveBothEnds = false;
                            }
                            else if (isTrivialEdgePossible)
                            {
                                c.ResolveBothEnds = true;
                            }
                            else
                            {
                                c.CanResolveFirstSegment = false;
                                break;
                            }
                        }
                        else
                        {
                            c.CanResolveFirstSegment = false;
                            break;
                        }
                    }

                    // Edges that can want to create trivial edges curl
                    if ((c.DirectedWaypoints.Length == 3 && c.CanResolveFirstSegment) || c.ResolveBothEnds)
                    {
                        if (c.IsTurningTopOrLeft)
                        {
                            topOrLeftCurvesAreCurling = true;
                        }
                        else
                        {
                            bottomOrRightCurvesAreCurling = true;
                        }
                    }
                }
            }

            // Handle groups of edges in detour with same turning direction per fixed node
            IEnumerable<ConnectionInfo> topOrLeftCurvedConnections = sortedEdges.Where(c => c.IsTurningTopOrLeft);
            IEnumerable<ConnectionInfo> bottomOrRightCurvedConnections = sortedEdges.Where(c => !c.IsTurningTopOrLeft);
            List<ConnectionInfo> topOrLeftCCL = new List<ConnectionInfo>(topOrLeftCurvedConnections.Where(c => c.CanResolveFirstSegment));
            List<ConnectionInfo> bottomOrRightCCL = new List<ConnectionInfo>(bottomOrRightCurvedConnections.Where(c => c.CanResolveFirstSegment));

            // Handle one group
            if (topOrLeftCCL.Count > 0)
            {
                _topOrLeftShiftConnectionList.ResolvingFirstSegment_CalculateNewCoordinates(
                    movingNodeParamsAfterMove,
                    topOrLeftCCL,
                    _delta,
                    topOrLeftCurvedConnections.Count(),
                    _interEdgeMargin);
            }

            // Handle the other group
            if (bottomOrRightCCL.Count > 0)
            {
                _bottomOrRightShiftConnectionList.ResolvingFirstSegment_CalculateNewCoordinates(
                    movingNodeParamsAfterMove,
                    bottomOrRightCCL,
                    _delta,
                    bottomOrRightCurvedConnections.Count(),
                    _interEdgeMargin);
            }
        }
        #endregion // HandleFirstEdgeSegments

        #region CalculateNewNodeCoordinatesOfDetouredEdges

        /// <summary>
        /// Runs only if some edge was marked -1 in CalculateActualShift. Otherwise no detour exists
        /// and nothing is laid out.
        /// </summary>
        public void CalculateNewNodeCoordinatesOfDetouredEdges()
        {
            int currentNumberOfRedirectedEdgesFromTopOrLeft = _topOrLeftShiftConnectionList.Where(c => c.ActualShift == -1).Count();
            int currentNumberOfRedirectedEdgesFromBottomOrRight = _bottomOrRightShiftConnectionList.Where(c => c.ActualShift == -1).Count();

            int totalNumberOfRedirectedEdges = currentNumberOfRedirectedEdgesFromTopOrLeft + currentNumberOfRedirectedEdgesFromBottomOrRight;
            if (totalNumberOfRedirectedEdges == 0)
            {
                return;
            }

            IList<ConnectionInfo> potentiallyRedirectedEdgesFromTopOrLeft = _topOrLeftShiftConnectionList.ToList();
            IList<ConnectionInfo> potentiallyRedirectedEdgesFromBottomOrRight = _bottomOrRightShiftConnectionList.ToList();

            // A side whose edges do not slide contributes no curves, even if it has entries.
            int countTopOrLeftCurves = _topOrLeftShiftConnectionList.EdgesShallSlide ? potentiallyRedirectedEdgesFromTopOrLeft.Count : 0;
            int countBottomOrRightCurves = _bottomOrRightShiftConnectionList.EdgesShallSlide ? potentiallyRedirectedEdgesFromBottomOrRight.Count : 0;

            // A child box does not spread its detours. Each edge simply moves with the node by
            // delta and is marked as shift-constrained.
            if (_node.IsSubNode())
            {
                if (countTopOrLeftCurves > 0)
                {
                    SubNodeEdgeDetourCalculateNewCoordinatesAtMovingNode(potentiallyRedirectedEdgesFromTopOrLeft);
                }

                if (countBottomOrRightCurves > 0)
                {
                    SubNodeEdgeDetourCalculateNewCoordinatesAtMovingNode(potentiallyRedirectedEdgesFromBottomOrRight);
                }

                return;
            }

            if (countTopOrLeftCurves + countBottomOrRightCurves > 0)
            {
                GraphNodeViewModel topOrLeftFixedNode = null;
                GraphNodeViewModel bottomOrRightFixedNode = null;
                if (potentiallyRedirectedEdgesFromTopOrLeft.Count > 0)
                {
                    // The first entry's other node stands for the whole side when the new
                    // coordinates are calculated.
                    topOrLeftFixedNode = potentiallyRedirectedEdgesFromTopOrLeft[0].OtherNode;
                }

                if (potentiallyRedirectedEdgesFromBottomOrRight.Count > 0)
                {
                    bottomOrRightFixedNode = potentiallyRedirectedEdgesFromBottomOrRight[0].OtherNode;
                }

                EdgeDetour_CalculateNewCoordinatesAtMovingNode(potentiallyRedirectedEdgesFromTopOrLeft, potentiallyRedirectedEdgesFromBottomOrRight, topOrLeftFixedNode, bottomOrRightFixedNode);
                EdgeDetour_CalculateNewCoordinatesAtFixedNodes(currentNumberOfRedirectedEdgesFromTopOrLeft, topOrLeft: true);
                EdgeDetour_CalculateNewCoordinatesAtFixedNodes(currentNumberOfRedirectedEdgesFromBottomOrRight, topOrLeft: false);
            }
        }

        private void SubNodeEdgeDetourCalculateNewCoordinatesAtMovingNode(IList<ConnectionInfo> potentiallyRedirectedEdges)
        {
            foreach (ConnectionInfo connectionInfo in potentiallyRedirectedEdges)
            {
                connectionInfo.IsShiftConstrained = true;
                connectionInfo.NewCoordinateAtMovingNode = connectionInfo.ConnectCoordinate + _delta;
            }
        }

        /// <summary>
        /// Coordinates come from the stretched side list as one sequence. The top-or-left curves
        /// take the first countTopOrLeftCurves slots in reverse order, and the bottom-or-right
        /// curves take the slots after them in order.
        /// </summary>
        private void EdgeDetour_CalculateNewCoordinatesAtMovingNode(
            IList<ConnectionInfo> potentiallyRedirectedEdgesFromTopOrLeft, IList<ConnectionInfo> potentiallyRedirectedEdgesFromBottomOrRight, GraphNodeViewModel topOrLeftFixedNode, GraphNodeViewModel bottomOrRightFixedNode)
        {
            int countTopOrLeftCurves = potentiallyRedirectedEdgesFromTopOrLeft.Count;
            int countBottomOrRightCurves = potentiallyRedirectedEdgesFromBottomOrRight.Count;
            List<double> newCoords = _affectedStretchConnectionList.CalculateNewCoordinatesAtNodeWhereWaypointIsAdded(topOrLeftFixedNode, bottomOrRightFixedNode, countTopOrLeftCurves, countBottomOrRightCurves, _interEdgeMargin);

            if (countTopOrLeftCurves > 0)
            {
                for (int edgeIndex = 0; edgeIndex < countTopOrLeftCurves; edgeIndex++)
                {
                    // Only the leading run of redirected (-1) edges gets a coordinate. The first
                    // edge that keeps a valid shift ends the run.
                    if (potentiallyRedirectedEdgesFromTopOrLeft[edgeIndex].ActualShift >= 0)
                    {
                        break;
                    }

                    potentiallyRedirectedEdgesFromTopOrLeft[edgeIndex].NewCoordinateAtMovingNode = newCoords[countTopOrLeftCurves - 1 - edgeIndex];
                }
            }

            if (countBottomOrRightCurves <= 0)
            {
                return;
            }

            for (int edgeIndex = 0; edgeIndex < countBottomOrRightCurves; edgeIndex++)
            {
                if (potentiallyRedirectedEdgesFromBottomOrRight[edgeIndex].ActualShift >= 0)
                {
                    break;
                }

                potentiallyRedirectedEdgesFromBottomOrRight[edgeIndex].NewCoordinateAtMovingNode = newCoords[countTopOrLeftCurves + edgeIndex];
            }
        }

        /// <summary>
        /// For each trivial edge that is redirected and has no fixed-node coordinate yet (NaN),
        /// finds where its detour can leave the fixed node.
        /// </summary>
        private void EdgeDetour_CalculateNewCoordinatesAtFixedNodes(int currentNumberOfRedirectedEdges, bool topOrLeft)
        {
            if (currentNumberOfRedirectedEdges <= 0)
            {
                return;
            }

            ConnectionInfoList shiftConnections = topOrLeft ? _topOrLeftShiftConnectionList : _bottomOrRightShiftConnectionList;

            IEnumerable<ConnectionInfo> trivialEdges = shiftConnections.Where(c => c.IsTrivial);
            foreach (ConnectionInfo connection in trivialEdges)
            {
                // Filter edges that come from the same fixed node trivially
                if (connection.ActualShift == -1 && !(connection.OtherNode is MultiEdgePseudoNode) && !connection.OtherNode.IsTinyNode && Double.IsNaN(connection.NewCoordinateAtFixedNode))
                {
                    // For each such trivial edge, retrieve the location and direction of the node
                    GraphNodeViewModel fixedNode = connection.OtherNode;
                    Direction edgeDirection = EdgeUtilities.GetEdgeDirection(connection.EdgePart, fixedNode);

                    // Create a connection info list for the node;
                    ConnectionInfoList nodeConnections = new ConnectionInfoList(fixedNode, edgeDirection, false);

                    // Sort the Edges by the direction of the shift
                    List<ConnectionInfo> equalsTrivialEdgesAtNode = new List<ConnectionInfo>(trivialEdges.Where(c => c.OtherNode == fixedNode));

                    NodeParameters movingNodeParams = new NodeParameters(_node, EdgeUtilities.GetOrientation(shiftConnections.Direction), _simplifiedResizeMode);
                    NodeParameters movingNodeParamsAfterMove = movingNodeParams.GetNodeParametersAfterMove(_delta, 0.0);

                    // Calculate position of the redirected edge at the node.
                    // We iterate over trivial edges from this node and evaluate in which of them the redirected edge can become nontrivial
                    List<double> newCoordinates = nodeConnections.EdgeDetour_CalculateNewCoordinatesAtFixedNode(movingNodeParamsAfterMove, _delta, currentNumberOfRedirectedEdges);

                    for (int edgeIndex = 0; edgeIndex < newCoordinates.Count; edgeIndex++)
                    {
                        if (equalsTrivialEdgesAtNode[edgeIndex].ActualShift >= 0)
                        {
                            break;
                        }

                        // For a negative delta the coordinates are read from the end, so the edge
                        // order matches the shift direction.
                        double coord = newCoordinates[_delta > 0 ? edgeIndex : newCoordinates.Count - 1 - edgeIndex];
                        // Negative infinity means no usable position exists at the fixed node for
                        // this edge.
                        if (!Double.IsNegativeInfinity(coord))
                        {
                            equalsTrivialEdgesAtNode[edgeIndex].NewCoordinateAtFixedNode = coord;
                        }
                        else
                        {
                            // The detour cannot be resolved at the node since there are antiparallel edges or no trivial edge
                            NodeParameters fixedNodeParams = new NodeParameters(equalsTrivialEdgesAtNode[edgeIndex].OtherNode, movingNodeParams.Orientation, null);
                            // Same precedence as earlier: (moving middle > fixed middle) == (delta
                            // > 0).
                            if (_node.IsTinyNode && !fixedNodeParams.Node.IsTinyNode && movingNodeParamsAfterMove.Middle_Shift > fixedNodeParams.Middle_Shift == _delta > 0)
                            {
                                // Moving a tiny node over the middle of another node results in unallowed constellation => set ActualShift to invalid state.
                                equalsTrivialEdgesAtNode[edgeIndex].ActualShift = -1;
                            }
                            else if (_delta > 0)
                            {
                                // Moving to Top or Left
                                equalsTrivialEdgesAtNode[edgeIndex].ActualShift =
                                    Math.Max(0, movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift - equalsTrivialEdgesAtNode[edgeIndex].ConnectCoordinate);
                            }
                            else
                            {
                                // Moving to Bottom or Right
                                equalsTrivialEdgesAtNode[edgeIndex].ActualShift =
                                    Math.Max(0, equalsTrivialEdgesAtNode[edgeIndex].ConnectCoordinate - movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift);
                            }
                        }
                    }
                }
            }
        }
        #endregion // CalculateNewNodeCoordinatesOfDetouredEdges

        /// <summary>
        /// Retrieves the connection info corresponding to the edge.
        /// </summary>
        /// <param name="edge">Edge</param>
        /// <returns>Connection info.</returns>
        public ConnectionInfo GetConnectionInfo(GraphEdgeViewModel edge)
        {
            return _topConnections.Find(c => CommonEdgeUtilities.AreEqual(c.EdgePart, edge)) ??
                   _bottomConnections.Find(c => CommonEdgeUtilities.AreEqual(c.EdgePart, edge)) ??
                   _leftConnections.Find(c => CommonEdgeUtilities.AreEqual(c.EdgePart, edge)) ??
                   _rightConnections.Find(c => CommonEdgeUtilities.AreEqual(c.EdgePart, edge));
        }

        /// <summary>
        /// Maps a side to the perpendicular side that stretches for the current delta sign. Top and
        /// Bottom map to Left or Right, and Left and Right map to Top or Bottom. Any other value
        /// ends up as Direction.Undetermined, which gives null.
        /// </summary>
        public ConnectionInfoList GetAffectedConnectionInfoList(Direction direction)
        {
            Direction affectedDirection = Direction.Undetermined;

            switch (direction)
            {
                case Direction.Top:
                case Direction.Bottom:
                    affectedDirection = _delta > 0 ? Direction.Left : Direction.Right;
                    break;
                case Direction.Left:
                case Direction.Right:
                    affectedDirection = _delta > 0 ? Direction.Top : Direction.Bottom;
                    break;
            }

            return GetConnectionInfoList(affectedDirection);
        }

        /// <summary>
        /// Returns null for Direction.Undetermined or any value other than the four sides.
        /// </summary>
        public ConnectionInfoList GetConnectionInfoList(Direction direction)
        {
            ConnectionInfoList connectionInfoList = null;

            switch (direction)
            {
                case Direction.Top:
                    connectionInfoList = _topConnections;
                    break;
                case Direction.Bottom:
                    connectionInfoList = _bottomConnections;
                    break;
                case Direction.Left:
                    connectionInfoList = _leftConnections;
                    break;
                case Direction.Right:
                    connectionInfoList = _rightConnections;
                    break;
            }

            return connectionInfoList;
        }

        public SubNodeInfoList GetSubNodeInfoList(Direction direction)
        {
            SubNodeInfoList connectionInfoList = null;

            switch (direction)
            {
                case Direction.Top:
                    connectionInfoList = TopSubNodeConnections;
                    break;
                case Direction.Bottom:
                    connectionInfoList = BottomSubNodeConnections;
                    break;
                case Direction.Left:
                    connectionInfoList = LeftSubNodeConnections;
                    break;
                case Direction.Right:
                    connectionInfoList = RightSubNodeConnections;
                    break;
            }

            return connectionInfoList;
        }
    }
}
