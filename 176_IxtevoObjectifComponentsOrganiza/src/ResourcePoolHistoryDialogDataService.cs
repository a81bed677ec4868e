/*
 * Builds the resource pool history dialog data: the pool's name, its owner id and a collection of
 * history entry view data with one entry per revision of the pool. Both overrides fetch the
 * revisions inside a fixed, wide time window and hand them to the view data factory, which maps
 * each revision to a ResourcePoolHistoryEntryViewData. CopyFromEntity serves a live pool and
 * CopyFromEntityRevision serves a pool revision. Only CopyFromEntity sets the owner id.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// Class that handles creation of <see cref="ResourcePoolHistoryDialogData">viewdatas for resourcepool history dialog</see>.
/// Class is named what its view data is named + ViewDataService.
/// This class inherits from EntityAndRevisionViewDataServiceBase.
/// </summary>
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class ResourcePoolHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ResourcePoolHistoryDialogData, ResourcePool, ResourcePoolRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ResourcePoolHistoryDialogData resultViewData, object parentEntity, EntityComponent.Entities.ResourcePool sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // sourceEntity will be null for a new element.

            IEnumerable<ResourcePoolRevision> history = new List<ResourcePoolRevision>();
            // A null source (a new element) keeps the empty list, so HistoryEntries still becomes
            // a collection, just one with no entries.
            if (sourceEntity != null)
            {
                // The fixed bounds turn this into a query over the pool's whole recorded history,
                // as far as it falls inside that window.
                history = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                // A pool without an owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // For a new element, the owner id comes from the parent the element is created
                // under, if there is one.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // The same depth and filter are passed down, so the factory gets them for every
            // history entry.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ResourcePoolHistoryEntryViewData>(session, history, depth, filter);
        }

        /// <summary>
        /// Does the same as CopyFromEntity for a revision source, but sets no owner id. The
        /// revision's own GetRevisionsByRevisionTime supplies the history list.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ResourcePoolHistoryDialogData resultViewData, object parentEntity, ResourcePoolRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // sourceEntity will be null for a new element.

            IEnumerable<ResourcePoolRevision> history = new List<ResourcePoolRevision>();
            if (sourceEntity != null)
            {
                history = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ResourcePoolHistoryEntryViewData>(session, history, depth, filter);
        }
    }
}
