using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Chart data points are not read from storage; this service only lets the framework build the
	/// view data type.
	/// </summary>
	public class DashBoardItemChartDataPointViewDataService : EntityViewDataServiceBase<DashBoardItemChartDataPointViewData, System.Object>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardItemChartDataPointViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// ne sert plus à rien, nous retournons les valeurs stocké dans le ViewData associé
		}
	}
}
