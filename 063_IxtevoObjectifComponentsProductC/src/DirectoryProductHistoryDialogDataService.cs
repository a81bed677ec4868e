/*
 * Builds the history dialog view data for a directory product: its name, an owner id and a list of
 * history entries, one per stored revision. Both overrides fetch the revisions of the source
 * object within a fixed time window spanning several centuries. They hand those revisions to
 * ViewDataServiceFactory, which turns each one into a DirectoryProductHistoryEntryViewData.
 * CopyFromEntity starts from the live directory entity and also resolves the owner.
 * CopyFromEntityRevision starts from a single revision and fills only the name and the entries.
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
    public class DirectoryProductHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<DirectoryProductHistoryDialogData, DirectoryProduct, DirectoryProductRevision>
    {
        #region Implementation Methods for EntityAndRevisionViewDataServiceBase
    
        protected override void CopyFromEntity(RiaSession session, DirectoryProductHistoryDialogData resultViewData, Object parentEntity, DirectoryProduct sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // View Depth
            int nextLevel = Math.Max(0, depth - 1);
    
            // Starts as an empty list, so a null source still reaches the HistoryEntries query at
            // the end, which then runs over no revisions.
            IEnumerable<DirectoryProductRevision> revisions = new List<DirectoryProductRevision>();
            if (sourceEntity != null)
            {
                // The window is wide enough to act as no time limit, so every revision whose time
                // falls inside it is returned.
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
                // An ownerless directory leaves OwnerEntityId at whatever value the view data
                // already holds.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
    
            }
            else if (parentEntity != null)
            {
                // With no source entity, the parent's id is used as the owner id; if both are
                // null, no owner id is set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
    
            // Copy property - HistoryEntries
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<DirectoryProductHistoryEntryViewData>(session, revisions, depth, filter);
        }
    
        /// <summary>
        /// Same mapping as CopyFromEntity but driven by a revision: the revision list is requested
        /// from the revision object itself, and this path never sets an owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, DirectoryProductHistoryDialogData resultViewData, Object parentEntity, DirectoryProductRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            // View Depth
            int nextLevel = Math.Max(0, depth - 1);
    
            IEnumerable<DirectoryProductRevision> revisions = new List<DirectoryProductRevision>();
            if (sourceEntity != null)
            {
                // The same wide window is used, so the dialog lists the same span of history
                // whether it is opened from the entity or from one of its revisions.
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
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<DirectoryProductHistoryEntryViewData>(session, revisions, depth, filter);
        }
                #endregion
    }
}
