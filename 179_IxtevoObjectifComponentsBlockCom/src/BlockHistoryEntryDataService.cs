/*
 * Produces one history row for a block revision. When the revision is present, the row's
 * ElementHistoryEntryView is queried through ViewDataServiceFactory from the revision's Instance,
 * with depth and filters passed through unchanged; a null revision leaves the row untouched.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockHistoryEntryDataService
        : RevisionViewDataServiceBase<BlockHistoryEntryData, BlockRevision>
    {
        protected override void CopyFromEntityRevision(
            RiaSession session,
            BlockHistoryEntryData resultViewData,
            object parentEntity,
            BlockRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var resultEntityId = session.GetEntityId(sourceEntity);
                    var counts = GetGrandChildCounts(session, resultEntityId);
                }

                // Depth is passed on as received rather than decremented, so the element history
                // view is expanded to the same level as this row.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
