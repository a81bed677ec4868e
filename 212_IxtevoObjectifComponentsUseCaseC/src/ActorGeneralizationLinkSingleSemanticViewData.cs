using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for ActorGeneralizationLinkSingleSemantic objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class ActorGeneralizationLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId SpecializedActorId { get; set; }
        [DataMember]
        public EntityId GeneralizedActorId { get; set; }
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
