using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for PackageNodeUseCaseDiagram objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class PackageNodeUseCaseDiagramViewData : ViewData
    {
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
