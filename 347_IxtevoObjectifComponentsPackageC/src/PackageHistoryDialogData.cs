/*
 * Backs a history dialog for a package: a name and a collection of entries, each wrapping a shared
 * element history entry.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Runtime.Serialization;
    using global::System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageHistoryDialogData is a ViewData representation for a PackageHistory.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageHistoryDialogData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Holds the package's history entries; an unset property is null and not an empty
        /// collection.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
