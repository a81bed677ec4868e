/*
 * Describes one planned system node in a diagram: position, size, stacking order, compartment
 * heights as a string, an expanded flag and stereotype data, with the semantic data nested as
 * PlannedSystem. SystemContextDiagramWindowData holds these in PlannedSystemNodes.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class PlannedSystemNodeViewData : ViewData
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
        public PlannedSystemNodeSemanticViewData PlannedSystem { get; set; }

        [DataMember]
        public string IntermediaryId { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Nullable, so a missing custom colour is sent as null rather than as 0, which stays a
        /// distinct value.
        /// </summary>
        [DataMember]
        public Nullable<long> StereoTypeCustomColor { get; set; }
    }
}
