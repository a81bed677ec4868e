namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a PackagePreviewWindow.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackagePreviewWindowData : ViewData
    {
        /// <summary>
        /// Gets or sets the simple package diagrams.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageDiagramSimpleViewData> SimplePackageDiagrams { get; set; }

        /// <summary>
        /// Gets or sets the additional children.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
    }
}
