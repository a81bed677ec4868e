/*
 * Provides the planned value key performance indicator under the key "PV". The detailed type
 * decides both the calculation (by costs or by workload, with workload as the default) and the
 * unit, which is currency for costs and person days otherwise, so the two stay paired.
 * CopyCalculationDataToItem reads the single data point that
 * AgileEarnedValueDataPointHelper.GetNearestDataPointToToday returns and publishes its
 * PlannedValue.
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
  public class PlanedValueIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase {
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
      return "PV";
    }

    /// <summary>
    /// Must agree with GetDashBoardCalculation: a costs calculation yields currency amounts, and a
    /// workload calculation yields person days.
    /// </summary>
    protected override DashBoardReportingUnit GetReportingUnit() {
      if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs) {
        return DashBoardReportingUnit.Currency;
      }
      return DashBoardReportingUnit.PersonDays;
    }

    public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData) {
      // A result of any other type leaves the KPI view data unchanged.
      var kpiCalculationResult = calculationResult as AgileEarnedValuePaneData;
      if (kpiCalculationResult == null) {
        return;
      }

      // When the helper returns null, Value is left untouched rather than set to zero.
      var nearestDataPoint = AgileEarnedValueDataPointHelper.GetNearestDataPointToToday(
        kpiCalculationResult.AgileEarnedValueDataPoints.Items);
      if (nearestDataPoint == null) {
        return;
      }

      resultViewData.Value = nearestDataPoint.PlannedValue;
    }
  }
}
