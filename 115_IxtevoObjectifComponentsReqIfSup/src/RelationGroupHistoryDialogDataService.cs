/*
 * Builds the history dialog view data for a relation group, starting either from the live entity
 * or from one of its revisions. Both overrides fetch the revisions whose revision time lies in a
 * fixed, very wide window and copy the group's name. The factory then turns each revision into a
 * RelationGroupHistoryEntryViewData, using the same depth and filter. Only the live-entity path
 * sets the owner id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class RelationGroupHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<RelationGroupHistoryDialogData, RelationGroup, RelationGroupRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RelationGroupHistoryDialogData resultViewData, Object parentEntity, RelationGroup sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list, so a null source still hands an empty collection to the
            // factory at the end instead of null.
            IEnumerable<RelationGroupRevision> revisions = new List<RelationGroupRevision>();
            if (sourceEntity != null)
            {
                // Takes the revisions whose revision time falls between the two fixed bounds, so
                // changing those bounds changes which entries the dialog lists.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                // The entity id is resolved and GetGrandChildCounts is called only at depth 1, and
                // this step is skipped at every other depth.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // The owner id comes from the containing package. A group without a package leaves
                // OwnerEntityId unwritten, and a null source falls back to the parent entity's id.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // This runs for every input, so HistoryEntryView is always assigned. With a null
            // source it is built from the empty list.
            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<RelationGroupHistoryEntryViewData>(session, revisions, depth, filter);
        }

        /// <summary>
        /// Follows the same steps with a revision as the source. Unlike CopyFromEntity, neither a
        /// package nor the parent entity sets OwnerEntityId here, so it stays unwritten.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RelationGroupHistoryDialogData resultViewData, Object parentEntity, RelationGroupRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            IEnumerable<RelationGroupRevision> revisions = new List<RelationGroupRevision>();
            if (sourceEntity != null)
            {
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<RelationGroupHistoryEntryViewData>(session, revisions, depth, filter);
        }
    }
}
