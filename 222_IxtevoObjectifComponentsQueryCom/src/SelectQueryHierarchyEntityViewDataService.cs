/*
 * Fills SelectQueryHierarchyEntityViewData for an entity in a query hierarchy with two lazily
 * loaded child collections, one for sub-entities and one for properties.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	/// <summary>
	/// View data service for <see cref="T:Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.SelectQueryHierarchyEntityViewData"/>.
	/// </summary>
	public class SelectQueryHierarchyEntityViewDataService : EntityViewDataServiceBase<SelectQueryHierarchyEntityViewData, object>
	{
		
		/// <summary>
		/// Both collections are built the same way and chosen by depth. At depth 0 each is created
		/// from a count and an entity list only, with no depth or filter. At any greater depth each
		/// is queried with the depth and filter passed in. The generic argument sets the item type:
		/// SelectQueryHierarchyEntityViewData for sub-entities, which makes the tree recursive, and
		/// SelectQueryHierarchyPropertyViewData for properties.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SelectQueryHierarchyEntityViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
		   
			int childDepth = Math.Max(0, depth-1);
			IEnumerable<object> queryHierarchyEntityQueryViewDatasForSubEntities = new List<object>();
			IEnumerable<object> queryHierarchyPropertyViewDatasForProperties = new List<object>();
		   
			long SubEntitiesCount = 0;
			long PropertyCount = 0;
						
			if( depth == 0 ){
				// QueryHierarchyEntityQueryViewDataForSubEntities. Allows Lazy Loading of data.
				resultViewData.SubEntities = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectQueryHierarchyEntityViewData>(session, SubEntitiesCount, queryHierarchyEntityQueryViewDatasForSubEntities);
				// QueryHierarchyPropertyViewDataForProperties. Allows Lazy Loading of data.
				resultViewData.Properties = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(session, PropertyCount, queryHierarchyPropertyViewDatasForProperties);
			}else{
				resultViewData.SubEntities = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectQueryHierarchyEntityViewData>(session, queryHierarchyEntityQueryViewDatasForSubEntities, depth, filter);	
				resultViewData.Properties = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectQueryHierarchyPropertyViewData>(session, queryHierarchyPropertyViewDatasForProperties, depth, filter);	
			}
		}
	}
}
