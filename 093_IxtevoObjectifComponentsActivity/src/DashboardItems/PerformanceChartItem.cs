/*
 * Supplies a chart of the schedule performance index (SPI) and cost performance index (CPI) over
 * time for an Activity. The selected detailed type picks the calculation: costs uses
 * AgileEarnedValueByCostsCalculation, while workload, the default, uses
 * AgileEarnedValueCalculation. CopyCalculationDataToItem then copies both indices of each data
 * point, sorted by date, into one chart point.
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
  public class PerformanceChartItem : DashBoardChartItemBase {
    /// <summary>
    /// Only these two kinds are offered for this item; any value other than costs falls through to
    /// the workload calculation in GetDashBoardCalculation.
    /// </summary>
    public override IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes {
      get {
        yield return DashBoardItemDetailedType.EarnedValueKind_Workload;
        yield return DashBoardItemDetailedType.EarnedValueKind_Costs;
      }
    }

    public override DashBoardItemDetailedType DefaultDetailedType {
      get { return DashBoardItemDetailedType.EarnedValueKind_Workload; }
    }

    public override Type GetDashBoardCalculation() {
      if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs) {
        return typeof(AgileEarnedValueByCostsCalculation);
      }
      return typeof(AgileEarnedValueCalculation);
    }

    public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData) {
      // A non-Activity context raises an exception, while a result of the wrong type only leaves
      // the chart empty.
      if (contextElement as Activity == null) {
        throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
      }
      var aeViewData = calculationResult as AgileEarnedValuePaneData;
      if (aeViewData == null) { return; }
      // Sorting by date gives the chart a left-to-right time axis whatever order the calculation
      // produced.
      foreach (var dataPoint in aeViewData.AgileEarnedValueDataPoints.Items.OrderBy(cur => cur.Date)) {
        resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
                                                        {
                                                          XValue = dataPoint.Date,
                                                          YValues = new Dictionary<string, double>
                                                                    {
                                                                      { "SPI", dataPoint.ScheduledPerformanceIndex },
                                                                      { "CPI", dataPoint.CostPerformanceIndex },
                                                                    },
                                                          Name = string.Empty,
                                                          Icon = null
                                                        });
      }
      // The axis maximum comes from the calculation rather than from the SPI and CPI values added
      // here.
      resultViewData.MaxValue = aeViewData.MaxValuePerformanceIndex;
    }
  }
}
