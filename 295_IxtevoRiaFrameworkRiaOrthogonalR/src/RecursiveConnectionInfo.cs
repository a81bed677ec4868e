using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using System;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// This class overrides the members DirectedWaypoints, EdgeDirection and NodeLabelConstraint 
    /// with specialized return values, that can only be computed for recursive edge parts.
    /// </summary>
    internal class RecursiveConnectionInfo : ConnectionInfo
    {        
        /// <summary>
        /// Passes Direction.Undetermined so the direction is derived from the edge part and the side it
        /// starts at.
        /// </summary>
        public RecursiveConnectionInfo(GraphEdgePartViewModel edgePart, GraphNodeViewModel node, 
            bool initLabelConstraints, bool doesStartAtNode = true) 
            : this(edgePart, node, Direction.Undetermined, initLabelConstraints, doesStartAtNode)
        { }

        public RecursiveConnectionInfo(GraphEdgePartViewModel edgePart, GraphNodeViewModel node, 
            Direction edgeDirection, bool initLabelConstraints, bool doesStartAtNode) 
            : this(edgePart, node, edgeDirection, EdgeRoutingMode.Fixed, initLabelConstraints, doesStartAtNode, null)
        { }

        /// <summary>
        /// Rejects edge parts that are not recursive links, since the overridden values only make
        /// sense for a loop back to the same node.
        /// </summary>
        public RecursiveConnectionInfo(GraphEdgePartViewModel edgePartViewModel, GraphNodeViewModel node, 
            Direction edgeDirection, EdgeRoutingMode edgeRoutingMode, bool initLabelConstraints, bool doesStartAtNode, RoutingParam routingParam) 
            : base (edgePartViewModel, node, edgeDirection, edgeRoutingMode, initLabelConstraints, routingParam)
        {
            if (!edgePartViewModel.IsRecursiveLink)
            {
                throw new ArgumentException("Must be recursive link.", nameof(edgePartViewModel));
            }

            // An explicit direction wins; only Direction.Undetermined triggers derivation from the edge
            // part, the node and which end starts at it.
            EdgeDirection =
                edgeDirection == Direction.Undetermined
                    ? EdgeUtilities.GetEdgeDirection(edgePartViewModel, node, doesStartAtNode)
                    : edgeDirection;
            DoesConnectionStartAtNode = doesStartAtNode;
            // Waypoints are reversed when the connection ends at the node, so the sequence always
            // runs outward from this node.
            DirectedWaypoints = doesStartAtNode ? EdgePart.WaypointsAsArray : CommonEdgeUtilities.GetReverseArray(EdgePart.WaypointsAsArray);

            // Both label constraints are set only when requested; otherwise they keep whatever the
            // base constructor left.
            if (initLabelConstraints)
            {
                NodeLabelConstraint = GetLabelConstraint(true);
                OtherNodeLabelConstraint = GetLabelConstraint(false);
            }
        }
    }
}
