/*
 * Carries what is needed to draw a generalisation edge on a class diagram. Each of three labels
 * (edge, source and target) is described by a visible flag, a double X, a double Y and a
 * LabelAnchorKind anchor. The edge itself has a waypoint string and an edge join kind, source and
 * target node ids with intermediary id strings, a stereotype, and child views for the
 * generalisation and the topmost shared part.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassGeneralisationLinkViewData : ViewData
    {
        /// <summary>
        /// The visibility flags are bool, so a label whose flag is missing from a serialized
        /// message deserializes as not visible.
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

        [DataMember]
        public EntityId SourceNodeId { get; set; }

        [DataMember]
        public EntityId TargetNodeId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ClassGeneralisationLinkSemanticViewData Generalisation { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ClassGeneralisationSharedPartViewData TopmostClassGenSharedPart { get; set; }

        [DataMember]
        public EntityId CommonClassNodeId { get; set; }

        /// <summary>
        /// Source and target nodes are referenced twice: by the EntityIds above and by these
        /// intermediary id strings.
        /// </summary>
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }
    }
}
