using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for RequirementUseCaseDiagramNode objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class RequirementUseCaseDiagramNodeViewData : ViewData
    {
        /// <summary>
        /// Gets or sets UseCaseDiagramSimpleView of target element contained in this RequirementUseCaseDiagramNode
        /// </summary>
        [DataMember]
        public UseCaseDiagramSimpleViewData UseCaseDiagramSimpleView { get; set; }
        /// <summary>
        /// Gets or sets UseCaseDiagram
        /// </summary>
        [DataMember]
        public RequirementUseCaseDiagramNodeUseCaseDiagramViewData UseCaseDiagram { get; set; }
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
        [DataMember]
        public long ZIndex { get; set; }
        [DataMember]
        public string RelativeCompartmentHeightsAsString { get; set; }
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
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId CreationSemanticElementId { get; set; }
        [DataMember]
        public string IntermediaryId { get; set; }
    }
}
