/*
 * Fills QueryAvailableViewsResultData.EntitiesWithViews by asking ViewDataServiceFactory for
 * AvailableCustomizedViewTypesData items built from an empty list. The result holds no entries
 * regardless of the source entity.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
    
public class QueryAvailableViewsResultDataService : EntityViewDataServiceBase<QueryAvailableViewsResultData, 
    Object>
     {
        protected override void CopyFromEntity(RiaSession session, 
            QueryAvailableViewsResultData resultViewData, 
            Object parentEntity, 
            Object sourceEntity,
            Type entityType, int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            
            // Because this list is always empty, the factory receives no elements to build
            // per-element view lists from.
            IEnumerable<Object> customizedViewTypes = new List<Object>();
            // The incoming depth and filter are passed on unchanged.
            resultViewData.EntitiesWithViews =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableCustomizedViewTypesData>(session, customizedViewTypes, 
                    depth, filter);
        }
    }
}
