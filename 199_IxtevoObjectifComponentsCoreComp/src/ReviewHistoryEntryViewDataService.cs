/*
 * Turns one ReviewRevision into a ReviewHistoryEntryViewData by delegating to
 * ElementHistoryEntryViewData, which receives the same revision, depth and filters.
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
    using Ixtevo.RiaFramework.RiaViewData;

    public class ReviewHistoryEntryViewDataService : RevisionViewDataServiceBase<ReviewHistoryEntryViewData, ReviewRevision>
    {
        /// <summary>
        /// A null revision leaves the result untouched. At depth 1, grand-child counts for the
        /// revision's entity id are requested before the nested view is built.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ReviewHistoryEntryViewData resultViewData, object parentEntity, ReviewRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                // Depth is passed unchanged, so the nested entry view is built at the same level
                // as this entry.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);                
            }
        }
    }
}
