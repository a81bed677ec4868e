/*
 * Computes the positions of orthogonal edge routes between diagram nodes and returns them without
 * changing the edge. It covers a straight two-point segment, a three-point L route with one bend,
 * a four-point Z or U route between sub nodes, and a five-point loop for an edge from a node back
 * to itself. Before comparing bounds, each method first brings every NodeParameters to one
 * orientation with Inverse, so that its _Shift and _Stretch bounds fall on the axes the method
 * expects. IntervalAnalyser chooses where the route meets a node side, from the longest interval
 * it finds on that side. Position coordinates are written through shift/stretch setters whose
 * boolean flag picks the axis mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;



namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Provides methods to construct an orthogonal edge.
    /// The methods do not modify the edge itself. They only return positions.
    /// 
    /// Shift and stretch terminology explained:
    /// Shift = Parallel to the node
    /// Stretch = Orthogonal to the node
    /// </summary>
    internal static class EdgeBuilder
    {
        #region Methods

        /// <summary>
        /// Returns a start and an end point that share one shift coordinate, which makes a single
        /// straight segment along the stretch axis between the facing sides of the two nodes.
        /// </summary>
        internal static Position[] GetTrivialWaypoints(NodeParameters sourceNodeParams, NodeParameters targetNodeParams, Orientation orientation)
        {
            // After these two checks both parameter sets have the requested orientation, so the
            // _Stretch bounds compared below lie on the same axis for both nodes.
            if (sourceNodeParams.Orientation != orientation)
            {
                sourceNodeParams = sourceNodeParams.Inverse;
            }

            if (targetNodeParams.Orientation != orientation)
            {
                targetNodeParams = targetNodeParams.Inverse;
            }

            var result = new Position[2];
            bool isHorizontal = orientation == Orientation.Horizontal;

            // The default case assumes the target lies after the source on the stretch axis. The
            // target point then sits on the target's top/left bound, and the source point sits on
            // the source's bottom/right bound, or on its top/left bound when the nodes overlap.
            // Example: source stretch 0..50 and target 100..150 with no overlap give a source at
            // 50 and a target at 100.
            var overlap = NodeUtilities.DoNodesOverlap(sourceNodeParams, targetNodeParams);
            var sourceDirection = isHorizontal ? Direction.Left : Direction.Top;
            var targetDirection = isHorizontal ? Direction.Right : Direction.Bottom;
            
            var targetCoordinate = targetNodeParams.TopOrLeftBound_Stretch;
            var sourceCoordinate = overlap ? sourceNodeParams.TopOrLeftBound_Stretch : sourceNodeParams.BottomOrRightBound_Stretch;
            
            // The target lies entirely before the source, so the sides are mirrored. Example:
            // source 100..150 and target 0..50 give 50 < 100, so the source point is at 100 and
            // the target point at 50.
            if (targetNodeParams.BottomOrRightBound_Stretch < sourceNodeParams.TopOrLeftBound_Stretch)
            {
                sourceDirection = isHorizontal ? Direction.Right : Direction.Bottom;
                targetDirection = isHorizontal ? Direction.Left : Direction.Top;
                targetCoordinate = targetNodeParams.BottomOrRightBound_Stretch;
                sourceCoordinate = overlap ? sourceNodeParams.BottomOrRightBound_Stretch : sourceNodeParams.TopOrLeftBound_Stretch;
            }

            // Each list is built for the side of its node that faces the other node. In the
            // default case targetDirection (Right/Bottom) is the source's side that faces a target
            // lying after it, so the direction names cross over here.
            var sourceConnectionsInfo = new ConnectionInfoList(
                sourceNodeParams.Node, 
                targetDirection,
                false);
            
            var targetConnectionsInfo = new ConnectionInfoList(
                targetNodeParams.Node, 
                sourceDirection,
                false);

            // One shift value is taken for both points, from the longest interval across both
            // facing sides, so the segment stays straight.
            var shiftPosition = IntervalAnalyser.GetMiddleOfLongestInterval(sourceConnectionsInfo, targetConnectionsInfo);
            
            // In vertical orientation the shift value is the first Position argument and the
            // stretch value the second. In horizontal orientation the order is reversed.
            if (orientation == Orientation.Vertical)
            {
                result[0] = new Position(shiftPosition, sourceCoordinate);
                result[1] = new Position(shiftPosition, targetCoordinate);
            }
            else
            {
                result[0] = new Position(sourceCoordinate, shiftPosition);
                result[1] = new Position(targetCoordinate, shiftPosition);
            }

            return result;
        }

        /// <summary>
        /// Returns the positions to insert after the clicked waypoint or segment.
        /// </summary>
        internal static Position[] GetTrivialWaypoints(
            GraphEdgePartViewModel edgePart, 
            int waypointIndex, 
            bool isWaypointClicked, 
            NodeParameters node,
            Orientation orientation)
        {
            // The node is brought to the requested orientation so that its _Stretch bounds can be
            // compared with the waypoint's stretch coordinate.
            if (node.Orientation != orientation)
            {
                node = node.Inverse;
            }

            var result = new Position[2];
            var allWaypoints = edgePart.WaypointsAsArray;

            bool isHorizontal = orientation == Orientation.Horizontal;
            
            // By default the new segment runs to the node's bottom/right bound. Only a waypoint
            // lying before the node's top/left bound switches it to that bound and that side.
            // Example: node stretch 100..200 and waypoint 50 give a target at 100. Waypoint 250,
            // or 150 inside the node's range, gives 200.
            var stretching = allWaypoints[waypointIndex].GetStretchCoordinate(isHorizontal);
            var sourceDirection = isHorizontal ? Direction.Right : Direction.Bottom;
            var targetCoordinate = node.BottomOrRightBound_Stretch;
            
            if (stretching < node.TopOrLeftBound_Stretch)
            {
                sourceDirection = isHorizontal ? Direction.Left : Direction.Top;
                targetCoordinate = node.TopOrLeftBound_Stretch;
            }
            
            // When a waypoint was clicked, the new segment keeps the waypoint's own shift
            // coordinate.
            var shifting = allWaypoints[waypointIndex].GetShiftCoordinate(isHorizontal);

            // When a segment was clicked, waypointIndex must be at least 1. The shift value is
            // then the middle of the longest interval that the segment's span, from the previous
            // waypoint to this one, leaves among the free points of the node's facing side. The
            // stretch value still comes from the waypoint at waypointIndex.
            if (!isWaypointClicked)
            {
                var sourceConnectionInfo = new ConnectionInfoList(node.Node, sourceDirection, false);
                var middlePoints = IntervalAnalyser.GetSortedIntervalPoints(sourceConnectionInfo);
                
                shifting = IntervalAnalyser.GetMiddleOfLongestInterval(
                    new double[]
                    {
                        allWaypoints[waypointIndex - 1].GetShiftCoordinate(isHorizontal),
                        allWaypoints[waypointIndex].GetShiftCoordinate(isHorizontal)
                    },
                    middlePoints);
            }

            // Both points share the shift value. The first starts at the waypoint's stretch and
            // the second lands on the node bound.
            if (orientation == Orientation.Vertical)
            {
                result[0] = new Position(shifting, stretching);
                result[1] = new Position(shifting, targetCoordinate);
            }
            else
            {
                result[0] = new Position(stretching, shifting);
                result[1] = new Position(targetCoordinate, shifting);
            }

            return result;
        }

        /// <summary>
        /// Scenario 1: The sourceNode and the targetNode are NOT a sub nodes. => Assertion.
        /// Scenario 2: The sourceNode and the targetNode are sub nodes AND sourceSubNodeDirection == targetSubNodeDirection.
        ///             => This method returns the result for this scenario.
        /// Scenario 3: The sourceNode and the targetNode are sub nodes AND sourceSubNodeDirection != targetSubNodeDirection.
        ///             => This method returns the result for this scenario.
        /// </summary>
        /// <returns> The calculated positions.</returns>
        internal static Position[] GetNontrivialWaypoints(GraphEdgeViewModel edge, NodeParameters sourceNodeParams, NodeParameters targetNodeParams)
        {
            // Each of the three arguments must be non-null, or an ArgumentNullException names it.
            if (edge == null)
            {
                throw new ArgumentNullException("edge");
            }

            if (sourceNodeParams == null)
            {
                throw new ArgumentNullException("sourceNodeParams");
            }

            if (targetNodeParams == null)
            {
                throw new ArgumentNullException("targetNodeParams");
            }

            // Both nodes are forced to vertical orientation. From here on, _Shift bounds are
            // compared as the left/right axis and _Stretch bounds as the top/bottom axis, and the
            // private builders pass false as the axis flag.
            if (sourceNodeParams.Orientation != Orientation.Vertical)
            {
                sourceNodeParams = sourceNodeParams.Inverse;
            }

            if (targetNodeParams.Orientation != Orientation.Vertical)
            {
                targetNodeParams = targetNodeParams.Inverse;
            }

            // Each of the four directions is Undetermined only when its node is a sub node that
            // does not allow that pair of sides.
            GetLeftOrRightDirectionAtNodes(sourceNodeParams, targetNodeParams, out var leftOrRightDirectionAtSourceNode, out var leftOrRightDirectionAtTargetNode);
            GetTopOrBottomDirectionAtNodes(sourceNodeParams, targetNodeParams, out var topOrBottomDirectionAtSourceNode, out var topOrBottomDirectionAtTargetNode);

            // An L route is possible when the source can leave left/right while the target accepts
            // top/bottom, or the reverse. Otherwise the route needs the sub-node builders.
            if (IsDirectionPairDetermined(leftOrRightDirectionAtSourceNode, topOrBottomDirectionAtTargetNode) 
                || IsDirectionPairDetermined(topOrBottomDirectionAtSourceNode, leftOrRightDirectionAtTargetNode))
            {
                return BuildSimpleNonTrivialWaypoints(sourceNodeParams, targetNodeParams, 
                    leftOrRightDirectionAtSourceNode, leftOrRightDirectionAtTargetNode, topOrBottomDirectionAtSourceNode, topOrBottomDirectionAtTargetNode);
            }

            return BuildComplexNonTrivialWaypoints(edge, sourceNodeParams, targetNodeParams, 
                leftOrRightDirectionAtSourceNode, leftOrRightDirectionAtTargetNode, topOrBottomDirectionAtSourceNode, topOrBottomDirectionAtTargetNode);
        }

        private static Position[] BuildComplexNonTrivialWaypoints(GraphEdgeViewModel edge, NodeParameters sourceNodeParams, NodeParameters targetNodeParams,
            Direction leftOrRightDirectionAtSourceNode, Direction leftOrRightDirectionAtTargetNode, Direction topOrBottomDirectionAtSourceNode, Direction topOrBottomDirectionAtTargetNode)
        {
            // The same null checks as in the public caller apply, because this method is reached
            // only through it.
            if (edge == null)
            {
                throw new ArgumentNullException("edge");
            }

            if (sourceNodeParams == null)
            {
                throw new ArgumentNullException("sourceNodeParams");
            }

            if (targetNodeParams == null)
            {
                throw new ArgumentNullException("targetNodeParams");
            }

            // Only sub nodes can produce Undetermined directions, so a node pair that reaches this
            // point without two sub nodes is rejected with a general Exception.
            if (sourceNodeParams.IsSubNode == false || targetNodeParams.IsSubNode == false)
            {
                throw new Exception("Both nodes must be sub nodes.");
            }

            // The arrow margin is passed on only to the same-direction builder. There it sets how
            // far the shared outer line sits beyond the nodes.
            double arrowMargin = edge.ArrowMargin;
            var sourceSubNodeDirection = sourceNodeParams.Node.GetSubNodeDirection();
            var targetSubNodeDirection = targetNodeParams.Node.GetSubNodeDirection();


            //[1] The node and all its subNodes are arranged next to each other. 
            if (sourceSubNodeDirection == targetSubNodeDirection)
            {
                return BuildSameDirectionNonTrivialWaypoints(sourceNodeParams, targetNodeParams, 
                    sourceSubNodeDirection, targetSubNodeDirection, arrowMargin);
            }

            // The sub nodes face different directions, so the route is a Z shape whose middle
            // segment lies halfway between the chosen bounds.
            return BuildDifferentDirectionNonTrivialWaypoints(sourceNodeParams, targetNodeParams, sourceSubNodeDirection, targetSubNodeDirection);
        }

        private static Position[] BuildDifferentDirectionNonTrivialWaypoints(NodeParameters sourceNodeParams, NodeParameters targetNodeParams, 
            Direction sourceSubNodeDirection, Direction targetSubNodeDirection)
        {
            // Four points make three alternating segments. Points 0 and 1 share the source
            // stretch, 1 and 2 share the midpoint, and 2 and 3 share the target stretch.
            var result = new[] { new Position(), new Position(), new Position(), new Position() };

            double shiftStart;
            double shiftEnd;
            double stretchStart;
            double stretchEnd;

            // The horizontal layout is chosen only when both sub-node directions count as
            // horizontal, and Undetermined counts as horizontal here.
            bool isDirectionHorizontal = IsDirectionHorizontal(sourceSubNodeDirection, targetSubNodeDirection);
            bool preferExtremeMinimum = sourceSubNodeDirection == Direction.Top || sourceSubNodeDirection == Direction.Left;

            var sourceDirection = sourceSubNodeDirection;
            var targetDirection = targetSubNodeDirection;

            // In the horizontal layout the bounds come from the _Shift axis, and otherwise from
            // the _Stretch axis.
            double sourceLeftOrTopBound = isDirectionHorizontal ? sourceNodeParams.TopOrLeftBound_Shift : sourceNodeParams.TopOrLeftBound_Stretch;
            double sourceRightOrBottomBound = isDirectionHorizontal ? sourceNodeParams.BottomOrRightBound_Shift : sourceNodeParams.BottomOrRightBound_Stretch;
            double targetLeftOrTopBound = isDirectionHorizontal ? targetNodeParams.TopOrLeftBound_Shift : targetNodeParams.TopOrLeftBound_Stretch;
            double targetRightOrBottomBound = isDirectionHorizontal ? targetNodeParams.BottomOrRightBound_Shift : targetNodeParams.BottomOrRightBound_Stretch;

            var targetShiftingDirection = isDirectionHorizontal ? Direction.Left : Direction.Top;
            var targetProlongingDirection = isDirectionHorizontal ? Direction.Right : Direction.Bottom;

            double sourceShiftingPosition, targetShiftingPosition, sourceProlongingPosition;
            // The defaults depend only on the preferred side. The two checks then replace the
            // sub-node directions with the facing sides, but only when the nodes are fully
            // separated on this axis. Overlapping nodes keep the defaults and the sub-node
            // directions.
            if (preferExtremeMinimum)
            {
                sourceShiftingPosition = sourceLeftOrTopBound;
                sourceProlongingPosition = targetRightOrBottomBound;

                if (sourceLeftOrTopBound > targetRightOrBottomBound)
                {
                    sourceShiftingPosition = sourceLeftOrTopBound;
                    sourceProlongingPosition = targetRightOrBottomBound;

                    sourceDirection = targetShiftingDirection;
                    targetDirection = targetProlongingDirection;
                }
                else if (sourceRightOrBottomBound < targetLeftOrTopBound)
                {
                    sourceShiftingPosition = sourceRightOrBottomBound;
                    sourceProlongingPosition = targetLeftOrTopBound;

                    sourceDirection = targetProlongingDirection;
                    targetDirection = targetShiftingDirection;
                }
            }
            else
            {
                sourceShiftingPosition = sourceRightOrBottomBound;
                sourceProlongingPosition = targetLeftOrTopBound;

                if (sourceRightOrBottomBound < targetLeftOrTopBound)
                {
                    sourceShiftingPosition = sourceRightOrBottomBound;
                    sourceProlongingPosition = targetLeftOrTopBound;

                    sourceDirection = targetProlongingDirection;
                    targetDirection = targetShiftingDirection;
                }
                else if (sourceLeftOrTopBound > targetRightOrBottomBound)
                {
                    sourceShiftingPosition = sourceLeftOrTopBound;
                    sourceProlongingPosition = targetRightOrBottomBound;

                    sourceDirection = targetShiftingDirection;
                    targetDirection = targetProlongingDirection;
                }
            }

            // The middle segment sits halfway between the two chosen bounds, whichever one is
            // larger. Example: bounds 40 and 100 give round(30) + 40 = 70. Math.Round rounds
            // halves to even by default, so 27.5 becomes 28 and 2.5 becomes 2.
            if (sourceShiftingPosition > sourceProlongingPosition)
            {
                targetShiftingPosition = Math.Max(Math.Round((sourceShiftingPosition - sourceProlongingPosition) / 2.0), 0) + sourceProlongingPosition;
            }
            else
            {
                targetShiftingPosition = Math.Max(Math.Round((sourceProlongingPosition - sourceShiftingPosition) / 2.0), 0) + sourceShiftingPosition;
            }

            // Only the position from each longest interval is kept. It becomes the coordinate
            // along the node side where the route leaves or enters, and the interval length is
            // discarded.
            IntervalAnalyser.GetLongestIntervalInfo(sourceNodeParams.Node, sourceDirection, out _, out stretchStart);
            IntervalAnalyser.GetLongestIntervalInfo(targetNodeParams.Node, targetDirection, out _, out stretchEnd);
            shiftStart = sourceShiftingPosition;
            shiftEnd = sourceProlongingPosition;

            // Each point passes the same pair of values to the two setters, swapped when the
            // layout is not horizontal, which turns the same Z route by ninety degrees.
            result[0].SetShiftCoordinate(isDirectionHorizontal ? shiftStart : stretchStart, false);
            result[0].SetStretchCoordinate(isDirectionHorizontal ? stretchStart : shiftStart, false);

            result[1].SetShiftCoordinate(isDirectionHorizontal ? targetShiftingPosition : stretchStart, false);
            result[1].SetStretchCoordinate(isDirectionHorizontal ? stretchStart : targetShiftingPosition, false);

            result[2].SetShiftCoordinate(isDirectionHorizontal ? targetShiftingPosition : stretchEnd, false);
            result[2].SetStretchCoordinate(isDirectionHorizontal ? stretchEnd : targetShiftingPosition, false);

            result[3].SetShiftCoordinate(isDirectionHorizontal ? shiftEnd : stretchEnd, false);
            result[3].SetStretchCoordinate(isDirectionHorizontal ? stretchEnd : shiftEnd, false);

            return result;
        }

        private static Position[] BuildSameDirectionNonTrivialWaypoints(NodeParameters sourceNodeParams, NodeParameters targetNodeParams, 
            Direction sourceSubNodeDirection, Direction targetSubNodeDirection, double arrowMargin)
        {
            // Both parameter sets must be non-null.
            if (sourceNodeParams == null)
            {
                throw new ArgumentNullException("sourceNodeParams");
            }

            if (targetNodeParams == null)
            {
                throw new ArgumentNullException("targetNodeParams");
            }

            // Four points make a U route. It leaves the source side, runs out to a common line
            // beyond both nodes, travels along it, and comes back into the target's side that
            // faces the same way.
            var result = new[] { new Position(), new Position(), new Position(), new Position() };

            double shiftStart;
            double shiftEnd;
            double targetShiftEnd;
            double stretchStart;
            double stretchEnd;

            // The layout here follows the source sub-node direction alone, since both nodes share
            // it.
            bool isDirectionHorizontal = sourceSubNodeDirection == Direction.Right || sourceSubNodeDirection == Direction.Left;
            bool preferExtremeMinimum = sourceSubNodeDirection == Direction.Left || sourceSubNodeDirection == Direction.Top;
            // The stretch positions come from the longest interval on the shared sub-node side of
            // each node.
            IntervalAnalyser.GetLongestIntervalInfo(sourceNodeParams.Node, sourceSubNodeDirection, out _, out stretchStart);
            IntervalAnalyser.GetLongestIntervalInfo(targetNodeParams.Node, targetSubNodeDirection, out _, out stretchEnd);


            // The outer line is the extreme bound of both nodes on that side, pushed out by the
            // arrow margin. Example: left bounds 100 and 80 with a margin of 20 give min(100, 80)
            // - 20 = 60. shiftEnd and targetShiftEnd are each node's own bound on that side.
            if (isDirectionHorizontal)
            {
                shiftStart = preferExtremeMinimum
                    ? Math.Min(sourceNodeParams.TopOrLeftBound_Shift, targetNodeParams.TopOrLeftBound_Shift) - arrowMargin
                    : Math.Max(sourceNodeParams.BottomOrRightBound_Shift, targetNodeParams.BottomOrRightBound_Shift) + arrowMargin;

                shiftEnd = preferExtremeMinimum ? sourceNodeParams.TopOrLeftBound_Shift : sourceNodeParams.BottomOrRightBound_Shift;
                targetShiftEnd = preferExtremeMinimum ? targetNodeParams.TopOrLeftBound_Shift : targetNodeParams.BottomOrRightBound_Shift;
            }
            else
            {
                shiftStart = preferExtremeMinimum
                    ? Math.Min(sourceNodeParams.TopOrLeftBound_Stretch, targetNodeParams.TopOrLeftBound_Stretch) - arrowMargin
                    : Math.Max(sourceNodeParams.BottomOrRightBound_Stretch, targetNodeParams.BottomOrRightBound_Stretch) + arrowMargin;

                shiftEnd = preferExtremeMinimum ? sourceNodeParams.TopOrLeftBound_Stretch : sourceNodeParams.BottomOrRightBound_Stretch;
                targetShiftEnd = preferExtremeMinimum ? targetNodeParams.TopOrLeftBound_Stretch : targetNodeParams.BottomOrRightBound_Stretch;
            }

            // The route runs from the source bound out to the outer line at the source stretch,
            // then along the outer line to the target stretch, then in to the target bound. The
            // setter arguments swap for the non-horizontal layout.
            result[0].SetShiftCoordinate(isDirectionHorizontal ? shiftEnd : stretchStart, false);
            result[0].SetStretchCoordinate(isDirectionHorizontal ? stretchStart : shiftEnd, false);

            result[1].SetShiftCoordinate(isDirectionHorizontal ? shiftStart : stretchStart, false);
            result[1].SetStretchCoordinate(isDirectionHorizontal ? stretchStart : shiftStart, false);

            result[2].SetShiftCoordinate(isDirectionHorizontal ? shiftStart : stretchEnd, false);
            result[2].SetStretchCoordinate(isDirectionHorizontal ? stretchEnd : shiftStart, false);

            result[3].SetShiftCoordinate(isDirectionHorizontal ? targetShiftEnd : stretchEnd, false);
            result[3].SetStretchCoordinate(isDirectionHorizontal ? stretchEnd : targetShiftEnd, false);

            return result;
        }

        
        private static Position[] BuildSimpleNonTrivialWaypoints(NodeParameters sourceNodeParams, NodeParameters targetNodeParams,
            Direction leftOrRightDirectionAtSourceNode, Direction leftOrRightDirectionAtTargetNode, Direction topOrBottomDirectionAtSourceNode, Direction topOrBottomDirectionAtTargetNode)
        {
            // Three points make an L route. The middle point is the single bend.
            var result = new[] { new Position(), new Position(), new Position() };
            var sourceNode = sourceNodeParams.Node;
            var targetNode = targetNodeParams.Node;

            // Both flags are recomputed from the same rule that the caller used to choose this
            // builder, so at least one of them is true.
            bool isLeftOrRightHorizontalDirectionAtSourceNode = IsDirectionPairDetermined(leftOrRightDirectionAtSourceNode, topOrBottomDirectionAtTargetNode);
            bool isTopOrBottomHorizontalDirectionAtTargetNode = IsDirectionPairDetermined(topOrBottomDirectionAtSourceNode, leftOrRightDirectionAtTargetNode);

            // The values start at zero, so a pair that is not available counts as a zero interval
            // length in the comparison below.
            double longestInterval_sourceNode = 0;
            double longestIntervalStretch_sourceNode = 0;

            double longestInterval_targetNode = 0;
            double longestIntervalStretch_targetNode = 0;


            double longestInterval_sourceNodeHorizontalDirection = 0;
            double longestIntervalStretch_sourceNodeHorizontalDirection = 0;

            double longestInterval_sourceNodeVerticalDirection = 0;
            double longestIntervalStretch_sourceNodeVerticalDirection = 0;

            // If the sourceNode has a horizontal direction (leftOrRightDirectionAtSourceNode).
            if (isLeftOrRightHorizontalDirectionAtSourceNode)
            {
                IntervalAnalyser.GetLongestIntervalInfo(sourceNode, leftOrRightDirectionAtSourceNode, out longestInterval_sourceNodeHorizontalDirection, out longestIntervalStretch_sourceNodeHorizontalDirection);
                IntervalAnalyser.GetLongestIntervalInfo(targetNode, topOrBottomDirectionAtTargetNode, out longestInterval_targetNode, out longestIntervalStretch_targetNode);
            }
            // If the sourceNode has a vertical direction (topOrBottomDirectionAtSourceNode).
            if (isTopOrBottomHorizontalDirectionAtTargetNode)
            {
                // Despite their names, longestInterval_sourceNode and its stretch value are filled
                // from the target node's left/right side here.
                IntervalAnalyser.GetLongestIntervalInfo(targetNode, leftOrRightDirectionAtTargetNode, out longestInterval_sourceNode, out longestIntervalStretch_sourceNode);
                IntervalAnalyser.GetLongestIntervalInfo(sourceNode, topOrBottomDirectionAtSourceNode, out longestInterval_sourceNodeVerticalDirection, out longestIntervalStretch_sourceNodeVerticalDirection);
            }

            // When only one pair is available, it decides the route. A true value means the route
            // leaves the source on its left or right side.
            bool beginAtTopOrBottomAtSourceNode = isLeftOrRightHorizontalDirectionAtSourceNode;

            // If the sourceNode has both directions (leftOrRightDirectionAtSourceNode + topOrBottomDirectionAtSourceNode)
            if (isLeftOrRightHorizontalDirectionAtSourceNode && isTopOrBottomHorizontalDirectionAtTargetNode)
            {
                // With both pairs available, each route is scored by the shorter of its two end
                // intervals, and the higher score wins. Example: 30 and 50 give 30 against 40 and
                // 20 giving 20, so the route leaves left/right. A tie picks the top/bottom exit.
                beginAtTopOrBottomAtSourceNode = Math.Min(longestInterval_sourceNodeHorizontalDirection, longestInterval_targetNode) >
                    Math.Min(longestInterval_sourceNodeVerticalDirection, longestInterval_sourceNode);
            }

            if (beginAtTopOrBottomAtSourceNode)
            {
                // The route leaves the source on its left or right bound at the interval position,
                // enters the target on its top or bottom bound, and bends where the source stretch
                // meets the target shift.
                bool beginAtLeftAtTopOrBottomAtSourceNode = leftOrRightDirectionAtSourceNode == Direction.Left;
                bool toTopAtTargetNode = topOrBottomDirectionAtTargetNode == Direction.Top;

                // First position
                result[0].SetStretchCoordinate(longestIntervalStretch_sourceNodeHorizontalDirection, false);
                result[0].SetShiftCoordinate(beginAtLeftAtTopOrBottomAtSourceNode ? sourceNodeParams.TopOrLeftBound_Shift : sourceNodeParams.BottomOrRightBound_Shift, false);

                // Third position
                result[2].SetShiftCoordinate(longestIntervalStretch_targetNode, false);
                result[2].SetStretchCoordinate(toTopAtTargetNode ? targetNodeParams.TopOrLeftBound_Stretch : targetNodeParams.BottomOrRightBound_Stretch, false);

                // Second position
                result[1].SetStretchCoordinate(result[0].GetStretchCoordinate(false), false);
                result[1].SetShiftCoordinate(result[2].GetShiftCoordinate(false), false);
            }
            else
            {
                // The route leaves the source through its top or bottom bound and enters the
                // target through its left or right bound. The target end sits on its TopOrLeft
                // shift bound when the target direction is Left.
                bool toTopAtSourceNode = topOrBottomDirectionAtSourceNode == Direction.Top;
                bool toRightAtTargetNode = leftOrRightDirectionAtTargetNode == Direction.Left;

                // First position                        
                result[0].SetStretchCoordinate(toTopAtSourceNode ? sourceNodeParams.TopOrLeftBound_Stretch : sourceNodeParams.BottomOrRightBound_Stretch, false);
                result[0].SetShiftCoordinate(longestIntervalStretch_sourceNodeVerticalDirection, false);

                // Third position
                result[2].SetStretchCoordinate(longestIntervalStretch_sourceNode, false);
                result[2].SetShiftCoordinate(toRightAtTargetNode ? targetNodeParams.TopOrLeftBound_Shift : targetNodeParams.BottomOrRightBound_Shift, false);

                // Second position
                result[1].SetStretchCoordinate(result[2].GetStretchCoordinate(false), false);
                result[1].SetShiftCoordinate(result[0].GetShiftCoordinate(false), false);
            }

            return result;
        }

        /// <summary>
        /// True only when neither direction is Undetermined.
        /// </summary>
        private static bool IsDirectionPairDetermined(Direction sourceNodeDirection, Direction targetNodeDirection)
        {
            return sourceNodeDirection != Direction.Undetermined && targetNodeDirection != Direction.Undetermined;
        }
        #endregion

        #region HelperMethods
        private static void GetTopOrBottomDirectionAtNodes(NodeParameters sourceNodeParams, NodeParameters targetNodeParams,
            out Direction topOrBottomDirectionAtSourceNode, out Direction topOrBottomDirectionAtTargetNode)
        {
            //In this case, "-" means "if the node is a subNode AND if it cannot come from top or bottom"
            bool isSourceNodeSubNode_CannotComeTopDown = sourceNodeParams.IsSubNode && !sourceNodeParams.IsTopOrBottomAllowedOnSubNode();
            bool isTargetNodeSubNode_CannotComeTopDown = targetNodeParams.IsSubNode && !targetNodeParams.IsTopOrBottomAllowedOnSubNode();  

            // The source node is below the target node.
            if (sourceNodeParams.Middle_Stretch > targetNodeParams.Middle_Stretch)
            {
                topOrBottomDirectionAtSourceNode = isSourceNodeSubNode_CannotComeTopDown ? Direction.Undetermined : Direction.Top;
                topOrBottomDirectionAtTargetNode = isTargetNodeSubNode_CannotComeTopDown ? Direction.Undetermined : Direction.Bottom;

                return;
            }
            // The source node is above the target node.
            else
            {
                topOrBottomDirectionAtSourceNode = isSourceNodeSubNode_CannotComeTopDown ? Direction.Undetermined : Direction.Bottom;
                topOrBottomDirectionAtTargetNode = isTargetNodeSubNode_CannotComeTopDown ? Direction.Undetermined : Direction.Top;

                return;
            }
        }

        private static void GetLeftOrRightDirectionAtNodes(NodeParameters sourceNodeParams, NodeParameters targetNodeParams,
            out Direction leftOrRightDirectionAtSourceNode, out Direction leftOrRightDirectionAtTargetNode)
        {
            //In this case, "-" means "if the node is a subNode AND if it cannot come from left or right"
            bool isSourceNodeSubNode_CannotComeLeftRight = sourceNodeParams.IsSubNode && !sourceNodeParams.IsLeftOrRightAllowedOnSubNode();
            bool isTargetNodeSubNode_CannotComeLeftRight = targetNodeParams.IsSubNode && !targetNodeParams.IsLeftOrRightAllowedOnSubNode(); 

            // The source node is on the right of the target node.
            if (sourceNodeParams.Middle_Shift > targetNodeParams.Middle_Shift)
            {
                leftOrRightDirectionAtSourceNode = isSourceNodeSubNode_CannotComeLeftRight ? Direction.Undetermined : Direction.Left;
                leftOrRightDirectionAtTargetNode = isTargetNodeSubNode_CannotComeLeftRight ? Direction.Undetermined : Direction.Right;

                return;
            }
            // The source node is on the left of the target node.
            else
            {
                leftOrRightDirectionAtSourceNode = isSourceNodeSubNode_CannotComeLeftRight ? Direction.Undetermined : Direction.Right;
                leftOrRightDirectionAtTargetNode = isTargetNodeSubNode_CannotComeLeftRight ? Direction.Undetermined : Direction.Left;

                return;
            }
        }
        #endregion

        internal static Position[] GetNontrivialWaypoints(GraphEdgePartViewModel edgePart, int waypointIndex, bool isWaypointClicked, NodeParameters nodeParams)
        {
            // A clicked waypoint starts the new route at that waypoint. A clicked segment starts
            // it at the segment's midpoint, so waypointIndex must then be at least 1.
            return isWaypointClicked ?
                GetNontrivialWaypointsFromWaypoint(edgePart, waypointIndex, nodeParams) :
                GetNontrivialWaypointsFromSegment(edgePart, waypointIndex, nodeParams);
        }

        private static Position[] GetNontrivialWaypointsFromSegment(GraphEdgePartViewModel edgePart, int waypointIndex, NodeParameters nodeParams)
        {
            var result = new Position();
            var allWaypoints = edgePart.WaypointsAsArray;

            // Two endpoints with the same X make a vertical segment, and anything else counts as
            // horizontal.
            var edgeOrientation = allWaypoints[waypointIndex].X == allWaypoints[waypointIndex - 1].X ? Orientation.Vertical : Orientation.Horizontal;
            var isHorizontal = edgeOrientation == Orientation.Horizontal;

            // The start point is the segment midpoint, rounded on its running axis. Example:
            // (10,0) to (10,40) gives (10,20).
            result.X = isHorizontal ? Math.Round((allWaypoints[waypointIndex].X + allWaypoints[waypointIndex - 1].X) / 2.0) : allWaypoints[waypointIndex].X;
            result.Y = isHorizontal ? allWaypoints[waypointIndex].Y : Math.Round((allWaypoints[waypointIndex].Y + allWaypoints[waypointIndex - 1].Y) / 2.0);

            if (nodeParams.Orientation != edgeOrientation)
            {
                nodeParams = nodeParams.Inverse;
            }

            Direction preferedDirection;
            // The only candidate direction points from the midpoint across the segment toward the
            // node's middle. Example: a horizontal segment with the node's middle beyond the
            // midpoint on the shift axis gives Bottom.
            if (nodeParams.Middle_Shift > result.GetShiftCoordinate(isHorizontal))
            {
                preferedDirection = isHorizontal ? Direction.Bottom : Direction.Right;
            }
            else
            {
                preferedDirection = isHorizontal ? Direction.Top : Direction.Left;
            }

            return GetNontrivialWaypoints(result, new[] { preferedDirection }, nodeParams);
        }

        private static Position[] GetNontrivialWaypointsFromWaypoint(GraphEdgePartViewModel edgePart, int waypointIndex, NodeParameters nodeParams)
        {
            var waypoint = edgePart.WaypointsAsArray[waypointIndex];

            // Vertical orientation makes Middle_Shift comparable with X and Middle_Stretch
            // comparable with Y below.
            if (nodeParams.Orientation != Orientation.Vertical)
            {
                nodeParams = nodeParams.Inverse;
            }

            var usedDirections = EdgeUtilities.GetUsedDirections(edgePart, waypointIndex);

            var possibleDirectionsAtWaypoint = new List<Direction>();
            // One horizontal and one vertical candidate are added, each pointing from the waypoint
            // toward the node's middle.
            if (waypoint.X < nodeParams.Middle_Shift)
            {
                possibleDirectionsAtWaypoint.Add(Direction.Right);
            }
            else
            {
                possibleDirectionsAtWaypoint.Add(Direction.Left);
            }

            if (waypoint.Y < nodeParams.Middle_Stretch)
            {
                possibleDirectionsAtWaypoint.Add(Direction.Bottom);
            }
            else
            {
                possibleDirectionsAtWaypoint.Add(Direction.Top);
            }

            // Directions already used at the waypoint are dropped, unless every candidate is used.
            // In that case both are kept, so the list is never empty. Example: candidates Right
            // and Bottom with Right used leave only Bottom.
            if (!possibleDirectionsAtWaypoint.All(usedDirections.Contains))
            {
                possibleDirectionsAtWaypoint.RemoveAll(usedDirections.Contains);
            }

            return GetNontrivialWaypoints(waypoint, possibleDirectionsAtWaypoint.Distinct(), nodeParams);
        }

        private static Position[] GetNontrivialWaypoints(Position waypoint, IEnumerable<Direction> possibleDirectionsAtWaypoint, NodeParameters nodeParams)
        {
            // The first point is a copy of the waypoint, the second is the bend and the third
            // lands on the node.
            var result = new[] { waypoint.Clone(), new Position(), new Position() };

            // Starting at -1 lets the first candidate win even with a zero-length interval. Later
            // candidates replace it only when their interval is strictly longer.
            var longestInterval = -1.0;
            foreach (var direction in possibleDirectionsAtWaypoint)
            {
                var usedOrientation = EdgeUtilities.GetOrientation(direction);
                var isHorizontal = usedOrientation == Orientation.Horizontal;

                // nodeParams is reassigned, so the next candidate starts from the orientation left
                // by this one.
                if (nodeParams.Orientation != usedOrientation)
                {
                    nodeParams = nodeParams.Inverse;
                }

                Direction preferedDirection;

                // The preferred direction is the node side that faces the waypoint on the shift
                // axis. In horizontal orientation this is Top when the node's middle lies beyond
                // the waypoint, and in vertical orientation it is Left.
                if (nodeParams.Middle_Shift > waypoint.GetShiftCoordinate(isHorizontal))
                {
                    preferedDirection = isHorizontal ? Direction.Top : Direction.Left;
                }
                else
                {
                    preferedDirection = isHorizontal ? Direction.Bottom : Direction.Right;
                }

                int shiftCoordinatePosition;
                double stretchCoordinateVariationLength;
                double stretchCoordinateVariationPosition;

                IntervalAnalyser.GetLongestIntervalInfo(nodeParams.Node, preferedDirection, out shiftCoordinatePosition,
                    out stretchCoordinateVariationLength, out stretchCoordinateVariationPosition);

                //[1] Find the best waypoint shift position
                if (stretchCoordinateVariationLength > longestInterval)
                {
                    longestInterval = stretchCoordinateVariationLength;
                    var expectedStretchPosition = stretchCoordinateVariationPosition;
                    // The end point sits on the node's bound for that side, at the position of the
                    // longest interval. The bend then takes the end point's stretch and the
                    // waypoint's shift, which makes two perpendicular segments.
                    var expectedShiftPosition = nodeParams.TopOrLeftBound_Shift;

                    if (preferedDirection == Direction.Right || preferedDirection == Direction.Bottom)
                    {
                        expectedShiftPosition = nodeParams.BottomOrRightBound_Shift;
                    }

                    result[2].SetStretchCoordinate(expectedStretchPosition, isHorizontal);
                    result[2].SetShiftCoordinate(expectedShiftPosition, isHorizontal);

                    result[1].SetStretchCoordinate(result[2].GetStretchCoordinate(isHorizontal), isHorizontal);
                    result[1].SetShiftCoordinate(result[0].GetShiftCoordinate(isHorizontal), isHorizontal);
                }
            }

            return result;
        }

        internal static Position[] GetWaypointsForRecursiveLink(NodeParameters nodeParams, GraphEdgeViewModel edge)
        {
            // Five points make a loop that leaves one vertical side of the node near the chosen
            // corner, goes out by ArrowMargin, turns around the corner and comes back into the
            // adjacent horizontal side.
            var waypoints = new[] { new Position(), new Position(), new Position(), new Position(), new Position() };

            var node = nodeParams.Node;

            // Each case places point 0 on the left or right edge and point 4 on the top or bottom
            // edge, each CornerMargin away from the corner. It then pushes point 1 out
            // horizontally and point 3 out vertically by ArrowMargin. Bottom corners use
            // VisibleHeight.
            switch (IntervalAnalyser.GetCornerForRecursiveLink(node))
            {
                case CornerDirection.TopLeft:
                    waypoints[0].X = node.DiagramRelativeX;
                    waypoints[0].Y = node.DiagramRelativeY + node.CornerMargin;

                    waypoints[4].X = node.DiagramRelativeX + node.CornerMargin;
                    waypoints[4].Y = node.DiagramRelativeY;

                    waypoints[1].X = waypoints[0].X - edge.ArrowMargin;
                    waypoints[3].Y = waypoints[4].Y - edge.ArrowMargin;
                    break;
                case CornerDirection.TopRight:
                    waypoints[0].X = node.DiagramRelativeX + node.Width;
                    waypoints[0].Y = node.DiagramRelativeY + node.CornerMargin;

                    waypoints[4].X = node.DiagramRelativeX + node.Width - node.CornerMargin;
                    waypoints[4].Y = node.DiagramRelativeY;

                    waypoints[1].X = waypoints[0].X + edge.ArrowMargin;
                    waypoints[3].Y = waypoints[4].Y - edge.ArrowMargin;
                    break;
                case CornerDirection.BottomRight:
                    waypoints[0].X = node.DiagramRelativeX + node.Width;
                    waypoints[0].Y = node.DiagramRelativeY + node.VisibleHeight - node.CornerMargin;

                    waypoints[4].X = node.DiagramRelativeX + node.Width - node.CornerMargin;
                    waypoints[4].Y = node.DiagramRelativeY + node.VisibleHeight;

                    waypoints[1].X = waypoints[0].X + edge.ArrowMargin;
                    waypoints[3].Y = waypoints[4].Y + edge.ArrowMargin;
                    break;
                case CornerDirection.BottomLeft:
                    waypoints[0].X = node.DiagramRelativeX;
                    waypoints[0].Y = node.DiagramRelativeY + node.VisibleHeight - node.CornerMargin;

                    waypoints[4].X = node.DiagramRelativeX + node.CornerMargin;
                    waypoints[4].Y = node.DiagramRelativeY + node.VisibleHeight;

                    waypoints[1].X = waypoints[0].X - edge.ArrowMargin;
                    waypoints[3].Y = waypoints[4].Y + edge.ArrowMargin;
                    break;
            }

            // Point 1 keeps the Y of point 0 and point 3 keeps the X of point 4. Point 2 is the
            // outer corner. Example TopLeft: node at (100,50) with CornerMargin 10 and ArrowMargin
            // 20 gives (100,60), (80,60), (80,30), (110,30), (110,50).
            waypoints[1].Y = waypoints[0].Y;
            waypoints[3].X = waypoints[4].X;

            waypoints[2].X = waypoints[1].X;
            waypoints[2].Y = waypoints[3].Y;

            return waypoints;
        }

        /// <summary>
        /// True only when both directions count as horizontal, as defined by the single-direction
        /// overload.
        /// </summary>
        private static bool IsDirectionHorizontal(Direction sourceNodeDirection, Direction targetNodeDirection)
        {
            return IsDirectionHorizontal(sourceNodeDirection) && IsDirectionHorizontal(targetNodeDirection);
        }

        /// <summary>
        /// True only when both directions count as vertical, as defined by the single-direction
        /// overload.
        /// </summary>
        private static bool IsDirectionVertical(Direction sourceNodeDirection, Direction targetNodeDirection)
        {
            return IsDirectionVertical(sourceNodeDirection) && IsDirectionVertical(targetNodeDirection);
        }

        /// <summary>
        /// Undetermined counts as horizontal here, together with Left and Right.
        /// </summary>
        private static bool IsDirectionHorizontal(Direction nodeDirection)
        {
            if (nodeDirection == Direction.Undetermined || nodeDirection == Direction.Left || nodeDirection == Direction.Right)
            {
                return true;
            }

            return false;
        }

        private static bool IsDirectionVertical(Direction nodeDirection)
        {
            // Undetermined counts as vertical here too, together with Top and Bottom.
            switch (nodeDirection)
            {
                case Direction.Undetermined:
                case Direction.Top:
                    return true;
                case Direction.Bottom:
                    return true;
                default:
                    return false;
            }
        }
    }
}
