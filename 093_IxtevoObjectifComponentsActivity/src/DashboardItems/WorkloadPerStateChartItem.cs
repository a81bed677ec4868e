/*
 * Builds a category chart of workload per state from RequirementPerStateCalculation. Each data
 * point becomes one chart entry named after its state, with the state's icon and its workload
 * under "VALUE". Points keep the calculation's order.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems {
  public class WorkloadPerStateChartItem : DashBoardChartItemBase {
    public override Type GetDashBoardCalculation() {
      return typeof(DashboardCalculation.RequirementPerStateCalculation);
    }

    public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData) {
      var requirementsWorkloadViewData = calculationResult as RequirementsWorkloadPerStateViewData;
      if ( requirementsWorkloadViewData == null){
       return; 
      }

      // MaxValue is not set here, unlike in the date-based charts.
      foreach (var dataPoint in requirementsWorkloadViewData.RequirementWorkloadPerStateDataPoints.Items) {
        // No XValue is set; the state name and icon identify each entry instead of a date.
        resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
                                                        {
                                                          YValues = new Dictionary<string, double>
                                                                    {
                                                                      { "VALUE", dataPoint.Workload },
                                                                    },
                                                          Name = dataPoint.StateName,
                                                          Icon = dataPoint.StateIcon
                                                        });
      }
    }

    /// <summary>
    /// Overrides the base implementation with an empty body, so no defaults are applied to this
    /// chart's view data.
    /// </summary>
    public override void SetDefaultValues(DashBoardItemChartViewData resultViewData) {
    }
  }
}
