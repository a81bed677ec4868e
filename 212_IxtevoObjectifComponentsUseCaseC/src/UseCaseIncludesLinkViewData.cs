using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseIncludesLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseIncludesLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets IncludesRelationship
        /// </summary>
        [DataMember]
        public UseCaseIncludesLinkSingleSemanticViewData IncludesRelationship { get; set; }
        /// <summary>
        /// Gets or sets LinkEdgeLabelView
        /// </summary>
        [DataMember]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
