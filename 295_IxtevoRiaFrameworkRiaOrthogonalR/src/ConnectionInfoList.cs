/*
 * Collects the edge parts that end on one side of a graph node and computes new coordinates along
 * that side for edges that are being redirected or resolved. The constructor fixes the usable span
 * of the side, inset by the node's corner margin at both ends. It then filters the node's edge
 * parts by routing state, waypoint count and end direction, and wraps each match as a
 * ConnectionInfo; a recursive link can add two entries. The coordinate methods sort this list in
 * place and pass it to IntervalAnalyser, which turns connection coordinates into interval bounds
 * that are then split to place new waypoints. ResolvingFirstSegment_CalculateNewCoordinates
 * returns nothing and writes its results into the ConnectionInfo objects it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaCommonRouting;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// list of edges with end point at one node side
    /// </summary>
    internal class ConnectionInfoList : List<ConnectionInfo>
    {
        #region properties

        /// <summary>
        /// Side of the node this list covers, fixed at construction and used to pick the axis for
        /// StartCoordinate, Length and stretch coordinates.
        /// </summary>
        public Direction Direction
        {
            get { return _direction; }
        }

        public bool IsDirectionShiftDirection
        {
            get { return _isDirectionShiftDirection; }
        }

        /// <summary>
        /// First usable coordinate on the side: the node's X for top and bottom sides, its Y for
        /// left and right sides, plus the corner margin. It is also the fallback group key in
        /// EdgeDetour_CalculateNewCoordinatesAtFixedNode and the only value returned for a
        /// MultiEdgePseudoNode.
        /// </summary>
        public double StartCoordinate
        {
            get { return _startCoordinate; }
        }

        /// <summary>
        /// Usable span of the side with the corner margin removed at both ends; for example, width
        /// 100 and corner margin 10 give length 80, starting at X + 10.
        /// </summary>
        public double Length
        {
            get { return _length; }
        }

        public bool IsShrinkAffected
        {
            get { return _isShrinkAffected; }
            set { _isShrinkAffected = value; }
        }

        public EdgeRelevance Relevance
        {
            get { return _relevance; }
            set { _relevance = value; }
        }

        public bool HasTrivialEdges
        {
            get { return _hasTrivialEdges; }
            set { _hasTrivialEdges = value; }
        }

        /// <summary>
        /// When true, ResolvingFirstSegment_CalculateNewCoordinates spreads edges over
        /// resolvingEdges.Count slots instead of numberOfAllResolvableEdges.
        /// </summary>
        public bool EdgesShallSlide
        {                                                                                            
            get { return _edgesShallSlide; }
            set { _edgesShallSlide = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Builds the list without routing parameters, so every collected edge gets
        /// EdgeRoutingMode.Fixed and GetEdgeParts receives null.
        /// </summary>
        public ConnectionInfoList(GraphNodeViewModel node, Direction direction, bool isShiftDirection)
            : this(node, null, direction, isShiftDirection)
        {
        }

        /// <summary>
        /// Records the side and its span, then adds one ConnectionInfo per qualifying edge part
        /// whose end lies on this side. List order follows the enumeration order of the connections
        /// until a method sorts it.
        /// </summary>
        public ConnectionInfoList(GraphNodeViewModel node, RoutingParam routingParam, Direction direction, bool isShiftDirection)
        {
            _node = node;
            _direction = direction;
            _isDirectionShiftDirection = isShiftDirection;
            // Top and bottom sides run horizontally, so the span is taken along X from Width; left
            // and right sides use Y and VisibleHeight.
            if (direction == Direction.Top || direction == Direction.Bottom)
            {
                _startCoordinate = node.DiagramRelativeX + node.CornerMargin;
                _length = node.Width - 2 * node.CornerMargin;
            }
            else
            {
                _startCoordinate = node.DiagramRelativeY + node.CornerMargin;
                _length = node.VisibleHeight - 2 * node.CornerMargin;
            }

            IList<GraphEdgePartViewModel> connections;

            // A multi-edge pseudo node supplies all its connected parts, and routingParam does not
            // filter them.
            var mpn = node as MultiEdgePseudoNode;
            if (mpn != null)
            {
                connections = mpn.AllConnectedParts;
            }
            else
            {
                connections = node.GetEdgeParts(routingParam?.EdgePartsToRoute);
            }

            // Skips edge parts that are currently being routed and those without at least two
            // waypoints.
            foreach (var currentEdge in connections.Where(e => !e.IsCurrentlyBeingRouted && e.WaypointsAsArray != null && e.WaypointsAsArray.Length > 1))
            {
                #region standard case:
                // A non-recursive edge is kept only when its end direction at this node equals
                // this side. ToMove wins over ToRoute when an edge is in both routingParam lists.
                if (!currentEdge.IsRecursiveLink)
                {
                    if (direction == EdgeUtilities.GetEdgeDirection(currentEdge, node, false, routingParam?.AllNodes))
                    {
                        EdgeRoutingMode edgeRoutingMode = routingParam != null && routingParam.EdgePartsToMove.Contains(currentEdge) ?
                            EdgeRoutingMode.ToMove :
                                routingParam != null && routingParam.EdgePartsToRoute.Contains(currentEdge) ?
                                EdgeRoutingMode.ToRoute : EdgeRoutingMode.Fixed;

                        Add(new ConnectionInfo(currentEdge, node, direction, edgeRoutingMode, true, routingParam));
                    }
                }
                #endregion
                #region recursive link case:
                // A recursive link starts and ends at this node, so GetDirectionOfRecursiveLink is
                // asked once with true and once with false. An entry is added for each answer that
                // matches this side, so one link can add two entries to the same list.
                if (currentEdge.IsRecursiveLink)
                {
                    // Mode selection follows the same precedence as the standard case: ToMove,
                    // then ToRoute, otherwise Fixed.
                    EdgeRoutingMode currentEdgeRoutingMode = EdgeRoutingMode.Fixed;

                    if (routingParam != null)
                    {
                        if (routingParam.EdgePartsToMove.Contains(currentEdge))
                        {
                            currentEdgeRoutingMode = EdgeRoutingMode.ToMove;
                        }
                        else if (routingParam.EdgePartsToRoute.Contains(currentEdge))
                        {
                            currentEdgeRoutingMode = EdgeRoutingMode.ToRoute;
                        }
                    }

                    Direction recursiveLinkDirection = EdgeUtilities.GetDirectionOfRecursiveLink(currentEdge, node, true);

                    if (direction == recursiveLinkDirection)
                    {
                        Add(new RecursiveConnectionInfo(currentEdge, node, direction, currentEdgeRoutingMode, true, true, routingParam));
                    }

                    recursiveLinkDirection = EdgeUtilities.GetDirectionOfRecursiveLink(currentEdge, node, false);

                    if (direction == recursiveLinkDirection)
                    {
                        Add(new RecursiveConnectionInfo(currentEdge, node, direction, currentEdgeRoutingMode, true, false, routingParam));
                    }
                }
                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Returns the first entry whose edge part matches according to
        /// CommonEdgeUtilities.AreEqual, or null when none matches.
        /// </summary>
        public ConnectionInfo GetConnectionInfo(GraphEdgePartViewModel edge)
        {
            return Find(c => CommonEdgeUtilities.AreEqual(c.EdgePart, edge));
        }

        #region automatic edge side finding

        /// <summary>
        /// Computes coordinates on this side for the waypoints of edges redirected from two fixed
        /// neighbours. Coordinates for the top/left group come first in the result, followed by
        /// those for the bottom/right group. Each group is placed in an interval bounded by
        /// existing connection points so that it does not cross that neighbour's own connections.
        /// </summary>
        public List<double> CalculateNewCoordinatesAtNodeWhereWaypointIsAdded(GraphNodeViewModel  topOrLeftFixedNode, GraphNodeViewModel  bottomOrRightFixedNode, int numberOfRedirectedEdgesFromTopOrLeft, int numberOfRedirectedEdgesFromBottomOrRight, double margin)
        {
            var newCoordinatesAtNodeWhereWaypointIsAdded = new List<double>();

            // A pseudo node has no span to divide, so every redirected edge of both groups gets
            // StartCoordinate.
            if (_node is MultiEdgePseudoNode)
            {
                for (int i = 0; i < numberOfRedirectedEdgesFromTopOrLeft + numberOfRedirectedEdgesFromBottomOrRight; i++)
                    newCoordinatesAtNodeWhereWaypointIsAdded.Add(StartCoordinate);
                return newCoordinatesAtNodeWhereWaypointIsAdded;
            }

            //Sort by ascending order
            Sort(SortByConnectionInfo.Ascending);

            //Get a list of midpoints of the intervals on this node between the segment points of the connection edges
            List<double> midpointsOnEdgeList = IntervalAnalyser.GetSortedIntervalPoints(this);

            // On the sorted list, FirstOrDefault finds the earliest connection to the top/left
            // neighbour and LastOrDefault the latest connection to the bottom/right neighbour.
            // Connections lying exactly on the margin bound (distance 0) are ignored.
            ConnectionInfo firstConnectionToTopOrLeftFixedNode = null;
            ConnectionInfo lastConnectionToBottomOrRightFixedNode = null;

            if (numberOfRedirectedEdgesFromTopOrLeft > 0 && topOrLeftFixedNode  != null)
            {
                firstConnectionToTopOrLeftFixedNode =
                    this.FirstOrDefault(
                        c => CommonNodeUtilities.AreEqual(c.OtherNode, topOrLeftFixedNode) && c.DistanceFromTopOrLeftMarginBound > 0);
            }
            if (numberOfRedirectedEdgesFromBottomOrRight > 0 && bottomOrRightFixedNode != null)
            {
                lastConnectionToBottomOrRightFixedNode =
                    this.LastOrDefault(
                        c =>
                            CommonNodeUtilities.AreEqual(c.OtherNode, bottomOrRightFixedNode) &&
                            c.DistanceFromBottomOrRightMarginBound > 0);
            }

            // An index stays -1 when no connection was found or when its ConnectCoordinate is not
            // an exact entry of the interval point list.
            int indexOfFirstConnectionToTopOrLeftFixedNode = -1;
            int indexOfLastConnectionToBottomOrRightFixedNode = -1;

            if (firstConnectionToTopOrLeftFixedNode  != null)
            {
                indexOfFirstConnectionToTopOrLeftFixedNode =
                    midpointsOnEdgeList.IndexOf(firstConnectionToTopOrLeftFixedNode.ConnectCoordinate);
            }
            if (lastConnectionToBottomOrRightFixedNode != null)
            {
                indexOfLastConnectionToBottomOrRightFixedNode =
                    midpointsOnEdgeList.IndexOf(lastConnectionToBottomOrRightFixedNode.ConnectCoordinate);
            }

            List<double> midpointsOnEdgeListForFirstEdges, midpointsOnEdgeListForLastEdges;

            // When both anchors are found, the first group may use points up to the smaller index
            // and the last group points from the larger index. For example, points [0,20,40,60,80]
            // with indices 1 and 3 give [0,20] and [60,80].
            if (indexOfFirstConnectionToTopOrLeftFixedNode != -1 && indexOfLastConnectionToBottomOrRightFixedNode != -1)
            {
                midpointsOnEdgeListForFirstEdges =
                    new List<double>(
                        midpointsOnEdgeList.Where(
                            (c, index) =>
                                index <=
                                Math.Min(indexOfFirstConnectionToTopOrLeftFixedNode,
                                    indexOfLastConnectionToBottomOrRightFixedNode)));
                midpointsOnEdgeListForLastEdges =
                    new List<double>(
                        midpointsOnEdgeList.Where(
                            (c, index) =>
                                index >=
                                Math.Max(indexOfFirstConnectionToTopOrLeftFixedNode,
                                    indexOfLastConnectionToBottomOrRightFixedNode)));
            }
            else if (indexOfFirstConnectionToTopOrLeftFixedNode == -1 && indexOfLastConnectionToBottomOrRightFixedNode == -1)
            {
                // Without anchors both groups share the same list instance, so the SequenceEqual
                // checks further down are true.
                midpointsOnEdgeListForFirstEdges = midpointsOnEdgeList;
                midpointsOnEdgeListForLastEdges = midpointsOnEdgeList;
            }
            else if (indexOfFirstConnectionToTopOrLeftFixedNode == -1)
            {
                // Only the bottom/right anchor exists: both sublists include its point, the first
                // group ending there and the last group starting there.
                midpointsOnEdgeListForFirstEdges =
                    new List<double>(
                        midpointsOnEdgeList.Where((c, index) => index <= indexOfLastConnectionToBottomOrRightFixedNode));
                midpointsOnEdgeListForLastEdges =
                    new List<double>(
                        midpointsOnEdgeList.Where((c, index) => index >= indexOfLastConnectionToBottomOrRightFixedNode));
            }
            else
            {
                // Only the top/left anchor exists, and its point splits the list in the same way.
                midpointsOnEdgeListForFirstEdges =
                    new List<double>(
                        midpointsOnEdgeList.Where((c, index) => index <= indexOfFirstConnectionToTopOrLeftFixedNode));
                midpointsOnEdgeListForLastEdges =
                    new List<double>(
                        midpointsOnEdgeList.Where((c, index) => index >= indexOfFirstConnectionToTopOrLeftFixedNode));
            }

            int fitIndexForwFirstEdges, fitIndexForLastEdges;

            // Two points bound a single interval, so both groups must use index 0.
            if (midpointsOnEdgeList.Count == 2)
            {
                //only one interval
                fitIndexForwFirstEdges = 0;
                fitIndexForLastEdges = 0;
            }
            else
            {
                double minimalIntervalLength = IntervalAnalyser.GetMinimalIntervalLength(midpointsOnEdgeList, true); // path of edge with only one series of short edges (as in the "scarecrow" arrangement)
                // Spacing between placed edges is the margin, capped by the smallest interval; for
                // example, margin 10 and smallest interval 6 give 6.
                double alternativeSpaceBetweenEdges =  Math.Min(margin, minimalIntervalLength);
                // The top/left group looks for the first interval that fits from the front and the
                // bottom/right group for the last one from the back; either returns -1 when none
                // fits.
                fitIndexForwFirstEdges = IntervalAnalyser.GetIndexOfFirstFittingInterval(midpointsOnEdgeListForFirstEdges, numberOfRedirectedEdgesFromTopOrLeft, alternativeSpaceBetweenEdges);
                fitIndexForLastEdges = IntervalAnalyser.GetIndexOfLastFittingInterval(midpointsOnEdgeListForLastEdges, numberOfRedirectedEdgesFromBottomOrRight, alternativeSpaceBetweenEdges);

                //If there is no fitting interval to dissect in order to place all waypoints (each in even spaces), choose longest interval for dissection
                if ((numberOfRedirectedEdgesFromTopOrLeft > 0 && fitIndexForwFirstEdges == -1) ||
                    (numberOfRedirectedEdgesFromBottomOrRight > 0 && fitIndexForLastEdges == -1))
                {
                    // When both groups share the same points and there are exactly two intervals,
                    // GetFittingIndexesForBisectedInterval picks both indices; otherwise both
                    // groups take the longest interval.
                    if (midpointsOnEdgeListForFirstEdges.SequenceEqual(midpointsOnEdgeListForLastEdges))
                    {
                        if (midpointsOnEdgeList.Count == 3)
                        {
                            IntervalAnalyser.GetFittingIndexesForBisectedInterval(midpointsOnEdgeList, numberOfRedirectedEdgesFromTopOrLeft,numberOfRedirectedEdgesFromBottomOrRight,out fitIndexForwFirstEdges, out fitIndexForLastEdges);
                        }
                        else
                        {
                            fitIndexForwFirstEdges = IntervalAnalyser.GetIndexOfLongestInterval(midpointsOnEdgeList);
                            fitIndexForLastEdges = fitIndexForwFirstEdges;
                        }
                    }
                    else
                    {
                        // With separate sublists, each group takes the longest interval of its own
                        // sublist.
                        fitIndexForwFirstEdges = IntervalAnalyser.GetIndexOfLongestInterval(midpointsOnEdgeListForFirstEdges);
                        fitIndexForLastEdges = IntervalAnalyser.GetIndexOfLongestInterval(midpointsOnEdgeListForLastEdges);
                    }
                }                
            }

            //now the specific fitIndexForwFirstEdges known -> do the dissecting
            if (midpointsOnEdgeListForFirstEdges.SequenceEqual(midpointsOnEdgeListForLastEdges) && fitIndexForwFirstEdges == fitIndexForLastEdges)
            {
                // Same points and same interval: one interval is split among both groups together.
                newCoordinatesAtNodeWhereWaypointIsAdded = IntervalAnalyser.DissectInterval(midpointsOnEdgeList[fitIndexForwFirstEdges], midpointsOnEdgeList[fitIndexForwFirstEdges + 1], numberOfRedirectedEdgesFromTopOrLeft + numberOfRedirectedEdgesFromBottomOrRight);
            }
            else
            {
                // Otherwise the top/left coordinates are produced first and the bottom/right ones
                // appended, which keeps that order in the result. A group with count 0 adds
                // nothing.
                if (numberOfRedirectedEdgesFromTopOrLeft > 0)
                {
                    newCoordinatesAtNodeWhereWaypointIsAdded = IntervalAnalyser.DissectInterval(midpointsOnEdgeListForFirstEdges[fitIndexForwFirstEdges], midpointsOnEdgeListForFirstEdges[fitIndexForwFirstEdges + 1], numberOfRedirectedEdgesFromTopOrLeft);
                }
                if (numberOfRedirectedEdgesFromBottomOrRight > 0)
                    newCoordinatesAtNodeWhereWaypointIsAdded.AddRange(IntervalAnalyser.DissectInterval(midpointsOnEdgeListForLastEdges[fitIndexForLastEdges], midpointsOnEdgeListForLastEdges[fitIndexForLastEdges + 1], numberOfRedirectedEdgesFromBottomOrRight));
            }

            return newCoordinatesAtNodeWhereWaypointIsAdded;
        }

        #endregion

        /// <summary>
        /// Places the trivial edges that run from this side to the moved node into gaps between the
        /// other connections, one group per gap. The count of redirected edges is consumed group by
        /// group in the move direction. The result is ascending by group for either sign of delta.
        /// </summary>
        public List<double> EdgeDetour_CalculateNewCoordinatesAtFixedNode(NodeParameters movingNodeParamsAfterMove, double delta, int currentNumberOfRedirectedEdges)
        {
            var newCoordinatesAtNodeWhereWaypointIsAdded = new List<double>(); // returned coodinates which are placed adjancent to the fixed node
            //Get infos for all trivial edges attached on the moved node
            var trivialEdgesToMovedNode = new List<ConnectionInfo>(this.Where(c => c.IsTrivial && CommonNodeUtilities.AreEqual(c.OtherNode, movingNodeParamsAfterMove.Node)));

            //Sort by ascending order
            Sort(SortByConnectionInfo.Ascending);
            // Sorting first makes GroupBy, which keeps first-occurrence order, yield groups in
            // ascending order.
            trivialEdgesToMovedNode.Sort(SortByConnectionInfo.Ascending);
            IEnumerable<IGrouping<double, ConnectionInfo>> enumer =
                trivialEdgesToMovedNode.GroupBy(trivialEdgeToMovedNode =>
                {
                    // Group key: the last connection before this trivial edge that has no SubNode
                    // and either leads to another node or is not trivial. Without such a
                    // connection the key is StartCoordinate.
                    ConnectionInfo nearestNonTrivialEdgeInDirectionOfMovedNode = this.LastOrDefault(anyEdge => anyEdge.SubNode == null &&
                            anyEdge.ConnectCoordinate < trivialEdgeToMovedNode.ConnectCoordinate &&
                            (!CommonNodeUtilities.AreEqual(anyEdge.OtherNode, trivialEdgeToMovedNode.OtherNode) ||
                             !anyEdge.IsTrivial));
                    if (nearestNonTrivialEdgeInDirectionOfMovedNode != null)
                    {
                        return nearestNonTrivialEdgeInDirectionOfMovedNode.ConnectCoordinate;
                    }
                    return StartCoordinate;
                });
            // For negative delta the groups are visited from the far end, and the InsertRange(0)
            // below restores ascending order in the result.
            if (delta < 0)
            {
                enumer = enumer.Reverse();
            }

             foreach (var trivialEdgesToMovedNode1 in enumer)
            {
                 // Number of trivial edges in the current group.
                 int tmp = trivialEdgesToMovedNode1.Count();
                 // Interval points are rebuilt from the whole list and the group's own coordinates
                 // are removed, so its interval runs from the key to the next remaining point.
                 // Remove takes only the first equal value each time.
                 List<double> intervalPoints = IntervalAnalyser.GetSortedIntervalPoints(this);
                 foreach (double connectionInfo in new List<double>(trivialEdgesToMovedNode1.Select(c => c.ConnectCoordinate)))
                     intervalPoints.Remove(connectionInfo);
      
                 //Get left bound of first interval containing trivial edge(s)
                 double intervalStart = trivialEdgesToMovedNode1.Key;
                 // When the key is the last remaining point, intervalEnd equals intervalStart and
                 // the interval has zero length.
                 int firstIntervalIndex = intervalPoints.LastIndexOf(intervalStart);
                 //Right bound of last interval containing only trivial edge
                double intervalEnd = (firstIntervalIndex == intervalPoints.Count - 1)
                                              ? intervalStart
                                              : intervalPoints[firstIntervalIndex + 1];
                 //Dissect interval among all new trivial edges
                 List<double> newCoordinates = IntervalAnalyser.DissectInterval(intervalStart,
                                                                                intervalEnd,
                                                                                tmp);
                 // Applies only while redirected edges remain and they fit in this group. With
                 // positive delta the first slots belong to them, and the moved node's shifted
                 // top/left bound clamps the end when it lies at or before the last of those
                 // slots. With negative delta the last slots belong to them, and the bottom/right
                 // bound clamps the start.
                 if (currentNumberOfRedirectedEdges > 0 && currentNumberOfRedirectedEdges <= tmp)
                 {   
                     bool sec = false;
                     if (delta > 0)
                     {
                        if (movingNodeParamsAfterMove.TopOrLeftBound_Shift <= newCoordinates[currentNumberOfRedirectedEdges - 1])
                        {
                            intervalEnd = movingNodeParamsAfterMove.TopOrLeftBound_Shift;
                            sec = true;
                        }
                     }
                     if (delta < 0)
                     {
                         if (movingNodeParamsAfterMove.BottomOrRightBound_Shift >=
                             newCoordinates[tmp - currentNumberOfRedirectedEdges])
                         {
                             intervalStart = movingNodeParamsAfterMove.BottomOrRightBound_Shift;
                             sec = true;
                         }
                     }
                     // An empty or inverted interval, from clamping or from a zero-length gap,
                     // turns every coordinate of the group into negative infinity.
                     if (intervalStart >= intervalEnd)
                     {
                         newCoordinates = new List<double>(newCoordinates.Select(d => System.Double.NegativeInfinity));
                     }
                     else if (sec)
                     {
                         newCoordinates = IntervalAnalyser.DissectInterval(intervalStart,
                                                                                    intervalEnd,
                                                                                    tmp);
                     }
                 }

                 // The group's size is taken from the remaining count, which can go negative;
                 // later groups then skip the clamping check.
                 currentNumberOfRedirectedEdges = currentNumberOfRedirectedEdges - tmp;

                 //Add to the relevant list
                 if (delta > 0)
                     newCoordinatesAtNodeWhereWaypointIsAdded.AddRange(newCoordinates);
                 else
                     newCoordinatesAtNodeWhereWaypointIsAdded.InsertRange(0, newCoordinates);
            }

            return newCoordinatesAtNodeWhereWaypointIsAdded;
        }

        #region moving algorithm of edge routing

        /// <summary>
        /// Computes, for each resolving edge, a new shift coordinate and stretch coordinate for its
        /// first segment. Edges are spread between a start next to the moved node and an end, with
        /// a step of at most interEdgeMargin. Edges resolved at both ends also receive
        /// NewCoordinateAtFixedNode.
        /// </summary>
        public void ResolvingFirstSegment_CalculateNewCoordinates(NodeParameters movingNodeParamsAfterMove, List<ConnectionInfo> resolvingEdges, double delta, int numberOfAllResolvableEdges, double interEdgeMargin)
        {
            // forward is true for horizontal sides and is passed to GetShiftCoordinate.
            Orientation orientation = EdgeUtilities.GetOrientation(_direction);
            bool forward = orientation == Orientation.Horizontal;      
            // Converts the moved node's parameters to this side's orientation so that its Shift
            // and Stretch bounds refer to the same axes as this side.
            if (movingNodeParamsAfterMove.Orientation != orientation)
            {
                movingNodeParamsAfterMove = movingNodeParamsAfterMove.Inverse;
            }

            // Positive delta starts at the moved node's bottom/right margin bound, negative delta
            // at its top/left margin bound.
            var intervalStart = delta > 0 ? movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift : movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift;

            //respect the margin for the edges which will be resolved from both ends
            if (resolvingEdges.Any(c => c.ResolveBothEnds))
            {
                // For edges resolved at both ends, the start moves to the nearest margin bound of
                // their other nodes: the smallest bottom/right bound for positive delta, the
                // largest top/left bound for negative delta.
                if (delta > 0)
                {
                    var wouldBeStart = resolvingEdges.Where(c => c.ResolveBothEnds).Min(c => new NodeParameters(c.OtherNode, orientation, ResizeMode.SimpleMove).BottomOrRightMarginBound_Shift);
                    intervalStart = Math.Min(intervalStart, wouldBeStart);
                }
                else
                {
                    var wouldBeStart = resolvingEdges.Where(c => c.ResolveBothEnds).Max(c => new NodeParameters(c.OtherNode, orientation, ResizeMode.SimpleMove).TopOrLeftMarginBound_Shift);
                    intervalStart = Math.Max(intervalStart, wouldBeStart);
                }
            }

            //take the ConnectCoordinate of the next edge if it has an ActualShift greater/less than 0
            var nearestEdgeWithActualShift = this.LastOrDefault(c => c.ActualShift >= 0 && (c.ConnectCoordinate + c.ActualShift * Math.Sign(delta)) != intervalStart);

            // The opposite margin bound of the moved node, used as intervalEnd when no shifted
            // edge qualifies and as the threshold in the loop.
            double end = delta > 0 ? movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift : movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift;
            double intervalEnd = nearestEdgeWithActualShift != null ? nearestEdgeWithActualShift.ConnectCoordinate : end;

            //in respect of edges which will be trivialized the interval end should be set to the node end
            var startOfTrivialEdges = resolvingEdges.Where(TrivializedWhenResolvingFirstSegment).Select(c => new NodeParameters(c.OtherNode, orientation, ResizeMode.SimpleMove));
            if (startOfTrivialEdges.Count() > 0)
            {
                // Edges that become trivial push the interval end out to their other node's far
                // bound: the largest top/left bound for positive delta, the smallest bottom/right
                // bound for negative delta.
                if (delta > 0)
                {
                    intervalEnd = Math.Max(intervalEnd, startOfTrivialEdges.Max(np => np.TopOrLeftMarginBound_Shift));
                }
                else
                {
                    intervalEnd = Math.Min(intervalEnd, startOfTrivialEdges.Min(np => np.BottomOrRightMarginBound_Shift));
                }
            }

            //at least an edge is not resolved from both ends, which defines the minimal number of edges to be considered for edge separation.
            int numberOfEdgesToConsider =  _edgesShallSlide || resolvingEdges.Any(TrivializedWhenResolvingFirstSegment) ? resolvingEdges.Count : numberOfAllResolvableEdges;
           
            // Signed step per edge; for example, start 100, end 40 and 3 edges give -20.
            double edgeShift = (intervalEnd - intervalStart) / numberOfEdgesToConsider;

            // A step larger than the margin is replaced by the margin with the sign opposite to
            // delta; for example, delta 5, margin 15 and step -20 give -15.
            if (Math.Abs(edgeShift) > interEdgeMargin) 
            {
                edgeShift = -Math.Sign(delta) * interEdgeMargin;
            }

            //fixed coordinate:
            double stretchCoordinate = _direction == Direction.Bottom || _direction == Direction.Right ? movingNodeParamsAfterMove.TopOrLeftBound_Stretch : movingNodeParamsAfterMove.BottomOrRightBound_Stretch;
            
            for (int i = 0; i < resolvingEdges.Count; i++)
            {
                // Shift coordinate of the second directed waypoint, where the first segment
                // currently ends.
                var shiftCoordinate = resolvingEdges[i].DirectedWaypoints[1].GetShiftCoordinate(forward);

                // Edge i lands (n-1-i) steps from the start, rounded. With start 100, step -20 and
                // n = 3, edges 0, 1 and 2 get 60, 80 and 100.
                var newShift = intervalStart + Math.Round((numberOfEdgesToConsider - 1 - i) * edgeShift);

                if (delta > 0)
                {
                    // An edge whose shift coordinate is still before end takes the computed slot;
                    // otherwise it keeps the smaller of its current coordinate and the slot (the
                    // larger one for negative delta).
                    resolvingEdges[i].ResolveFirstSegment_NewShiftCoordinate = shiftCoordinate < end  ? newShift : Math.Min(shiftCoordinate, newShift);
                }
                else
                {
                    resolvingEdges[i].ResolveFirstSegment_NewShiftCoordinate = shiftCoordinate > end  ? newShift : Math.Max(shiftCoordinate, newShift);
                }

                resolvingEdges[i].ResolveFirstSegment_NewStretchCoordinate = stretchCoordinate;

                // use predefined shift coordinate for edges that are resolved from both ends
                if (resolvingEdges[i].ResolveBothEnds)
                {
                    var np = new NodeParameters(resolvingEdges[i].OtherNode, orientation,
                             ResizeMode.SimpleMove);
                    // The coordinate comes from the other node's bound on the same side as this
                    // one: its bottom/right stretch bound for bottom and right sides, otherwise
                    // its top/left bound.
                    resolvingEdges[i].NewCoordinateAtFixedNode = _direction == Direction.Bottom || _direction == Direction.Right ? np.BottomOrRightBound_Stretch : np.TopOrLeftBound_Stretch;
                }
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true for edges resolved at both ends, or
        /// for edges with exactly three directed waypoints whose other node is not a pseudo node.
        /// </summary>
        private static bool TrivializedWhenResolvingFirstSegment(ConnectionInfo ci)
        {
            return ci.ResolveBothEnds || ci.DirectedWaypoints.Length == 3 && !(ci.OtherNode is MultiEdgePseudoNode);
        }

        #endregion

        #region Instance variables

        /// <summary>
        /// Node whose side this list covers; only checked for being a MultiEdgePseudoNode after
        /// construction.
        /// </summary>
        readonly GraphNodeViewModel _node;
        readonly Direction _direction;
        readonly double _startCoordinate;
        readonly double _length;
        readonly bool _isDirectionShiftDirection;
        bool _hasTrivialEdges;
        EdgeRelevance _relevance;
        bool _isShrinkAffected;
        bool _edgesShallSlide;

        #endregion
    }
}
