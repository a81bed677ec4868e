/*
 * Serializable row for one activity in the time recording report tree: its dates, name and
 * stereotype, planned and actual working time and their difference, the working time per interval,
 * extra values, lazily loaded extra rows and the path of its parent in the hierarchy as a string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectTimeRecordingReportingActivityTreeViewData : ViewData
    {
        [DataMember]
        public DateTime StartDate { get; set; }
        [DataMember]
        public DateTime EndDate { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<WorkingTimePerIntervalViewData> WorkingTimePerInterval { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        /// <summary>
        /// Actual time and the difference are doubles while planned time is a long; this type does
        /// not compute WorkingTimeDifference and carries only the value it is given.
        /// </summary>
        [DataMember]
        public double ActualWorkingTime { get; set; }
        [DataMember]
        public long PlannedWorkingTime { get; set; }
        [DataMember]
        public double WorkingTimeDifference { get; set; }
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
        [DataMember]
        public string ParentHierarchyPath { get; set; }
    }
}
