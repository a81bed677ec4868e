/*
 * Represents a contained-requirement row in the requirements hierarchy. It holds the requirement's
 * text fields, name, workload, stereotype and current state with icon, associated users as one
 * string, a value bag and its own timestamp. TargetRequirement carries the full detail of the
 * target requirement, with TargetRequirementId and TargetRequirementTimeStamp beside it. The
 * detail type holds a lazy collection of this type again, so the hierarchy can recurse.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RequirementsHierarchyContainedRequirementViewData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// A single child view of RequirementsHierarchyContainedReqDetailViewData, whose
        /// ContainedRequirements lead back to this type.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementsHierarchyContainedReqDetailViewData TargetRequirement { get; set; }

        [DataMember]
        public string SourceOther { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        public string ApproachAndReason { get; set; }

        [DataMember]
        public string RiskDescription { get; set; }

        /// <summary>
        /// Typed as the base ViewData, so any derived row type sent here must be known to
        /// DataContractSerializer.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public string RiskEstimation { get; set; }

        /// <summary>
        /// A plain string here, whereas the detail type holds an AssociatedProjectUserViewData
        /// collection for the same kind of data.
        /// </summary>
        [DataMember]
        public string AssociatedProjectUsers { get; set; }

        [DataMember]
        public string Procedures { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string OtherAcceptanceCriteria { get; set; }

        [DataMember]
        public string RemarksToAcceptance { get; set; }

        /// <summary>
        /// A whole long with no unit stored in this type.
        /// </summary>
        [DataMember]
        public long Workload { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public String CurrentStateName { get; set; }

        /// <summary>
        /// The target's id, kept beside the TargetRequirement child view.
        /// </summary>
        [DataMember]
        public EntityId TargetRequirementId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// A second timestamp belonging to the target requirement, separate from TimeStamp above;
        /// both are non-nullable and are written as DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        public DateTime TargetRequirementTimeStamp { get; set; }
    }
}
