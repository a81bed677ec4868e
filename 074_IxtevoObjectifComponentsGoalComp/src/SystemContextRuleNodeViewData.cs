/*
 * Describes one context rule node in a diagram: position, size, stacking order, compartment height
 * string, stereotype data, an expanded flag and an intermediary id, with
 * SystemContextRuleNodeSemanticViewData nested. SystemContextDiagramWindowData lists these in
 * SystemContextRuleNodes.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextRuleNodeViewData : ViewData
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

        /// <summary>
        /// The stereotype is carried here and also on the nested semantic data, as separate members
        /// that this class does not keep in step.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public SystemContextRuleNodeSemanticViewData SystemContextRule { get; set; }

        [DataMember]
        public string IntermediaryId { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        [DataMember]
        public Nullable<long> StereoTypeCustomColor { get; set; }
    }
}
