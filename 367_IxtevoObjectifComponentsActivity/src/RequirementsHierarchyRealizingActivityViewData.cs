/*
 * Describes an activity that realizes a requirement, as a row in the requirements hierarchy. It
 * holds the activity's id, name, stereotype and current state with icon, start and end dates,
 * duration with DurationUnit, workload with WorkloadUnit and a relative workload. Activity-level
 * values come alongside: ActivityFixedPlannedWorkload, ActivityWorkloadFromRequirements and
 * ActivitySchedulingKind. It also carries a value bag, lazy additional rows and two separate
 * timestamps, one for the row and one for the activity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RequirementsHierarchyRealizingActivityViewData : ViewData
    {
        /// <summary>
        /// A double, whereas Workload and the activity workloads are longs, so only this member can
        /// hold a fraction.
        /// </summary>
        [DataMember]
        public double RelativeWorkload { get; set; }

        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        /// <summary>
        /// StartDate and EndDate are non-nullable; no ordering between them is enforced in this
        /// type.
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Duration has meaning only together with DurationUnit, and Workload only with
        /// WorkloadUnit; no conversion happens here.
        /// </summary>
        [DataMember]
        public TimeUnit DurationUnit { get; set; }

        [DataMember]
        public long Duration { get; set; }

        [DataMember]
        public long Workload { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public String CurrentStateName { get; set; }

        [DataMember]
        public EntityId ActivityId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// ActivityFixedPlannedWorkload and ActivityWorkloadFromRequirements are separate longs;
        /// this type does not relate either of them to Workload.
        /// </summary>
        [DataMember]
        public long ActivityFixedPlannedWorkload { get; set; }

        [DataMember]
        public ActivitySchedulingKind ActivitySchedulingKind { get; set; }

        [DataMember]
        public long ActivityWorkloadFromRequirements { get; set; }

        /// <summary>
        /// TimeStamp and ActivityTimeStamp are independent values; both are written as
        /// DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public DateTime ActivityTimeStamp { get; set; }
    }
}
