/*
 * Maps one ReqIF exchange revision to a history entry row whose ElementHistoryEntryView is built
 * from the revision's instance. Nothing is written when the revision is null.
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
    public class ReqIfExchangeHistoryEntryViewDataService : RevisionViewDataServiceBase<ReqIfExchangeHistoryEntryViewData, ReqIfExchangeRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, ReqIfExchangeHistoryEntryViewData resultViewData, Object parentEntity, ReqIfExchangeRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The entity id lookup and the GetGrandChildCounts call happen only at depth 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);

                }
                // Builds the nested element entry from the revision's Instance, passing the depth
                // and filter through as received.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }

    }
}
