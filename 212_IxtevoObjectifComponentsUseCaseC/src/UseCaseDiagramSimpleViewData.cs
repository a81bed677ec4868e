using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for simple UseCaseDiagram objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseDiagramSimpleViewData : ViewData
    {
        /// <summary>
        /// Gets or sets UseCaseNodes contained in this UseCaseDiagram
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseNodeSimpleViewData> UseCaseNodes { get; set; }
        /// <summary>
        /// Gets or sets ActorNodes
        /// </summary>
        [DataMember]
        public ViewDataCollection<ActorNodeSimpleViewData> ActorNodes { get; set; }
        /// <summary>
        /// Gets or sets UseCaseCommunicatesLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseCommunicatesLinkSimpleViewData> UseCaseCommunicatesLinks { get; set; }
        /// <summary>
        /// Gets or sets UseCaseExtendsLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseExtendsLinkSimpleViewData> UseCaseExtendsLinks { get; set; }
        /// <summary>
        /// Gets or sets UseCaseIncludesLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseIncludesLinkSimpleViewData> UseCaseIncludesLinks { get; set; }
        /// <summary>
        /// Gets or sets UseCaseGeneralizationLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseGeneralizationLinkSimpleViewData> UseCaseGeneralizationLinks { get; set; }
        /// <summary>
        /// Gets or sets ActorGeneralizationLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<ActorGeneralizationLinkSimpleViewData> ActorGeneralizationLinks { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
