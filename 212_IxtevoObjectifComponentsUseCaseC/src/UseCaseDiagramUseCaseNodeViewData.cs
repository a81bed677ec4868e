using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseDiagramUseCaseNode objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseDiagramUseCaseNodeViewData : ViewData
    {
        /// <summary>
        /// Gets or sets UseCase of this UseCaseDiagramUseCaseNode
        /// </summary>
        [DataMember]
        public UseCaseNodeUseCaseViewData UseCase { get; set; }
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
        [DataMember]
        public long ZIndex { get; set; }
        [DataMember]
        public string CompartmentHeightsAsString { get; set; }
        [DataMember]
        public double Width { get; set; }
        [DataMember]
        public double X { get; set; }
        [DataMember]
        public double Y { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        public bool IsExpanded { get; set; }
        [DataMember]
        public bool ExtensionPointsVisible { get; set; }
        [DataMember]
        public string IntermediaryId { get; set; }
    }
}
