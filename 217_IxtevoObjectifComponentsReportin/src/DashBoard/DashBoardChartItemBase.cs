/*
 * Base for chart dashboard items: it fixes the item kind to Chart, leaves copying a calculation
 * result into chart view data to derived classes, and offers helpers that seed placeholder data
 * points or reset the point collection.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    public abstract class DashBoardChartItemBase : DashBoardItemBase
    {
        public abstract void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult,
                                                       ref DashBoardItemChartViewData resultViewData);

        /// <summary>
        ///     Gets the DashBoardItem type. Must be overridden in derived DashBoardItems.
        /// </summary>
        /// <value>The DashBoardItem type.</value>
        public override DashBoardItemKind DashBoardItemKind => DashBoardItemKind.Chart;

        /// <summary>
        /// Adds to whatever points already exist rather than replacing them; derived items may
        /// override this to skip the placeholders.
        /// </summary>
        public virtual void SetDefaultValues(DashBoardItemChartViewData resultViewData)
        {
            SetDefaultDataPoints(resultViewData);
        }

        /// <summary>
        /// Adds three points with empty Y values spread around the current date; on the 10th of a
        /// month, for example, the X values are the 5th, the 10th and the 15th.
        /// </summary>
        static void SetDefaultDataPoints(DashBoardItemChartViewData resultViewData)
        {
            resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
            {
                XValue = DateTime.Today.AddDays(-5),
                YValues = new Dictionary<string, double>(),
            });
            resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
            {
                XValue = DateTime.Today,
                YValues = new Dictionary<string, double>(),
            });
            resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
            {
                XValue = DateTime.Today.AddDays(5),
                YValues = new Dictionary<string, double>(),
            });
        }

        public virtual void ClearAllDataPoints(ref DashBoardItemChartViewData resultViewData)
        {
            // Replaces the collection with a new empty one instead of removing items, so a
            // reference still held to the old collection keeps its points.
            resultViewData.DashBoardItemChartDataPoints = new ViewDataCollection<DashBoardItemChartDataPointViewData>();
        }
    }
}
