/*
 * Carries the serializable diagram state of one goal-demand link. It has the same label, waypoint,
 * anchor, join-kind, stereotype, end-node and edge-label members as the goal-conflict link, but
 * its nested relationship is of the demand type. Because DataMember has no Order, the serialized
 * order is alphabetical: TargetNodeId is declared before SourceNodeId, but it is still written
 * after it, so reordering the declarations here changes nothing on the wire.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDemandLinkViewData : ViewData
    {
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        [DataMember]
        public bool IsSourceLabelVisible { get; set; }

        [DataMember]
        public bool IsTargetLabelVisible { get; set; }

        /// <summary>
        /// The route is held as a single string that this class never parses.
        /// </summary>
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

        /// <summary>
        /// The end nodes are also given as string intermediary ids below, and nothing here ties the
        /// two forms together.
        /// </summary>
        [DataMember]
        public EntityId TargetNodeId { get; set; }

        [DataMember]
        public EntityId SourceNodeId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The nested demand relationship has its own source and target goal ids, which are
        /// independent of the node ids on this link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public GoalDemandRelationshipViewData GoalDemandRelationship { get; set; }
    
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }
    
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }
        
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
