/*
 * Wraps one shared element history entry so that it can sit in a package's history list.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageHistoryEntryViewData is a ViewData representation for a PackageHistoryEntry.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageHistoryEntryViewData : ViewData
    {
        /// <summary>
        /// This is the only member; all history details are read through this nested view, which
        /// stays null if never set.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
