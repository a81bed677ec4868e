/*
 * Fills SelectQueryHierarchyPropertiesDialogData for the view-data framework, overriding only
 * CopyFromEntity and using object as its entity type. As in the hierarchy dialog service, its one
 * output is TopMostEntity, built as SelectQueryHierarchyEntityViewData at one level less depth.
 */
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// This class is the ViewData service for the SelectQueryHierarchyPropertiesDialogData viewdata type.    
    /// </summary>
    public class SelectQueryHierarchyPropertiesDialogDataService : EntityViewDataServiceBase<SelectQueryHierarchyPropertiesDialogData, object>
    {
    

        protected override void CopyFromEntity(RiaSession session, SelectQueryHierarchyPropertiesDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // The nested query gets depth minus one, clamped at zero: depth 2 gives 1, depth 0
            // stays 0.
            int relDepth = Math.Max(0, depth - 1);

            object refSourceEntity = null;
            // Without a reference source object the dialog data is returned with TopMostEntity
            // unset.
            if (refSourceEntity != null)
            {
                resultViewData.TopMostEntity = ViewDataServiceFactory.QueryViewData<SelectQueryHierarchyEntityViewData>(
                    session,
                    refSourceEntity,
                    relDepth,
                    filter);
            }
        }
    }
}
