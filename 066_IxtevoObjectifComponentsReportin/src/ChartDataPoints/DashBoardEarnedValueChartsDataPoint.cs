using System;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints {
	/// <summary>
	/// Represents a single data-point consisting of multiple x and y values on a <see cref="DashBoardEarnedValueChartsViewModel"/>.
	/// </summary>
	public class DashBoardEarnedValueChartsDataPoint {
		/// <summary>
		/// Gets and sets a value representing the millisecond-based Unix timestamp the data-point is associated with.
		/// </summary>
		public double ReportDateTimeInMicrotime { get; set; }

		/// <summary>
		/// Gets and sets a date time object denoting the point on the <see cref="DashBoardEarnedValueChartsViewModel"/> this data point is displayed on.
		/// </summary>
		public DateTime ReportDateTime { get; set; }

		/// <summary>
		/// Gets and sets the formatted date of the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedReportDateTime { get; set; }

		/// <summary>
		/// Gets and sets a value indicating whether the data-points is a placeholder for missing values in the future.
		/// </summary>
		public bool IsFutureDataPlaceHolder { get; set; }

		/// <summary>
		/// Gets and sets the planned value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double PlannedValue { get; set; }

		/// <summary>
		/// Gets and sets the formatted planned value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedPlannedValue { get { return string.Format("{0:0.00} {1}", PlannedValue, EarnedValueUnit); } }

		/// <summary>
		/// Gets and sets the schedule performance index value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double? SchedulePerformanceIndex { get; set; }

		/// <summary>
		/// Gets and sets the formatted schedule performance index at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedSchedulePerformanceIndex { get { return string.Format("{0:0.00}", SchedulePerformanceIndex); } }

		/// <summary>
		/// Gets and sets the optimal performance index.
		/// </summary>
		public int OptimalPerformanceIndex { get { return 1; } }

		/// <summary>
		/// Gets and sets the stories completed ideal workload at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double? StoriesCompletedIdealValue { get; set; }

		/// <summary>
		/// Gets and sets the cost performance index value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double? CostPerformanceIndex { get; set; }

		/// <summary>
		/// Gets and sets the formatted cost performance index at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedCostPerformanceIndex { get { return string.Format("{0:0.00}", CostPerformanceIndex); } }

		/// <summary>
		/// Gets and sets the earned value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double? EarnedValue { get; set; }

		/// <summary>
		/// Gets and sets the formatted earned value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedEarnedValue {
			get {
				// A missing earned value gives an empty string, so no label is shown instead of a
				// zero. The format gives two decimals and then the unit, for example 12.5 with
				// "EUR" becomes "12.50 EUR".
				return EarnedValue.HasValue ? string.Format("{0:0.00} {1}", EarnedValue.Value, EarnedValueUnit) : string.Empty;
			}
		}

		/// <summary>
		/// Gets and sets the actual cost value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double? ActualCost { get; set; }

		/// <summary>
		/// Gets and sets the formatted actual cost value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedActualCost {
			get {
				// A missing actual cost gives an empty label in the same way as earned value; both
				// use EarnedValueUnit as their suffix.
				return ActualCost.HasValue ? string.Format("{0:0.00} {1}", ActualCost.Value, EarnedValueUnit) : string.Empty;
			}
		}

		/// <summary>
		/// Gets and sets the velocity value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double Velocity { get; set; }

		/// <summary>
		/// Gets and sets the formatted velocity value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedVelocity {
			get {
				// Velocity is always labelled in man-days, whatever EarnedValueUnit holds, and it
				// always has two decimals, for example "3.00".
				return string.Format("{0:0.00} {1}", Velocity, LocalizationManager.Instance.Localize("AgileEarnedValuePane_ManDays"));
			}
		}

		/// <summary>
		/// Gets and sets the estimated completion value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double EstimatedCompletion { get; set; }

		/// <summary>
		/// Gets and sets the estimate at complete value at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double EstimateAtComplete { get; set; }

		/// <summary>
		/// Gets and sets the stories completed incremental workload at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double StoriesCompletedWorkload { get; set; }

		/// <summary>
		/// Gets and sets the formatted stories completed incremental workload at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedStoriesCompletedWorkload {
			get {
				// The completed workload uses the man-days label and not EarnedValueUnit, so it is
				// shown in man-days even when the earned value figures use another unit.
				return string.Format("{0:0.00} {1}", StoriesCompletedWorkload, LocalizationManager.Instance.Localize("AgileEarnedValuePane_ManDays"));
			}
		}

		/// <summary>
		/// Gets and sets the stories planned workload at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public double StoriesPlannedWorkload { get; set; }

		/// <summary>
		/// Gets and sets the formatted stories planned incremental workload at the point in time denoted by the <see cref="ReportDateTime"/> property.
		/// </summary>
		public string FormattedStoriesPlannedWorkload {
			get {
				// The planned workload follows the same man-days rule; when its value is 0 it
				// still shows "0.00" followed by the label.
				return string.Format("{0:0.00} {1}", StoriesPlannedWorkload, LocalizationManager.Instance.Localize("AgileEarnedValuePane_ManDays"));
			}
		}

		/// <summary>
		/// Gets and sets the originating EarnedValueUnit from this data-point.
		/// </summary>
		public string EarnedValueUnit { get; set; }
	}
}
