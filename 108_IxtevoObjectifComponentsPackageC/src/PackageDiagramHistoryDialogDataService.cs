/*
 * Builds the history dialog data for a package diagram, either from the live diagram or from one
 * of its revisions. Both copy methods fetch the diagram's revisions over one fixed, wide time
 * window and copy the name. They then hand the revision list to the view-data factory, which turns
 * each revision into a history-entry view at the same depth and filter. Only the entity path sets
 * an owner id: the owning package is used first, then the parent pattern, and for a new dialog the
 * parent entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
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
    public class PackageDiagramHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<PackageDiagramHistoryDialogData, PackageDiagram, PackageDiagramRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackageDiagramHistoryDialogData resultViewData, object parentEntity, PackageDiagram sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            // Starts as an empty list, so a null source still gives the factory an empty sequence
            // and HistoryEntries ends up as an empty collection.
            IEnumerable<PackageDiagramRevision> packageHistoryEntries = new List<PackageDiagramRevision>();

            if (sourceEntity != null)
            {
                packageHistoryEntries = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // Child counts are requested only when this dialog is the top-level origin (depth
                // 1). Nested loads at depth 2 or more skip the query.
                if (depth == 1)
                {
                    // add element has one child count for origin
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                // The package takes precedence, and the parent pattern is used only when no
                // package is set. If neither is set, OwnerEntityId is left as it was.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // A null source means the dialog is for a diagram not yet created. The owner is
                // then taken from the parent the diagram will be created under.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            // This runs on every path. For a null source it receives the empty list, so the dialog
            // shows no entries.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PackageDiagramHistoryEntryViewData>(session, packageHistoryEntries, depth, filter);
        }

        protected override void CopyFromEntityRevision(RiaSession session, PackageDiagramHistoryDialogData resultViewData, object parentEntity, PackageDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            IEnumerable<PackageDiagramRevision> packageHistoryEntries = new List<PackageDiagramRevision>();

            if (sourceEntity != null)
            {
                // On the revision path, the revision list is queried from the revision itself over
                // the same window as the entity path.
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

                // This path sets no OwnerEntityId, so only the name and the history entries are
                // filled in.
                resultViewData.Name = sourceEntity.Instance.Name;
            }

            // Each revision becomes a PackageDiagramHistoryEntryViewData through the factory,
            // using the unchanged depth and filter.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PackageDiagramHistoryEntryViewData>(session, packageHistoryEntries, depth, filter);
        }
    }
}
