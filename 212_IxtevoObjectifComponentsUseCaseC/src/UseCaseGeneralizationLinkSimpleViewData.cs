using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for simple UseCaseGeneralizationLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseGeneralizationLinkSimpleViewData : ViewData
    {
        [DataMember]
        public string WaypointsAsString { get; set; }
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId UseCaseGeneralizationId { get; set; }
    }
}
