/*
 * Computes earliest and latest times, free buffers, critical edges and, optionally, critical paths
 * of a network plan, changing its nodes, edges and path list in place. A topological order is
 * built first, and everything else depends on it. The forward pass walks that order and the
 * backward pass walks it in reverse, so each node sees finished values on all its neighbours.
 * Three per-edge helpers turn the four relationship types into one formula each:
 * EarliestStartAfter for the forward pass, LatestFinishBefore for the backward pass, and Slack for
 * the buffers and the critical test. Fixed nodes are never changed, but their times feed their
 * neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams
{
    /// <summary>
    /// The critical path calculation of a network plan. A forward pass sets the earliest start and
    /// finish of every node, a backward pass the latest ones, both honouring the relationship type
    /// and delay of each edge, the times a node brings along as limits and the fixed nodes, which
    /// keep their times. Then every node gets its free buffer, every edge that drives its target
    /// without slack on a node without buffer is critical, and, when asked for, the critical paths
    /// are collected.
    /// </summary>
    public class NetworkCalculationService
    {
        /// <summary>
        /// Returns the same plan instance it was given. A cyclic plan throws from TopologicalOrder
        /// before any node is changed.
        /// </summary>
        public NetworkPlan CalculateNetworkPlan(NetworkPlan networkPlan, bool calculatePaths)
        {
            List<NetworkNode> order = TopologicalOrder(networkPlan);

            foreach (NetworkNode node in order)
            {
                // A fixed node keeps its earliest times, and its successors read them as they
                // stand.
                if (node.IsFixed)
                    continue;
                // The node's own earliest start is a lower limit. For example, with a stored 3 a
                // predecessor allowing 7 gives 7, but one allowing 2 leaves 3.
                int earliestStart = node.EarliestStart;
                foreach (NetworkEdge edge in node.IncomingEdges)
                    earliestStart = Math.Max(earliestStart, EarliestStartAfter(edge));
                node.EarliestStart = earliestStart;
                node.EarliestFinish = earliestStart + node.Duration;
            }

            // The plan finish is the latest earliest finish of any node, fixed ones included, and
            // is 0 for an empty plan. It only serves nodes that have neither a limit of their own
            // nor a successor.
            int planFinish = order.Count == 0 ? 0 : order.Max(n => n.EarliestFinish);
            // Reverse topological order makes every successor get its latest times before any of
            // its sources reads them.
            for (int i = order.Count - 1; i >= 0; i--)
            {
                NetworkNode node = order[i];
                if (node.IsFixed)
                    continue;
                // A node's stored latest finish and latest start are upper limits; the start limit
                // becomes a finish limit by adding the duration.
                int? latestFinish = node.LatestFinish;
                if (node.LatestStart.HasValue)
                    latestFinish = Min(latestFinish, node.LatestStart.Value + node.Duration);
                foreach (NetworkEdge edge in node.OutgoingEdges)
                    latestFinish = Min(latestFinish, LatestFinishBefore(edge));
                // For example, a node with no limit and no successors gets the plan finish, so at
                // least one node on the longest chain ends without buffer.
                node.LatestFinish = latestFinish ?? planFinish;
                node.LatestStart = node.LatestFinish - node.Duration;
            }

            foreach (NetworkNode node in order)
            {
                // A node without successors measures its buffer against its own latest finish.
                // Otherwise the buffer is the smallest slack over its outgoing edges, so slacks of
                // 2 and 0 give 0.
                node.FreeBuffer = node.OutgoingEdges.Count == 0
                    ? node.LatestFinish.Value - node.EarliestFinish
                    : node.OutgoingEdges.Min(e => Slack(e));
                // An edge is critical only if both ends have no total buffer and the edge leaves
                // no slack. TotalBuffer is read as the node reports it.
                foreach (NetworkEdge edge in node.OutgoingEdges)
                    edge.IsCritical = node.TotalBuffer <= 0 && edge.Target.TotalBuffer <= 0 && Slack(edge) <= 0;
            }

            if (calculatePaths)
            {
                // Paths from an earlier call are dropped, so the list always matches the current
                // critical edges.
                networkPlan.Paths.Clear();
                // A path starts only where a critical chain begins: a node with a critical
                // outgoing edge and no critical incoming one. This keeps each chain from also
                // being collected from its middle.
                foreach (NetworkNode start in order.Where(n => n.OutgoingEdges.Any(e => e.IsCritical) && !n.IncomingEdges.Any(e => e.IsCritical)))
                    CollectPaths(start, new List<NetworkEdge>(), networkPlan.Paths);
            }
            return networkPlan;
        }

        // The earliest start the edge allows its target.
        private static int EarliestStartAfter(NetworkEdge edge)
        {
            NetworkNode source = edge.Source, target = edge.Target;
            switch (edge.DelayType)
            {
                case NetworkEdgeRelationShipType.StartStart: return source.EarliestStart + edge.DelayDuration;
                // For example, source earliest finish 10, delay 1 and target duration 4 give an
                // earliest start of 7, so the target finishes at 11.
                case NetworkEdgeRelationShipType.FinishFinish: return source.EarliestFinish + edge.DelayDuration - target.Duration;
                case NetworkEdgeRelationShipType.StartFinish: return source.EarliestStart + edge.DelayDuration - target.Duration;
                // Finish-start and any other relationship value take this branch.
                default: return source.EarliestFinish + edge.DelayDuration;
            }
        }

        // The latest finish the edge allows its source.
        private static int? LatestFinishBefore(NetworkEdge edge)
        {
            NetworkNode source = edge.Source, target = edge.Target;
            switch (edge.DelayType)
            {
                // For example, target latest start 12, delay 2 and source duration 5 let the
                // source start at 10 and finish by 15.
                case NetworkEdgeRelationShipType.StartStart: return target.LatestStart - edge.DelayDuration + source.Duration;
                case NetworkEdgeRelationShipType.FinishFinish: return target.LatestFinish - edge.DelayDuration;
                case NetworkEdgeRelationShipType.StartFinish: return target.LatestFinish - edge.DelayDuration + source.Duration;
                // A null target time makes the result null, which Min treats as no limit.
                default: return target.LatestStart - edge.DelayDuration;
            }
        }

        // Days the source can slip before the edge moves its target.
        private static int Slack(NetworkEdge edge)
        {
            NetworkNode source = edge.Source, target = edge.Target;
            switch (edge.DelayType)
            {
                case NetworkEdgeRelationShipType.StartStart: return target.EarliestStart - source.EarliestStart - edge.DelayDuration;
                case NetworkEdgeRelationShipType.FinishFinish: return target.EarliestFinish - source.EarliestFinish - edge.DelayDuration;
                case NetworkEdgeRelationShipType.StartFinish: return target.EarliestFinish - source.EarliestStart - edge.DelayDuration;
                // For example, target earliest start 9, source earliest finish 5 and delay 2 give
                // 2 days of slack.
                default: return target.EarliestStart - source.EarliestFinish - edge.DelayDuration;
            }
        }

        /// <summary>
        /// A null value means no limit: Min(null, 8) is 8, and Min(null, null) stays null.
        /// </summary>
        private static int? Min(int? a, int? b) => a.HasValue && b.HasValue ? Math.Min(a.Value, b.Value) : a ?? b;

        /// <summary>
        /// Kahn's algorithm. Each node counts its unprocessed incoming edges and is queued once
        /// that count reaches zero, so starting nodes keep their order from Nodes.
        /// </summary>
        private static List<NetworkNode> TopologicalOrder(NetworkPlan networkPlan)
        {
            var open = networkPlan.Nodes.ToDictionary(n => n, n => n.IncomingEdges.Count);
            var ready = new Queue<NetworkNode>(networkPlan.Nodes.Where(n => open[n] == 0));
            var order = new List<NetworkNode>();
            while (ready.Count > 0)
            {
                NetworkNode node = ready.Dequeue();
                order.Add(node);
                foreach (NetworkEdge edge in node.OutgoingEdges)
                    if (--open[edge.Target] == 0)
                        ready.Enqueue(edge.Target);
            }
            // Nodes on a cycle, or behind one, never reach zero. The counts only agree if every
            // edge is listed both in its source's outgoing edges and in its target's incoming
            // edges.
            if (order.Count != networkPlan.Nodes.Count)
                throw new InvalidOperationException("The network plan contains a cycle.");
            return order;
        }

        /// <summary>
        /// Depth-first walk over critical edges. The one path list is grown before each recursive
        /// call and shrunk after it, so it always holds the edges from the start to the current
        /// node.
        /// </summary>
        private static void CollectPaths(NetworkNode node, List<NetworkEdge> path, List<NetworkPath> paths)
        {
            List<NetworkEdge> critical = node.OutgoingEdges.Where(e => e.IsCritical).ToList();
            // A path is recorded where no critical edge leaves. A node that branches into two
            // critical edges therefore yields two paths sharing the same prefix.
            if (critical.Count == 0)
            {
                paths.Add(new NetworkPath(path));
                return;
            }
            foreach (NetworkEdge edge in critical)
            {
                path.Add(edge);
                CollectPaths(edge.Target, path, paths);
                path.RemoveAt(path.Count - 1);
            }
        }
    }
}
