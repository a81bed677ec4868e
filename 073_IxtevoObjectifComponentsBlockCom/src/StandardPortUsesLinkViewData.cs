using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a StandardPortUsesLink to pass the information between the server and client.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortUsesLinkViewData : ViewData
    {
        /// <summary>
        /// Whether the edge label is drawn; EdgeLabelX and EdgeLabelY are sent either way.
        /// </summary>
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        /// <summary>
        /// The edge's waypoints travel as a single string, so both sides must share one text
        /// format.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }

        [DataMember]
        public double EdgeLabelX { get; set; }

        [DataMember]
        public double EdgeLabelY { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Id of the node the link starts at, paired with SourceNodeIntermediaryId.
        /// </summary>
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Id of the node the link ends at, paired with TargetNodeIntermediaryId.
        /// </summary>
        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Corresponding semantic view for this node view. It is also a <see cref="ViewData"/> object that contains the necessary information about properties of the semantic Element.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public StandardPortUsesLinkSemanticViewData StandardPortUsesRelationship { get; set; }

        /// <summary>
        /// String intermediary id of the source end, next to the EntityId in SourceNodeId.
        /// </summary>
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// Child view holding the label drawn on this link, serialized together with the link.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
