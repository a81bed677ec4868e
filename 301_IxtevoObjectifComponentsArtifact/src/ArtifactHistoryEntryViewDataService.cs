/*
 * Maps one ArtifactRevision to an ArtifactHistoryEntryViewData by delegating the
 * ElementHistoryEntryView part to ViewDataServiceFactory with the same revision, depth and filter.
 * The history dialog service requests this view data type for its revision list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;



namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    public class ArtifactHistoryEntryViewDataService : RevisionViewDataServiceBase<ArtifactHistoryEntryViewData, ArtifactRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, ArtifactHistoryEntryViewData resultViewData, object parentEntity, ArtifactRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Only the top-level call at depth 1 asks the base class for grandchild counts of
                // the revision's id.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }

                // A null revision leaves ElementHistoryEntryView unset.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }

    }
}
