/*
 * Holds the semantic side of one satisfies-requirement relationship: its name, its stereotype and
 * the two entities it joins.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class ClassDiagramSatisfiesReqLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public string SatisfiesReqRshipName { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// ElementId and RequirementId are the relationship's two ends. This class does not tie the
        /// name fields to them.
        /// </summary>
        [DataMember]
        public EntityId ElementId { get; set; }

        [DataMember]
        public EntityId RequirementId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
