using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;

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
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }
        [DataMember]
        public bool IsSourceLabelVisible { get; set; }
        [DataMember]
        public bool IsTargetLabelVisible { get; set; }
        [DataMember]
        public string WaypointsAsString { get; set; }
        [DataMember]
        public double EdgeLabelX { get; set; }
        [DataMember]
        public double EdgeLabelY { get; set; }
        [DataMember]
        public double SourceLabelX { get; set; }
        [DataMember]
        public double SourceLabelY { get; set; }
        [DataMember]
        public double TargetLabelX { get; set; }
        [DataMember]
        public double TargetLabelY { get; set; }
        [DataMember]
        public LabelAnchorKind SourceLabelAnchor { get; set; }
        [DataMember]
        public LabelAnchorKind TargetLabelAnchor { get; set; }
        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor { get; set; }
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId TargetNodeId { get; set; }
        [DataMember]
        public EntityId SourceNodeId { get; set; }
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }
    }
}
