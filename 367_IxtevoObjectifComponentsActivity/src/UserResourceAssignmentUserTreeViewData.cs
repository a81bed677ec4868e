/*
 * Carries the top node of the per-user resource-assignment tree. It holds the user's name,
 * database user id, stereotype fields and per-day workload rows. ProjectUsers holds
 * UserResourceAssignmentProjectUserTreeViewData children.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class UserResourceAssignmentUserTreeViewData : ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityResourceWorkloadPerDayViewData> WorkloadsPerDay { get; set; }

        [DataMember] public string StereoTypeName { get; set; }

        [DataMember] public EntityId StereoTypeId { get; set; }

        [DataMember] public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// This nesting gives the tree its two levels, user and then project user, and each level
        /// has its own WorkloadsPerDay collection of the same per-day type.
        /// </summary>
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<UserResourceAssignmentProjectUserTreeViewData> ProjectUsers { get; set; }

        [DataMember] public EntityId DatabaseUserId { get; set; }

        [DataMember] public DateTime TimeStamp { get; set; }
    }
}
