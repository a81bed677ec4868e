/*
 * Dashboard view data: DashBoardViewDataService fills DashBoardItems through
 * ViewDataServiceFactory from a list of source objects. DashBoardItemViewDataService copies
 * nothing into each item.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices {
	public class DashBoardItemViewDataService : EntityViewDataServiceBase<DashBoardItemViewData, object> {

		/// <summary>
		/// Each item keeps only what the base class fills in.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, DashBoardItemViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) { }
	}

	public class DashBoardViewDataService : EntityViewDataServiceBase<DashBoardViewData, object> {

		protected override void CopyFromEntity(
			RiaSession session,
			DashBoardViewData resultViewData,
			object parentEntity,
			object sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter
		) {
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<object> dashBoardItems = new List<object>();
			// The items come from a freshly created object list, which is passed on at the same
			// depth with the same filter.
			resultViewData.DashBoardItems = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemViewData>(session, dashBoardItems, depth, filter);
		}
	}
}
