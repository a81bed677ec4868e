/*
 * Serializable row for one activity resource in the time recording report tree: planned working
 * time in total and on the first and last day, the activity's dates and id, the project user id
 * and the recorded working times of the resource.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectTimeRecordingReportingActivityResourceTreeViewData : ViewData
    {
        /// <summary>
        /// Held as a long, while ProjectTimeRecordingReportingProjectUserTreeViewData holds
        /// PlannedWorkingTime as a double, so sums across the two row types need a conversion.
        /// </summary>
        [DataMember]
        public long PlannedWorkingTime { get; set; }
        [DataMember]
        public DateTime ActivityStartDate { get; set; }
        [DataMember]
        public DateTime ActivityEndDate { get; set; }
        [DataMember]
        public EntityId ActivityId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
        [DataMember]
        public EntityId ProjectUserId { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> ActivityResourceWorkingTimes { get; set; }
        [DataMember]
        public long PlannedWorkingTimeOnFirstDay { get; set; }
        [DataMember]
        public long PlannedWorkingTimeOnLastDay { get; set; }
    }
}
