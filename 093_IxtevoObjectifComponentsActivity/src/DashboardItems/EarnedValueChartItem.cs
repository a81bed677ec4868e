/*
 * Builds an earned-value line chart for an activity. Each data point of the earned-value result
 * becomes one chart point carrying three series, keyed EV, PV and AC. The selected detail type
 * picks the workload or by-costs calculation, and the result's EarnedValueKind then decides the
 * y-axis unit label. Points are added in date order. The chart's maximum is copied from the
 * result, not computed from the added values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems
{
    public class EarnedValueChartItem : DashBoardChartItemBase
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

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData)
        {

            // Any context that is not an Activity is rejected with an exception before the result
            // is examined. The exception message is a localization key.
            if (contextElement as Activity == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
            }

            var viewData = calculationResult as AgileEarnedValuePaneData;
            // A result of another type returns with no points, no unit and no maximum set.
            if (viewData == null)
            {
                return;
            }

            // Kind 1 labels the axis with the result's currency unit. Any other kind gets the
            // localization key for person days.
            if (viewData.EarnedValueKind == 1)
            {
                resultViewData.YAxisValueUnit = viewData.CurrencyUnit;
            }
            else
            {
                resultViewData.YAxisValueUnit = "_LOCALIZE_|AgileEarnedValuePane_ShortUnit_PersonDays";
            }

            // Sorting by Date keeps the x axis ascending whatever the order of Items. Points with
            // equal dates keep their relative order because OrderBy is stable. Each point gets an
            // empty name and no icon.
            foreach (var dataPoint in viewData.AgileEarnedValueDataPoints.Items.OrderBy(cur => cur.Date))
            {
                resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData()
                {
                    XValue = dataPoint.Date,
                    YValues = new Dictionary<string, double>
                    {
                        { "EV", dataPoint.EarnedValue },
                        { "PV", dataPoint.PlannedValue },
                        { "AC", dataPoint.ActualValue }
                    },
                    Name = string.Empty,
                    Icon = null
                });
            }
            resultViewData.MaxValue = viewData.MaxValueEarnedValue;
        }

        #endregion
    }
}
