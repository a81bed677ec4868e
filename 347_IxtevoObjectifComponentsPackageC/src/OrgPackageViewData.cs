/*
 * Represents one package node in organization-style trees. The extension attributes name seven
 * ViewData types by full type name, each with a property: six name a property called Packages and
 * one names AdditionalChildren. These are plain strings, so the compiler does not check that they
 * match real types. Packages holds child packages of this same type, so the data forms a recursive
 * tree held in lazy collections. AdditionalChildren accepts any ViewData subtype.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// An OrgPackageViewData instance carries information about a package element,
    /// that may be viewed in the organization browser.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.OrganizationBrowserViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.OrganizationContextViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectOrganizationElementDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectOrganizationElementsDialogData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityFromProjectsOrgViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.OrganizationProcessViewData", "Packages")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementOrgViewData", "Packages")]
    public class OrgPackageViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Typed as ViewData and not as a package type, so children of any ViewData subclass can
        /// sit here next to the Packages list.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        [DataMember]
        public PackageSortKind PackageSortKind { get; set; }

        /// <summary>
        /// Self-referencing: each child is itself an OrgPackageViewData with its own Packages,
        /// which is what makes the tree recursive to any depth.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<OrgPackageViewData> Packages { get; set; }

        /// <summary>
        /// Position is a plain long that defaults to 0; it travels next to ElementPositionId and
        /// PackageSortKind, and nothing in this class derives or validates it.
        /// </summary>
        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ElementPositionId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
    }
}
