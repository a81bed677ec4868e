/*
 * Wraps one core ElementHistoryEntryViewData so project history entries serialize under this
 * component's namespace. ResourcePoolHistoryEntryViewData has the same shape but is a separate
 * contract.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectHistoryEntryViewData : ViewData
    {
        [DataMember]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
