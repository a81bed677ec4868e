/*
 * Browser node for a resource pool, held in OrganizationBrowserViewData.ResourcePools. The pool
 * carries name and stereotype details plus collections of users and resource requests.
 * ResourcePoolUserViewData adds a UserId to the same four name and stereotype fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Both child lists are LazyViewDataCollection, like the organization node's
        /// AdditionalChildren and the project's value streams. The root's collections are plain
        /// ViewDataCollection.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<ResourcePoolUserViewData> ResourcePoolUsers { get; set; }

        [DataMember]
        public LazyViewDataCollection<ResourceRequestViewData> ResourceRequests { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolUserViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// The only member beyond the shared name and stereotype set. It is an EntityId, not a
        /// login string as in UserViewData.
        /// </summary>
        [DataMember]
        public EntityId UserId { get; set; }
    }
}
