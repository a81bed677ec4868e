/*
 * Holds the semantic data of one containment relationship between two requirements: its name, its
 * stereotype, and the name and id of each end.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementContainsLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Each end carries both a name and an id. This class does not keep them consistent, so
        /// whoever fills it must set both.
        /// </summary>
        [DataMember]
        public string SourceRequirementName { get; set; }

        [DataMember]
        public EntityId SourceRequirementId { get; set; }

        [DataMember]
        public string TargetRequirementName { get; set; }

        [DataMember]
        public EntityId TargetRequirementId { get; set; }

        /// <summary>
        /// Plain flag that defaults to false when it is absent from the serialized data.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
