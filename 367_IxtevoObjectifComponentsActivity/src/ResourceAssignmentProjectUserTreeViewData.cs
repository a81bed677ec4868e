/*
 * Describes a project-user node of the resource-assignment tree, shaped like the project-group and
 * resource-request nodes with ActivityResources rows and WorkloadsPerDay entries. It adds user
 * identity fields: a database user id, a separate user id and a disabled flag.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceAssignmentProjectUserTreeViewData : ViewData
    {
        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string Name { get; set; }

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

        /// <summary>
        /// DatabaseUserId and UserId are distinct members;
        /// ActivityResourceProjectUserDetailViewData carries the same pair plus a full name.
        /// </summary>
        [DataMember]
        public EntityId DatabaseUserId { get; set; }

        [DataMember]
        public Boolean UserIsDisabled { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public EntityId UserId { get; set; }
    }
}
