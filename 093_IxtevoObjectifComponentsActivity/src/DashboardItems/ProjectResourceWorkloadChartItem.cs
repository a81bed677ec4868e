/*
 * Builds a resource workload chart. For each report date, in ascending order, it plots available
 * working time for users and resource requests, and planned working time for groups, users,
 * resource requests and planned work. It also passes on the chart's name, working time unit and
 * data point interval. The axis maximum is set by rounding the largest total available or planned
 * time up to its leading power of ten via GetChartAxisMaxValue. GetDevianceContextElementID maps a
 * stored chart instance to the id of its context activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems {
  public class ProjectResourceWorkloadChartItem : DashBoardChartItemBase {
    public override Type GetDashBoardCalculation() {
      return typeof(ProjectResourceWorkloadCalculation);
    }

    public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData) {
      var viewData = calculationResult as ProjectResourceWorkloadChartViewData;
      if (viewData == null) { return; }

      var dataPoints = viewData.ResourceWorkloadDataPoints.Items;
      foreach (var dataPoint in dataPoints.OrderBy(cur => cur.ReportDateTime)) {

        resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
        {
          XValue = dataPoint.ReportDateTime,
            YValues = new Dictionary<string, double>
                                                                    {
                                                                      { "AWTU", dataPoint.AvailableWorkingTimeUsers },
                                                                      { "AWTRR", dataPoint.AvailableWorkingTimeResourceRequests },
                                                                      { "PWTG", dataPoint.PlannedWorkingTimeGroups },
                                                                      { "PWTU", dataPoint.PlannedWorkingTimeUsers },
                                                                      { "PWTRR", dataPoint.PlannedWorkingTimeResourceRequests },
                                                                      { "PWTPW", dataPoint.PlannedWorkingTimePlannedWork }
                                                                    },
            Name = string.Empty,
            Icon = null
        });
      }

      resultViewData.ContextElementName = viewData.Name;
      resultViewData.Unit = viewData.WorkingTimeUnit;
      // Max throws on an empty sequence, so with no points MaxValue is left unset; for each point,
      // the larger of its total available and total planned time counts.
      if (dataPoints.Any()) {
        resultViewData.MaxValue = GetChartAxisMaxValue(0, dataPoints.Max(dp => Math.Max(dp.TotalAvailableWorkingTime, dp.TotalPlannedWorkingTime)));
      }
      resultViewData.AddtionalChartData = new Dictionary<string, object> { { "DPI", viewData.DataPointInterval } };
    }

    /// <summary>
    /// Rounds the maximum up to a multiple of the power of ten just below the range. For example, 0
    /// to 437 gives delta 437, Log10 2.64, floor 2, magnitude 100, Ceiling(4.37) = 5 and a result
    /// of 500. A zero range uses magnitude 10.
    /// </summary>
    private double GetChartAxisMaxValue(double minDataPointValue, double maxDataPointValue) {
      double deltaDataPointValue = maxDataPointValue - minDataPointValue;
      double orderOfMagnitude =
        (deltaDataPointValue == 0) ? 10 : (Math.Pow(10, Math.Floor(Math.Log10(deltaDataPointValue))));
      return Math.Ceiling(maxDataPointValue / orderOfMagnitude) * orderOfMagnitude;
    }

    /// <summary>
    /// Returns null when the context is not a ProjectResourceWorkloadChartInstance or has no
    /// context activity; unlike the cumulative flow item, there is no package fallback.
    /// </summary>
    public EntityId GetDevianceContextElementID(RiaSession session, IElement contextElement) {
      EntityId entityId = EntityService.GetEntityId(session, contextElement);
      var chartInstance = EntityService.QueryEntity(session,
        entityId) as ProjectResourceWorkloadChartInstance;
      if (chartInstance == null) {
        return null;
      }

      IElement result = chartInstance.ContextActivity;
      if (result == null) {
        return null;
      }

      return EntityService.GetEntityId(session, result);
    }
  }
}
