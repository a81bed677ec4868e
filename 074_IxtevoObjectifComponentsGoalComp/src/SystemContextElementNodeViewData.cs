/*
 * Describes one context element node in a diagram, with the same layout members as the planned
 * system and rule nodes, stereotype data and an expanded flag, and nests
 * SystemContextElementNodeSemanticViewData. SystemContextDiagramWindowData lists these in
 * SystemContextElementNodes.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextElementNodeViewData : ViewData
    {
        [DataMember]
        public long ZIndex { get; set; }

        [DataMember]
        public string RelativeCompartmentHeightsAsString { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public SystemContextElementNodeSemanticViewData SystemContextElement { get; set; }

        /// <summary>
        /// A plain string, unlike the EntityId members, so no id type is enforced on it.
        /// </summary>
        [DataMember]
        public string IntermediaryId { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Nullable, so null and 0 stay distinct values.
        /// </summary>
        [DataMember]
        public Nullable<long> StereoTypeCustomColor { get; set; }
    }
}
