/*
 * Holds the full state of one satisfies-requirement edge in a class diagram window. That state
 * covers the visibility, position and anchor of its three labels, its route and join style, and
 * its end nodes. It also nests the relationship's semantic data and its edge label view as child
 * views. The extension attribute files it under the window data's AdditionalEdges member, whereas
 * the simple variant goes under AdditionalChildren.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalEdges")]
    public class ClassDiagramSatisfiesReqLinkViewData : ViewData
    {
        /// <summary>
        /// Each of the three labels (edge, source, target) has its own visibility flag, X/Y pair
        /// and anchor kind. Changing one label should touch all three of its members.
        /// </summary>
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        [DataMember]
        public bool IsSourceLabelVisible { get; set; }

        [DataMember]
        public bool IsTargetLabelVisible { get; set; }

        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// The label coordinates are doubles, so with no value set they deserialize as 0, not as
        /// missing.
        /// </summary>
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
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// SourceNodeId and TargetNodeId are EntityId values. The intermediary ids further down are
        /// plain strings, so the two pairs cannot be swapped.
        /// </summary>
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Nested child view holding the relationship's name, stereotype and ends. It stays null if
        /// it was never filled.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ClassDiagramSatisfiesReqLinkSingleSemanticViewData SatisfiesReqRship { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// Second child view, for the label drawn on the edge. It sits apart from the label
        /// position members above.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
