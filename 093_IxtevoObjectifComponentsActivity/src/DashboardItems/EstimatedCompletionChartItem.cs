/*
 * Builds a chart of story workload over time for an activity. It always uses the workload-based
 * earned-value calculation, since this item overrides no detail types. Each data point, sorted by
 * date, becomes a chart point with two series keyed SCW and SPW, holding the completed and planned
 * story workload. The chart maximum is copied from the result's MaxValueStoriesCompleted.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems
{
    public class EstimatedCompletionChartItem : DashBoardChartItemBase
    {
        #region override

        public override Type GetDashBoardCalculation()
        {
            return typeof(AgileEarnedValueCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData)
        {
            // A context that is not an Activity throws before anything is read. The message is a
            // localization key.
            if (contextElement as Activity == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
            }

            var viewData = calculationResult as AgileEarnedValuePaneData;
            // A result of another type leaves the chart with no points and no maximum.
            if (viewData == null)
            {
                return;
            }

            foreach (var dataPoint in viewData.AgileEarnedValueDataPoints.Items.OrderBy(cur => cur.Date))
            {
                resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData()
                {
                    XValue = dataPoint.Date,
                    YValues = new System.Collections.Generic.Dictionary<string, double>
                    {
                        { "SCW", dataPoint.StoriesCompletedWorkload },
                        { "SPW", dataPoint.StoriesPlannedWorkload }
                    },
                    Name = string.Empty,
                    Icon = null
                });
            }

            resultViewData.MaxValue = viewData.MaxValueStoriesCompleted;
        }

        #endregion
    }
}
