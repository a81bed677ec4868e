namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams
{
    /// <summary>A dependency between two nodes, with a delay in whole days.</summary>
    public class NetworkEdge
    {
        public NetworkNode Source { get; set; }
        public NetworkNode Target { get; set; }
        public NetworkEdgeRelationShipType DelayType { get; set; }
        public int DelayDuration { get; set; }
        /// <summary>The edge stands for a dependency between parents of the activities it joins.</summary>
        public bool IsDerived { get; set; }
        /// <summary>The edge drives its target on a critical path (set by the calculation).</summary>
        public bool IsCritical { get; set; }
        public bool IsVirtual { get; internal set; }
    }
}
