/*
 * Backs a history dialog for a package diagram: a name plus a collection of entries, each wrapping
 * a shared element history entry.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageDiagramHistoryDialogData is a ViewData representation for a PackageDiagramHistory.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageDiagramHistoryDialogData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Each entry wraps an ElementHistoryEntryViewData, so the history fields are read through
        /// that nested view and not from the entry itself.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PackageDiagramHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
