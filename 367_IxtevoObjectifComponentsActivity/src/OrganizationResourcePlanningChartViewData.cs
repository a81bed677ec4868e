using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Settings and data points for one organization resource planning chart.
    /// ReportMaxDateRelativeIntervalTimeUnit and ReportMaxDateRelativeIntervalCount together define
    /// a dynamic end date. For example, unit day with count 10 means 10 days after today.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationResourcePlanningChartViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the organization resource planning data points
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationResourcePlanningDataPointViewData> OrganizationResourcePlanningDataPoints { get; set; }

        /// <summary>
        /// Gets or sets the name of the chart
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the chart type
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 ChartType { get; set; }

        /// <summary>
        /// Gets or sets the data point interval
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public long DataPointInterval { get; set; }

        /// <summary>
        /// Gets or sets the working time unit (e.g. day).
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public TimeUnit WorkingTimeUnit { get; set; }

        /// <summary>
        /// Gets or sets the dynamic end date unit (e.g. days after today).
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public long ReportMaxDateRelativeIntervalTimeUnit { get; set; }

        /// <summary>
        /// Gets or sets the dynamic end date value (e.g. 10 days after today).
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public long ReportMaxDateRelativeIntervalCount { get; set; }

        /// <summary>
        /// Gets or sets the resource type stereotype hierarchy
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public String StereoTypeHierarchy { get; set; }
    }
}
