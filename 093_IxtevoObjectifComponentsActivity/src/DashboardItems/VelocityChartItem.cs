/*
 * Builds a velocity chart for an Activity from VelocityChartAgileEarnedValueCalculation.
 * CopyCalculationDataToItem sorts the velocity data points by date and adds one chart point for
 * each, holding its velocity (VC). The sprint duration is attached to every point and once more in
 * AddtionalChartData, and the axis maximum comes from the calculation's MaxValueVelocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems {
  public class VelocityChartItem : DashBoardChartItemBase {
    public override Type GetDashBoardCalculation() {
      return typeof(VelocityChartAgileEarnedValueCalculation);
    }

    public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData) {
      // Any context other than an Activity throws, while a result of the wrong type only leaves
      // the chart empty.
      if (contextElement as Activity == null) {
        throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
      }

      var aeViewData = calculationResult as AgileEarnedValuePaneData;
      if (aeViewData == null) { return; }
      foreach (
        var dataPoint in aeViewData.VelocityDataPoints.Items.OrderBy(cur => cur.Date)) {
        resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
                                                        {
                                                          XValue = dataPoint.Date,
                                                          YValues = new Dictionary<string, double>
                                                                    {
                                                                      { "VC", dataPoint.Velocity },
                                                                      { "SPRINTDURATION", aeViewData.SprintDuration}
                                                                    },
                                                          Name = string.Empty,
                                                          Icon = null
                                                        });
      }
      resultViewData.MaxValue = aeViewData.MaxValueVelocity;
      // SPRINTDURATION is sent both per point as a double and here once as a chart-wide value.
      resultViewData.AddtionalChartData = new Dictionary<string, object> { { "SPRINTDURATION", aeViewData.SprintDuration } };
    }
  }
}
