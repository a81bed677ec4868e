/*
 * Wraps one shared element history entry so that it can appear in a package diagram's history list
 * under a package-specific type.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageDiagramHistoryEntryViewData is a ViewData representation for a PackageDiagramHistoryEntry.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageDiagramHistoryEntryViewData : ViewData
    {
        /// <summary>
        /// This is the only member; if it is null, the entry carries no history data at all.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
