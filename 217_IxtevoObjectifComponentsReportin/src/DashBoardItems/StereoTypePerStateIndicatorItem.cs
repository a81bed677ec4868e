/*
 * Reduces the stereotype-per-state result, the same one the chart item uses, to a single KPI
 * value. That value is the percentage of all counted elements that are in a final state.
 * GetReportingUnit marks the value as Percent and GetKey identifies the indicator as "SPS".
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems
{
    public class StereoTypePerStateIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
    {
        public override Type GetDashBoardCalculation()
        {
            return typeof(DashBoardStereoTypePerStateCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            // Null fails the "is" test too, so it throws with the same message key as a result of
            // the wrong type.
            if (!(calculationResult is StereoTypePerStateViewData))
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ServiceOperationResultIsEmpty");
            }

            // calculate ratio containing finished stereotype statuses
            StereoTypePerStateViewData stereoTypePerState = (StereoTypePerStateViewData)calculationResult;
            // Both sums are long, so adding many counts stays in integer arithmetic until the
            // final division.
            long finishedSum = 0;
            long allSum = 0;
            foreach (StereoTypePerStateDataPointData dataPoint in stereoTypePerState.DataPoints.Items)
            {
                allSum += dataPoint.ElementCount;
                if (dataPoint.IsFinalState)
                {
                    finishedSum += dataPoint.ElementCount;
                }
            }

            // With counts 30 (final), 50 and 20 (final), finishedSum is 50 and allSum is 100, so
            // Value is 50.0. The cast to double keeps the fraction. With no data points, or only
            // zero counts, Value is 0.0 and no division by zero happens.
            resultViewData.Value = allSum > 0 ? ((((double)finishedSum) * 100) / allSum) : 0.0;
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            return DashBoardReportingUnit.Percent;
        }

        protected override string GetKey()
        {
            return "SPS";
        }
    }
}
