/*
 * Fills one history row for a package revision by passing the revision itself to the generic
 * element history-entry view data, at the same depth and filter. A null revision leaves the view
 * data unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageHistoryEntryViewDataService : RevisionViewDataServiceBase<PackageHistoryEntryViewData, IPackageRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, PackageHistoryEntryViewData resultViewData, object parentEntity, IPackageRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Child counts are queried only when this row is the top-level origin at depth 1.
                if (depth == 1)
                {
                    // add element has one child count for origin
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerEntityId);
                }

                // The revision object is passed directly. The package diagram entry service passes
                // its Instance instead.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
