/*
 * Describes a package shown inside a package node tree: a name, a stereotype, the current state as
 * raw icon bytes, a name and an id, a query-only flag, and three child collections.
 * PackageDiagrams is typed to this component's diagram view data. AdditionalDiagrams and
 * AdditionalElements accept any ViewData and are marked as extension collections. Unlike most of
 * its siblings, the state arrives flattened into three fields and not as a nested
 * CurrentElementStateViewData.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageNodePackageViewData is used in a PackageNode viewtree as a subelement of the
    ///  context package.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageNodePackageViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Raw icon bytes; this class neither interprets nor checks their format.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public String CurrentStateName { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageNodePackageDiagramViewData> PackageDiagrams { get; set; }

        [DataMember]
        public Boolean IsQueryOnly { get; set; }

        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalDiagrams { get; set; }

        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalElements { get; set; }
    }
}
