/*
 * Supplies the earned-value key figure for a dashboard: the EarnedValue of the data point nearest
 * today. Its status comes from comparing that figure with the same point's PlannedValue. The
 * selected detail type selects the workload or by-costs earned-value calculation. In step with
 * that, it also decides whether the figure is reported in person days or in currency.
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
    public class EarnedValueIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
    {
        #region override

        /// <summary>
        /// These two detail types are the only ones the item offers, with workload as the default.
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
            if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs)
            {
                return typeof(AgileEarnedValueByCostsCalculation);
            }
            return typeof(AgileEarnedValueCalculation);
        }

        /// <summary>
        /// The same text is used as a series key in the earned-value chart.
        /// </summary>
        protected override string GetKey()
        {
            return "EV";
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            // Costs maps to Currency. Any other detail type, including the default workload, maps
            // to PersonDays.
            if (DashBoardItemDetailedType == DashBoardItemDetailedType.EarnedValueKind_Costs)
            {
                return DashBoardReportingUnit.Currency;
            }
            return DashBoardReportingUnit.PersonDays;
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

            // EarnedValue must be strictly greater than PlannedValue. EV 12 against PV 10 gives
            // status 1, while EV 10 against PV 10, or EV 8, gives status 3.
            var isCalculationSuccessful = nearestDataPoint.EarnedValue > nearestDataPoint.PlannedValue;
            resultViewData.Value = nearestDataPoint.EarnedValue;
            resultViewData.KPIStatus = isCalculationSuccessful ? 1 : 3;
        }

        #endregion
    }
}
