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
    }
}
