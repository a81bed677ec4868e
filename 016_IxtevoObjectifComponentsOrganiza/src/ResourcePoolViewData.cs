using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    /// <summary>
    /// Both collections are lazy, so a pool can be listed before its users and requests are loaded.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolViewData : ViewData
    {
        [DataMember]
        public LazyViewDataCollection<ResourcePoolUserViewData> ResourcePoolUsers { get; set; }

        [DataMember]
        public LazyViewDataCollection<ResourceRequestViewData> ResourceRequests { get; set; }
    }

    /// <summary>
    /// Adds no members beyond ViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolUserViewData : ViewData
    {

    }
}
