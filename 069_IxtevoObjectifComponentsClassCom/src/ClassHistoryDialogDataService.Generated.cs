/*
 * Builds history dialog data for a class, starting from either the class itself or one of its
 * revisions. Both paths query all revisions within a fixed, very wide revision-time window and
 * pass them to the view data factory to become class history entries. Only the class path also
 * resolves an owner id.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    public class ClassHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ClassHistoryDialogData, IClass, IClassRevision> {
        
        protected override void CopyFromEntity(RiaSession session, ClassHistoryDialogData resultViewData, object parentEntity, IClass sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            int childDepth = Math.Max(0, (depth - 1));
            // Defaults to an empty list so the factory call at the end always gets a sequence,
            // even with no source.
            IEnumerable<IClassRevision> revisionItems = new List<IClassRevision>();
            if ((sourceEntity != null)) {
                revisionItems = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if ((sourceEntity != null)) {
                // Grandchild counts are requested only when this is the top-level load at depth
                // one.
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                // The owner id comes from the class's Owner. When the source is null, the parent
                // entity passed by the caller is used instead.
                if ((sourceEntity.Owner != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else {
                if ((parentEntity != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // Depth is passed on unchanged, so entries are built at the same depth as the dialog.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ClassHistoryEntryData>(session, ((IEnumerable)(revisionItems)), depth, filter);
        }
        
        /// <summary>
        /// Same as CopyFromEntity but starts from a revision and sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassHistoryDialogData resultViewData, object parentEntity, IClassRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            int childDepth = Math.Max(0, (depth - 1));
            IEnumerable<IClassRevision> revisionItems = new List<IClassRevision>();
            if ((sourceEntity != null)) {
                revisionItems = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if ((sourceEntity != null)) {
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ClassHistoryEntryData>(session, ((IEnumerable)(revisionItems)), depth, filter);
        }
    }
}
