/*
 * Fills the history dialog view data for a ReqIF exchange, from either the exchange itself or one
 * of its revisions. Each path queries the revisions inside one fixed, wide revision-time window
 * and copies the exchange name. It then lets the factory map every revision to a
 * ReqIfExchangeHistoryEntryViewData at the caller's depth and filter. The owner id is set only
 * when starting from the live exchange.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfExchangeHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ReqIfExchangeHistoryDialogData, ReqIfExchange, ReqIfExchangeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ReqIfExchangeHistoryDialogData resultViewData, Object parentEntity, ReqIfExchange sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // The empty default means a null exchange produces an empty history list rather than a
            // null collection.
            IEnumerable<ReqIfExchangeRevision> revisions = new List<ReqIfExchangeRevision>();
            if (sourceEntity != null)
            {
                // Both bounds are constants. Only revisions whose revision time lies between them
                // reach the dialog.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                // Depth 1 is the only case in which the entity id is looked up and
                // GetGrandChildCounts runs.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // The package supplies the owner id when present. With no package the field is
                // left unwritten, and with no exchange the parent entity's id is used.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // HistoryEntryView is assigned on every path, including a null exchange, where the
            // list is empty.
            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<ReqIfExchangeHistoryEntryViewData>(session, revisions, depth, filter);

        }

        /// <summary>
        /// Does the same for a revision source, but OwnerEntityId is never written on this path,
        /// not even from the parent entity.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ReqIfExchangeHistoryDialogData resultViewData, Object parentEntity, ReqIfExchangeRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            IEnumerable<ReqIfExchangeRevision> revisions = new List<ReqIfExchangeRevision>();
            if (sourceEntity != null)
            {
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<ReqIfExchangeHistoryEntryViewData>(session, revisions, depth, filter);

        }
    }
}
