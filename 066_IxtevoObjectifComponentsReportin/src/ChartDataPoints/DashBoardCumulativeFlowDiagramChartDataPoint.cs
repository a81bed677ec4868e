using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints {
	/// <summary>
	/// Represents a single data-point on a <see cref="DashBoardCumulativeFlowDiagramChartViewModel"/> instance.
	/// </summary>
	public class DashBoardCumulativeFlowDiagramChartDataPoint {
		/// <summary>
		/// Gets and sets the time unit data for the chart is recorded in.
		/// </summary>
		public TimeUnit Unit { set; get; }

		/// <summary>
		/// Gets and sets a value representing the time the data-point is associated with. Relevant for times in which the project is not submitted and there is therefore no snapshot in the database the data can be taken from.
		/// </summary>
		public DateTime Date { set; get; }

		/// <summary>
		/// Gets and sets a value indicating whether the chart displays counts.
		/// </summary>
		/// <remarks>
		/// The <see cref="DashBoardCumulativeFlowDiagramChartDataPoint"/> class is shared between multiple <see cref="DashBoardCumulativeFlowDiagramChartViewModel"/> instances. The chart displays either counts or workload.
		/// </remarks>
		public bool DisplayCount { set; get; }

		/// <summary>
		/// Gets and sets the formatted date-time object as a string.
		/// </summary>
		public string FormattedDateTime { get; set; }

		/// <summary>
		/// Gets and sets a <see cref="DateTime"/> object denoting the Unix millisecond time stamp of the <see cref="Date"/>.
		/// </summary>
		public double DateTimeInMicrotime { get; set; }

		/// <summary>
		/// Gets and sets the amount of workload in user story/hours for the state 'Development Stories'.
		/// </summary>
		public double? DevelopmentStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the formatted amount of workload in user story points/hours for the state 'Development Stories'.
		/// </summary>
		public string FormattedDevelopmentStoriesWorkloadOrCount {
			get {
				// DisplayCount chooses the label only: "Requirements" for counts and "PersonDays"
				// for workload. The number itself is the same property in both cases.
				if (DisplayCount) {
					if (!DevelopmentStoriesWorkloadOrCount.HasValue) {
						return string.Empty;
					}

					// The value is joined without a format, so a double such as 2.5 is shown as
					// "2.5" in the current culture's default form, not rounded like the other
					// charts.
					return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + DevelopmentStoriesWorkloadOrCount.Value;
				}
				// A missing value gives an empty string in both branches, so a point without data
				// has no tooltip text.
				if (!DevelopmentStoriesWorkloadOrCount.HasValue) {
					return string.Empty;
				}
				// Workload mode labels the value in person-days even though Unit is also stored on
				// this point; Unit is not used here.
				return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") + ": " + DevelopmentStoriesWorkloadOrCount.Value;

			}
		}

		/// <summary>
		/// Gets and sets the amount of workload in user story/hours for the state 'Testing Stories'.
		/// </summary>
		public double? TestingStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the formatted amount of workload in user story points/hours for the state 'Testing Stories'.
		/// </summary>
		public string FormattedTestingStoriesWorkloadOrCount {
			get {
                // The same count-or-workload rule as for development stories applies to the
                // testing state.
                if (DisplayCount)
                {
				    if( !TestingStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + TestingStoriesWorkloadOrCount.Value;
                }
                else
                {
				    if( !TestingStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }
                    return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") +  ": " + TestingStoriesWorkloadOrCount.Value;
                }
			}
		}

		/// <summary>
		/// Gets and sets the amount of workload in user story/hours for the state 'Defined Stories'.
		/// </summary>
		public double? DefinedStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the formatted amount of workload in user story points/hours for the state 'Defined Stories'.
		/// </summary>
		public string FormattedDefinedStoriesWorkloadOrCount {
			get {
				// Defined stories follow the same rule: an empty string when there is no value,
				// and otherwise the label chosen by DisplayCount.
				if( DisplayCount) {
					 if( !DefinedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + DefinedStoriesWorkloadOrCount.Value;
                }
				else{
					if( !DefinedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") + ": " + DefinedStoriesWorkloadOrCount.Value;
                }
			}
		}

		/// <summary>
		/// Gets and sets the amount of workload in user story/hours for the state 'Realized Stories'.
		/// </summary>
		public double? RealizedStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the formatted amount of workload in user story points/hours for the state 'Realized Stories'.
		/// </summary>
		public string FormattedRealizedStoriesWorkloadOrCount {
			get {
				// Realized stories are formatted in the same way as the other three states.
				if( DisplayCount) {
					 if( !RealizedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + RealizedStoriesWorkloadOrCount.Value;
                }
				else{
					 if( !RealizedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") + ": " + RealizedStoriesWorkloadOrCount.Value;
                }
			}
		}

		/// <summary>
		/// Gets and sets the additive amount of workload in user story/hours for the state 'Development Stories'.
		/// </summary>
		public double? AdditiveDevelopmentStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the additive formatted amount of workload in user story points/hours for the state 'Development Stories'.
		/// </summary>
		public string FormattedAdditiveDevelopmentStoriesWorkloadOrCount {
			get {
				// The additive values are shown with the same label as the plain values, so the
				// text does not say whether a figure is cumulative.
				if( DisplayCount) {
					 if( !AdditiveDevelopmentStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + AdditiveDevelopmentStoriesWorkloadOrCount.Value;
                }
				else {
					 if( !AdditiveDevelopmentStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }
                    return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") + ": " + AdditiveDevelopmentStoriesWorkloadOrCount.Value;

                }
			}
		}

		/// <summary>
		/// Gets and sets the additive amount of workload in user story/hours for the state 'Testing Stories'.
		/// </summary>
		public double? AdditiveTestingStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the additive formatted amount of workload in user story points/hours for the state 'Testing Stories'.
		/// </summary>
		public string FormattedAdditiveTestingStoriesWorkloadOrCount {
			get {
				// The additive testing value follows the same empty-or-labelled rule.
				if( DisplayCount) {
					 if( !AdditiveTestingStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + AdditiveTestingStoriesWorkloadOrCount.Value;
                }
				else {
					 if( !AdditiveTestingStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") + ": " + AdditiveTestingStoriesWorkloadOrCount.Value;                }
			}
		}

		/// <summary>
		/// Gets and sets the additive amount of workload in user story/hours for the state 'Defined Stories'.
		/// </summary>
		public double? AdditiveDefinedStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the additive formatted amount of workload in user story points/hours for the state 'Defined Stories'.
		/// </summary>
		public string FormattedAdditiveDefinedStoriesWorkloadOrCount {
			get {
				// The additive defined value follows the same empty-or-labelled rule.
				if( DisplayCount) {
					 if( !AdditiveDefinedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + AdditiveDefinedStoriesWorkloadOrCount.Value;
                }
				else {
					 if( !AdditiveDefinedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") + ": " + AdditiveDefinedStoriesWorkloadOrCount.Value;
                }
			}
		}

		/// <summary>
		/// Gets and sets the additive amount of workload in user story/hours for the state 'Realized Stories'.
		/// </summary>
		public double? AdditiveRealizedStoriesWorkloadOrCount { get; set; }

		/// <summary>
		/// Gets and sets the additive formatted amount of workload in user story points/hours for the state 'Realized Stories'.
		/// </summary>
		public string FormattedAdditiveRealizedStoriesWorkloadOrCount {
			get {
				// The additive realized value follows the same empty-or-labelled rule and is again
				// joined without a number format.
				if( DisplayCount) {
					 if( !AdditiveRealizedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }

                    return LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements") + ": " + AdditiveRealizedStoriesWorkloadOrCount.Value;
                }
				else
				{
					 if( !AdditiveRealizedStoriesWorkloadOrCount.HasValue) {
                        return string.Empty;
                    }
                    return LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays") + ": " + AdditiveRealizedStoriesWorkloadOrCount.Value;
                }
			}
		}
	}
}
