/*
 * Organization node of the browser tree. ChildOrganizations nests the same type, so organizations
 * form a tree of any depth. Projects holds project nodes, and AdditionalChildren holds any other
 * ViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class OrganizationBrowserOrganizationViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public ViewDataCollection<OrganizationBrowserOrganizationViewData> ChildOrganizations { get; set; }

        [DataMember]
        public ViewDataCollection<OrganizationBrowserProjectViewData> Projects { get; set; }

        /// <summary>
        /// Typed as LazyViewDataCollection, whereas the root OrganizationBrowserViewData uses a
        /// plain ViewDataCollection for its AdditionalChildren. Code copying children between root
        /// and node must handle both collection types.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }
    }
}
