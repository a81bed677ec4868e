/*
 * Supplies the cost performance index key figure for a dashboard, taken from the earned-value data
 * point nearest today. The selected detail type picks the workload or by-costs earned-value
 * calculation. CopyCalculationDataToItem then reads the chosen point's CostPerformanceIndex from
 * that result and derives a status from it. Unlike the other earned-value indicators here, it
 * overrides no reporting unit. It also applies SetDefaultValue before it looks at the result.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems
{
    public class CostPerformanceIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
    {
        #region override

        public override IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes
        {
            get
            {
                yield return DashBoardItemDetailedType.EarnedValueKind_Workload;
                yield return DashBoardItemDetailedType.EarnedValueKind_Costs;
            }
        }

        public override DashBoardItemDetailedType DefaultDetailedType => DashBoardItemDetailedType.EarnedValueKind_Workload;

        #endregion

        #region override

        public override Type GetDashBoardCalculation()
        {
            // Costs selects the by-costs calculation. Every other detail type falls back to the
            // workload calculation.
            if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs)
            {
                return typeof(AgileEarnedValueByCostsCalculation);
            }
            return typeof(AgileEarnedValueCalculation);
        }
        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            // This runs before the type check and the nearest-point check. So an unusable result
            // or an empty point list still leaves the item holding whatever SetDefaultValue
            // applied.
            SetDefaultValue(session, contextElement, resultViewData);
            var viewData = calculationResult as AgileEarnedValuePaneData;
            if (viewData == null)
            {
                return;
            }

            var nearestDataPoint = AgileEarnedValueDataPointHelper.GetNearestDataPointToToday(viewData.AgileEarnedValueDataPoints.Items);
            if (nearestDataPoint == null)
            {
                return;
            }

            // Only an index strictly above 1 gives status 1. For example, 1.05 gives status 1,
            // while exactly 1.0 or 0.9 gives status 3.
            var isCalculationSuccessful = nearestDataPoint.CostPerformanceIndex > 1;
            resultViewData.Value = nearestDataPoint.CostPerformanceIndex;
            resultViewData.KPIStatus = isCalculationSuccessful ? 1 : 3;
        }

        protected override string GetKey()
        {
            return "CPI";
        }

        #endregion
    }
}
