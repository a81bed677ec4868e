using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseCommunicatesLinkSingleSemantic objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseCommunicatesLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ActorCardinality { get; set; }
        [DataMember]
        public string UseCaseCardinality { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId UseCaseId { get; set; }
        [DataMember]
        public string UseCaseName { get; set; }
        [DataMember]
        public EntityId ActorId { get; set; }
        [DataMember]
        public string ActorName { get; set; }
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
