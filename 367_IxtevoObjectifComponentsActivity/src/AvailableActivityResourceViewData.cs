/*
 * Describes a resource that can be assigned to an activity: a project user, project group or
 * resource request, with its project, its daily available working time, and flags for pattern and
 * inactive resources. Project group memberships come as a child view collection, and resource
 * request memberships come as a plain list of ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class AvailableActivityResourceViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public EntityId ProjectUserId { get; set; }

        [DataMember]
        public EntityId ProjectGroupId { get; set; }

        /// <summary>
        /// The user, group and request ids sit side by side, and nothing here ensures that only one
        /// of them is set.
        /// </summary>
        [DataMember]
        public EntityId ResourceRequestId { get; set; }

        [DataMember]
        public EntityId ProjectId { get; set; }

        [DataMember]
        public Int64 AvailableWorkingTimePerDay { get; set; }

        [DataMember]
        public Boolean IsPatternResource { get; set; }

        [DataMember]
        public List<EntityId> MemberOfResourceRequestIds { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableActivityResourceProjectGroupMemberViewData> MemberOfProjectGroups { get; set; }

        [DataMember]
        public Boolean IsInactive { get; set; }
    }
}
