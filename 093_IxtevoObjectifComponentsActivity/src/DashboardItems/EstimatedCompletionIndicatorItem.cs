/*
 * Supplies the estimated-completion key figure, reported as a percentage, from the earned-value
 * data point nearest today. The detail type only chooses between the workload and by-costs
 * calculations; the unit stays Percent for both. The status beside the figure comes from that
 * point's CostPerformanceIndex, not from the completion value.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems
{
    public class EstimatedCompletionIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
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
            return "EC";
        }

        /// <summary>
        /// Unlike the other earned-value indicators, the unit here does not follow the detail type.
        /// </summary>
        protected override DashBoardReportingUnit GetReportingUnit()
        {
            return DashBoardReportingUnit.Percent;
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            var viewData = calculationResult as AgileEarnedValuePaneData;
            // When the result is of another type, or no nearest point exists, the method returns
            // without setting a value or a status.
            if (viewData == null)
            {
                return;
            }

            var nearestDataPoint = AgileEarnedValueDataPointHelper.GetNearestDataPointToToday(viewData.AgileEarnedValueDataPoints.Items);
            if (nearestDataPoint == null)
            {
                return;
            }

            // For example, a completion of 80 with a CPI of 0.95 gives status 3, while the same
            // completion with a CPI of 1.2 gives status 1.
            var isCalculationSuccessful = nearestDataPoint.CostPerformanceIndex > 1;
            resultViewData.Value = nearestDataPoint.EstimatedCompletion;
            resultViewData.KPIStatus = isCalculationSuccessful ? 1 : 3;
        }

        #endregion
    }
}
