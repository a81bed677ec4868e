using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams
{
    /// <summary>The nodes and edges of a network plan, and the critical paths found in it.</summary>
    public class NetworkPlan
    {
        private readonly List<NetworkNode> _nodes = new List<NetworkNode>();
        private readonly List<NetworkEdge> _edges = new List<NetworkEdge>();
        private readonly Dictionary<(long, int?), NetworkNode> _nodesById = new Dictionary<(long, int?), NetworkNode>();

        public IReadOnlyList<NetworkNode> Nodes => _nodes;
        public IReadOnlyList<NetworkEdge> Edges => _edges;
        public List<NetworkPath> Paths { get; } = new List<NetworkPath>();

        public void AddNode(NetworkNode node)
        {
            node.Index = _nodes.Count;
            _nodes.Add(node);
            _nodesById[(node.Id, node.PartIndex)] = node;
        }

        public void AddVirtualNode(NetworkNode node)
        {
            node.IsVirtual = true;
            AddNode(node);
        }

        /// <summary>Adds the edge and hooks it to its source's outgoing and its target's incoming edges.</summary>
        public void AddEdge(NetworkEdge edge)
        {
            _edges.Add(edge);
            edge.Source.OutgoingEdges.Add(edge);
            edge.Target.IncomingEdges.Add(edge);
        }

        public void AddVirtualEdge(NetworkEdge edge)
        {
            edge.IsVirtual = true;
            AddEdge(edge);
        }

        /// <summary>Removes the node with every edge that starts or ends at it.</summary>
        public void RemoveNode(NetworkNode node)
        {
            if (node == null)
                return;
            foreach (NetworkEdge edge in node.IncomingEdges.Concat(node.OutgoingEdges).ToList())
                RemoveEdge(edge);
            _nodes.Remove(node);
            if (_nodesById.TryGetValue((node.Id, node.PartIndex), out NetworkNode indexed) && indexed == node)
                _nodesById.Remove((node.Id, node.PartIndex));
        }

        public void RemoveEdge(NetworkEdge edge)
        {
            _edges.Remove(edge);
            edge.Source.OutgoingEdges.Remove(edge);
            edge.Target.IncomingEdges.Remove(edge);
        }

        /// <summary>The node of the activity, or of the given part of it (1 start, 2 end of a fixed summary); null if there is none.</summary>
        public NetworkNode GetNodeById(long id, int? partIndex)
        {
            return _nodesById.TryGetValue((id, partIndex), out NetworkNode node) ? node : null;
        }

        public NetworkEdge GetEdgeBySourceAndTarget(NetworkNode source, NetworkNode target)
        {
            return source?.OutgoingEdges.FirstOrDefault(e => e.Target == target);
        }

        /// <summary>Numbers the nodes again without gaps, in their order, and rebuilds the lookup by id.</summary>
        public void ReIndexNodes()
        {
            _nodesById.Clear();
            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].Index = i;
                _nodesById[(_nodes[i].Id, _nodes[i].PartIndex)] = _nodes[i];
            }
        }
    }
}
