/*
 * Fills the history dialog view data for a spec hierarchy, working either from the live entity or
 * from one of its revisions. Both paths load the revisions that fall within a fixed time window
 * and pass them to the view data factory. The factory receives them with the same depth and filter
 * and turns them into a collection of history entry view data. The entity path also records the
 * owner id, while the revision path sets only the name and the entries.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SpecHierarchyHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<SpecHierarchyHistoryDialogData, SpecHierarchy, 
        SpecHierarchyRevision>
    {
        protected override void CopyFromEntity(RiaSession session, SpecHierarchyHistoryDialogData resultViewData, object parentEntity, 
            SpecHierarchy sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            // Starts as an empty list, so the factory call at the end always gets a non-null
            // sequence, even for a null source, which is the root item.
            IEnumerable<SpecHierarchyRevision> specHierarchyRevisions = new List<SpecHierarchyRevision>();
            // if sourceEntity is null -> root item
            if (sourceEntity != null)
            {
                // The fixed bounds span centuries, so the query is not narrowed by any range from
                // the caller.
                specHierarchyRevisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 01, 01),
                    new DateTime(2100, 01, 01));

            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                // The owner is the specification when one is set, and the parent hierarchy only
                // when it is not. With neither, OwnerEntityId is left as it was. For a null
                // source, the id of parentEntity is used instead.
                if (sourceEntity.Specification != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Specification);
                else if (sourceEntity.ParentSpecHierarchy != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSpecHierarchy);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);


            // Depth is passed unchanged rather than reduced, so each entry is built at the same
            // depth as the dialog.
            resultViewData.HistoryEntryView =
                ViewDataServiceFactory.QueryViewDataCollection<SpecHierarchyHistoryEntryViewData>(session,
                    specHierarchyRevisions, depth, filter);
        }

        protected override void CopyFromEntityRevision(RiaSession session, SpecHierarchyHistoryDialogData resultViewData, object parentEntity, 
            SpecHierarchyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<SpecHierarchyRevision> specHierarchyRevisions = new List<SpecHierarchyRevision>();

            // if sourceEntity is null -> root item
            if (sourceEntity != null)
            {
                // This uses the same fixed window as the entity path, but here the query starts
                // from the revision object.
                specHierarchyRevisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 01, 01),
                    new DateTime(2100, 01, 01));

            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Unlike the entity path, no OwnerEntityId is set here, so it keeps whatever value
                // the view data already holds.
                resultViewData.Name = sourceEntity.Instance.Name;
            }

            resultViewData.HistoryEntryView =
                ViewDataServiceFactory.QueryViewDataCollection<SpecHierarchyHistoryEntryViewData>(session,
                    specHierarchyRevisions, depth, filter);

        }
    }
}
