/*
 * Serializable row for one project user in the time recording report tree, held in the
 * ProjectUsers collection of ProjectTimeRecordingReportingViewData. Besides the user's own totals
 * and per-interval times, it nests three child collections, of activity resource rows, activity
 * rows and cost center rows, so the report tree branches below each user. Four separate flags
 * report the disabled and active state of the row, the user and the database user.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectTimeRecordingReportingProjectUserTreeViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Two ids are kept, DatabaseUserId here and UserId further down, and each has its own
        /// disabled flag.
        /// </summary>
        [DataMember]
        public EntityId DatabaseUserId { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<WorkingTimePerIntervalViewData> WorkingTimePerInterval { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public double ActualWorkingTime { get; set; }
        /// <summary>
        /// A double here, while the activity and resource rows hold PlannedWorkingTime as a long.
        /// </summary>
        [DataMember]
        public double PlannedWorkingTime { get; set; }
        [DataMember]
        public double WorkingTimeDifference { get; set; }
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectTimeRecordingReportingActivityResourceTreeViewData> ActivityResources { get; set; }
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
        [DataMember]
        public bool IsDisabled { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public bool UserIsDisabled { get; set; }
        [DataMember]
        public bool DatabaseUserIsDisabled { get; set; }
        [DataMember]
        public EntityId UserId { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectTimeRecordingReportingActivityTreeViewData> Activities { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectTimeRecordingReportingCostCenterTreeViewData> CostCenters { get; set; }
    }
}
