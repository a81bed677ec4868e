/*
 * Serves dashboard group view data that no entity is read into: CopyFromEntity writes nothing, so
 * the view data holds only values set elsewhere.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class DashBoardGroupViewDataService : EntityViewDataServiceBase<DashBoardGroupViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardGroupViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// NOTHING, un PartialView service n'est pas mappé à une entité DB
		}
	}
}
