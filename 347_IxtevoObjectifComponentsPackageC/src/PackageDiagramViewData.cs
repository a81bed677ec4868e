namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a packageDiagram.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class PackageDiagramViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the system package name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns the system package's stereotype name.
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
        /// Gets or sets the comma-separated stereo type hierarchy (derived by taking the StereoType chain until
        /// FormalAssociation or Class is reached).
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the current element state view.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        /// Gets or sets the additional children.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }
    }
}
