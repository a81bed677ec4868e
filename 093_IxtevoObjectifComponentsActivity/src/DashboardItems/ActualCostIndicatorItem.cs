/*
 * Supplies the actual-cost key figure for a dashboard. It copies the ActualValue of the
 * earned-value data point nearest today out of a calculation result. The selected detail type
 * drives three things together: which calculation GetDashBoardCalculation asks for, which unit
 * GetReportingUnit reports, and so which series of figures the copied value comes from. Workload
 * is the default detail type. Costs switches to the by-costs calculation and to currency.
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
    public class ActualCostIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
    {
        #region override

        /// <summary>
        /// The item offers only these two detail types, with workload listed first.
        /// </summary>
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
        /// <summary>
        /// Only the value is written here, never a KPI status.
        /// </summary>
        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            var viewData = calculationResult as AgileEarnedValuePaneData;
            // A result of any other type leaves resultViewData untouched. The same happens further
            // down when the helper finds no nearest data point.
            if (viewData == null)
            {
                return;
            }

            var nearestDataPoint = AgileEarnedValueDataPointHelper.GetNearestDataPointToToday(viewData.AgileEarnedValueDataPoints.Items);
            if (nearestDataPoint == null)
            {
                return;
            }

            resultViewData.Value = nearestDataPoint.ActualValue;
        }

        protected override string GetKey()
        {
            return "AC";
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            // Costs maps to Currency. Any other detail type, including the default workload, maps
            // to PersonDays, matching the calculation chosen above.
            if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs)
            {
                return DashBoardReportingUnit.Currency;
            }

            return DashBoardReportingUnit.PersonDays;
        }

        #endregion
    }
}
