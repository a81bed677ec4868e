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
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// Class that handles creation of <see cref="ResourcePoolHistoryEntryViewData">viewdatas for resource pool history entries</see>.
/// Class is named what its view data is named + ViewDataService.
/// This class inherits from RevisionViewDataServiceBase.
/// CopyFromEntityRevision: Sets values of the ViewData Object, based on values in the revision entity.
/// </summary>
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class ResourcePoolHistoryEntryViewDataService : RevisionViewDataServiceBase<ResourcePoolHistoryEntryViewData, ResourcePoolRevision>
    {
        /// <summary>
        /// Each history entry wraps a revision in the shared element history entry view, passing
        /// the same depth and filter through.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ResourcePoolHistoryEntryViewData resultViewData, object parentEntity, ResourcePoolRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // These counts are computed only at depth 1 and are not used afterwards.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The revision is passed as the source of the element history entry view data. A
                // null revision leaves ElementHistoryEntryView unset.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
