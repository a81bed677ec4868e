/*
 * Builds one history entry view data for a single spec hierarchy revision. It asks the view data
 * factory for the element history entry of the revision's instance, passing the same depth and
 * filter. A null revision leaves the result view data untouched.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SpecHierarchyHistoryEntryViewDataService : RevisionViewDataServiceBase<SpecHierarchyHistoryEntryViewData, 
        SpecHierarchyRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, SpecHierarchyHistoryEntryViewData resultViewData, object parentEntity, 
            SpecHierarchyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            // if sourceEntity is null -> root item
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The revision's Instance, not the revision wrapper, is handed on. The
                // element-level history data therefore comes from whatever the factory builds for
                // ElementHistoryEntryViewData.
                resultViewData.ElementHistoryEntryView =
                    ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session,
                        sourceEntity.Instance, depth, filter);

            }
        }
    }
}
