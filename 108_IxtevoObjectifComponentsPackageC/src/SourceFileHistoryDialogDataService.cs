/*
 * Fills the source file history dialog with a file's name, its owner and one entry per revision,
 * either from the current SourceFile or from one of its revisions. Both paths fetch revisions
 * whose revision time lies between 1 January 1800 and 1 January 2100 and convert each into
 * SourceFileHistoryEntryViewData with the caller's depth and filter. Only the entity path sets
 * OwnerEntityId; the revision path sets the name alone.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class SourceFileHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<
        SourceFileHistoryDialogData,
        SourceFile,
        SourceFileRevision>
    {
        protected override void CopyFromEntity(RiaSession session, SourceFileHistoryDialogData resultViewData, object parentEntity, SourceFile sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = System.Math.Max(0, depth - 1);
            IEnumerable<SourceFileRevision> sourcefileHistoryEntries = new List<SourceFileRevision>();
            if (sourceEntity != null)
            {
                // The fixed bounds set the time window passed to GetRevisionsByRevisionTime;
                // revisions outside it are not listed.
                sourcefileHistoryEntries = sourceEntity.GetRevisionsByRevisionTime(session, new System.DateTime(1800, 1, 1), new System.DateTime(2100, 1, 1));
            }
            
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // For a new file the owner id comes from the parent, and the history stays empty.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
                
            // HistoryEntries is set on every call, from an empty list when there is no source
            // file.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<SourceFileHistoryEntryViewData>(session, sourcefileHistoryEntries, depth, filter);
        }

        /// <summary>
        /// Works like CopyFromEntity but starts from a revision: history and name are read from it,
        /// and no owner id is set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SourceFileHistoryDialogData resultViewData, object parentEntity, SourceFileRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = System.Math.Max(0, depth - 1);
            IEnumerable<SourceFileRevision> sourcefileHistoryEntries = new List<SourceFileRevision>();
                
            if (sourceEntity != null)
            {
                sourcefileHistoryEntries = sourceEntity.GetRevisionsByRevisionTime(session, new System.DateTime(1800, 1, 1), new System.DateTime(2100, 1, 1));
            }
            
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
            }
            
            // As above, the history list is empty when the revision is null.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<SourceFileHistoryEntryViewData>(session, sourcefileHistoryEntries, depth, filter);
        }
    }
}
