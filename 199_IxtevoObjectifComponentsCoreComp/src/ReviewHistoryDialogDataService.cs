/*
 * Builds ReviewHistoryDialogData, holding a Review's name, owner id and its revision history
 * entries, from either a live Review or a ReviewRevision. Both paths fetch revisions within a
 * fixed, wide revision-time range. Each revision is then projected through ViewDataServiceFactory
 * as a ReviewHistoryEntryViewData. Only the live-entity path fills OwnerEntityId, taking it from
 * the Review's Owner or, for an empty template, from the parent.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class ReviewHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ReviewHistoryDialogData, Review, ReviewRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ReviewHistoryDialogData resultViewData, object parentEntity, Review sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            IEnumerable<ReviewRevision> revisions = new List<ReviewRevision>();
            
            if (sourceEntity != null)
            {
                // The two constant bounds lie far apart, so the query covers a broad span of
                // revision times rather than a recent window.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // Grand-child counts are requested only when depth is 1.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }

            // This also runs for a null source and then projects the empty revision list, giving
            // an empty HistoryEntries collection.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ReviewHistoryEntryViewData>(session, revisions, depth, filter);
        }

        /// <summary>
        /// This path fetches the history through the ReviewRevision's own lookup within the same
        /// bounds. It copies Name but never sets OwnerEntityId, since no Owner is read from the
        /// revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ReviewHistoryDialogData resultViewData, object parentEntity, ReviewRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            IEnumerable<ReviewRevision> revisions = new List<ReviewRevision>();

            if (sourceEntity != null)
            {
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
            }

            // With a null revision the initial empty list is projected, so HistoryEntries is empty
            // rather than null.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ReviewHistoryEntryViewData>(session, revisions, depth, filter);
        }
    }
}
