/*
 * Holds the details of a requirement reached through a contained-requirement link. These are its
 * identifier and text fields (content, other source, approach and reason, risk description and
 * estimation, procedures, acceptance criteria and remarks), planned workload, target name,
 * stereotype and current state with icon, and a timestamp. Contained requirements and realizing
 * activities are LazyViewDataCollection members, while associated project users are a plain
 * ViewDataCollection. RequirementsHierarchyContainedRequirementViewData refers back to this type
 * through TargetRequirement, so the two can nest as deep as the data goes.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RequirementsHierarchyContainedReqDetailViewData : ViewData
    {
        /// <summary>
        /// Its elements are RequirementsHierarchyContainedRequirementViewData, whose
        /// TargetRequirement is again of this type; code that walks both recursively must expect
        /// any depth.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData> ContainedRequirements { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData> RealizingActivities { get; set; }

        /// <summary>
        /// Object-typed values must be known to DataContractSerializer, or registered as known
        /// types, before they can be serialized.
        /// </summary>
        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssociatedProjectUserViewData> AssociatedProjectUserViews { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public string SourceOther { get; set; }

        [DataMember]
        public string ApproachAndReason { get; set; }

        [DataMember]
        public string RiskDescription { get; set; }

        [DataMember]
        public string RiskEstimation { get; set; }

        [DataMember]
        public string Procedures { get; set; }

        [DataMember]
        public string OtherAcceptanceCriteria { get; set; }

        [DataMember]
        public string RemarksToAcceptance { get; set; }

        /// <summary>
        /// A whole long with no unit in this type.
        /// </summary>
        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        public String TargetRequirementName { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        /// <summary>
        /// DataContractSerializer writes a byte array as base64 text in XML, so each icon adds
        /// about a third more than its raw size to the payload.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public String CurrentStateName { get; set; }

        /// <summary>
        /// The ids travel next to StereoTypeName and CurrentStateName; nothing in this type derives
        /// the names from the ids.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value is still written, as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
