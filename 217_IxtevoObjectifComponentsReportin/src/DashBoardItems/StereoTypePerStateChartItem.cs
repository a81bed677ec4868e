/*
 * Turns a stereotype-per-state calculation result into chart data points, one per state. Each
 * point carries the element count as its only Y value under the key "VALUE", with the state name
 * and icon as its label. GetDashBoardCalculation names the calculation whose result
 * CopyCalculationDataToItem expects, and any other result type raises an exception that carries a
 * message key.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems
{
    public class StereoTypePerStateChartItem : DashBoardChartItemBase
    {
        public override Type GetDashBoardCalculation()
        {
            return typeof(DashBoardStereoTypePerStateCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData)
        {
            // The "is" test is also false for null, so a missing result is rejected here along
            // with a result of the wrong type.
            if (!(calculationResult is StereoTypePerStateViewData))
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ServiceOperationResultIsEmpty");
            }

            var stereoTypePerStateResult = (StereoTypePerStateViewData)calculationResult;
            // Runs before the loop, which then appends one point per data point of the result, in
            // the result's order.
            ClearAllDataPoints(ref resultViewData);
            foreach (StereoTypePerStateDataPointData dataPoint in stereoTypePerStateResult.DataPoints.Items)
            {
                // A state with an ElementCount of 12 yields the Y values {"VALUE": 12.0}, because
                // the count is widened to double.
                resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
                {
                    YValues = new Dictionary<string, double>
                    {
                        {
                            "VALUE",
                            dataPoint.ElementCount
                        }
                    },
                    Name = dataPoint.StateName,
                    Icon = dataPoint.StateIcon
                });
            }
        }

        /// <summary>
        /// Left empty, so when DashBoardExceptionHandler asks this chart kind for default values,
        /// the chart data stays as it is.
        /// </summary>
        public override void SetDefaultValues(DashBoardItemChartViewData resultViewData)
        {
        }
    }
}
