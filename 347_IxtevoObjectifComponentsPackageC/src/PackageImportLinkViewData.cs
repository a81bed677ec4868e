namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

    /// <summary>
    /// Represents a PackageImportLink.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageImportLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets a value indicating whether the edge label is visible in the diagrm.
        /// </summary>
        [DataMember]
        public bool IsEdgeLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the source node label is visible in the diagrm.
        /// </summary>
        [DataMember]
        public bool IsSourceLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the target node label is visible in the diagrm.
        /// </summary>
        [DataMember]
        public bool IsTargetLabelVisible { get; set; }

        /// <summary>
        /// Gets or sets the string containing the edge/path's waypoints.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Gets or sets the edge label's x-coordinate.
        /// </summary>
        [DataMember]
        public double EdgeLabelX { get; set; }

        /// <summary>
        /// Gets or sets the edge label's y-coordinate.
        /// </summary>
        [DataMember]
        public double EdgeLabelY { get; set; }

        /// <summary>
        /// Gets or sets the source node label's x-coordinate.
        /// </summary>
        [DataMember]
        public double SourceLabelX { get; set; }

        /// <summary>
        /// Gets or sets the source node label's y-coordinate.
        /// </summary>
        [DataMember]
        public double SourceLabelY { get; set; }

        /// <summary>
        /// Gets or sets the target node label's x-coordinate.
        /// </summary>
        [DataMember]
        public double TargetLabelX { get; set; }

        /// <summary>
        /// Gets or sets the target node label's y-coordinate.
        /// </summary>
        [DataMember]
        public double TargetLabelY { get; set; }

        /// <summary>
        /// Gets or sets the unique source node identifier.
        /// </summary>
        [DataMember]
        public EntityId SourceNodeId { get; set; }

        /// <summary>
        /// Gets or sets the unique target node identifier.
        /// </summary>
        [DataMember]
        public EntityId TargetNodeId { get; set; }

        /// <summary>
        /// Gets or sets the current edge join kind.
        /// </summary>
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// Gets or sets the shared part of the topmost <see cref="PackageImportLinkViewData" />
        /// in a collection of <see cref="PackageImportLinkViewData" /> that belong together.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public PackageImportLinkSharedPartViewData TopmostImportSharedPart { get; set; }

        /// <summary>
        /// Gets or sets the anchor kind of the source label.
        /// </summary>
        [DataMember]
        public LabelAnchorKind SourceLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the anchor kind of the target label.
        /// </summary>
        [DataMember]
        public LabelAnchorKind TargetLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the anchor kind of the edge label.
        /// </summary>
        [DataMember]
        public LabelAnchorKind EdgeLabelAnchor { get; set; }

        /// <summary>
        /// Gets or sets the single semantic part of the <see cref="PackageImportLinkViewData" />
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public PackageImportLinkSingleSemanticViewData PackageImport { get; set; }

        /// <summary>
        /// The gets or sets the package import link's stereoType Id.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the common node identifier.
        /// </summary>
        [DataMember]
        public EntityId CommonNodeId { get; set; }

        /// <summary>
        /// Gets or sets the package import link's stereoType name.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the source node intermediary id.
        /// </summary>
        [DataMember]
        public string SourceNodeIntermediaryId { get; set; }

        /// <summary>
        /// Gets or sets the target node intermediary id.
        /// </summary>
        [DataMember]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// Gets or sets the edge label view.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
    }
}
