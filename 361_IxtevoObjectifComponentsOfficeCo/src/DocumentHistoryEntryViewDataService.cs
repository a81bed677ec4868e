/*
 * Turns one DocumentRevision into a DocumentHistoryEntryViewData. It copies the revision's data
 * format and nests an ElementHistoryEntryViewData built from that same revision. A null revision
 * leaves the view data unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class DocumentHistoryEntryViewDataService : RevisionViewDataServiceBase<DocumentHistoryEntryViewData, DocumentRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, DocumentHistoryEntryViewData resultViewData, object parentEntity, DocumentRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                resultViewData.DataFormat = sourceEntity.DataFormat;
                // The factory receives the revision itself, not a child of it, so the nested view
                // describes the same revision at the same depth and with the same filter.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }

    }
}
