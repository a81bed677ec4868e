namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System;
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a packageDiagram.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageDiagramWindowData : ViewData
    {
        /// <summary>
        /// Gets or sets the system package name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the package import links.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageImportLinkViewData> PackageImportLinks { get; set; }

        /// <summary>
        /// Gets or sets the package nodes.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageNodeViewData> PackageNodes { get; set; }

        /// <summary>
        /// Gets or sets the package merge links.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageMergeLinkViewData> PackageMergeLinks { get; set; }

        /// <summary>
        /// Gets or sets the package containment links.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageContainmentLinkViewData> PackageContainmentLinks { get; set; }

        /// <summary>
        /// Returns the system package' stereotype name.
        /// </summary>
        /// <value>
        /// The stereo type name.
        /// </value>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// The gets or sets the system package's stereoType Id.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        ///The gets or sets the system package diagram's Description.
        /// </summary>
        [DataMember]
        public string DiagramDescription { get; set; }

        /// <summary>
        /// Gets or sets additional edges.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalEdges { get; set; }

        /// <summary>
        /// Gets or sets additional nodes.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalNodes { get; set; }

        /// <summary>
        /// Gets or sets the diagram context element name.
        /// </summary>
        [DataMember]
        public string DiagramContextName { get; set; }

        /// <summary>
        /// Gets or sets the diagram context element identifier.
        /// </summary>
        [DataMember]
        public EntityId DiagramContextId { get; set; }

        /// <summary>
        /// Gets or sets the diagram context element label position.
        /// </summary>
        [DataMember]
        public double DiagramContextLabelPosition { get; set; }

        /// <summary>
        /// Gets or sets the child package diagram nodes.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementPackageDiagramNodeViewData> ChildReqPackageDiagramNodes { get; set; }

        /// <summary>
        /// Gets or sets the comma-separated stereo type hierarchy (derived by taking the StereoType chain until
        /// FormalAssociation or Class is reached).
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the diagram revision date time.
        /// </summary>
        [DataMember]
        public DateTime RevisionDateTime { get; set; }
    }
}
