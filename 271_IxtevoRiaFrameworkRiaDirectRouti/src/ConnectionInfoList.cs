/*
 * Gathers one ConnectionInfo for each eligible edge part at a node, so that label snapshots exist
 * before the node is moved or resized.
 */
namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;

    internal class ConnectionInfoList : List<ConnectionInfo>
    {
        public GraphNodeViewModel Node { get; private set; }
        public RoutingParam RoutingParam { get; private set; }


        public ConnectionInfoList(GraphNodeViewModel node,
                                  RoutingParam routingParam)
        {
            Node = node;
            RoutingParam = routingParam;

            // Skips parts that are being routed right now and parts without at least two
            // waypoints, because ConnectionInfo reads the first two or the last two waypoints.
            foreach (var ePart in node.GetEdgeParts(routingParam.EdgePartsToRoute)
                                      .Where(e => !e.IsCurrentlyBeingRouted && e.WaypointsAsArray != null && e.WaypointsAsArray.Length > 1))
            {
                Add(new ConnectionInfo(ePart, node, routingParam));
            }
        }
    }
}
