/*
 * Fills SelectQueryHierarchyDialogData for the view-data framework, overriding only CopyFromEntity
 * and using object as its entity type. Its single result field is TopMostEntity, a
 * SelectQueryHierarchyEntityViewData queried one level shallower than the dialog itself.
 */
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// This class is the ViewData service for the SelectQueryHierarchyDialogData viewdata type.    
    /// </summary>
    public class SelectQueryHierarchyDialogDataService : EntityViewDataServiceBase<SelectQueryHierarchyDialogData, object>
    {
    

        protected override void CopyFromEntity(RiaSession session, SelectQueryHierarchyDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Depth is lowered by one but never below zero: depth 3 gives 2, and depth 0 or 1 both
            // give 0.
            int relDepth = Math.Max(0, depth - 1);

            object refSourceEntity = null;
            // TopMostEntity stays unset unless a reference source object is present.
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
