using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseDiagramActorNode objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseDiagramActorNodeViewData : ViewData
    {
        /// <summary>
        /// Gets or sets Actor
        /// </summary>
        [DataMember]
        public ActorNodeActorViewData Actor { get; set; }
    }
}
