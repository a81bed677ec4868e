/*
 * Holds one point of the workload chart: its report times and its planned and available working
 * times. Each of these times is stored as a total and also split by source, such as users, groups,
 * resource requests and planned work.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectResourceWorkloadDataPointViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime ReportDateTime { get; set; }
        /// <summary>
        /// Totals and their parts are stored separately, and nothing here sums the parts. A total
        /// therefore need not equal the sum of its parts unless the code that fills the point makes
        /// it so.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double TotalPlannedWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double PlannedWorkingTimeUsers { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double PlannedWorkingTimeGroups { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double PlannedWorkingTimeResourceRequests { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double PlannedWorkingTimePlannedWork { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double TotalAvailableWorkingTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double AvailableWorkingTimeUsers { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public double AvailableWorkingTimeResourceRequests { get; set; }
        /// <summary>
        /// ReportStartDateTime sits beside ReportDateTime, and no check here relates the two.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime ReportStartDateTime { get; set; }
    }
}
