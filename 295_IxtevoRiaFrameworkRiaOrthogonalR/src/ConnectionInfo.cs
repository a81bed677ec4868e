/*
 * Describes how one edge part meets one node, or how a sub node sits on its parent node. It fixes
 * at construction the nodes at both ends, whether the part's waypoints start at this node, the
 * waypoints turned to start here, the edge direction and on which side the end labels sit. It also
 * carries shift, coordinate and resolve values that are NaN or false until routing code fills
 * them. UpdateDirectedWaypoints must be called after the edge part's waypoints change, because
 * DirectedWaypoints and EdgeDirection are otherwise not refreshed.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    internal class ConnectionInfo
    {
        /// <summary>
        /// Set only by the sub-node constructor; when set, ConnectCoordinate uses the sub node's
        /// centre instead of the first waypoint.
        /// </summary>
        private readonly GraphNodeViewModel _subNode;

        private readonly GraphEdgePartViewModel _edgePart;

        private readonly GraphNodeViewModel _node;

        private readonly GraphNodeViewModel _otherNode;
        
        private readonly bool _isRecursiveLink;

        private readonly EdgeRoutingMode _edgeRoutingMode;

        /// <summary>
        /// The first two constructors pass Fixed routing mode and no RoutingParam, so the source
        /// and target lookups run without a node list.
        /// </summary>
        public ConnectionInfo(GraphEdgePartViewModel edgePart, GraphNodeViewModel node, bool initLabelConstraints)
            : this(edgePart, node, Direction.Undetermined, EdgeRoutingMode.Fixed, initLabelConstraints, null)
        { }

        public ConnectionInfo(GraphEdgePartViewModel edgePart, GraphNodeViewModel node, Direction edgeDirection, bool initLabelConstraints)
            : this(edgePart, node, edgeDirection, EdgeRoutingMode.Fixed, initLabelConstraints, null)
        { }

        /// <summary>
        /// Sub-node form: there is no edge part, so DirectedWaypoints is empty and the direction
        /// comes from the sub node; Node is the parent, whose bounds the margin properties use.
        /// </summary>
        public ConnectionInfo(GraphNodeViewModel subNode, GraphNodeViewModel parentNode)
        {
            // NaN marks a coordinate that has not been computed yet.
            ResolveFirstSegment_NewStretchCoordinate = double.NaN;
            ResolveFirstSegment_NewShiftCoordinate = double.NaN;

            NewCoordinateAtFixedNode = double.NaN;
            NewCoordinateAtMovingNode = double.NaN;
            // Unlike the edge constructor, which uses NaN, this form starts with no shift.
            ActualShift = 0;
            AvailableSpace = double.NaN;

            OtherNodeLabelConstraint = LabelConstraint.None;
            NodeLabelConstraint = LabelConstraint.None;

            _subNode = subNode;
            _edgePart = null;
            _node = parentNode;
            _otherNode = null;
            _isRecursiveLink = false;

            _edgeRoutingMode = EdgeRoutingMode.ToMove;

            DirectedWaypoints = new Position[0];
            
            // Reads SubNode, so _subNode has to be assigned before this line.
            EdgeDirection = SubNode.GetSubNodeDirection();
            IsShiftConstrained = false;
        }

        /// <summary>
        /// Assigns the fields first because the properties read later (OtherNode, EdgePart) return
        /// them.
        /// </summary>
        public ConnectionInfo(GraphEdgePartViewModel edgePart, GraphNodeViewModel node, Direction edgeDirection, EdgeRoutingMode edgeRoutingMode, bool initLabelConstraints, RoutingParam routingParam)
        {
            RoutingParam = routingParam;

            ResolveFirstSegment_NewStretchCoordinate = double.NaN;
            ResolveFirstSegment_NewShiftCoordinate = double.NaN;

            NewCoordinateAtFixedNode = double.NaN;
            NewCoordinateAtMovingNode = double.NaN;
            ActualShift = double.NaN;
            AvailableSpace = double.NaN;

            OtherNodeLabelConstraint = LabelConstraint.None;
            NodeLabelConstraint = LabelConstraint.None;

            _subNode = null;
            _edgePart = edgePart;
            _node = node;
            // RoutingParam is passed on so the other end can be resolved from its node list.
            _otherNode = CommonEdgeUtilities.GetOtherNode(edgePart, node, routingParam);
            _isRecursiveLink = edgePart.IsRecursiveLink;
            _edgeRoutingMode = edgeRoutingMode;

            IsNodeTinyNode = node.IsTinyNode;
            IsOtherNodeTinyNode = OtherNode.IsTinyNode; 

            if (_isRecursiveLink)
            {
                // For a recursive link both ends are the same node, so the steps below are
                // skipped: EdgeDirection and DoesConnectionStartAtNode stay at their defaults,
                // DirectedWaypoints stays null and both label constraints stay None.
                return;
            }
            // Null when no RoutingParam was given; the source node is then looked up without a
            // node list.
            IList<GraphNodeViewModel> allNodes = RoutingParam?.AllNodes;


            // An explicit direction from the caller wins; Undetermined asks EdgeUtilities to
            // derive one.
            EdgeDirection = edgeDirection == Direction.Undetermined ? EdgeUtilities.GetEdgeDirection(edgePart, node, false) : edgeDirection;
            
            // For a plain edge the connection starts here if this node is the edge's source. For a
            // topmost shared part it starts here when the join kind being Target agrees with this
            // node being a real node.
            if (edgePart is GraphEdgeViewModel || edgePart.IsTopmostSharedPart)
            {
                GraphEdgeViewModel edge = edgePart.Edge;
                DoesConnectionStartAtNode = edgePart.IsTopmostSharedPart ? (edge.CurrentEdgeJoinKind == EdgeJoinKind.Target) == !(node is MultiEdgePseudoNode) : CommonNodeUtilities.AreEqual(edge.GetSourceNode(allNodes), node);
            }
            else if (edgePart is MultiEdgeSharedPartViewModel)
            {
                // The topmost shared part was handled above, so this covers the other shared
                // parts. For example, join kind Source at the fork point gives true.
                DoesConnectionStartAtNode = (edgePart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.Source) == CommonEdgeUtilities.IsForkPoint(node as MultiEdgePseudoNode, edgePart as MultiEdgeSharedPartViewModel);
            }
            else if (edgePart is MultiEdgeUniquePartViewModel)
            {
                // A unique part starts at the real node when the join kind is Source, and at the
                // pseudo node otherwise. Any other part type leaves the value false.
                DoesConnectionStartAtNode = (edgePart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.Source) == !(node is MultiEdgePseudoNode);
            }

            // Waypoints are turned so that index 0 is always the end at this node.
            DirectedWaypoints = DoesConnectionStartAtNode ? EdgePart.WaypointsAsArray : CommonEdgeUtilities.GetReverseArray(EdgePart.WaypointsAsArray);

            // Label constraints read DirectedWaypoints and EdgeDirection, so they are computed
            // last.
            if (initLabelConstraints)
            {
                NodeLabelConstraint = GetLabelConstraint(true);
                OtherNodeLabelConstraint = GetLabelConstraint(false);
            }
        }

        public GraphNodeViewModel SubNode
        {
            get
            {
                return _subNode;
            }
        }

        public GraphEdgePartViewModel EdgePart
        {
            get
            {
                return _edgePart;
            }
        }

        public GraphNodeViewModel Node
        {
            get
            {
                return _node;
            }
        }

        public GraphNodeViewModel OtherNode
        {
            get
            {
                return _otherNode;
            }
        }

        public bool IsRecursiveLink
        {
            get
            {
                return _isRecursiveLink;
            }
        }

        public EdgeRoutingMode EdgeRoutingMode
        {
            get
            {
                return _edgeRoutingMode;
            }
        }

        public RoutingParam RoutingParam { get; private set; }

        public Direction EdgeDirection { get; protected set; }

        /// <summary>
        /// Index 0 is the waypoint at Node; null for a recursive link and empty for a sub node.
        /// </summary>
        public Position[] DirectedWaypoints { get; protected set; }

        // Is the connection started at this node?
        public bool DoesConnectionStartAtNode { get; protected set; }

        /// <summary>
        /// Which side of the edge the end label at this node lies on; None when not computed or not
        /// applicable.
        /// </summary>
        public LabelConstraint NodeLabelConstraint { get; set; }

        public LabelConstraint OtherNodeLabelConstraint { get; set; }

        public double AvailableSpace { get; set; }

        public double ActualShift { get; set; }

        public bool IsShiftConstrained { get; set; }

        public double NewCoordinateAtMovingNode { get; set; }

        public double NewCoordinateAtFixedNode { get; set; }

        public double ResolveFirstSegment_NewShiftCoordinate { get; set; }

        public double ResolveFirstSegment_NewStretchCoordinate { get; set; }

        /// <summary>
        /// These flags are never set here and start false.
        /// </summary>
        public bool WantsToResolveFirstSegment { get; set; }

        public bool WantsToResolveSecondSegment { get; set; }

        public bool CanResolveFirstSegment { get; set; }

        public bool TrivialEdgeNotPossible { get; set; }

        public bool CanResolveSecondSegment { get; set; }

        public bool ResolveBothEnds { get; set; }

        public bool IsNodeTinyNode { get; private set; }

        public bool IsOtherNodeTinyNode { get; private set; }

        public bool IsHorizontal
        {
            get
            {
                // Top, Bottom and Undetermined all count as not horizontal.
                return EdgeDirection == Direction.Right || EdgeDirection == Direction.Left;
            }
        }

        /// <summary>
        /// Position along the node side where the connection meets it: the waypoint's shift
        /// coordinate, or the sub node's centre. Math.Round rounds halves to even, so 112.5 becomes
        /// 112.
        /// </summary>
        public double ConnectCoordinate
        {
            get
            {
                if (_subNode == null)
                {
                    return DirectedWaypoints[0].GetShiftCoordinate(IsHorizontal);
                }
                else if (IsHorizontal)
                {
                    return Math.Round(_subNode.DiagramRelativeY + _subNode.VisibleHeight / 2);
                }
                else
                {
                    return Math.Round(_subNode.DiagramRelativeX + _subNode.Width / 2);
                }
            }
        }

        /// <summary>
        /// The usable stretch of the node side excludes CornerMargin at each end. For example, X
        /// 100, width 80 and margin 10 on a vertical connection give bounds 110 and 170, and a
        /// connect coordinate of 130 leaves distances of 20 and 40.
        /// </summary>
        public double TopOrLeftMarginBound
        {
            get
            {
                return (IsHorizontal ? Node.DiagramRelativeY : Node.DiagramRelativeX) + Node.CornerMargin;
            }
        }

        public double BottomOrRightMarginBound
        {
            get
            {
                return (IsHorizontal ? Node.DiagramRelativeY + Node.VisibleHeight : Node.DiagramRelativeX + Node.Width) - Node.CornerMargin;
            }
        }

        /// <summary>
        /// A negative distance means the connection lies inside a corner margin.
        /// </summary>
        public double DistanceFromTopOrLeftMarginBound
        {
            get
            {
                return ConnectCoordinate - TopOrLeftMarginBound;
            }
        }

        public double DistanceFromBottomOrRightMarginBound
        {
            get
            {
                return BottomOrRightMarginBound - ConnectCoordinate;
            }
        }

        /// <summary>
        /// Two waypoints form a single straight segment with no bend.
        /// </summary>
        public bool IsTrivial
        {
            get
            {
                return DirectedWaypoints.Length == 2;
            }
        }

        /// <summary>
        /// Compares the second bend point with the first on the cross axis: a smaller Y for a
        /// horizontal direction, or a smaller X for a vertical one, counts as turning top or left.
        /// Edges with two or fewer waypoints, or with an Undetermined direction, give false.
        /// </summary>
        public bool IsTurningTopOrLeft
        {
            get
            {
                bool isNodOnLeft = false;
                if (DirectedWaypoints.Length > 2)
                {
                    switch (EdgeDirection)
                    {
                        case Direction.Right:
                        case Direction.Left:
                            isNodOnLeft = DirectedWaypoints[2].Y < DirectedWaypoints[1].Y;
                            break;
                        case Direction.Bottom:
                        case Direction.Top:
                            isNodOnLeft = DirectedWaypoints[2].X < DirectedWaypoints[1].X;
                            break;
                    }
                }
                return isNodOnLeft;
            }
        }

        /// <summary>
        /// Unlike the constructor, direction is derived from the known start flag rather than from
        /// false.
        /// </summary>
        public void UpdateDirectedWaypoints()
        {
            DirectedWaypoints = DoesConnectionStartAtNode ? EdgePart.WaypointsAsArray : CommonEdgeUtilities.GetReverseArray(EdgePart.WaypointsAsArray);
            EdgeDirection = EdgeUtilities.GetEdgeDirection(EdgePart, Node, DoesConnectionStartAtNode);
        }

        /// <summary>
        /// Returns None for inner shared parts and for pseudo-node ends of topmost shared or unique
        /// parts. Otherwise it takes the label at the requested end and the waypoint and direction
        /// there, and reports on which side of the edge the label lies.
        /// </summary>
        protected LabelConstraint GetLabelConstraint(bool atThisNode)
        {
            LabelConstraint labelConstraint = LabelConstraint.None;

            // EdgeLabel of inner shared edge parts are drawn in the unique parts corresponding to each path.
            if (EdgePart.IsInnerSharedPart)
            {
                return labelConstraint;
            }

            // At merging nodes, the two additional UniqueLabels of the two parts in front of the merging node are drawn - 
            // and not that of the topmost shared part, which is always dragged around - if there is a unique part in
            // front of both ends. If there is no unique part at some ends, the topmost shared part will be dragged around.
            if (EdgePart.IsTopmostSharedPart || EdgePart is MultiEdgeUniquePartViewModel)
            {
                if (atThisNode && Node is MultiEdgePseudoNode)
                {
                    return labelConstraint;
                }

                if (!atThisNode && OtherNode is MultiEdgePseudoNode)
                {
                    return labelConstraint;
                }
            }

            // Only plain edges distinguish source and target labels; for shared and unique parts
            // this stays false.
            bool atTarget = false;
            if (EdgePart is GraphEdgeViewModel)
            {
                GraphEdgeViewModel edge = EdgePart.Edge;
                if (edge.IsRecursiveLink)
                {
                    atTarget = !atThisNode;
                }
                else
                {
                    atTarget = CommonNodeUtilities.AreEqual(RoutingParam != null ? edge.GetTargetNode(RoutingParam.AllNodes) : edge.GetTargetNode(), Node);
                }
            }

            Direction edgeDirection = EdgeDirection;
            Position waypoint = DirectedWaypoints[0];
            // The && binds first, so the far end of a plain edge or any connection at a pseudo
            // node uses the last directed waypoint and a direction recomputed from that end.
            if (EdgePart is GraphEdgeViewModel && !atThisNode || Node is MultiEdgePseudoNode)
            {
                edgeDirection = EdgeUtilities.GetEdgeDirection(EdgePart, atThisNode ? Node : OtherNode, DoesConnectionStartAtNode == atThisNode);
                waypoint = DirectedWaypoints[DirectedWaypoints.Length - 1];
            }

            Position labelPosition;
            if (EdgePart is GraphEdgeViewModel)
            {
                // The target label is chosen when the requested end is the target end; this covers
                // both this node being the target and the other node being the target.
                labelPosition = ((atThisNode == atTarget) || (EdgePart.IsRecursiveLink && atTarget)) ? new Position(EdgePart.Edge.TargetLabelX, EdgePart.Edge.TargetLabelY) : new Position(EdgePart.Edge.SourceLabelX, EdgePart.Edge.SourceLabelY);
            }
            else if (EdgePart.IsTopmostSharedPart)
            {
                labelPosition = new Position(EdgePart.Edge.CommonLabelX, EdgePart.Edge.CommonLabelY);
            }
            else
            {
                // Any part that is neither a plain edge nor a topmost shared part is cast to a
                // unique part here.
                MultiEdgeUniquePartViewModel uniquePart = (MultiEdgeUniquePartViewModel)EdgePart;
                labelPosition = new Position(uniquePart.UniqueLabelX, uniquePart.UniqueLabelY);
            }

            // compare the coordinates
            switch (edgeDirection)
            {
                // Each direction compares the label with the reference waypoint on the cross axis;
                // a tie gives Clockwise, and an Undetermined direction leaves None. For example,
                // heading Right with the label Y at 40 and the waypoint Y at 50 gives
                // Counterclockwise.
                case Direction.Right:
                    labelConstraint = labelPosition.Y < waypoint.Y ? LabelConstraint.Counterclockwise : LabelConstraint.Clockwise;
                    break;
                case Direction.Left:
                    labelConstraint = labelPosition.Y > waypoint.Y ? LabelConstraint.Counterclockwise : LabelConstraint.Clockwise;
                    break;
                case Direction.Bottom:
                    labelConstraint = labelPosition.X > waypoint.X ? LabelConstraint.Counterclockwise : LabelConstraint.Clockwise;
                    break;
                case Direction.Top:
                    labelConstraint = labelPosition.X < waypoint.X ? LabelConstraint.Counterclockwise : LabelConstraint.Clockwise;
                    break;
            }

            return labelConstraint;
        }
    }
}
