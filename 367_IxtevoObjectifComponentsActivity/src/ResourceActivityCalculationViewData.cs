/*
 * Holds one activity's calculated working times for a resource: planned totals, first- and
 * last-day amounts, start and end dates, status flags and working-time recordings. It is the row
 * type collected by both ProjectUserWorkloadCalculationViewData and
 * ResourceRequestWorkloadCalculationViewData.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceActivityCalculationViewData : ViewData
    {
        /// <summary>
        /// A whole-number long with no unit in this type, unlike
        /// ResourceAssignmentActivityResourceTreeViewData, which also sends PlannedWorkingTimeUnit.
        /// </summary>
        [DataMember]
        public long PlannedWorkingTime { get; set; }

        [DataMember]
        public long TotalPlannedWorkingTime { get; set; }

        [DataMember]
        public long PlannedWorkingTimeOnFirstDay { get; set; }

        [DataMember]
        public long PlannedWorkingTimeOnLastDay { get; set; }

        [DataMember]
        public bool ActivityIsStarted { get; set; }

        [DataMember]
        public bool ActivityIsFinished { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted date deserializes as DateTime.MinValue; a receiver cannot
        /// tell an omitted date from that value.
        /// </summary>
        [DataMember]
        public DateTime ActivityStartDate { get; set; }

        [DataMember]
        public DateTime ActivityEndDate { get; set; }

        [DataMember]
        public EntityId ActivityId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> ActivityResourceWorkingTimes
        {
            get;
            set;
        }

        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
