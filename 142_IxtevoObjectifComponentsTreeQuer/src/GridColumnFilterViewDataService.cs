/*
 * Defines the service for grid column filter view data. Its copy step reads neither the source nor
 * the parent entity.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices {
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
    
public class GridColumnFilterViewDataService : EntityViewDataServiceBase<GridColumnFilterViewData, 
    Object>
     {
        /// <summary>
        /// The empty body means no field of GridColumnFilterViewData is filled from an entity; each
        /// item stays as the base service hands it over.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, 
            GridColumnFilterViewData resultViewData, 
            Object parentEntity, 
            Object sourceEntity,
            Type entityType, int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
        }
    }
}
