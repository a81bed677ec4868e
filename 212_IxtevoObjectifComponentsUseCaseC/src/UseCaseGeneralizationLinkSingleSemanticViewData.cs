using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseGeneralizationLinkSingleSemantic objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseGeneralizationLinkSingleSemanticViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId GeneralizedUseCaseId { get; set; }
        [DataMember]
        public string GeneralizedUseCaseName { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId SpecializedUseCaseId { get; set; }
        [DataMember]
        public string SpecializedUseCaseName { get; set; }
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
