/*
 * Fills HierarchicalQueryRowViewData for one row object: its cell values go into a view data
 * collection, and its sub-rows go into a lazily loaded collection whose construction depends on
 * the requested depth.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	
	public class HierarchicalQueryRowViewDataService: EntityViewDataServiceBase<HierarchicalQueryRowViewData, object> 
	{
		
		/// <summary>
		/// At depth 0 the sub-row collection is created from a count and an entity list without
		/// depth or filter. At any greater depth the same lazy collection is queried with the depth
		/// and filter passed in.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, HierarchicalQueryRowViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
		   
			int childDepth = Math.Max(0, depth-1);
			IEnumerable<object> subEntities = new List<object>();
			IEnumerable<object> cellValues = new List<object>();
			
			
			long rowCount = 0;
			// Cell values are converted with the full depth and filter whatever the depth is.
			resultViewData.CellValues = ViewDataServiceFactory.QueryViewDataCollection<CellValueViewData>(session, cellValues, depth, filter);
			
			if( depth == 0 ){
				// Rows. AllownalLazy. Da die Zeilen aufgrund ihrer Anzahl selten nach unten geöffnet werden, werden keine Daten für childDepth > 0 geladen.
				resultViewData.Rows = ViewDataServiceFactory.QueryLazyViewDataCollection<HierarchicalQueryRowViewData>(session, rowCount, subEntities);
			}else{
				resultViewData.Rows = ViewDataServiceFactory.QueryLazyViewDataCollection<HierarchicalQueryRowViewData>(session, subEntities, depth, filter);	
			}
		}
	}
}
