/*
 * History dialog for a resource pool: the pool name and a list of entries, each wrapping one core
 * ElementHistoryEntryViewData. It mirrors ProjectHistoryDialogData but has no stereotype member.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolHistoryDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ViewDataCollection<ResourcePoolHistoryEntryViewData> HistoryEntries { get; set; }
    }

    /// <summary>
    /// Separate from ProjectHistoryEntryViewData despite having the same single member. The two are
    /// distinct data contracts and cannot stand in for each other in typed collections.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolHistoryEntryViewData : ViewData
    {
        [DataMember]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
