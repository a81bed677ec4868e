/*
 * Describes a resource-request node of the resource-assignment tree, shaped like the project-group
 * node but adding a ResourcePoolId. Its ActivityResources rows are the same
 * ResourceAssignmentActivityResourceTreeViewData type used under group and user nodes.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceAssignmentResourceRequestTreeViewData : ViewData
    {
        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        /// <summary>
        /// Elements are typed as base ViewData, so any derived row type can appear if the
        /// serializer knows it.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ResourcePoolId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData> ActivityResources
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceWorkloadPerDayViewData> WorkloadsPerDay { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
