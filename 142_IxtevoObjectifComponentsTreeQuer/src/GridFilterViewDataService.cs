/*
 * Fills GridFilterViewData.ColumnFilters by passing an empty entity list to
 * ViewDataServiceFactory. The column filter collection is therefore built from zero entities,
 * whatever source entity is supplied.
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
    
public class GridFilterViewDataService : EntityViewDataServiceBase<GridFilterViewData, 
    Object>
     {
        protected override void CopyFromEntity(RiaSession session, 
            GridFilterViewData resultViewData, 
            Object parentEntity, 
            Object sourceEntity,
            Type entityType, int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            
            // The list is always empty, so neither sourceEntity nor parentEntity contributes
            // column filters.
            IEnumerable<Object> columnFilters = new List<Object>();
            // The incoming depth and filter are forwarded unchanged to the child collection query.
            resultViewData.ColumnFilters =
                ViewDataServiceFactory.QueryViewDataCollection<GridColumnFilterViewData>(session, columnFilters, depth, 
                    filter);
        }
    }
}
