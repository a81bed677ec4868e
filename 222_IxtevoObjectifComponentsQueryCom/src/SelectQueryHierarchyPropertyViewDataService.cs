/*
 * Service for SelectQueryHierarchyPropertyViewData whose only override copies nothing from the
 * entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	/// <summary>
	/// View data service for <see cref="T:Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.SelectQueryHierarchyPropertyViewData"/>.
	/// </summary>
	public class SelectQueryHierarchyPropertyViewDataService : EntityViewDataServiceBase<SelectQueryHierarchyPropertyViewData, object>
	{
		
		/// <summary>
		/// Leaves resultViewData as it was received, and uses no entity fields, depth or filter.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SelectQueryHierarchyPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		 
		}
	}
}
