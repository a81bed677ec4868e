using System;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints {
    /// <summary>
    /// Represents a data point that is plotted on a <see cref="DashBoardOrganizationPerformanceChartViewModel"/>.
    /// </summary>
    public class DashBoardOrganizationPerformanceChartDataPoint {
        /// <summary>
        /// Gets and sets a formatted date of the report this data point originates from.
        /// </summary>
        public string FormattedReportDateTime { get; set; }

        /// <summary>
        /// Gets and sets the number of created requirements/user stories/test cases.
        /// </summary>
        public long? CreatedRequirements { get; set; }

        /// <summary>
        /// Gets and sets the number of accepted requirements/user stories/test cases.
        /// </summary>
        public long? AcceptedRequirements { get; set; }

        /// <summary>
        /// Gets and sets the date of the report this data point originates from.
        /// </summary>
        public DateTime ReportDateTime { get; set; }
    }
}
