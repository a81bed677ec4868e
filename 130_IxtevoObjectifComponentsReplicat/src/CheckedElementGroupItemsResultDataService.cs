/*
 * Provides the view-data service that maps entities of any type to
 * CheckedElementGroupItemsResultData. Its copy-from-entity override has an empty body, so no
 * entity values reach the result data through this service.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;


#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class CheckedElementGroupItemsResultDataService
		: EntityViewDataServiceBase<CheckedElementGroupItemsResultData, object>
	{
		protected override void CopyFromEntity(RiaSession session, CheckedElementGroupItemsResultData resultViewData, object parentEntity, object sourceEntity,
														Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
