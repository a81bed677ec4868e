/*
 * Captures, for one edge part attached to one node, how each of its labels relates to the segment
 * it sits on, so that EdgeModifier can place the labels again after the node or a waypoint moves.
 * The constructor works out which end of the waypoint list touches the node and, for full edges,
 * which node is at the other end. For each relevant label it asks LabelUtilities for a
 * LabelConstraint and a LabelInvariant, computed from the label's current position and its
 * segment. ConnectionInfoList builds these before nodes change, and EdgeModifier reads them after
 * it has rewritten the waypoints.
 */
namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
    using CommonEdgeUtilities = Ixtevo.RiaFramework.RiaCommonRouting.CommonEdgeUtilities;
    using CommonLabelUtilities = Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities;
    using LabelAnchorKind = Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind;
    using LabelConstraint = Ixtevo.RiaFramework.RiaDiagram.LabelConstraint;
    using Position = Ixtevo.RiaFramework.RiaDiagram.Position;

    /// <summary>
    /// Instances are snapshots: the label values are computed once in the constructor from the
    /// waypoints at that time, and this class does not recompute them when the waypoints later
    /// change.
    /// </summary>
    internal class ConnectionInfo
    {
        /// <summary>
        /// These fields back the label properties so the constructor can pass them straight to the
        /// Get...Params methods as out arguments; a constraint stays None and an invariant null
        /// unless a matching call fills it.
        /// </summary>
        private LabelConstraint _nodeLabelConstraint;
        private LabelInvariant _nodeLabelInvariant;
        private LabelConstraint _otherNodeLabelConstraint;
        private LabelInvariant _otherNodeLabelInvariant;
        private LabelConstraint _edgeLabelConstraint;
        private LabelInvariant _edgeLabelInvariant;


        public GraphEdgePartViewModel EdgePart { get; private set; }
        public GraphNodeViewModel Node { get; private set; }
        public GraphNodeViewModel OtherNode { get; private set; }
        /// <summary>
        /// True when the edge part leaves Node, so Node sits at waypoint 0; otherwise Node is at
        /// the last waypoint.
        /// </summary>
        public bool IsOutgoingEdgePart { get; private set; }
        /// <summary>
        /// Stored as given and passed on to CommonEdgeUtilities.GetOtherNode;
        /// DirectRoutingStrategy.MoveWaypoint passes null here.
        /// </summary>
        public RoutingParam RoutingParam { get; private set; }

        /// <summary>
        /// The Node pair describes the label at Node's end, the OtherNode pair the label at the far
        /// end, and the Edge pair the middle label.
        /// </summary>
        public LabelConstraint NodeLabelConstraint
        {
            get => _nodeLabelConstraint;
			set => _nodeLabelConstraint = value;
		}

        public LabelInvariant NodeLabelInvariant
        {
            get => _nodeLabelInvariant;
			set => _nodeLabelInvariant = value;
		}

        public LabelConstraint OtherNodeLabelConstraint
        {
            get => _otherNodeLabelConstraint;
			set => _otherNodeLabelConstraint = value;
		}

        public LabelInvariant OtherNodeLabelInvariant
        {
            get => _otherNodeLabelInvariant;
			set => _otherNodeLabelInvariant = value;
		}

        public LabelConstraint EdgeLabelConstraint
        {
            get => _edgeLabelConstraint;
			set => _edgeLabelConstraint = value;
		}

        public LabelInvariant EdgeLabelInvariant
        {
            get => _edgeLabelInvariant;
			set => _edgeLabelInvariant = value;
		}


        public ConnectionInfo(GraphEdgePartViewModel edgePart,
                              GraphNodeViewModel node,
                              RoutingParam routingParam)
        {
            // These defaults stand for any label skipped below: the other-node and edge pairs stay
            // None and null unless their conditions hold.
            OtherNodeLabelConstraint = LabelConstraint.None;
            NodeLabelConstraint = LabelConstraint.None;
            EdgeLabelConstraint = LabelConstraint.None;

            EdgePart = edgePart;
            Node = node;
            // Must be set before GetEndLabelParams, because that method picks the end waypoint and
            // the source or target label from this flag.
            IsOutgoingEdgePart = EdgeUtilities.IsOutgoingEdgePart(node, edgePart);
            RoutingParam = routingParam;

            GetEndLabelParams(atThisNode: true, out _nodeLabelConstraint, out _nodeLabelInvariant);

            if (edgePart is GraphEdgeViewModel)
            {
                // OtherNode is resolved only for full edges; for shared or unique multi-edge parts
                // it stays null.
                OtherNode = CommonEdgeUtilities.GetOtherNode(edgePart, node, routingParam);

                // Only a two-waypoint edge runs straight from node to node, so moving this node
                // also moves the far endpoint and that end's label needs its own snapshot; with
                // bends, the far end keeps its position.
                if (edgePart.WaypointsAsArray.Length == 2)
                {
                    GetEndLabelParams(atThisNode: false, out _otherNodeLabelConstraint, out _otherNodeLabelInvariant);
                }
            }

            // The middle label belongs to the whole edge, so it is captured for full edges and for
            // the topmost shared part, and not for each unique part.
            if (edgePart is GraphEdgeViewModel || edgePart.IsTopmostSharedPart)
            {
                GetEdgeLabelParams(out _edgeLabelConstraint, out _edgeLabelInvariant);
            }
        }


        /// <summary>
        /// Computes the middle label's constraint and invariant from the segment the label is
        /// attached to, which is identified by EdgeLabelSegmentIndex on the owning edge.
        /// </summary>
        private void GetEdgeLabelParams(out LabelConstraint resultConstraint, out LabelInvariant resultInvariant)
        {
            resultConstraint = LabelConstraint.None;
            resultInvariant = null;
            GraphEdgeViewModel edge = EdgePart.Edge;
            Position[] allWaypoints = EdgePart.WaypointsAsArray;
            LabelAnchorKind labelAnchor = edge.EdgeLabelAnchor;
            Position labelPosition = new Position(edge.EdgeLabelX, edge.EdgeLabelY);
            double labelHeight = edge.EdgeLabelHeight;
            double labelWidth = edge.EdgeLabelWidth;
            int segmentIndex = edge.EdgeLabelSegmentIndex;

            // -1 marks an index not yet computed; after CommonLabelUtilities is asked to compute
            // it the index is read again, and if it is still -1 the first segment is used.
            if (segmentIndex == -1)
            {
                CommonLabelUtilities.CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(edge, LabelUtilities.GetLabelDistance);
                segmentIndex = edge.EdgeLabelSegmentIndex;
                if (segmentIndex == -1)
                {
                    segmentIndex = 0;
                }
            }

            // Needs segmentIndex + 1 to be a valid waypoint index; for example, with index 2 the
            // label sits on the segment from waypoint 2 to waypoint 3.
            Position p0 = allWaypoints[segmentIndex];
            Position p1 = allWaypoints[segmentIndex + 1];
            SegmentDirection orientation = EdgeUtilities.GetSegmentDirection(p0, p1);
            resultConstraint = LabelUtilities.GetLabelConstraint(orientation, labelAnchor);
            resultInvariant = LabelUtilities.GetMiddleLabelInvariant(labelPosition,
                                                                     labelAnchor,
                                                                     resultConstraint,
                                                                     labelHeight,
                                                                     labelWidth,
                                                                     p0,
                                                                     p1);
        }

        /// <summary>
        /// Computes the constraint and invariant of the label at one end of the edge part:
        /// atThisNode true means Node's end, false means the far end.
        /// </summary>
        private void GetEndLabelParams(bool atThisNode, out LabelConstraint resultConstraint, out LabelInvariant resultInvariant)
        {
            resultConstraint = LabelConstraint.None;
            resultInvariant = null;
            Position[] waypoints = EdgePart.WaypointsAsArray;
            Position endPoint, firstDirectionPoint;

            // Equal flags mean the end in question is the start of the list. For example, an
            // outgoing part with atThisNode true puts Node at waypoint 0, and an incoming part
            // with atThisNode false puts the far end, the source, at waypoint 0. Otherwise the end
            // is the last waypoint and the direction point is the one before it.
            if (IsOutgoingEdgePart == atThisNode)
            {
                endPoint = waypoints[0];
                firstDirectionPoint = waypoints[1];
            }
            else
            {
                // With 4 waypoints count is 2, so endPoint is waypoint 3 and firstDirectionPoint
                // is waypoint 2.
                int count = waypoints.Length - 2;
                endPoint = waypoints[count + 1];
                firstDirectionPoint = waypoints[count];
            }
            // The direction runs from the end point into the edge, so it describes the end segment
            // as seen from the node.
            SegmentDirection segmentDirection = EdgeUtilities.GetSegmentDirection(endPoint, firstDirectionPoint);
            LabelAnchorKind labelAnchor;
            Position labelPosition;
            double labelHeight, labelWidth;

            // On a full edge, the start of the list carries the source label and the end carries
            // the target label, matching the test above.
            if (EdgePart is GraphEdgeViewModel)
            {
                GraphEdgeViewModel e = EdgePart.Edge;
                if (atThisNode == IsOutgoingEdgePart)
                {
                    labelAnchor = e.SourceLabelAnchor;
                    labelPosition = new Position(e.SourceLabelX, e.SourceLabelY);
                    labelHeight = e.SourceLabelHeight;
                    labelWidth = e.SourceLabelWidth;
                }
                else
                {
                    labelAnchor = e.TargetLabelAnchor;
                    labelPosition = new Position(e.TargetLabelX, e.TargetLabelY);
                    labelHeight = e.TargetLabelHeight;
                    labelWidth = e.TargetLabelWidth;
                }
            }
            else if (EdgePart.IsTopmostSharedPart)
            {
                GraphEdgeViewModel e = EdgePart.Edge;
                // An invisible common label gets no snapshot; returning here leaves the outputs as
                // None and null.
                if (!e.IsCommonLabelVisible)
                {
                    return;
                }
                labelAnchor = e.CommonLabelAnchor;
                labelPosition = new Position(e.CommonLabelX, e.CommonLabelY);
                labelHeight = e.CommonLabelHeight;
                labelWidth = e.CommonLabelWidth;
            }
            else
            {
                // Any part that is neither a full edge nor the topmost shared part is cast to a
                // unique multi-edge part; in C# a part of any other type would throw
                // InvalidCastException here.
                MultiEdgeUniquePartViewModel ePart = (MultiEdgeUniquePartViewModel)EdgePart;
                labelAnchor = ePart.UniqueLabelAnchor;
                labelPosition = new Position(ePart.UniqueLabelX, ePart.UniqueLabelY);
                labelHeight = ePart.UniqueLabelHeight;
                labelWidth = ePart.UniqueLabelWidth;
            }
            resultConstraint = LabelUtilities.GetLabelConstraint(segmentDirection, labelAnchor);
            resultInvariant = LabelUtilities.GetEndLabelInvariant(labelPosition,
                                                                  labelAnchor,
                                                                  resultConstraint,
                                                                  labelHeight,
                                                                  labelWidth,
                                                                  endPoint,
                                                                  firstDirectionPoint);
        }
    }
}
