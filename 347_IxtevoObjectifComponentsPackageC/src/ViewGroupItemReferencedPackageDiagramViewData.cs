namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A ViewGroupItemReferencedPackageDiagramViewData is a ViewData representation for a PackageDiagram with position information
    ///  so it can be used within a ViewGroup(-Item based on ReferenceItemViewData).
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedPackageDiagramViewData : ViewData
    {
        /// <summary>
        /// The extension attribute adds this view to ReferencedElements of
        /// ViewGroupReferenceItemViewData through a type-name string, so renaming either side
        /// breaks the link silently.
        /// </summary>
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// This stays null when the diagram has no current state.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        /// Kept last in the class, but DataContract orders members alphabetically unless Order is
        /// set, so where it is declared does not change the wire order.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
