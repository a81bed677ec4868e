using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseCommunicatesLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseCommunicatesLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets CommunicatesRelationship
        /// </summary>
        [DataMember]
        public UseCaseCommunicatesLinkSingleSemanticViewData CommunicatesRelationship { get; set; }
        /// <summary>
        /// Gets or sets LinkEdgeLabelView
        /// </summary>
        [DataMember]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
        /// <summary>
        /// Gets or sets LinkTargetLabelView
        /// </summary>
        [DataMember]
        public LinkTargetLabelViewData LinkTargetLabelView { get; set; }
        /// <summary>
        /// Gets or sets LinkSourceLabelView
        /// </summary>
        [DataMember]
        public LinkSourceLabelViewData LinkSourceLabelView { get; set; }
    }
}
