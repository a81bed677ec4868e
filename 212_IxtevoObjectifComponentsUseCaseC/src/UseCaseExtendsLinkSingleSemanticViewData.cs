using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseExtendsLinkSingleSemantic objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseExtendsLinkSingleSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets AssociatedExtensionPoints
        /// </summary>
        [DataMember]
        public ViewDataCollection<ExtensionPointViewData> AssociatedExtensionPoints { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId ExtendedUseCaseId { get; set; }
        [DataMember]
        public string ExtendedUseCaseName { get; set; }
        [DataMember]
        public EntityId ExtendingUseCaseId { get; set; }
        [DataMember]
        public string ExtendingUseCaseName { get; set; }
        [DataMember]
        public bool IsQueryOnly { get; set; }
    }
}
