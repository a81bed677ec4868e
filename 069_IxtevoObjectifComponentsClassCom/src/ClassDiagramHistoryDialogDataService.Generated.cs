/*
 * Builds the history dialog data for a class diagram, starting from either the live diagram or one
 * of its revisions. Both paths load every revision whose revision time falls in a fixed, very wide
 * window and copy the diagram name. They then hand the revision list to the view data factory,
 * which builds one history entry per revision. Only the live path resolves an owner id.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    public class ClassDiagramHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ClassDiagramHistoryDialogData, ClassDiagram, ClassDiagramRevision> {
        
        protected override void CopyFromEntity(RiaSession session, ClassDiagramHistoryDialogData resultViewData, object parentEntity, ClassDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            int childDepth = Math.Max(0, (depth - 1));
            // Starts as an empty list, so the factory call at the end always receives a sequence,
            // empty when there is no source.
            IEnumerable<ClassDiagramRevision> revisionItems = new List<ClassDiagramRevision>();
            if ((sourceEntity != null)) {
                revisionItems = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if ((sourceEntity != null)) {
                // Grandchild counts are requested only for the top-level load at depth one, not
                // for nested loads.
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // The owning package takes precedence, and a pattern parent is used only when the
                // diagram has no package.
                if ((sourceEntity.Package != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else {
                    if ((sourceEntity.ParentAsPattern != null)) {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    }
                }
            }
            else {
                if ((parentEntity != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // Depth and filter are passed on unchanged, so each history entry is loaded at the
            // same depth as this dialog.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramHistoryEntryData>(session, ((IEnumerable)(revisionItems)), depth, filter);
        }
        
        /// <summary>
        /// Mirrors CopyFromEntity but starts from a revision: it copies the revision's history and
        /// name and sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramHistoryDialogData resultViewData, object parentEntity, ClassDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            int childDepth = Math.Max(0, (depth - 1));
            IEnumerable<ClassDiagramRevision> revisionItems = new List<ClassDiagramRevision>();
            if ((sourceEntity != null)) {
                revisionItems = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if ((sourceEntity != null)) {
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramHistoryEntryData>(session, ((IEnumerable)(revisionItems)), depth, filter);
        }
    }
}
