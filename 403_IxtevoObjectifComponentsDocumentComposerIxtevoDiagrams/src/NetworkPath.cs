using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams
{
    /// <summary>A chain of edges, each ending where the next begins (a critical path of the plan).</summary>
    public class NetworkPath
    {
        public NetworkPath(IEnumerable<NetworkEdge> edges)
        {
            Edges = edges.ToList().AsReadOnly();
        }

        public IReadOnlyList<NetworkEdge> Edges { get; }
    }
}
