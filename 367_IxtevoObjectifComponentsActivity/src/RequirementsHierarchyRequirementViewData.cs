/*
 * Represents a requirement row under a package in the requirements hierarchy. It holds the
 * workload, name, stereotype and current state with icon, a timestamp and a value bag. Realizing
 * activities, contained requirements and additional rows are LazyViewDataCollection members, so a
 * requirement opens into activity rows and into contained-requirement rows whose targets recurse
 * further. Associated project users come in two forms, a child collection and a single string.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RequirementsHierarchyRequirementViewData : ViewData
    {
        /// <summary>
        /// A whole long with no unit in this type.
        /// </summary>
        [DataMember]
        public long Workload { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public String CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Byte[] is the same type as the byte[] used in the sibling classes; it is written as
        /// base64 in XML.
        /// </summary>
        [DataMember]
        public Byte[] CurrentStateIcon { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData> RealizingActivities { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData> ContainedRequirements { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// The same information also appears as the AssociatedProjectUsers string below; nothing in
        /// this type keeps the two in step.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssociatedProjectUserViewData> AssociatedProjectUserViews { get; set; }

        [DataMember]
        public String AssociatedProjectUsers { get; set; }

        /// <summary>
        /// Non-nullable: written as DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
