/*
 * Maps an OrganizationPerformanceChartViewData result onto a dashboard chart. Each data point, in
 * report date order, becomes one chart point carrying the accepted and created requirement counts
 * as two series. The context element name, the maximum y value and the data point interval are
 * copied alongside.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;

using System;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardItems
{
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardCalculation;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// A dashboard item for Requirement / Organization performance.
    /// </summary>
    public class OrganizationPerformanceChartItem : DashBoardChartItemBase
    {
        /// <inheritdoc />
        public override Type GetDashBoardCalculation()
        {
            // Names the calculation whose result CopyCalculationDataToItem expects to receive as
            // OrganizationPerformanceChartViewData.
            return typeof(OrganizationPerformanceCalculation);
        }

        /// <inheritdoc />
        public override DashBoardItemAvailabilityKind AvailabilityKind => DashBoardItemAvailabilityKind.SingleSelection;
        /// <inheritdoc />
        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData)
        {
            var castedCalculationResult = calculationResult as OrganizationPerformanceChartViewData;

            // Any other result type, including null, returns early and leaves resultViewData
            // exactly as it was passed in.
            if (castedCalculationResult == null)
            {
                return;
            }

            // Sorting by report date gives ascending x values whatever order the calculation
            // produced its points in.
            foreach (var chartDataPoint in castedCalculationResult.ChartDataPoints.Items.OrderBy(cur => cur.ReportDateTime))
            {
                // Points are appended, so anything already in the list is kept; each point carries
                // both series under two fixed keys and has an empty name and no icon.
                resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData()
                {
                    XValue = chartDataPoint.ReportDateTime,
                    YValues = new System.Collections.Generic.Dictionary<string, double>
                    {
                        {
                            "AR", chartDataPoint.AcceptedRequirements
                        },
                        {
                            "CR", chartDataPoint.CreatedRequirements
                        }
                    },
                    Name = string.Empty,
                    Icon = null
                });
            }

            resultViewData.ContextElementName = contextElement.Name;
            resultViewData.MaxValue = castedCalculationResult.MaxYAxisValue;
            // Replaces any earlier additional chart data with a single entry holding the
            // calculation's data point interval.
            resultViewData.AddtionalChartData = new System.Collections.Generic.Dictionary<string, object>
            {
                {
                    "DPI", castedCalculationResult.DataPointInterval
                }
            };
        }
    }
}
