using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams
{
    /// <summary>
    /// One activity (or one part of it, told apart by PartIndex) in a network plan. Times are whole
    /// days from the plan's start; a latest start or finish that is not set is no limit.
    /// </summary>
    public class NetworkNode
    {
        public long Id { get; set; }
        public int? PartIndex { get; set; }
        /// <summary>Position of the node in the plan, renumbered by <see cref="NetworkPlan.ReIndexNodes"/>.</summary>
        public int Index { get; set; }
        public string Name { get; set; }
        public object MappedObject { get; set; }
        public byte[] ActivityCurrentStateIcon { get; set; }

        public bool IsFinished { get; set; }
        /// <summary>A fixed node keeps its earliest and latest times; the calculation does not move it.</summary>
        public bool IsFixed { get; set; }
        public bool IsFixedStart { get; set; }
        public bool IsFixedEnd { get; set; }
        /// <summary>Set for the nodes added with <see cref="NetworkPlan.AddVirtualNode"/> (project start and end).</summary>
        public bool IsVirtual { get; internal set; }

        public int Duration { get; set; }
        public int EarliestStart { get; set; }
        public int EarliestFinish { get; set; }
        public int? LatestStart { get; set; }
        public int? LatestFinish { get; set; }
        public DateTime EarliestStartAsDate { get; set; }
        public DateTime EarliestFinishAsDate { get; set; }

        /// <summary>Days the node can slip without delaying any successor.</summary>
        public double FreeBuffer { get; set; }
        /// <summary>Days the node can slip without delaying the end of the plan (latest start less earliest start).</summary>
        public int TotalBuffer => (LatestStart ?? EarliestStart) - EarliestStart;
        public int AdditionalBufferToFixedParentEnd { get; set; }

        public List<NetworkEdge> IncomingEdges { get; } = new List<NetworkEdge>();
        public List<NetworkEdge> OutgoingEdges { get; } = new List<NetworkEdge>();

        public override string ToString() => Name ?? Id.ToString();
    }
}
