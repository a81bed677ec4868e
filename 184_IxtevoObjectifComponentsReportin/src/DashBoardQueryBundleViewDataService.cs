/*
 * Builds a dashboard query bundle without reading any entity fields: the KPI, chart and view item
 * collections each start as an empty local list and are turned into view data collections through
 * ViewDataServiceFactory, at the caller's depth and with the caller's filter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class DashBoardQueryBundleViewDataService : EntityViewDataServiceBase<DashBoardQueryBundleViewData, System.Object>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardQueryBundleViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Child depth is one less than the requested depth and never negative: depth 3 gives
			// 2, depth 0 stays 0.
			int childDepth = Math.Max(0, depth - 1);

			IEnumerable<DashBoardKPI> dashBoardItemKPIs = new List<DashBoardKPI>();
			IEnumerable<DashBoardChart> dashBoardItemCharts = new List<DashBoardChart>();
			object calculation = null;
			IEnumerable<DashBoardView> dashBoardItemViews = new List<DashBoardView>();

			// KPI and chart items are queried with the same depth and filter the bundle received,
			// not childDepth.
			resultViewData.DashBoardItemKPIs = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemKPIViewData>(session, dashBoardItemKPIs, depth, filter);

			resultViewData.DashBoardItemCharts = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemChartViewData>(session, dashBoardItemCharts, depth, filter);

			// Calculation is queried at childDepth and stays unset unless a calculation object is
			// present.
			if (calculation != null)
			{
				resultViewData.Calculation = ViewDataServiceFactory.QueryViewData<DashBoardCalculationViewData>(session, calculation, childDepth, filter);
			}

			// Item views are mapped last, again at the bundle's own depth.
			resultViewData.DashBoardItemViews = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemViewViewData>(session, dashBoardItemViews, depth, filter);
		}
	}
}
