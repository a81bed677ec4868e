/*
 * Data contracts for time-recording rows grouped by cost center.
 * CostCenterWorkingTimePerDayViewData is one dated entry with working, planned and availability
 * totals stored as long integers. CostCenterTimeRecordingViewData groups those daily entries under
 * one cost center and adds a free-form value map plus lazily loaded extra rows.
 * ProjectTimeRecordingReportingCostCenterTreeViewData has the same shape but holds interval-based
 * entries instead of daily ones and has no cost center id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class CostCenterWorkingTimePerDayViewData : ViewData
    {
        /// <summary>
        /// One entry per date; the three totals below are all counted for this date.
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public long WorkingTime { get; set; }

        [DataMember]
        public long PlannedWorkingTime { get; set; }

        [DataMember]
        public long TotalAvailability { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class CostCenterTimeRecordingViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Eager child collection of daily entries, unlike AdditionalChildRows, which is marked
        /// lazy.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CostCenterWorkingTimePerDayViewData> CostCenterWorkingTimesPerDay { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId CostCenterId { get; set; }

        /// <summary>
        /// Values are typed as object, so DataContractSerializer can only handle runtime types it
        /// knows as known types.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        /// <summary>
        /// Declared with the base ViewData type, so these rows may be of any ViewData subtype.
        /// </summary>
        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string ShortName { get; set; }
    }

    /// <summary>
    /// Same members as CostCenterTimeRecordingViewData except that time is grouped per interval and
    /// no cost center id is present.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectTimeRecordingReportingCostCenterTreeViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<WorkingTimePerIntervalViewData> WorkingTimePerInterval { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string ShortName { get; set; }
    }
}
