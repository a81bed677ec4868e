/*
 * Describes one activity-resource row of the resource-assignment tree, nested under project-group,
 * project-user and resource-request nodes through their ActivityResources collections. It carries
 * planned and remaining working times with their TimeUnit fields, first- and last-day amounts,
 * activity dates and scheduling kind, and stereotype data. It also holds several project ids,
 * working-time recordings both raw and per day, and a single ProjectUser detail child. No member
 * is marked required, so omitted values arrive as null, zero, false or DateTime.MinValue.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceAssignmentActivityResourceTreeViewData : ViewData
    {
        /// <summary>
        /// Sent as a separate enum next to PlannedWorkingTime; the long value itself holds no unit.
        /// </summary>
        [DataMember]
        public TimeUnit PlannedWorkingTimeUnit { get; set; }

        [DataMember]
        public long PlannedWorkingTime { get; set; }

        [DataMember]
        public long TotalPlannedWorkingTime { get; set; }

        [DataMember]
        public TimeUnit RemainingWorkingTimeUnit { get; set; }

        [DataMember]
        public long RemainingWorkingTime { get; set; }

        [DataMember]
        public long PlannedWorkingTimeOnFirstDay { get; set; }

        [DataMember]
        public long PlannedWorkingTimeOnLastDay { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ActivityId { get; set; }

        [DataMember]
        public DateTime ActivityStartDate { get; set; }

        [DataMember]
        public DateTime ActivityEndDate { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> ActivityResourceWorkingTimes
        {
            get;
            set;
        }

        /// <summary>
        /// Per-day entries travel beside the raw recordings above, so a receiver gets both forms in
        /// one message.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceWorkingTimePerDayViewData> ActivityResourceWorkingTimesPerDay
        {
            get;
            set;
        }

        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// ResourceRequestProjectId, ProjectProjectId and ProjectGroupProjectId are independent
        /// members; nothing here keeps them equal or requires any of them to be set.
        /// </summary>
        [DataMember]
        public EntityId ResourceRequestProjectId { get; set; }

        [DataMember]
        public EntityId ProjectProjectId { get; set; }

        [DataMember]
        public EntityId ResourceRequestId { get; set; }

        /// <summary>
        /// A single child view of type ResourceAssignemntProjectUserDetailViewData, null when
        /// omitted.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ResourceAssignemntProjectUserDetailViewData ProjectUser { get; set; }

        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }
        
        [DataMember]
        public long Workload { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId ProjectGroupProjectId { get; set; }

        [DataMember]
        public long ActivityFixedPlannedWorkload { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public ActivitySchedulingKind ActivitySchedulingKind { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }

        [DataMember]
        public long ActivityWorkloadFromRequirements { get; set; }

        /// <summary>
        /// A plain DateTime whose Kind is serialized with it, so local and UTC values stay
        /// distinguishable on the wire.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
