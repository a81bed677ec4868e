using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for simple UseCaseNode objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseNodeSimpleViewData : ViewData
    {
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
        [DataMember]
        public long ZIndex { get; set; }
        [DataMember]
        public double Width { get; set; }
        [DataMember]
        public double X { get; set; }
        [DataMember]
        public double Y { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        public bool ExtensionPointsVisible { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId UseCaseId { get; set; }
    }
}
