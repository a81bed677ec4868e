using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.LicenseReportChart
{
    /// <summary>
    ///     A class that represents a point in a line chart (reportDateTime, (floating) allocated license type X, ... , (floating) allocated license type N)
    /// </summary>
    public class LicenseReportChartDataPoint
    {
        /// <summary>
        /// One sample on the chart: the report time and the allocated floating and named-user
        /// license counts.
        /// </summary>
        public DateTime ReportDateTime { get; set; }
        /// <summary>
        /// Text shown for this point on the chart.
        /// </summary>
        public string DisplayReportDateTimeText { get; set; }
        public long AllocatedFloating { get; set; }
        public long AllocatedNamedUser { get; set; }
    }
}
