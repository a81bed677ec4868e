/*
 * Builds the history dialog view data for a file product: its name, an owner id and one history
 * entry per stored revision. Each override asks the source object for its revisions over a fixed
 * window several centuries wide. It passes those revisions to ViewDataServiceFactory, which maps
 * each into a FileProductHistoryEntryViewData. Opening from the live file entity also resolves the
 * owner. Opening from a single revision fills only the name and the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class FileProductHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<FileProductHistoryDialogData, FileProduct, FileProductRevision>
    {
        #region Implementation Methods for EntityAndRevisionViewDataServiceBase
    
        protected override void CopyFromEntity(RiaSession session, FileProductHistoryDialogData resultViewData, Object parentEntity, FileProduct sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // View Depth
            int nextLevel = Math.Max(0, depth - 1);
    
            // The empty default lets a null source fall through to the HistoryEntries query at the
            // end, which then maps no revisions.
            IEnumerable<FileProductRevision> revisions = new List<FileProductRevision>();
            if (sourceEntity != null)
            {
                // The window is so wide that it works as no limit: any revision whose time lies
                // inside it is included.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
    
            // View properties
            if (sourceEntity != null)
            {
    
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId childId = EntityService.GetEntityId(session, sourceEntity);
                    counts = this.GetGrandChildCounts(session, childId);
                }            
    
    
                // Copy properties
                resultViewData.Name = sourceEntity.Name;
                // A file without an owner leaves OwnerEntityId unchanged.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
    
            }
            else if (parentEntity != null)
            {
                // No source file but a known parent: the parent's id becomes the owner id. When
                // both are null, the owner id is not touched.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
    
            // Copy property - HistoryEntries
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FileProductHistoryEntryViewData>(session, revisions, depth, filter);
        }
    
        /// <summary>
        /// Mirrors CopyFromEntity for a revision source: the revisions come from the revision
        /// object itself, and no owner id is set on this path.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FileProductHistoryDialogData resultViewData, Object parentEntity, FileProductRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            // View Depth
            int nextLevel = Math.Max(0, depth - 1);
    
            IEnumerable<FileProductRevision> revisions = new List<FileProductRevision>();
            if (sourceEntity != null)
            {
                // The same window as in CopyFromEntity keeps the listed history identical
                // whichever way the dialog is opened.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
    
            // View properties
            if (sourceEntity != null)
            {
    
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId childId = EntityService.GetEntityId(session, sourceEntity);
                    counts = this.GetGrandChildCounts(session, childId);
                }            
    
    
                // Copy properties
                resultViewData.Name = sourceEntity.Name;
            }
    
            // Copy property - HistoryEntries
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FileProductHistoryEntryViewData>(session, revisions, depth, filter);
        }
                #endregion
    }
}
