/*
 * Holds the full state of one requirement-contains edge in a block diagram window. That state
 * covers the three labels' visibility, coordinates and anchors, the route and join style, and the
 * end nodes. It also nests the containment relationship's semantic data and the edge label view as
 * child views. The extension attribute files it under the block diagram window data's
 * AdditionalEdges member.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalEdges")]
    public class RequirementContainsLinkViewData : ViewData
    {
        /// <summary>
        /// Edge, source and target labels each use one visibility flag, one X/Y pair and one anchor
        /// kind. Keep the three groups aligned when adding a label member.
        /// </summary>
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

        /// <summary>
        /// SourceNodeId and TargetNodeId are EntityId values. SourceNodeIntermediaryId and
        /// TargetNodeIntermediaryId below are strings.
        /// </summary>
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Nested child view with the containment relationship's name, stereotype and source and
        /// target requirements.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementContainsLinkSingleSemanticViewData ContainsReqRship { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// Child view for the label drawn on the edge, kept apart from the raw label coordinates
        /// above.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
