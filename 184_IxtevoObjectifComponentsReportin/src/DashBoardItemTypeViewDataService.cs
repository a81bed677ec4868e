/*
 * Fills a dashboard item type view data from any object that implements IDashBoardItem, copying
 * its runtime type name and its detailed-type settings; any other object leaves the view data
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class
		DashBoardItemTypeViewDataService : EntityViewDataServiceBase<DashBoardItemTypeViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardItemTypeViewData resultViewData,
			object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity is IDashBoardItem)
			{
				var dashboardItem = (IDashBoardItem) sourceEntity;
				// Name holds the full name of the item's concrete runtime type. ToList on the next
				// line gives the view data its own list instead of the item's sequence.
				resultViewData.Name = dashboardItem.GetType().FullName;
				resultViewData.AvailableDetailedTypes = dashboardItem.AvailableDetailedTypes.ToList();
				resultViewData.DefaultDetailedType = dashboardItem.DefaultDetailedType;
				resultViewData.HasExtendedConfiguration = dashboardItem.HasExtendedConfiguration;
			}
		}
	}
}
