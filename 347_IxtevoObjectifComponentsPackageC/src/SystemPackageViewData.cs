namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    /// <summary>
    /// Represents a SystemPackage.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.SystemPackagesViewData", "RootPackages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SystemContextViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.RelationshipBrowserViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.ProcessViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductionBrowserComponent.ProductionBrowserViewDatas.ProductionViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewDatas.PSMViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PimBrowserComponent.PimBrowserViewDatas.PIMViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementsAndActivitiesDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementsDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.SpecificationBrowserComponent.SpecificationBrowserViewDatas.SpecificationViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas.SystemViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportPackagesDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogSelectElementsViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityFromProjectsProjectViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementGroupItemsDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementProjectViewData", "Packages")]
    public class SystemPackageViewData : ViewData
    {
        /// <summary>
        ///  The gets or sets the system package's qualified name.
        /// </summary>
        [DataMember]
        public string TechnicalName { get; set; }

        /// <summary>
        ///  Gets or sets the packages.
        /// </summary>
        /// <value>
        ///  The packages.
        /// </value>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SystemPackageViewData> Packages { get; set; }

        /// <summary>
        /// The gets or sets the system package's Name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Returns the System Package's stereotype name.
        /// </summary>
        /// <value>
        /// The stereo type name.
        /// </value>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Returns the System Package's stereotype identifier.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        ///  Gets or sets the package diagrams.
        /// </summary>
        /// <value>
        ///  The package diagrams.
        /// </value>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<PackageDiagramViewData> PackageDiagrams { get; set; }

        /// <summary>
        /// Gets or sets the source file nodes.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SourceFileViewData> SourceFiles { get; set; }

        /// <summary>
        ///  The gets or sets the system package's AssignedLanguage.
        /// </summary>
        [DataMember]
        public string AssignedLanguage { get; set; }

        /// <summary>
        /// Gets or sets the System Package' assigned file path.
        /// </summary>
        [DataMember]
        public string Path { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the System Package' assigned file path is relative.
        /// </summary>
        [DataMember]
        public bool IsRelativePath { get; set; }

        /// <summary>
        /// Gets or sets the binary files.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<BinaryFileViewData> BinaryFiles { get; set; }

        /// <summary>
        /// Gets or sets the child package diagram nodes.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<PackageDiagramReferenceViewData> ChildPackageDiagramReferences { get; set; }

        /// <summary>
        /// Gets or sets the comma-separated stereo type hierarchy (derived by taking the StereoType chain until
        /// FormalAssociation or Class is reached).
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        [DataMember]
        public long Position { get; set; }

        /// <summary>
        /// Gets or sets the element position identifier.
        /// </summary>
        [DataMember]
        public EntityId ElementPositionId { get; set; }

        /// <summary>
        /// Gets or sets the current element state view.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        /// Gets or sets the UUID.
        /// </summary>
        [DataMember]
        public Guid Uuid { get; set; }

        /// <summary>
        /// Gets or sets the package sort kind.
        /// </summary>
        [DataMember]
        public PackageSortKind PackageSortKind { get; set; }

        /// <summary>
        /// Gets or sets additional child views.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }
    }
}
