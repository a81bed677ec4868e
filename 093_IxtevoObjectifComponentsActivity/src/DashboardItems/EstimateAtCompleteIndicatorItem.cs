/*
 * Supplies the estimate-at-complete key figure: the EstimateAtComplete of the earned-value data
 * point nearest today. It is reported in person days or currency, depending on the selected detail
 * type. The same detail type chooses between the workload and by-costs earned-value calculations.
 * The status shown with the figure is taken from that point's CostPerformanceIndex, not from the
 * estimate itself.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems
{
    public class EstimateAtCompleteIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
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
            // Costs selects the by-costs calculation. Every other detail type uses the workload
            // calculation.
            if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs)
            {
                return typeof(AgileEarnedValueByCostsCalculation);
            }
            return typeof(AgileEarnedValueCalculation);
        }

        protected override string GetKey()
        {
            return "EAC";
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            // Costs maps to Currency. Any other detail type maps to PersonDays, keeping the unit
            // in line with the chosen calculation.
            if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs)
            {
                return DashBoardReportingUnit.Currency;
            }

            return DashBoardReportingUnit.PersonDays;
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            var viewData = calculationResult as AgileEarnedValuePaneData;
            // When the result is of another type, or no nearest point is found, resultViewData is
            // left without a value or a status.
            if (viewData == null)
            {
                return;
            }

            var nearestDataPoint = AgileEarnedValueDataPointHelper.GetNearestDataPointToToday(viewData.AgileEarnedValueDataPoints.Items);
            if (nearestDataPoint == null)
            {
                return;
            }

            // The status depends only on CostPerformanceIndex. A CPI of 1.1 gives status 1
            // whatever the estimate is, while a CPI of 1.0 or below gives status 3.
            var isCalculationSuccessful = nearestDataPoint.CostPerformanceIndex > 1;
            resultViewData.Value = nearestDataPoint.EstimateAtComplete;
            resultViewData.KPIStatus = isCalculationSuccessful ? 1 : 3;
        }

        #endregion
    }
}
