using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Converters;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints {
    /// <summary>
    /// Represents a single data-point on a <see cref="DashBoardProjectResourceWorkloadChartViewModel"/>.
    /// </summary>
    public class DashBoardProjectResourceWorkloadChartDataPoint {
        /// <summary>
        /// Gets and sets the <see cref="TimeUnit"/> of the data that is displayed.
        /// </summary>
        public TimeUnit Unit { get; set; }

        /// <summary>
        /// Gets and sets a date time object denoting the point-in-time the represented values have been taken from.
        /// </summary>
        public DateTime ReportDateTime { get; set; }

        /// <summary>
        /// Gets and sets the formatted report date time.
        /// </summary>
        public string FormattedReportDateTime { get; set; }

        /// <summary>
        /// Gets and sets the value showing the amount of time allocated to project users that the represented project has at its disposal.
        /// </summary>
        public double? AvailableWorkingTimeUsers { get; set; }

        /// <summary>
        /// Gets and sets the formatted string showing the amount of time allocated to project users that the represented project has at its disposal.
        /// </summary>
        public string FormattedAvailableWorkingTimeUsers {
            get {
                // When the value is missing the label is empty, so the chart shows no "0" label
                // for that point. The same rule applies to every formatted property in this class.
                if (!AvailableWorkingTimeUsers.HasValue) {
                    return string.Empty;
                }

                // The value is formatted in this point's Unit; if Unit is not set, the enum
                // default is used.
                return ChartTimeUnitConverter.ConvertToFormattedString(AvailableWorkingTimeUsers.Value, Unit);
            }
        }

        /// <summary>
        /// Gets and sets the value showing the amount of time allocated to resource requests that the represented project has at its disposal.
        /// </summary>
        public double? AvailableWorkingTimeResourceRequests { get; set; }

        /// <summary>
        /// Gets and sets the formatted string showing the amount of time allocated to resource requests that the represented project has at its disposal.
        /// </summary>
        public string FormattedAvailableWorkingTimeResourceRequests {
            get {
                // Empty when there is no value for resource requests, which leaves a gap in the
                // label instead of showing zero.
                if (!AvailableWorkingTimeResourceRequests.HasValue) {
                    return string.Empty;
                }

                // Available resource-request time uses the same one-decimal format and unit label
                // as every series in this class, so the series stay comparable.
                return ChartTimeUnitConverter.ConvertToFormattedString(AvailableWorkingTimeResourceRequests.Value, Unit);
            }
        }

        /// <summary>
        /// Gets and sets the value showing the amount of time allocated to project users in the represented project.
        /// </summary>
        public double? PlannedWorkingTimeUsers { get; set; }

        /// <summary>
        /// Gets and sets the formatted string showing the amount of time allocated to project users in the represented project.
        /// </summary>
        public string FormattedPlannedWorkingTimeUsers {
            get {
                // A missing planned user time gives an empty label instead of an empty "0 unit".
                if (!PlannedWorkingTimeUsers.HasValue) {
                    return string.Empty;
                }

                // For example, 12.04 with Unit Hour gives "12" followed by the localized hour
                // label, because "0.#" rounds 12.04 to one decimal and drops the zero.
                return ChartTimeUnitConverter.ConvertToFormattedString(PlannedWorkingTimeUsers.Value, Unit);
            }
        }

        /// <summary>
        /// Gets and sets the value showing the amount of time allocated to resource groups in the represented project.
        /// </summary>
        public double? PlannedWorkingTimeGroups { get; set; }

        /// <summary>
        /// Gets and sets the formatted string showing the amount of time allocated to resource groups in the represented project.
        /// </summary>
        public string FormattedPlannedWorkingTimeGroups {
            get {
                // A missing group allocation gives an empty label.
                if (!PlannedWorkingTimeGroups.HasValue) {
                    return string.Empty;
                }

                // Group time shares the point-wide Unit, so all series on one point must be
                // recorded in the same unit.
                return ChartTimeUnitConverter.ConvertToFormattedString(PlannedWorkingTimeGroups.Value, Unit);
            }
        }

        /// <summary>
        /// Gets and sets the value showing the amount of time allocated to resource requests in the represented project.
        /// </summary>
        public double? PlannedWorkingTimeResourceRequests { get; set; }

        /// <summary>
        /// Gets and sets the formatted string showing the amount of time allocated to resource requests in the represented project.
        /// </summary>
        public string FormattedPlannedWorkingTimeResourceRequests {
            get {
                // A missing resource-request allocation gives an empty label.
                if (!PlannedWorkingTimeResourceRequests.HasValue) {
                    return string.Empty;
                }

                return ChartTimeUnitConverter.ConvertToFormattedString(PlannedWorkingTimeResourceRequests.Value, Unit);
            }
        }

        /// <summary>
        /// Gets and sets the value showing the amount of time allocated to planned work in the represented project.
        /// </summary>
        public double? PlannedWorkingTimePlannedWork { get; set; }

        /// <summary>
        /// Gets and sets the formatted string showing the amount of time allocated to planned work in the represented project.
        /// </summary>
        public string FormattedPlannedWorkingTimePlannedWork {
            get {
                // A missing planned-work time gives an empty label.
                if (!PlannedWorkingTimePlannedWork.HasValue) {
                    return string.Empty;
                }

                // Planned work is formatted with the same converter and unit as the other series
                // of this point.
                return ChartTimeUnitConverter.ConvertToFormattedString(PlannedWorkingTimePlannedWork.Value, Unit);
            }
        }
    }
}
