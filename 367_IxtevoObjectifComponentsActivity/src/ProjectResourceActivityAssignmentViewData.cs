/*
 * Forms the root of a resource-assignment tree. It holds one project node, collections of
 * project-group, project-user and resource-request nodes, grid column definitions and view
 * settings. The group, user and request node types each nest
 * ResourceAssignmentActivityResourceTreeViewData rows in their ActivityResources collections, so
 * one serialized root carries the whole tree in a single message. Units are sent here as
 * WorkloadUnit and TimeUnit enum fields.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectResourceActivityAssignmentViewData : ViewData
    {
        /// <summary>
        /// Object-typed values need runtime types the serializer knows, the same rule as for the
        /// other AdditionalValues dictionaries in this namespace.
        /// </summary>
        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceAssignmentProjectGroupTreeViewData> ProjectGroups { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceAssignmentProjectUserTreeViewData> ProjectUsers { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        /// <summary>
        /// A single child view, unlike the three node collections beside it.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ResourceAssignmentProjectTreeViewData Project { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceAssignmentResourceRequestTreeViewData> ResourceRequests { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        [DataMember]
        public TimeUnit TimeUnit { get; set; }
    }
}
