namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents the simple package diagram view data.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageDiagramSimpleViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the system package name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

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
        /// Gets or sets the simple package nodes.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageNodeSimpleViewData> SimplePackageNodes { get; set; }

        /// <summary>
        /// Gets or sets the simple package merge links.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageMergeLinkSimpleViewData> SimplePackageMergeLinks { get; set; }

        /// <summary>
        /// Gets or sets the simple package containment links.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageContainmentLinkSimpleViewData> SimplePackageContainLinks { get; set; }

        /// <summary>
        /// Gets or sets the simple package import links.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageImportLinkSimpleViewData> SimplePackageImportLinks { get; set; }
    }
}
