/*
 * Resource pool picker tree. The dialog root holds a name plus top-level organizations and pools.
 * Each organization node holds child organizations and its own pools in turn, so the tree can nest
 * to any depth, and pool nodes end each branch.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class SelectResourcePoolsDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The root has no stereotype fields, unlike the organization nodes. Code walking the tree
        /// must treat the root apart from the recursive node type.
        /// </summary>
        [DataMember]
        public ViewDataCollection<SelectResourcePoolsDialogOrganizationViewData> ChildOrganizations { get; set; }
        
        [DataMember]
        public ViewDataCollection<SelectResourcePoolsDialogResourcePoolViewData> ResourcePools { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class SelectResourcePoolsDialogOrganizationViewData : ViewData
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
        /// Recursive: holds the same type as the enclosing class. Nothing sets a default, so a walk
        /// must handle both null and empty here. These collections are plain ViewDataCollection,
        /// not lazy as in the browser tree.
        /// </summary>
        [DataMember]
        public ViewDataCollection<SelectResourcePoolsDialogOrganizationViewData> ChildOrganizations { get; set; }

        [DataMember]
        public ViewDataCollection<SelectResourcePoolsDialogResourcePoolViewData> ResourcePools { get; set; }
    }

    /// <summary>
    /// Leaf of the picker tree.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class SelectResourcePoolsDialogResourcePoolViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
