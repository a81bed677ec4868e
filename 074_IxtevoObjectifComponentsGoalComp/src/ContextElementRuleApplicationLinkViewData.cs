using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from semantic model.
// If you want to change it please run CreateViewdata.cmd after the customization of the semantic model.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// ContextElementRuleApplicationLinkViewData
	/// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    public class ContextElementRuleApplicationLinkViewData : ViewData
    {
        /// <summary>
        /// Whether the label in the middle of the edge is visible.
        /// </summary>
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        /// <summary>
        /// Whether the label at the source end of the edge is visible.
        /// </summary>
        [DataMember]
        public bool IsSourceLabelVisible { get; set; }

        /// <summary>
        /// Whether the label at the target end of the edge is visible.
        /// </summary>
        [DataMember]
        public bool IsTargetLabelVisible { get; set; }

        /// <summary>
        /// The waypoints of the edge in their string form.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// X position of the edge label.
        /// </summary>
        [DataMember]
        public double EdgeLabelX { get; set; }

        /// <summary>
        /// Y position of the edge label.
        /// </summary>
        [DataMember]
        public double EdgeLabelY { get; set; }

        /// <summary>
        /// X position of the source label.
        /// </summary>
        [DataMember]
        public double SourceLabelX { get; set; }

        /// <summary>
        /// Y position of the source label.
        /// </summary>
        [DataMember]
        public double SourceLabelY { get; set; }

        /// <summary>
        /// X position of the target label.
        /// </summary>
        [DataMember]
        public double TargetLabelX { get; set; }

        /// <summary>
        /// Y position of the target label.
        /// </summary>
        [DataMember]
        public double TargetLabelY { get; set; }

        /// <summary>
        /// Anchor of the source label.
        /// </summary>
        [DataMember]
        public LabelAnchorKind SourceLabelAnchor { get; set; }

        /// <summary>
        /// Anchor of the target label.
        /// </summary>
        [DataMember]
        public LabelAnchorKind TargetLabelAnchor { get; set; }

        /// <summary>
        /// Possible value of <see cref="DiagramEdgeViewData.CurrentEdgeJoinKind"/>.
        /// </summary>
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// Possible value of <see cref="DiagramLabeledEdgeViewData.EdgeLabelAnchor"/>.
        /// </summary>
        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor { get; set; }

        /// <summary>
        /// The stereotype of the linked from- and to-element.
        /// Can not be <c>null</c>.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }
        /// <summary>
        /// Id of a node that must be used as source end point instead of referenced source node
        /// of the underlying UML edge, or <c>null</c> if the edge should directly target the underlying UML edge's source node.
        /// </summary>
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        /// <summary>
        /// Id of a node that must be used as target end point instead of referenced target node
        /// of the underlying UML edge, or <c>null</c> if the edge should directly target the underlying UML edge's target node.
        /// </summary>
        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Id of corresponding <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.StereotypeViewData">Stereotype</see>.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Contains the relationship that connects the ContextElement to the target System Context Rule.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ContextElementRuleApplicationRelationshipViewData ContextElementRuleApplication { get; set; }

        /// <summary>
        /// Id of a node (typically a hyperlink) that must be used as source end point instead of referenced source node
        /// of the underlying UML edge, or <c>null</c> if the edge should directly target the underlying UML edge's source node.
        /// </summary>
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        /// <summary>
        /// Id of a node (typically a hyperlink) that must be used as target end point instead of referenced target node
        /// of the underlying UML edge, or <c>null</c> if the edge should directly target the underlying UML edge's target node.
        /// </summary>
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// Contains the <see cref="Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeViewData.LinkEdgeLabelView"/>.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
