/*
 * Provides the schedule performance index KPI under the key "SPI", reported in a plain count unit.
 * The detailed type only chooses between the by-costs and the workload calculation, with workload
 * as the default. CopyCalculationDataToItem takes the data point that
 * AgileEarnedValueDataPointHelper.GetNearestDataPointToToday returns, publishes its SPI and
 * derives a status from it.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems {
  public class SchedulePerformanceIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase {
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

    protected override string GetKey() {
      return "SPI";
    }

    protected override DashBoardReportingUnit GetReportingUnit() {
      // SPI is a ratio, so the unit is Count whichever detailed type is chosen.
      return DashBoardReportingUnit.Count;
    }

    public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData) {
      var kpiCalculationResult = calculationResult as AgileEarnedValuePaneData;
      if (kpiCalculationResult == null) {
        return;
      }

      // If no point is returned, neither Value nor KPIStatus is changed.
      var nearestDataPoint = AgileEarnedValueDataPointHelper.GetNearestDataPointToToday(
        kpiCalculationResult.AgileEarnedValueDataPoints.Items);
      if (nearestDataPoint == null) {
        return;
      }
      // Only an index strictly above 1 counts as ahead of schedule; exactly 1.0, like 0.8, is
      // reported as behind.
      bool isHighest = nearestDataPoint.ScheduledPerformanceIndex > 1;
      resultViewData.Value = nearestDataPoint.ScheduledPerformanceIndex;
      // KPIStatus stores the enum value as a long.
      resultViewData.KPIStatus = isHighest ? (long)KeyPerformanceIndicatorStatus.AheadOfSchedule : (long)KeyPerformanceIndicatorStatus.BehindOfSchedule;
    }
  }
}
