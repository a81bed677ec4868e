using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseIncludesLinkSingleSemantic objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseIncludesLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId IncludedUseCaseId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId IncludingUseCaseId { get; set; }
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
