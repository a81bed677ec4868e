/*
 * Defines two serialized contracts, and the first embeds the second.
 * ActivityRealizeReqRshipViewData holds one RealizeRequirementViewData in Requirement, plus a
 * relative workload and a calculation flag. The nested type bundles a requirement's display fields
 * (names, an icon and state) with ids and workload counters. Both share one contract namespace, so
 * changing it changes the wire names of both.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityRealizeReqRshipViewData : ViewData
    {
        /// <summary>
        /// Tagged as a single child view; it is left null when the sender omits it, since the
        /// member is not marked required.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RealizeRequirementViewData Requirement { get; set; }

        /// <summary>
        /// A Double, unlike the long workload counters of RealizeRequirementViewData, so fractional
        /// values pass unchanged.
        /// </summary>
        [DataMember]
        public Double RelativeWorkload { get; set; }

        [DataMember]
        public Boolean IsUsedForCalculation { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RealizeRequirementViewData : ViewData
    {
        [DataMember]
        public String Identifier { get; set; }

        [DataMember]
        public String RequirementName { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        /// <summary>
        /// Raw image bytes, which DataContractSerializer writes as base64 text; may be null.
        /// </summary>
        [DataMember]
        public Byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public String CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public long Workload { get; set; }

        [DataMember]
        public Boolean IsFixed { get; set; }

        [DataMember]
        public long AccumulatedPlannedWorkload { get; set; }

        [DataMember]
        public long ContainedReqsCount { get; set; }
    }
}
