/*
 * Root of the organization browser tree. It holds top-level organizations, projects, resource
 * pools and other children as separate collections, plus an EntityId in EntityIdToPreload. Deeper
 * organizations hang off OrganizationBrowserOrganizationViewData.ChildOrganizations rather than
 * this root.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class OrganizationBrowserViewData : ViewData
    {
        [DataMember]
        public EntityId EntityIdToPreload { get; set; }

        [DataMember]
        public ViewDataCollection<OrganizationBrowserOrganizationViewData> ChildOrganizations { get; set; }

        [DataMember]
        public ViewDataCollection<OrganizationBrowserProjectViewData> Projects { get; set; }

        [DataMember]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

        [DataMember]
        public ViewDataCollection<ResourcePoolViewData> ResourcePools { get; set; }
    }
}
