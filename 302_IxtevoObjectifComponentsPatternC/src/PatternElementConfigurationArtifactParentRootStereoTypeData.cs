/*
 * Serializable view data naming one root stereotype for an artifact parent; its hierarchical
 * stereotype id is a string, not an EntityId.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class PatternElementConfigurationArtifactParentRootStereoTypeData : ViewData {

        [DataMember]
        public String HierarchicalStereoTypeId { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }

        [DataMember]
        public String Name { get; set; }

    }
}
