/*
 * Builds the history dialog data for a package, either from the live IPackage or from one of its
 * revisions. Both paths query the revisions over one fixed, wide time window, copy the name, and
 * let the factory turn each revision into a PackageHistoryEntryViewData at the same depth and
 * filter. Only the entity path fills in OwnerEntityId: from the package's Owner for an existing
 * package, or from the parent entity for a new one.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<PackageHistoryDialogData, IPackage, IPackageRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackageHistoryDialogData resultViewData, object parentEntity, IPackage sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            // The empty default keeps HistoryEntries an empty collection when no package is given.
            IEnumerable<IPackageRevision> packageHistoryEntries = new List<IPackageRevision>();

            if (sourceEntity != null)
            {
                packageHistoryEntries = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // Child counts are requested only for the top-level origin (depth 1), not when
                // this dialog is nested.
                if (depth == 1)
                {
                    // add element has one child count for origin
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerEntityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // A package without an Owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // A null source means a package not yet created, so the owner comes from the
                // parent it will be created under.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            // This also runs for a null source, where the empty list gives an empty entry
            // collection.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PackageHistoryEntryViewData>(session, packageHistoryEntries, depth, filter);
        }

        protected override void CopyFromEntityRevision(RiaSession session, PackageHistoryDialogData resultViewData, object parentEntity, IPackageRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            IEnumerable<IPackageRevision> packageHistoryEntries = new List<IPackageRevision>();

            if (sourceEntity != null)
            {
                // On the revision path, the revision list is queried from the revision itself,
                // over the same time window.
                packageHistoryEntries = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    // add element has one child count for origin
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerEntityId);
                }

                // Unlike the entity path, this path sets no OwnerEntityId.
                resultViewData.Name = sourceEntity.Name;
            }

            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PackageHistoryEntryViewData>(session, packageHistoryEntries, depth, filter);
        }
    }
}
