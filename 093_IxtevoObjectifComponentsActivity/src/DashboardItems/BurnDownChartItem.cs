/*
 * Builds burn-down chart data for an Activity from the agile earned value calculation's result.
 * The dashboard framework asks GetDashBoardCalculation which calculation to run, then passes its
 * result to CopyCalculationDataToItem. That method sorts the data points by date and emits one
 * chart point per date with three series: planned workload (SPW), an ideal straight-line burn
 * (IDEAL) and remaining workload (SCW). The private helpers compute those values, and the ideal
 * line is measured against the span from the first to the last data point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems {
  public class BurnDownChartItem : DashBoardChartItemBase {
    public override Type GetDashBoardCalculation() {
      return typeof(AgileEarnedValueCalculation);
    }

    public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData) {
      // Any context that is not an Activity is rejected with an exception before the calculation
      // result is looked at.
      if (contextElement as Activity == null) {
        throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
      }

      var aeViewData = calculationResult as AgileEarnedValuePaneData;
      if (aeViewData == null) {
        return;
      }

      var orderedDataPoints = aeViewData.AgileEarnedValueDataPoints.Items.OrderBy(cur => cur.Date);
      // First() and Last() need at least one data point; with none the chart stays empty.
      if (!orderedDataPoints.Any()) {
        return;
      }
      DateTime iterationStartDateTime = orderedDataPoints.First().Date;
      TimeSpan iterationDuration = orderedDataPoints.Last().Date - iterationStartDateTime;
      // TimeSpan.Days truncates, so a span of 9 days 23 hours counts as 9; this whole-day count is
      // the denominator of the ideal line.
      int iterationDays = iterationDuration.Days;

      foreach (var dataPoint in orderedDataPoints) {
        // IDEAL uses each point's own planned workload, so a change of scope shifts the ideal line
        // from that date on rather than only at the start.
        resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
                                                        {
                                                          XValue = dataPoint.Date,
                                                          YValues = new Dictionary<string, double>
                                                                    {
                                                                      { "SPW", CalculatePlanedEffort(dataPoint.StoriesPlannedWorkload) },
                                                                      { "IDEAL", CalculateIdealEffort(dataPoint.StoriesPlannedWorkload, CalculateDayDifference(iterationStartDateTime,dataPoint.Date), iterationDays) },
                                                                      { "SCW",CalculateActualEffort(dataPoint.StoriesPlannedWorkload, dataPoint.StoriesCompletedWorkload) }
                                                                    },
                                                          Name = string.Empty,
                                                          Icon = null
                                                        });
      }
      // The axis maximum is taken from the completed-stories maximum the calculation supplies, not
      // from the series values built above.
      resultViewData.MaxValue = aeViewData.MaxValueStoriesCompleted;
    }

    private double CalculateDayDifference(DateTime startDateTime, DateTime endDateTime) {
      return (endDateTime - startDateTime).Days;
    }

    private double CalculatePlanedEffort(double storiesPlannedWorkload) {
      return storiesPlannedWorkload;
    }

    /// <summary>
    /// Remaining work: a planned 40 with 15 completed gives 25.
    /// </summary>
    private double CalculateActualEffort(double storiesPlannedWorkload, double storiesCompletedWorkload) {
      return storiesPlannedWorkload - storiesCompletedWorkload;
    }

    /// <summary>
    /// Straight line from the full planned workload at index 0 down to zero at index equal to days.
    /// For example, planned 40, days 10 and index 5 give -(40/10)*5+40 = 20.
    /// </summary>
    private double CalculateIdealEffort(double storiesPlannedWorkload, double index, int days) {
      return (-(storiesPlannedWorkload / days) * index) + storiesPlannedWorkload;
    }
  }
}
