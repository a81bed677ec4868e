using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseExtendsLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseExtendsLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets ExtendsRelationship
        /// </summary>
        [DataMember]
        public UseCaseExtendsLinkSingleSemanticViewData ExtendsRelationship { get; set; }
        /// <summary>
        /// Gets or sets LinkEdgeLabelView
        /// </summary>
        [DataMember]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
