namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints {
    /// <summary>
	/// Represents a data point that is plotted on a <see cref="DashBoardWorkloadPerStateViewModel"/>.
	/// </summary>
	public class DashBoardWorkloadPerStateDataPoint {
        /// <summary>
        /// Value
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Value as Percentage
        /// </summary>
        public string ValueAsPercentage { get; set; }

        /// <summary>
        /// Is used for the fake pie, where we display a grey circle that represent a placeholder value
        /// </summary>
        public bool IsPlaceholderValue { get; set; }

        /// <summary>
        /// The tooltip displayed when hovering over a piece of the pie
        /// </summary>
        public string Tooltip { get; set; }
    }
}
