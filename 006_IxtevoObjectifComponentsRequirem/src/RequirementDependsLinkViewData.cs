using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for view data of "Depends" relationship.
    /// This ViewData is provided for relationships of type "Depends"
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalEdges")]

    public class RequirementDependsLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets IsEdgeLabelVisible property
        /// </summary>
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets WaypointsAsString property.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Gets or sets EdgeLabelX property.
        /// </summary>
        [DataMember]
        public double EdgeLabelX { get; set; }

        /// <summary>
        /// Gets or sets EdgeLabelY property.
        /// </summary>
        [DataMember]
        public double EdgeLabelY { get; set; }

        /// <summary>
        /// Gets or sets StereoTypeName property.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets EdgeLabelAnchor property.
        /// </summary>
        /// 
        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the CurrentEdgeJoinKind property.
        /// </summary>
        /// 
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the TargetNodeId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Gets or sets the SourceNodeId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        /// <summary>
        /// Gets or sets the DependsReqRship property.
        /// </summary>
        /// 
        [DataMember]
        [ViewDataChildView]
        public RequirementDependsLinkSemanticViewData DependsReqRship { get; set; }

        /// <summary>
        /// Gets or sets the LinkEdgeLabelView property.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }

        /// <summary>
        /// Gets or sets the IdString property of source node.
        /// </summary>
        /// 
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        /// <summary>
        /// Gets or sets the IdString property of target node.
        /// </summary>
        /// 
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }
    }
}
