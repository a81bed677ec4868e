/*
 * Carries a resource workload chart: its series of data points, a name, the unit of the working
 * times, the data-point interval, the report date range, a child view with chart settings and a
 * stereotype hierarchy. It is the ProjectResourceWorkloadChart child of
 * ProjectPlanWithWorkloadChartViewData.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectResourceWorkloadChartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceWorkloadDataPointViewData> ResourceWorkloadDataPoints { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string Name { get; set; }
        /// <summary>
        /// The data points carry no unit of their own, so this field is the only unit given for the
        /// chart's working times.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit WorkingTimeUnit { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long DataPointInterval { get; set; }
        /// <summary>
        /// Both report dates are non-nullable and read as DateTime.MinValue when never set, and
        /// this type does not check their order.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime ReportMinDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime ReportMaxDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceWorkloadChartInstanceSettingsViewData ChartSettings { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string StereoTypeHierarchy { get; set; }
    }
}
