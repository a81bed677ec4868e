/*
 * Builds the data for a document history dialog, from either a current Document or one of its
 * DocumentRevision records. Each override asks its source for the revisions in a fixed time window
 * and copies the data format and name. It then turns those revisions into
 * DocumentHistoryEntryViewData items through ViewDataServiceFactory. Only the Document path sets
 * an owner id, taking it from the document's owner or, when there is no document, from the parent
 * entity.
 */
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
    /// <summary>
    /// The base class takes both the entity type and its revision type, and this class overrides
    /// one copy method for each.
    /// </summary>
    public class DocumentHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<DocumentHistoryDialogData, Document, DocumentRevision>
    {
        protected override void CopyFromEntity(RiaSession session, DocumentHistoryDialogData resultViewData, object parentEntity, Document sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            // Stays empty when sourceEntity is null, so HistoryEntries is then built from zero
            // revisions.
            IEnumerable<DocumentRevision> historyEntries = new List<DocumentRevision>();
            
            if (sourceEntity != null)
            {
                // The bounds 1 January 1800 and 1 January 2100 are passed as the revision-time
                // window.
                historyEntries = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 01, 01), new DateTime(2100, 01, 01));
            }
            


            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.DataFormat = sourceEntity.DataFormat;
                resultViewData.Name = sourceEntity.Name;
                // OwnerEntityId is set only when the document has an owner; otherwise the view
                // data keeps its existing value.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                // With no document, the parent entity's id becomes the owner id, and the name and
                // format are left unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);                }
            }
            // Runs on both branches, converting the collected revisions with the same depth and
            // filter.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<DocumentHistoryEntryViewData>(session, historyEntries, depth, filter);
        }

        /// <summary>
        /// Follows the same steps as the entity path, but the revision itself supplies the history
        /// list, format and name, and no owner id is written.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, DocumentHistoryDialogData resultViewData, object parentEntity, DocumentRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {

            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<DocumentRevision> historyEntries = new List<DocumentRevision>();


            if (sourceEntity != null)
            {
                // The revision is queried with the same 1800 to 2100 window that the entity path
                // uses.
                historyEntries = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 01, 01), new DateTime(2100, 01, 01));
            }
            
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.DataFormat = sourceEntity.DataFormat;
                resultViewData.Name = sourceEntity.Name;
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<DocumentHistoryEntryViewData>(session, historyEntries, depth, filter);
        }

    }
}
