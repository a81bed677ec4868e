/*
 * Top-level chart result: its name, its stereotype hierarchy, the data point interval, the maximum
 * Y-axis value and the collection of data points to plot.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class OrganizationPerformanceChartViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationPerformanceChartDataPointViewData> ChartDataPoints { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public long DataPointInterval { get; set; }

        /// <summary>
        /// A long that is zero by default; nothing in this class derives it from the data points.
        /// </summary>
        [DataMember]
        public long MaxYAxisValue { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
