using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints {
    /// <summary>
    /// Represents a data point that shows velocity on a <see cref="DashBoardVelocityChartViewModel"/> instance.
    /// </summary>
    public class DashBoardVelocityChartDataPoint {
        /// <summary>
        /// Gets and sets the formatted date of the report this data point originates from.
        /// </summary>
        public string FormattedReportDateTime { get; set; }

        /// <summary>
        /// Gets and sets the formatted velocity.
        /// </summary>
        public string FormattedVelocity {
            get {
                // This uses the same man-days label and two-decimal format as the earned value
                // point, so velocity reads the same on both charts.
                return string.Format("{0:0.00} {1}", Velocity, LocalizationManager.Instance.Localize("AgileEarnedValuePane_ManDays"));
            }
        }

        /// <summary>
        /// Gets and sets the date of the report this data point originates from.
        /// </summary>
        public DateTime ReportDateTime { get; set; }

        /// <summary>
        /// Gets and sets the velocity.
        /// </summary>
        public double Velocity { get; set; }

        /// <summary>
        /// Gets and sets the microtimestamp of the report this data point originates from.
        /// </summary>
        public double ReportDateTimeInMicrotime { get; set; }
    }
}
