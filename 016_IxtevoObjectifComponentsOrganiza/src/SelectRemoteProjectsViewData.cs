/*
 * Holds the list of AvailableRemoteProjectViewData rows. Each row carries its own IsSelected flag,
 * so selection state travels with the items rather than in a separate list.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class SelectRemoteProjectsViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<AvailableRemoteProjectViewData> AvailableRemoteProjects { get; set; }
    }
}
