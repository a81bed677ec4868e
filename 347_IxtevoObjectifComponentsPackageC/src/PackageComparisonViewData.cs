/*
 * Models a package tree for a comparison. Each node carries a technical name, a path with a flag
 * for whether that path is relative, its sub-packages as the same type, and its source files as
 * SourceFileComparisonViewData entries. Sub-packages sit in a lazy collection, while source files
 * sit in a plain ViewData collection.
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
    ///  A PackageComparisonViewData is the ViewData representation for a package during a comparison operation.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageComparisonViewData : ViewData
    {
        [DataMember]
        public String TechnicalName { get; set; }

        [DataMember]
        public String Path { get; set; }

        /// <summary>
        /// Path alone does not say how it should be resolved, so read it together with this flag.
        /// </summary>
        [DataMember]
        public bool IsRelativePath { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<PackageComparisonViewData> SubPackages { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SourceFileComparisonViewData> SourceFiles { get; set; }
    }
}
