using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for ActorGeneralizationLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class ActorGeneralizationLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets ActorGeneralization
        /// </summary>
        [DataMember]
        public ActorGeneralizationLinkSingleSemanticViewData ActorGeneralization { get; set; }
    }
}
