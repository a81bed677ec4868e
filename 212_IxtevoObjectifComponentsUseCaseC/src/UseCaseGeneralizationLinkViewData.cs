using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseGeneralizationLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseGeneralizationLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets UseCaseGeneralization
        /// </summary>
        [DataMember]
        public UseCaseGeneralizationLinkSingleSemanticViewData UseCaseGeneralization { get; set; }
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
        public EntityId SourceNodeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId TargetNodeId { get; set; }
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }
    }
}
