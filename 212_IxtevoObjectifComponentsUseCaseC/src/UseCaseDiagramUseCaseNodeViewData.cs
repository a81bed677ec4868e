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
    }
}
