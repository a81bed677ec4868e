/*
 * Turns one relation group revision into a history entry row by building an
 * ElementHistoryEntryViewData from the revision's instance. A null revision leaves the row
 * unfilled.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class RelationGroupHistoryEntryViewDataService : RevisionViewDataServiceBase<RelationGroupHistoryEntryViewData, RelationGroupRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, RelationGroupHistoryEntryViewData resultViewData, Object parentEntity, RelationGroupRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Only at depth 1 is the revision's entity id resolved and GetGrandChildCounts
                // called, before the nested view data is built.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);

                }
                // The nested element entry is built from the revision's Instance, with the
                // caller's depth and filter passed on unchanged.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
