/*
 * Maps one ArtifactRelationshipRevision to an ArtifactRelationshipHistoryEntryViewData, with the
 * ElementHistoryEntryView part built by ViewDataServiceFactory from the same revision. It follows
 * the same steps as the artifact history entry service, applied to relationship revisions.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;



namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    public class ArtifactRelationshipHistoryEntryViewDataService : RevisionViewDataServiceBase<ArtifactRelationshipHistoryEntryViewData, ArtifactRelationshipRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, ArtifactRelationshipHistoryEntryViewData resultViewData, object parentEntity, ArtifactRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1, keyed by the revision's entity
                // id.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                // Depth and filter are passed on unchanged, and a null revision leaves this part
                // unset.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }

    }
}
