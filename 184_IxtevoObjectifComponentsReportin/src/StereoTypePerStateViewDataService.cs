/*
 * Fills stereotype-per-state view data with a data-point collection that ViewDataServiceFactory
 * builds from a local list, which starts empty.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class StereoTypePerStateViewDataService : EntityViewDataServiceBase<StereoTypePerStateViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, StereoTypePerStateViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var childDepth = Math.Max(0, depth - 1);

			IEnumerable<object> dataPoints = new List<object>();
			// The data points are queried with the caller's depth and filter unchanged.
			resultViewData.DataPoints = ViewDataServiceFactory.QueryViewDataCollection<StereoTypePerStateDataPointData>(session, dataPoints, depth, filter);
		}
	}
}
